using UnityEngine;
using System.Collections;

public class AIMelee : AIBase
{
    protected override void Start()
    {
        base.Start();

        // Starts at the threshold so the first horde check forces a move once any time passes.
        m_TimeSinceMove = m_MinTimeSinceMove;

    }

    #region Selecting Abilities
    protected override void SelectBestAbility()
    {
        // Prioritize ultimate if possible, otherwise choose between melee and flying projectile.
        bool selected = SelectUltimate();
        if (!selected && Tools.GetGameOptions().m_BotIntelligence >= Tools.GetGameOptions().m_UltimateUsageBotIntelligence)
        {
            int chance = UnityEngine.Random.Range(0, Tools.GetGameOptions().m_MaxBotIntelligence);
            if (chance <= Tools.GetGameOptions().m_BotIntelligence)
            {
                selected = SelectAbility(3);
            }
        }

        if (!selected && SelectAbility(2) == false)
        {
            SelectAbility(1);
        }

        // Provoke fights if they are way too lazy
        if (m_TimeSinceMove > m_MinTimeSinceMove && Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.HordeMode)
        {
            m_TimeSinceMove = 0.0f;
            if (!SelectAbility(1))
                SelectAbility(0);
        }

        // Short on turn time, just spam some moves now.
        MultiplayerCloud mp = GameObject.Find("MultiplayerManager").GetComponent<MultiplayerCloud>();
        if (mp.m_CurrentTurnTime < 2.0f)
        {
            SelectAbility(1);
        }

        base.SelectBestAbility();
    }

    protected override void DetermineBestActionForCurrentTarget(ref bool bDidHit, ref bool bIsJump)
    {
        base.DetermineBestActionForCurrentTarget(ref bDidHit, ref bIsJump);

        // If melee target is within melee attack range, do the melee attack!
        if (bDidHit == false && networkCharView.GetActiveAbility().GetAbilityType() == AbilityType.eMelee)
        {
            float distToTarget = (m_Target.transform.position - transform.position).magnitude;
            // Within 2 units a melee attack counts as a hit without running the aim search.
            if (distToTarget < 2.0f)
            {
                bDidHit = true;
            }
            else
            {
                // Otherwise, try to walk close to target so I can attack them!
                // If I can walk close to the target, then I'm fine!
                SelectAbility(1);
                bDidHit = CalculatePerfectAbilityUsage(m_Target, networkCharView.GetActiveAbility(), ref m_AimVect, ref m_Power);
            }
        }
    }
    #endregion

    #region Target Acquirment
    protected override GameObject AcquireTarget()
    {
        ArrayList targetList = AcquireTargetList();

        // Force bot to match skill level
        GameObject retTarget = null;
        // Chance is in 0..max-1, so a bot at max skill always picks the closest target.
        int chanceOfSmartness = UnityEngine.Random.Range(0, Tools.GetGameOptions().m_MaxBotIntelligence);
        if (chanceOfSmartness <= Tools.GetGameOptions().m_BotIntelligence)
        {
            // Find the closest target, and attack them!
            float minDist = 999.0f;
            foreach (GameObject target in targetList)
            {
                if (target == null)
                    continue;

                Vector3 vectorToTarget = transform.position - target.transform.position;
                
                if (minDist > vectorToTarget.magnitude)
                {
                    minDist = vectorToTarget.magnitude;
                    retTarget = target;
                }
            }
        }
        else
        {
            // Else bot is too dumb, and just picks a random target
            int indexToChoose = UnityEngine.Random.Range(0, targetList.Count);
            retTarget = targetList[indexToChoose] as GameObject;
        }

        return retTarget;
    }


    protected override ArrayList AcquireTargetList()
    {
        int currentTeam = networkCharView.GetPlayerTeam();

        // Find and filter all AIs that are not on the bot team
        GameObject[] bots = GameObject.FindGameObjectsWithTag("Player");
        GameObject[] crystals = GameObject.FindGameObjectsWithTag("DestructibleObjective");

        ArrayList retList = new ArrayList();

        foreach (GameObject obj in bots)
        {
            if ( obj.GetComponent<NetworkCharacterView>().GetPlayerTeam() != currentTeam && (obj.GetComponent<NetworkCharacterView>().IsInvisible() == false))
                retList.Add(obj);
        }

        if (Tools.GetGameOptions().m_BotIntelligence >= Tools.GetGameOptions().m_CrystalTargetBotIntelligence)
        {
            foreach (GameObject obj in crystals)
            {
                if (obj.GetComponent<DestructibleObjective>().m_TeamID != currentTeam)
                {
                    // Only the two objectives with these exact names are targeted; other
                    // objectives are ignored.
                    if (obj.name == "LargeCrystal_L" || obj.name == "LargeCrystal_R") //We only want to focus attacks on Large crystals
                        retList.Add(obj);
                }
            }
        }

        return retList;
    }
    #endregion
}
