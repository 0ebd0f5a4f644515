/*
 * Chooses a ranged bot's ability, trying the ultimate, then abilities 3, 2 and 1, and falling back
 * to ability 0.
 */
using UnityEngine;

public class AIRanged : AIBase
{
    #region Selecting Abilities
    protected override void SelectBestAbility()
    {
        // Prioritize ultimate if possible, or shoot...
        if (!SelectUltimate() && !SelectAbility(3) && !SelectAbility(2) && !SelectAbility(1))
        {
            // or at least shoot.
            SelectAbility(0);
        }

        if (m_TimeSinceMove > m_MinTimeSinceMove && Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.HordeMode)
        {
            m_TimeSinceMove = 0.0f;
            this.SelectAbility(1);
        }

        // Runs last, so the base laziness roll may still replace the choice with ability 1.
        base.SelectBestAbility();
    }
    #endregion
}
