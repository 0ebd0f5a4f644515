using System;
using UnityEngine;
using System.Collections;

/**
 * This class is a script that gives AI the ability to play a game with the
 * give set of objectives.
 */
public abstract class AIBase : MonoBehaviour
{
    /// <summary>
    /// Added to the aim as an offset, so it is in the same units as the aim vector used by the
    /// ability.
    /// </summary>
    public Vector3 m_AimOffset = Vector3.zero;          // Adjusts aiming direction to taregt a certain amount above or below target.

    protected NetworkCharacterView networkCharView;     // The owning CharacterView
    protected GameObject m_Target;                      // The chosen player to target and eliminate
    protected float m_TimeSinceMove = 0.0f;             // Used to limit amount of movement abilities attempted without fighting
    public float m_MinTimeSinceMove = 10.0f;
    /// <summary>
    /// Only counted down in horde mode; while above zero the horde bot does not plan a new action.
    /// </summary>
    protected float m_Cooldown = 0.0f;                  // Used to determine if the AI can begin thinking again

    public float m_MinTimeBetweenAbilities = 2.0f;      // Used to clamp random cooldown in between AI actions
    public float m_MaxTimeBetweenAbilities = 4.0f;      // Used to clamp random cooldown in between AI actions

    public float m_WaitTimeBetweenAimAndFire = 2.0f;    // Determines how long the AI waits in between aiming and attacking. Gives player time to react and dodge the AI's attack.
    /// <summary>
    /// Counts down from m_WaitTimeBetweenAimAndFire once an aim is shown, and is reset to it after
    /// firing.
    /// </summary>
    protected float m_CurrentWaitTimeBetweenAimAndFire;

    protected Vector3 m_AimVect = Vector3.zero;         // The calculated best aim vector for the AI
    protected float m_Power = 0;                        // The calculated best power for the AI
    /// <summary>
    /// Set when an aim is shown; Update fires once the wait reaches zero and then clears it.
    /// </summary>
    protected bool m_AimingBeforeAction;
    #region Mono

    protected virtual void Start()
    {
        // Link to the NetworkCharacterView that this script monitors
        if (networkCharView == null)
            networkCharView = this.transform.GetComponent<NetworkCharacterView>();

        m_CurrentWaitTimeBetweenAimAndFire = m_WaitTimeBetweenAimAndFire;
    }

    protected virtual void Update()
    {
        // Bots neither plan nor fire outside the active game state, so a pending shot waits until
        // play resumes.
        if (GameManager.GetInstance.GetGameState() != GameManager.GameState.Active)
            return;

        // verify the AI has a valid networked character view.
        if (networkCharView == null || networkCharView.m_CurrentHealth <= 0)
            return;

        // In horde mode, bots act on a cooldown
        if (Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.HordeMode)
        {
            // In horde mode the aim-then-fire wait below is never reached, so firing there depends
            // on other code.
            m_TimeSinceMove += Time.deltaTime;
            // If we're on cooldown, then just shoot in the aim direction
            if (m_Cooldown > 0.0f)
            {
                m_Cooldown -= Time.deltaTime;

                // If the Walk ability is enabled, still try shooting. This is for the city level where
                // you can only walk on the shop keeper
                Ability activeAbility = networkCharView.GetActiveAbility();
                if (activeAbility != null && activeAbility.GetAbilityType() == AbilityType.eWalk)
                {
                    // Re-aims every frame with the stored aim and power, so a walking bot keeps
                    // moving along the last planned line.
                    networkCharView.Aim(m_AimVect.normalized, m_Power);
                    m_TimeSinceMove = 0.0f;
                }
                return;
            }
        }
        else if (m_AimingBeforeAction && m_CurrentWaitTimeBetweenAimAndFire > 0.0f)
        {
            m_CurrentWaitTimeBetweenAimAndFire -= Time.deltaTime;
        }
        else if( m_AimingBeforeAction && m_CurrentWaitTimeBetweenAimAndFire <= 0.0f )
        {
            PostExecute();
            m_AimingBeforeAction = false;
            m_CurrentWaitTimeBetweenAimAndFire = m_WaitTimeBetweenAimAndFire;
        }
    }
    #endregion

    #region Selecting Abilities
    protected virtual void SelectBestAbility()
    {
        // Roll the dice to determine laziness!
        // Level 0 = 100% lazy AI
        // Level 100 = 0% lazy AI
        int AILevel = Tools.GetGameOptions().m_BotIntelligence;
        int maxAILevel = Tools.GetGameOptions().m_MaxBotIntelligence;
        // With max level 100 the roll is in 0..50, so a bot at level 50 or above is never lazy by
        // this roll and a bot at level 25 is lazy about half the time.
        float rollLazyAI = UnityEngine.Random.Range(0.0f, maxAILevel / 2.0f);

        // 50% Chance of the AI just forgetting to dodge!
        // OR if the AI is really dumb, juuuust walk.
        if (AILevel < rollLazyAI || AILevel < Tools.GetGameOptions().m_JumpOnlyBotIntelligence)
        {
            // Overrides whatever the subclass picked; ability 1 is the fallback move ability in
            // every bot class here.
            SelectAbility(1);
            return;
        }
    }

    /**
     * Called at the start of the AI bot's turn.
     * This method Aims the ability on current turn. This method determines if the planned attack will land during the execute stage, and order to save turn time.
     */
    public bool DetermineBestActionForThisTurn()
    {
        bool didHit = false;
        bool isJump = false;
        // Targets are tried in list order; the first non-jump hit wins, so earlier targets are
        // preferred.
        ArrayList targetList = AcquireTargetList();

        foreach (GameObject target in targetList)
        {
            m_Target = target;
            DetermineBestActionForCurrentTarget(ref didHit, ref isJump);

            // A jump counts as a hit but does not stop the search, so a real attack on a later
            // target can still replace it.
            if (didHit == true && isJump == false)
                break;
        }

        // Returns false when only a jump was found, letting the caller try the next bot.
        return didHit && !isJump;
    }

    protected virtual void DetermineBestActionForCurrentTarget(ref bool bDidHit, ref bool bIsJump)
    {
        // Subclass choice runs before the null check below, so an override that reads m_Target
        // must cope with it being null.
        SelectBestAbility();

        if (m_Target == null)
        {
            // Handle case where there's no living target by just finding a random one instead
            KiwiDebug.WarningMsg("WARNING: Current AI target is null! Acquiring a random target instead to determine best action.");
            m_Target = AcquireTarget();
        }


        // Determine what ability to use, and find the perfect aim and power to eliminate chosen target
        bool didHit = CalculatePerfectAbilityUsage(m_Target, networkCharView.GetActiveAbility(), ref m_AimVect, ref m_Power);

        // Jump is always treated as usable whether or not it reaches the target, and it resets the
        // horde move timer.
        if (networkCharView.GetActiveAbility() != null && networkCharView.GetActiveAbility().GetAbilityType() == AbilityType.eJump)
        {
            didHit = true;
            m_TimeSinceMove = 0f;
        }

        bDidHit = didHit;
        bIsJump = (networkCharView.GetActiveAbility() != null && networkCharView.GetActiveAbility().GetAbilityType() == AbilityType.eJump);
    }

    /**
     * Called at the end of the AI bot's turn.
     * This method does not actually aim the abilities, it's purpose is to pull the trigger
     * after evaluating if this action will be done. The bot will not pull the trigger if
     * it determines there is no way to knock the player off their feet; it instead will
     * push the player forwards using double-jump.
     */
    public void ExecuteBestActionForThisTurn()
    {
        // Power below the character's minimum is raised just above it, so the aim is never
        // rejected as too weak.
        if (m_Power < networkCharView.m_MinAimingPower)
            m_Power = networkCharView.m_MinAimingPower + 0.1f;

        // Aim at the target and attack.
        float aimInaccuracy = Tools.GetGameOptions().m_AimInaccuracyBotIntelligence * (Tools.GetGameOptions().m_MaxBotIntelligence - Tools.GetGameOptions().m_BotIntelligence);
        Vector3 tempAimVector = new Vector3(UnityEngine.Random.Range(aimInaccuracy * -1.0f, aimInaccuracy), UnityEngine.Random.Range(aimInaccuracy * -1.0f, aimInaccuracy), 0);

        // Error is added to the unit aim vector before normalizing again, so it changes only
        // direction, never power.
        tempAimVector = m_AimVect.normalized + tempAimVector;

        networkCharView.Aim(tempAimVector.normalized, m_Power);
        networkCharView.GetActiveAbility().DrawTrajectory();
        // Firing happens later in Update after the wait, giving the player time to see the drawn
        // trajectory.
        m_AimingBeforeAction = true;
    }

    /**
     * Called when the AI decides not to do an normal action, but to instead bash the
     * player off their feet to allow faster turn. The next turn will decide in the next frame.
     */
    public void ExecuteMoveActionForThisTurn()
    {
        // The move action always uses ability 1 and skips the inaccuracy used by the normal
        // attack.
        SelectAbility(1);
        CalculatePerfectAbilityUsage(m_Target, networkCharView.GetActiveAbility(), ref m_AimVect, ref m_Power);

        if (m_Power < networkCharView.m_MinAimingPower)
            m_Power = networkCharView.m_MinAimingPower + 0.1f;

        networkCharView.Aim(m_AimVect.normalized, m_Power);
        networkCharView.GetActiveAbility().DrawTrajectory();
        m_AimingBeforeAction = true;
    }

    private void PostExecute()
    {
        // Gets the component again instead of using networkCharView; both point to the same object
        // when Start found it.
        this.transform.GetComponent<NetworkCharacterView>().Action();
        // The cooldown is only read in horde mode.
        m_Cooldown = UnityEngine.Random.Range(m_MinTimeBetweenAbilities, m_MaxTimeBetweenAbilities);
    }
    #endregion

    #region Determine Perfect Shot
    /// <summary>
    /// This method will return info on the most effective use of the currentAbility on the current target
    /// </summary>
    /// <param name="target"> The target the AI needs to hit </param>
    /// <param name="currentAbility"> The currently selected ability </param>
    /// <param name="aimVect"> out the ideal aim vector for AI to fire </param>
    /// <param name="power"> The ideal power of ability that AI should use </param>
    protected bool CalculatePerfectAbilityUsage(GameObject target, Ability currentAbility, ref Vector3 aimVect, ref float power)
    {
        bool canHit = false;

        if (currentAbility == null)
        {
            KiwiDebug.WarningMsg("ERROR: AI bot " + gameObject.name + " can't calculate ability usage for a null ability!");
            return canHit;
        }

        if (networkCharView == null)
        {
            KiwiDebug.WarningMsg("ERROR: AI bot " + gameObject.name + " has a null NetworkCharacterView!");
            return canHit;
        }

        if (target == null)
        {
            KiwiDebug.WarningMsg("ERROR: AI bot " + gameObject.name + " has a null target!");
            return canHit;
        }


        float arcPrediction = 2.0f; // Determines how long the AI will think into the future for this action, i.e. use to predict where and if its ability will work
        // Tries flight times 0.5, 1.0 ... 2.5 seconds and keeps the first that hits; if none hit,
        // aimVect and power hold the 2.5 second result.
        for (float predictionSecs = 0.5f; predictionSecs < 3.0f; predictionSecs += 0.5f)
        {
            arcPrediction = predictionSecs;
            currentAbility.CalculatePerfectAimAndPower(target.transform.position, arcPrediction, ref aimVect, ref power);
            // Determine if this ability will hit the target using this power and rotation
            canHit = currentAbility.TestFire(target, arcPrediction, aimVect, power);

            if (canHit)
                break;
        }

        return canHit;
    }
    #endregion

    #region Ability Utility Methods
    protected bool SelectAbility(int ability)
    {
        bool abilitySelectionAvailable = true;

        // Tell our network character view to change our current ability to the new ability. Networking code for changing ability
        if (networkCharView.GetActiveAbility() != networkCharView.GetAbility(ability))
            networkCharView.SelectAbility(ability);

        // Checked after selecting, because SelectAbility on the view may leave no active ability.
        if (networkCharView.GetActiveAbility() == null)
        {
            KiwiDebug.WarningMsg("WARNING: AI tried to enable ability " + ability + " but has no active ability for some reason!");
            abilitySelectionAvailable = false;
        }
        else if (networkCharView.GetActiveAbility().GetCooldownPercent() > 0)
        {
            abilitySelectionAvailable = false;
        }

        return abilitySelectionAvailable;
    }

    protected bool SelectUltimate()
    {
        // If you're dumb enough to roll a chance to use ultimate, take it!
        bool ultimateAvailable = false;
        if (Tools.GetGameOptions().m_BotIntelligence >= Tools.GetGameOptions().m_UltimateUsageBotIntelligence)
        {
            // Chance is in 0..max-1 and the test uses <=, so a bot at max skill always passes this
            // roll.
            int chance = UnityEngine.Random.Range(0, Tools.GetGameOptions().m_MaxBotIntelligence);
            if (chance <= Tools.GetGameOptions().m_BotIntelligence)
            {
                ultimateAvailable = SelectAbility(4);
            }
        }
        return ultimateAvailable;
    }
    #endregion

    #region Target Acquirment
    protected virtual GameObject AcquireTarget()
    {
        ArrayList targetList = AcquireTargetList();
        // Range with int arguments excludes the upper bound; an empty list gives index 0 and the
        // modulo then divides by zero.
        int indexToChoose = UnityEngine.Random.Range(0, targetList.Count);
        GameObject retTarget = targetList[indexToChoose % targetList.Count] as GameObject;

        return retTarget;

    }

    protected virtual ArrayList AcquireTargetList()
    {
        int currentTeam = networkCharView.GetPlayerTeam();

        // Find and filter all AIs that are not on the bot team
        GameObject[] bots = GameObject.FindGameObjectsWithTag("Player");
        GameObject[] crystals = GameObject.FindGameObjectsWithTag("DestructibleObjective");

        ArrayList retList = new ArrayList();

        foreach (GameObject obj in bots)
        {
            // Every object tagged Player must have a NetworkCharacterView. Invisible enemies are
            // never targeted.
            if (obj.GetComponent<NetworkCharacterView>().GetPlayerTeam() != currentTeam && (obj.GetComponent<NetworkCharacterView>().IsInvisible() == false))
                retList.Add( obj );
        }

        // Objectives are only targeted by bots at or above the crystal skill threshold, and always
        // after players.
        if (Tools.GetGameOptions().m_BotIntelligence >= Tools.GetGameOptions().m_CrystalTargetBotIntelligence)
        {        
            foreach (GameObject obj in crystals)
            {
                if (obj.GetComponent<DestructibleObjective>().m_TeamID != currentTeam)
                    retList.Add(obj);
            }
        }

        return retList;
    }
    #endregion
}
