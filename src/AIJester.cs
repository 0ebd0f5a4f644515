using UnityEngine;

/**
 * This class defines the default bot called the jester, which specializes
 * in a double jump ability. It's ability set is straightforward: jump, double jump, 
 * bop, and an ultimate.
 */
public class AIJester : AIBase
{
    #region Selecting Abilities
    protected override void SelectBestAbility()
    {
        // m_Target is read before the base class replaces a null target, so a null target is no objective.
        bool isObjective = m_Target != null && m_Target.GetComponent<DestructibleObjective>() != null;

        // Prioritize ultimate if possible, otherwise try to bop them first and foremost
        bool selected = SelectUltimate() || SelectAbility(3);

        // Then double jump..
        if (!selected && !isObjective)
            selected = SelectAbility(2);

        // or jump ...
        if (!selected)
            selected = SelectAbility(1);

        // or at least shoot.
        if (!selected)
            SelectAbility(0);

        // Later selections override earlier ones; the last successful SelectAbility call decides
        // the active ability.
        if (m_TimeSinceMove > m_MinTimeSinceMove && Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.HordeMode)
        {
            m_TimeSinceMove = 0.0f;
            this.SelectAbility(1);
        }

        MultiplayerCloud mp = GameObject.Find("MultiplayerManager").GetComponent<MultiplayerCloud>();
        // With under 2 seconds of turn time left the bot falls back to a jump.
        if (mp.m_CurrentTurnTime < 2.0f)
        {
            SelectAbility(1);
        }

        base.SelectBestAbility();
    }

    protected override void DetermineBestActionForCurrentTarget(ref bool bDidHit, ref bool bIsJump)
    {
        base.DetermineBestActionForCurrentTarget(ref bDidHit, ref bIsJump);

        // If we did not hit the target, use decoy if we have it equipped!
        if (bDidHit == false && networkCharView.GetActiveAbility().GetAbilityType() == AbilityType.eDecoy)
        {
            SelectAbility(4);
            bDidHit = true;
        }
    }
    #endregion
}
