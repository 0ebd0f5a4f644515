using UnityEngine;
/**
 * The AI's overseer and command center. This class takes the role of an instance
 * of a player who controls his bots.
 * 
 * There are two implemented strategies here:
 * 1) AttemptBestActionAmongstAllBots - The bot will go through all available bots and control the
 * bot that can hit the player
 * 2) AttemptBestActionAmongstRandomBot - The bot goes through a random bot and controls that bot. This is the
 * fallthrough method, in case all bots are deemed to be of too-low difficulty to use AttemptBestActionAmongstAllBots method.
 */
public class AIOvermind : MonoBehaviour, IEventObserver
{
    /// <summary>
    /// Set and cleared only by turn events; which events apply depends on single player mode.
    /// </summary>
    bool m_IsOurTurn = false;

    /// <summary>
    /// Reset only by OnAnyPlayerTurnEnded, so a bot acts at most once between turn ends.
    /// </summary>
    bool m_TookActionThisTurn = false;
    #region Mono
    // Use this for initialization
    void Start()
    {
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnAnyPlayerTurnEnded);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnRemotePlayerTurnEnding);

        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnLocalPlayerTurnEnded);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnRemotePlayerTurnEnded);
        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnLocalPlayerTurnEnding);
    }//Start

    // Update is called once per frame
    void Update()
    {
        if (m_IsOurTurn == false)
            return;


        if (GameManager.GetInstance.GetGameState() != GameManager.GameState.Active)
            return;

        // Bots below the skip threshold give up the turn by zeroing the timer for all players and
        // reporting an action taken.
        if (Tools.GetGameOptions().m_BotIntelligence < Tools.GetGameOptions().m_SkipMoveBotIntelligence)
        {
            // Sent every frame while it is our turn, until turn events clear m_IsOurTurn.
            GameObject.Find("MultiplayerManager").GetComponent<MultiplayerCloud>().GetComponent<PhotonView>().RPC("SetTurnTimer", PhotonTargets.All, 0.0f, false); // set all actions as taken for all players
            Singleton<EventManager>.GetInstance().SendEvent(EventID.OnLocalPlayerActionTaken, GetInstanceID());
            return;
        }

        // Only act once per turn
        if (!m_TookActionThisTurn)
        {
            // Chance is in 0..max-1; a bot at max skill always tries the all-bots search first.
            int chanceOfSmartness = UnityEngine.Random.Range(0, Tools.GetGameOptions().m_MaxBotIntelligence);

            if (chanceOfSmartness > Tools.GetGameOptions().m_BotIntelligence)
            {
                // Move with a random bot
                AttemptBestActionAmongstRandomBot();
            }
            else
            {
                // Attack if any bot has a decent shot
                AttemptBestActionAmongstAllBots();
            }
            // Covers both a random-bot call that set the flag already and a search where no bot
            // could hit.
            if (!m_TookActionThisTurn)
            {
                // If no bot had a shot, just move a random bot.
                AttemptBestActionAmongstRandomBot();
            }
        }
    }//Update

    #endregion

    public virtual bool OnEvent(EventID id, System.Object payload)
    {

        switch(id)
        {
            case EventID.OnAnyPlayerTurnEnded:
                m_TookActionThisTurn = false;
                break;

            // In multiplayer our turn starts when the remote player's turn ends; in single player
            // the local end starts it instead.
            case EventID.OnRemotePlayerTurnEnded:
                if (Tools.GetGameOptions().m_SinglePlayerMode == false)
                    m_IsOurTurn = true;

                break;

            case EventID.OnLocalPlayerTurnEnding:
                if (Tools.GetGameOptions().m_SinglePlayerMode == false)
                    m_IsOurTurn = false;

                break;

            case EventID.OnRemotePlayerTurnEnding:
                if (Tools.GetGameOptions().m_SinglePlayerMode == true)
                {
                    m_IsOurTurn = false;
                    // Hands control back to the player's last chosen character when the bot turn
                    // ends.
                    MultiplayerCloud.GetInstance.SelectSpecificCharacter(MultiplayerCloud.GetInstance.GetLastSelectedCharacterIndex());
                }

                break;

            case EventID.OnLocalPlayerTurnEnded:
                if (Tools.GetGameOptions().m_SinglePlayerMode == true)
                    m_IsOurTurn = true;
                break;

            default:
                break;
        }

        // Returning false leaves the event for other observers.
        return false;
    }

    public void OnDestroy()
    {
        Singleton<EventManager>.GetInstance().UnregisterForAllEvents(this);
    }


    /// <summary>
    /// This method goes through all available bots and picks out the best one to attack the player with.
    /// </summary>
    private void AttemptBestActionAmongstAllBots()
    {
        System.Collections.Generic.List<GameObject> botList = MultiplayerCloud.GetInstance.SpawnedBotList;

        if (Tools.GetGameOptions().m_SinglePlayerMode)
        {
            // In single player the bots under this control are the enemy list; the list index is
            // the one passed to the select calls.
            botList = MultiplayerCloud.GetInstance.SpawnedEnemyBotList;
        }

        for (int i = 0; i < botList.Count; i++)
        {
            GameObject currentBotGameObj = botList[i];

            // Returns whether the bot has a shot at the player's current position
            bool didHit = currentBotGameObj.GetComponent<AIBase>().DetermineBestActionForThisTurn();
            // The first bot with a hit acts; later bots are not evaluated this turn.
            if (didHit)
            {
                if (Tools.GetGameOptions().m_SinglePlayerMode)
                {
                    MultiplayerCloud.GetInstance.SelectSpecificEnemyCharacter(i);
                }
                else
                {
                    MultiplayerCloud.GetInstance.SelectSpecificCharacter(i);
                }
                currentBotGameObj.GetComponent<AIBase>().ExecuteBestActionForThisTurn();
                m_TookActionThisTurn = true;
                break;
            }
            // Was not able to use the bot, so we disable its preview on the stage
            currentBotGameObj.GetComponent<NetworkCharacterView>().GetActiveAbility().DisableTrajectory();
        }
    }

    /// <summary>
    /// This method picks the best action from a random bot. In this case, the bot will generally
    /// walk towards the player, causing them to fall down across the stage.
    /// </summary>
    private void AttemptBestActionAmongstRandomBot()
    {
        System.Collections.Generic.List<GameObject> botList = MultiplayerCloud.GetInstance.SpawnedBotList;
        if (Tools.GetGameOptions().m_SinglePlayerMode)
        {
            botList = MultiplayerCloud.GetInstance.SpawnedEnemyBotList;
        }
        // Choose a random bot
        int index = UnityEngine.Random.Range(0, botList.Count);

        GameObject currentBotGameObj = botList[index];

        if (Tools.GetGameOptions().m_SinglePlayerMode)
        {
            MultiplayerCloud.GetInstance.SelectSpecificEnemyCharacter(index);
        }
        else
        {
            MultiplayerCloud.GetInstance.SelectSpecificCharacter(index);
        }
        currentBotGameObj.GetComponent<AIBase>().ExecuteMoveActionForThisTurn();
        m_TookActionThisTurn = true;
    }
}
