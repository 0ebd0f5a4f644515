using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Photon networking class - handles connecting to online server, event processing, and multiplayer specific functionality
/// </summary>
public class MultiplayerCloud : Photon.MonoBehaviour
{
    /////////////////////////////////////////////////////////////////////////////////
    // PUBLIC DATA MEMBERS
    /////////////////////////////////////////////////////////////////////////////////
    public GameObject m_MultiplayerGameUI;              // Pointer to UI object serving as main status and displaying global info
    public int m_NetworkErrorCode;                      // Internal error code we want to display to user
    /// <summary>
    /// Overwritten in Start from the game options, so a value set in the Inspector is not used.
    /// </summary>
    public float m_TimeBeforeAIBotsJoin;                // How long to leave the game waiting for other players to join

    private GameObject m_SpawnedPlayer;                     // Pointer to player character we end up spawning
    private string m_LastLogMessage;                        // Last message appended to the connection log
    private List<GameObject> m_AvailableSpawnPoints;        // Pointer to all possible spawn points
    private string[] m_RoomPropertiesInLobby;               // Limited version of room properties - can be seen in lobby
    private ExitGames.Client.Photon.Hashtable m_RoomPropertiesTable; // All the custom room properties we want to see

    // Team details
    private int m_TeamAssignment;                                           // Used when teams off (1st player 1 team, 2nd another, 3rd another, etc)
    private int m_TeamCountA = 0;                                           // Number of players in team A when teams on (team A and team B assignments)
    private int m_TeamCountB = 0;                                           // Number of players in team B when teams on (team A and team B assignments)
    private Dictionary<PhotonPlayer, int> m_TeamAffiliationDict = null;     // Which team a given player is affiliated with
    private Dictionary<PhotonPlayer, GameObject> m_SpawnPointDict = null;   // Which spawn point a particular player spawns in

    private bool m_bStartAIBotCountdown;                // Whether to begin counting down until AI bots auto start game filling open slots

    /// <summary>
    /// /////////////////////////////// TURN BASED EDIT START ///////////////////////
    /// </summary>
    private bool m_bLeavingGame;
    public float m_CurrentTurnTime;     // <! The Current time left in the turn (not how much time is allotted per turn!)
    public float m_SecondsPerTurn = 10;         // <! How much time each player gets per turn
    public bool m_InBetweenTurns;               // <! Whether the game is in "in between turn" mode, where no one can make an action
    public float m_SecondsBetweenTurns = 3;    // <! How long to wait between turns
    /// <summary>
    /// Read-only from outside, through SecondsCooldownPerTurn.
    /// </summary>
    private float m_SecondsCooldownPerTurn = 1; // <! How much cooldown we reduce per turn
    public bool m_IsMyTurn;             // <! Whether it is the local players turn or not
    public bool m_InSelectionMode;		// <! Determines whether we are in Selection Mode (where a selection of character affects the rest of the squad)
    private PhotonPlayer[] m_PlayerTurnList;
    private int m_CurrentPlayerTurn;    // <! Whose turn it is currently
    private int m_CurrentTurnCount;     // <! How many turns have gone by in total in the game

    private List<GameObject> m_SpawnedBotList;          // A list of all the local players bots for reference later
    private List<GameObject> m_SpawnedEnemyBotList;     // A list of all the remote players bots for reference later
    /// <summary>
    /// This is an index into m_SpawnedBotList only, and SelectNextCharacter wraps it to 0 past the
    /// end.
    /// </summary>
    private int m_CurrentActiveBotInSquad;              // Index between 0 and the above banks telling us which bot is currently active

    // Bot squad active properties
    public GameObject m_Overmind;               // Pointer to the overmind engine, which controls all AI units (so it can be disabled)

    private int m_LastSelectedCharacter;
    /// <summary>
    /// /////////////////////////////// TURN BASED EDIT END   ///////////////////////
    /// </summary>

    /////////////////////////////////////////////////////////////////////////////////
    // PRIVATE DATA MEMBERS
    /////////////////////////////////////////////////////////////////////////////////
    private static MultiplayerCloud s_Instance = null;          // Pointer to singleton manager instance

    /// <summary>
    /// In seconds. Only the master counts it down; every other client takes it from SetGameTime.
    /// </summary>
    private float m_GameTime = 360.0f;                // The local representation of the current gametime

    private string m_OpponentName = string.Empty;       // The name of the remote TEAM the player is playing (set remotely via RPC)


    /////////////////////////////////////////////////////////////////////////////////
    // PROPERTY GETTERS / SETTERS
    /////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Retrieves a pointer to the spawned list of bots
    /// </summary>
    public List<GameObject> SpawnedBotList { get { return m_SpawnedBotList; } }
    
    /// <summary>
    /// Retrieves a pointer to the spawned list of enemy bots
    /// </summary>
    public List<GameObject> SpawnedEnemyBotList { get { return m_SpawnedEnemyBotList; } }

    /// <summary>
    /// Gets how much cooldown is reduced per turn
    /// </summary>
    public float SecondsCooldownPerTurn
    {
        get { return m_SecondsCooldownPerTurn; }
    }

    /// <summary>
    /// Retrieves the current scene instance
    /// </summary>
    public static MultiplayerCloud GetInstance
    {
        get { return s_Instance; }
    }

    /// <summary>
    /// Initializes this class. Called before game level load.
    /// </summary>
    void Awake()
    {
        // The last MultiplayerCloud to wake becomes the instance that GetInstance returns.
        s_Instance = this;
    }

    //  The destination name of the current room that was assigned to the local player.
    //  <remarks>This value is set by OnJoinedRoom.</remarks>
    //  <seealso cref="OnJoinedRoom"/>
    private string currentRoomNameStr;
    public string CurrentRoomName
    {
        get
        {
            return currentRoomNameStr;
        }

        private set
        {
            currentRoomNameStr = value;
        }
    }

    private Vector3 spawnLocation;
    public Vector3 SpawnLocation
    {
        get
        {
            return spawnLocation;
        }

        private set
        {
            spawnLocation = value;
        }
    }


    /////////////////////////////////////////////////////////////////////////////////
    // PUBLIC FUNCTIONS
    /////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Called upon entering the level - set up game environment with UI and connect to cloud
    /// </summary>
    void Start()
    {
        KiwiDebug.ColorLog("============================ SCENE LOADED ============================");

        
        // Set host as online by default for current match
        PhotonNetwork.offlineMode = false;
        m_bLeavingGame = false;
        
        // Log that we spawned single player match if we did so
        if(Tools.GetGameOptions().m_SinglePlayerMode == true)
        {
            // Single player starts offline, and the bot countdown starts it after 1 s.
            m_TimeBeforeAIBotsJoin = 1.0f;
            PhotonNetwork.offlineMode = true;
            m_bStartAIBotCountdown = true;
        }
        // Set countdown to something long if user wants to match make as much as possible
        else if(Tools.GetGameOptions().m_ReallyLongBotWaitTime == true)
        {
            // 9999 s is about 2 h 46 min, so in practice bots are never added for lack of players.
            m_TimeBeforeAIBotsJoin = 9999.0f;
        }
        // Otherwise use time set in the options singleton file
        else
        {
            m_TimeBeforeAIBotsJoin = Tools.GetGameOptions().m_TimeBeforeAIBotsJoin;
        }

        KiwiDebug.Trace(Verbosity.eVerbose, "Beginning multiplayer cloud; offline mode set to: " + PhotonNetwork.offlineMode);
        // Only attempt to connect to cloud if multiplayer is enabled and we are not in offline mode
        if(Tools.IsMultiplayerEnabled() == true && PhotonNetwork.offlineMode == false)
        {
            // The build number is used as the game version, so players are only matched with
            // others on the same build.
            PhotonNetwork.ConnectUsingSettings(Tools.GetBuildNumber());
            m_LastLogMessage = PhotonNetwork.connectionStateDetailed.ToString();
        }

        // Set up the room when we join it - sending along a copy of the chosen room properties
        m_RoomPropertiesInLobby = new string[] { "Map", "GameMode", "FriendlyFire", "TurnBased" };

        m_RoomPropertiesTable = new ExitGames.Client.Photon.Hashtable { 
            { "Map", Tools.GetGameOptions().m_MultiplayerLevelPrefab }, 
            { "GameMode", Tools.GetGameOptions().m_TeamMode }, 
            { "FriendlyFire", Tools.GetGameOptions().m_FriendlyFire },
            { "TurnBased", Tools.GetGameOptions().m_EnableTurnBasedGameplay }
        };

        // The force cooldown, quad damage, and toggle overmind buttons are only visible if we are in some sort of developer mode
        m_MultiplayerGameUI.transform.FindChild("ForceCooldown").gameObject.SetActive(false);
        m_MultiplayerGameUI.transform.FindChild("QuadDamage").gameObject.SetActive(false);
        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT START ///////////////////////
        /// </summary>
        m_MultiplayerGameUI.transform.FindChild("ToggleOvermind").gameObject.SetActive(false);
        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT END   ///////////////////////
        /// </summary>

        // Perform the actual scene set-up - game options have been selected and just need to make first spawn
        SetUpScene();

        // Reset the available spawn locations
        ResetAllTeamsAndSpawns();
    }

    /// <summary>
    /// Called each frame - states and stats that need repeated checks
    /// </summary>
    void Update()
    {
        // Begin counting down to when AI bots should automatically start if no one has joined the game
        if (m_bStartAIBotCountdown == true && Tools.GetGameOptions().HasMultiplayerStarted() == false)
        {
            // The countdown stops once the multiplayer start flag is set, because
            // ForceMultiplayerStartRPC sets it.
            m_TimeBeforeAIBotsJoin -= Time.deltaTime;
            if(m_TimeBeforeAIBotsJoin <= 0.0f)
            {
                ForceSinglePlayerStart();
            }
        }

        // Host handles turn logic, time logic, status logic
        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT START ///////////////////////
        /// </summary>
        if (Tools.GetGameOptions().m_EnableTurnBasedGameplay == true && GameManager.GetInstance.GetGameState() == GameManager.GameState.Active)
        {
            if (PhotonNetwork.isMasterClient)
            {
                // Decrement current turn time
                m_CurrentTurnTime -= Time.deltaTime;

                // Forward time remaining to everyone else
                photonView.RPC("SetTurnTimer", PhotonTargets.Others, m_CurrentTurnTime, m_InBetweenTurns);

                // Individual players turn is over: begin time between turns
                if (m_CurrentTurnTime <= 0.0f && m_InBetweenTurns == false)
                {
                    // When a turn runs out, the countdown is reused for the gap between turns.
                    // Example: 10 s per turn plus 3 s between turns gives 13 s per player. The
                    // check below cannot fire in the same frame unless m_SecondsBetweenTurns is 0
                    // or less.
                    m_CurrentTurnTime = m_SecondsBetweenTurns;
                    m_InBetweenTurns = true;

                    // Finished turn, player has to wait before starting next; go ahead and pass off turn marker
                    photonView.RPC("RaiseTurnBasedEvents", PhotonTargets.All, false, false, m_InBetweenTurns);
                }

                // Waiting between players turns is over - proceed to next player anyway
                if (m_CurrentTurnTime <= 0.0f && m_InBetweenTurns == true)
                {
                    IncrementTurn();
                }
            }
        }
        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT END   ///////////////////////
        /// </summary>

        // Decrement the game time remaining!
        if (GameManager.GetInstance.GetGameState() == GameManager.GameState.Active)
        {
            if (PhotonNetwork.isMasterClient)
            {
                m_GameTime -= Time.deltaTime;

                // Only the master counts the game clock down from 360 s, which is 6 minutes.
                // Sending to All means the master also applies its own value.
                photonView.RPC("SetGameTime", PhotonTargets.All, m_GameTime);
            }
        }
    }

    /// <summary>
    /// Callback once we join the lobby - join a specific room or a random matching one
    /// </summary>
    void OnJoinedLobby()
    {
        if (Tools.GetGameOptions().m_JoinSpecificRoom == true)
        {
            string roomName = Tools.GetGameOptions().m_JoinSpecificRoomName;
            // An empty or null name from the options falls back to a fixed room name, so
            // JoinOrCreateRoom always gets a value.
            if(string.IsNullOrEmpty(roomName) == true)
            {
                roomName = "Null Room";
            }

            RoomOptions roomOptions = new RoomOptions();
            roomOptions.maxPlayers = Tools.GetGameOptions().m_MaxPlayers;
            roomOptions.isOpen = true;
            // A private room is left out of the lobby list, so it can only be joined by its name.
            roomOptions.isVisible = !Tools.GetGameOptions().m_JoinSpecificRoomPrivate;
            roomOptions.customRoomProperties = m_RoomPropertiesTable;
            roomOptions.customRoomPropertiesForLobby = m_RoomPropertiesInLobby;

            PhotonNetwork.JoinOrCreateRoom(roomName, roomOptions, null);
        }
        else
        {
            // The full property table must match. A maxPlayers filter of 0 matches rooms of any
            // size.
            PhotonNetwork.JoinRandomRoom(m_RoomPropertiesTable, 0);
        }
    }

    /// <summary>
    /// Callback once we join a room, create the character we use for that room if we are the master client,
    /// and start the bot countdown.
    /// </summary>
    void OnJoinedRoom()
    {
        UpdateConnectionLog("Joining room " + PhotonNetwork.room.name);
        CurrentRoomName = PhotonNetwork.room.name;

        // Only do this for the master client, otherwise we'd duplicate effort
        if (PhotonNetwork.isMasterClient == true)
        {
            // Assign the team we were assigned and get us a spawn in there, for us
            int teamNum = DetermineTeamAffiliation(PhotonNetwork.player);
            GameObject selectedSpawn = DetermineTeamSpawnPoint(PhotonNetwork.player, teamNum);

            // Now spawn us in
            SpawnPlayer(PhotonNetwork.player, selectedSpawn, teamNum);

            // When joining a room kick off the bot countdown timer
            m_bStartAIBotCountdown = true;
        }

        ChatHandler.GetInstance.JoinPrivateChatRoom(PhotonNetwork.room.name);
        NetworkSimulationUIManager.GetInstance.CreateUI();
    }

    void OnPhotonRandomJoinFailed()
    {
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.maxPlayers = Tools.GetGameOptions().m_MaxPlayers;
        roomOptions.isOpen = true;
        roomOptions.isVisible = true;
        roomOptions.customRoomProperties = m_RoomPropertiesTable;
        roomOptions.customRoomPropertiesForLobby = m_RoomPropertiesInLobby;

        // A null name lets the server generate a unique room name.
        PhotonNetwork.CreateRoom(null, roomOptions, null);

        UpdateConnectionLog("Can't join random room! Creating a new one...");

		Analytics.GetInstance.LogException("Photon Random Room join failed",false);
    }

    /// <summary>
    /// Callback when another player connects to the room
    /// </summary>
    /// <param name="newPlayer"></param>
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        UpdateConnectionLog(newPlayer.name + " has connected");

        // The newly connected player needs a spawn point assigned and to be spawned in, only master client
        // does this bookkeeping. Other clients are just spawned in via the RPC SpawnPlayerRPC()
        if (PhotonNetwork.isMasterClient == true)
        {
            // Assign the team and get us a spawn in that team
            int teamNum = DetermineTeamAffiliation(newPlayer);
            GameObject selectedSpawn = DetermineTeamSpawnPoint(newPlayer, teamNum);

            // Now spawn us in
            SpawnPlayer(newPlayer, selectedSpawn, teamNum);
        }
			
		// Logged on every client each time anyone connects, not only on the master.
		Analytics.GetInstance.LogMatchMakingEvent(PhotonNetwork.room.name, null, "startMatch");
        Splunk.GetInstance.BreadCrumb("startMatch");

		{
        	// A full room always starts at once, whatever the mode or team balance.
        	if(PhotonNetwork.isMasterClient == true && PhotonNetwork.room.playerCount == PhotonNetwork.room.maxPlayers)
        	{
        	    ForceMultiplayerStart();
        	}
			else if (PhotonNetwork.isMasterClient == true && PhotonNetwork.room.playerCount > 1 && Tools.GetGameOptions().HasMultiplayerStarted() == false)
	        {
				// Team mode needs an even head count before a start is offered. Example: 3 players
				// leaves the button hidden and 4 players shows it. Squad modes start as soon as a
				// second player is in.
				if((Tools.GetGameOptions().m_TeamMode == true && PhotonNetwork.room.playerCount % 2 == 0) || Tools.GetGameOptions().m_TeamMode == false)
				{
					m_MultiplayerGameUI.transform.FindChild("ForceStart").gameObject.SetActive(true);
					// Force start immediately if we're competing in a squad mode
					if (Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSquadBased || Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSelectableSquad)
					{
						ForceMultiplayerStart();
					}
				}
				else
				{
					m_MultiplayerGameUI.transform.FindChild("ForceStart").gameObject.SetActive(false);
				}
	        }

        }
    }

    /// <summary>
    /// Callback when a player leaves the room - frees up his team and spawn point before the game starts,
    /// or ends the game by surrender if he quits during it
    /// </summary>
    /// <param name="quitter">The player who disconnected</param>
    void OnPhotonPlayerDisconnected(PhotonPlayer quitter)
    {
        UpdateConnectionLog(quitter.name + " has disconnected");

        // A count of 1 or less means the host is alone, so no start is offered.
        if (PhotonNetwork.isMasterClient == true && PhotonNetwork.room.playerCount <= 1 && Tools.GetGameOptions().HasMultiplayerStarted() == false)
        {
            //Turn back off force start button if player count is insufficient to start
            m_MultiplayerGameUI.transform.FindChild("ForceStart").gameObject.SetActive(false);
        }

        // If we haven't yet started playing in the cooldown zone - the countdown period when children can pick characters to their liking -
        // then we free up the team/spawn point to be used by someone else when they join the game
        if (Tools.GetGameOptions().HasMultiplayerStarted() == false)
        {
            // Free up his team
            int teamNum = -1;
            // Before the start, leaving gives back the player's team slot and spawn, so the next
            // joiner fills the gap. Only the team-mode counters go down; m_TeamAssignment does
            // not.
            if (m_TeamAffiliationDict.TryGetValue(quitter, out teamNum) == true)
            {
                m_TeamAffiliationDict.Remove(quitter);

                if (Tools.GetGameOptions().m_TeamMode == true)
                {
                    if (teamNum == 0)
                    {
                        m_TeamCountA--;
                    }
                    else if (teamNum == 1)
                    {
                        m_TeamCountB--;
                    }
                }
            }

            // Free up his spawn
            GameObject lastSpawn = null;
            if (m_SpawnPointDict.TryGetValue(quitter, out lastSpawn) == true)
            {
                m_SpawnPointDict.Remove(quitter);
                if(lastSpawn != null)
                {
                    m_AvailableSpawnPoints.Add(lastSpawn);
                }
                
                // The list is sorted again so that team-mode spawn selection still picks by spawn
                // order after the point is returned.
                m_AvailableSpawnPoints.Sort(SortBySpawnOrder);
            }
        }
        else if(quitter != PhotonNetwork.player)
        {
            // Player has quit DURING A GAME, AFTER the cooldown period where you can setup your squad
            KiwiDebug.Trace(Verbosity.eAll, "<color=#ff00ff>Player quit during game</color>");
            Singleton<EventManager>.GetInstance().SendEvent(EventID.OnWinConditionSurrender, null);
        }
    }

    /// <summary>
    /// Callback invoked when we can't connect to the cloud - display an error
    /// </summary>
    void OnFailedToConnectToPhoton()
    {
        UpdateConnectionLog("Failed to connect to Photon!");
        // Error code 1 means a connection failure. SetUpScene uses 2 for a level that fails to
        // load.
        m_NetworkErrorCode = 1;

		Analytics.GetInstance.LogException("Failed to connect to Photon",false);
    }
    

    /// <summary>
    /// Retrieve a pointer to the player that's been spawned in by this manager instance
    /// </summary>
    public GameObject GetSpawnedPlayer()
    {
        return m_SpawnedPlayer;
    }

    /// <summary>
    /// Turns on singleplayer mode, where the map gets reloaded, leaves the online servers
    /// and causes 100% of the enemies to play (as opposed to a small squad of 1 - 3 players)
    /// </summary>
    public void ForceSinglePlayerStart()
    {
        // Once leaving has begun, a running bot countdown must not restart an offline match.
        if(m_bLeavingGame == true) return;

        Tools.GetGameOptions().m_SinglePlayerMode = true;

        PhotonNetwork.Disconnect();
        PhotonNetwork.offlineMode = true;

        // Online team and spawn assignments are discarded so the offline room starts with fresh
        // counts and every spawn free.
        ResetAllTeamsAndSpawns();

        // The suffix is an integer from 0 to 998.
        string levelName = Tools.GetGameOptions().m_MultiplayerLevelPrefab + "_SP" + Random.Range(0, 999);
        {
            ExitGames.Client.Photon.Hashtable roomPropertiesTable = new ExitGames.Client.Photon.Hashtable {
                { "Map", levelName },
                { "GameMode", Tools.GetGameOptions().m_TeamMode },
                { "FriendlyFire", Tools.GetGameOptions().m_FriendlyFire },
                { "TurnBased", Tools.GetGameOptions().m_EnableTurnBasedGameplay }
            };
            
            PhotonNetwork.JoinRandomRoom(roomPropertiesTable, 0);
        }

        // Must follow the join, because ForceMultiplayerStart reads PhotonNetwork.room.
        ForceMultiplayerStart();

        // Single player replaces the list ForceMultiplayerStart just built, so these lines must
        // come after that call. Both slots hold the local player: index 0 is the human turn and
        // index 1 is the CPU turn, because IncrementTurn only hands the turn back when the index
        // returns to 0.
        m_PlayerTurnList = new PhotonPlayer[2];
        m_PlayerTurnList[0] = PhotonNetwork.playerList[0];
        m_PlayerTurnList[1] = PhotonNetwork.playerList[0];

        ToggleTheOvermind();
    }

    /// <summary>
    /// Called when we want to start the multiplayer game immediately
    /// </summary>
    public void ForceMultiplayerStart()
    {
        // Allow no more players to join
        PhotonNetwork.room.open = false;

        // Fill in with bots if needed
        PopulateWithBots();

        // Tell everyone we're starting AFTER we've done everything else we need to do, so cooldown
        // doesn't start until we're really ready!
        ForceMultiplayerStartRPC();

        // Send the signal affecting everyone else minus self
        photonView.RPC("ForceMultiplayerStartRPC", PhotonTargets.Others);

        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT START ///////////////////////
        /// </summary>    
        m_PlayerTurnList = PhotonNetwork.playerList;
        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT END   ///////////////////////
        /// </summary>
    }
    /// <summary>
    /// Runs on every client. It stops the bot countdown, and it makes players who leave count as
    /// surrendering rather than freeing their slot. The master client opens with the turn.
    /// </summary>
    [RPC]
    public void ForceMultiplayerStartRPC()
    {
        KiwiDebug.ColorLog("============================ GAME BEGINS ============================");

        // From now on OnPhotonPlayerDisconnected treats a departure as surrender instead of
        // freeing the player's team and spawn.
        Tools.GetGameOptions().SetMultiplayerStarted(true);

        // Remove the start button when someone hits the start button
        m_MultiplayerGameUI.transform.FindChild("ForceStart").gameObject.SetActive(false);

        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT START ///////////////////////
        /// </summary>
        m_IsMyTurn = PhotonNetwork.isMasterClient;
        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT END   ///////////////////////
        /// </summary>
    }

    /// <summary>
    /// Leaves the game, disconnects from the cloud, and returns to the main menu
    /// </summary>
    public void Reconnect()
    {
        DisconnectAndGoToMainMenu();
        return;
    }

    /// <summary>
    /// Disconnects from the multiplayer cloud server, removing this player from play.
    /// Does not respawn.
    /// </summary>
    public void DisconnectAndGoToMainMenu()
    {
        // The flag is set before disconnecting so that Update cannot call ForceSinglePlayerStart
        // during the exit.
        m_bLeavingGame = true;

        m_MultiplayerGameUI.transform.FindChild("ForceStart").gameObject.SetActive(false);

        PhotonNetwork.Disconnect();
        // The start flag is cleared so the next scene begins in the pre-game state.
        Tools.GetGameOptions().SetMultiplayerStarted(false);

        ChatHandler.GetInstance.LeavePrivateChatRoom();
        NetworkSimulationUIManager.GetInstance.DestroyUI();
        Application.LoadLevel("MainMenu");

        return;
    }


    /////////////////////////////////////////////////////////////////////////////////
    // PRIVATE FUNCTIONS
    /////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Assigns the player either to the red or blue team and keep track of how many players on each team
    /// </summary>
    /// <param name="newPlayer"></param>
    int DetermineTeamAffiliation(PhotonPlayer newPlayer)
    {
        int team = -1;

        if (Tools.GetGameOptions().m_TeamMode == true)
        {
            // See who has fewer people between the two teams, then assign that team to him
            if (m_TeamCountA > m_TeamCountB)
            {
                m_TeamCountB++;
                team = 1;
            }
            else
            {
                m_TeamCountA++;
                team = 0;
            }
        }
        else
        {
            // Otherwise just assign them each to a unique and differing team
            team = m_TeamAssignment;
            m_TeamAssignment++;
        }

        // If you're not a bot, log your team assignment and match future spawns to your team
        if (newPlayer != null)
        {
            m_TeamAffiliationDict.Add(newPlayer, team);
        }
        UpdateConnectionLog("Determined to be team " + team);

        return team;
    }

    /// <summary>
    /// Sorts spawn points by their spawn order
    /// </summary>
    static int SortBySpawnOrder(GameObject o1, GameObject o2)
    {
        MultiplayerSpawnPoint info1 = o1.GetComponent<MultiplayerSpawnPoint>();
        MultiplayerSpawnPoint info2 = o2.GetComponent<MultiplayerSpawnPoint>();

        int order1 = (info1) ? (info1.m_SpawnOrder) : 0;
        int order2 = (info2) ? (info2.m_SpawnOrder) : 0;

        return (order1 - order2);
    }

    /// <summary>
    /// Given the player and team this will assign some other non-spawned location to this player
    /// </summary>
    /// <param name="newPlayer"></param>
    /// <param name="teamNum"></param>
    GameObject DetermineTeamSpawnPoint(PhotonPlayer newPlayer, int teamNum)
    {
        // We ignore teams we were unable to assign
        if (teamNum < 0)
        {
            return null;
        }
        
        // Make sure we have a place to spawn! If there's not enough spawn points, we have a buggy map
        // so send a big fat error message
        if (m_AvailableSpawnPoints.Count < 1)
        {
            string spawnLessMessage = "WARNING: No spawn points left! There's too many players for this map";
            UpdateConnectionLog(spawnLessMessage);
            Debug.Log(spawnLessMessage);

            GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("MultiplayerSpawn");
            foreach (GameObject spawn in spawnPoints)
            {
                m_AvailableSpawnPoints.Add(spawn);
            }

            m_AvailableSpawnPoints.Sort(SortBySpawnOrder);
        }

        GameObject selectedSpawn = null;

        // If we're in team mode, try and pick spawn points intended for our team
        if (Tools.GetGameOptions().m_TeamMode == true)
        {
            List<GameObject> matchingTeamAvailableSpawns = new List<GameObject>();
            foreach (GameObject spawnObj in m_AvailableSpawnPoints)
            {
                MultiplayerSpawnPoint spawnPoint = spawnObj.GetComponent<MultiplayerSpawnPoint>();
                if (spawnPoint && spawnPoint.m_SpawnPointTeamID == teamNum)
                {
                    matchingTeamAvailableSpawns.Add(spawnObj);
                }
            }

            if (matchingTeamAvailableSpawns.Count > 0)
            {
                // The list is kept sorted by m_SpawnOrder, so this is the lowest-order free spawn
                // of the team.
                selectedSpawn = matchingTeamAvailableSpawns[0];
            }
        }

        // When not in team mode, or we can't find matches, choose an arbitrary spot
        if (selectedSpawn == null)
        {
            // Random.Range with ints excludes the upper bound, so the index is always inside the
            // list. This is used outside team mode, or when the team has no free spawn left.
            selectedSpawn = m_AvailableSpawnPoints[Random.Range(0, m_AvailableSpawnPoints.Count)];
        }

        // The spawn taken here stays unavailable until the player leaves before the start, or
        // until ResetAllTeamsAndSpawns runs.
        m_AvailableSpawnPoints.Remove(selectedSpawn);

        // Player is null if it's a bot, don't want to log them
        if (newPlayer != null)
        {
            m_SpawnPointDict.Add(newPlayer, selectedSpawn);
        }
        UpdateConnectionLog("Assigning spawn point " + selectedSpawn.name);

        return selectedSpawn;
    }

    /// <summary>
    /// Zeros the team stats and the spawn points so we can start a new online match
    /// </summary>
    void ResetAllTeamsAndSpawns()
    {
        m_TeamCountA = 0;
        m_TeamCountB = 0;
        m_TeamAssignment = 0;
        m_TeamAffiliationDict = new Dictionary<PhotonPlayer, int>();
        m_SpawnPointDict = new Dictionary<PhotonPlayer, GameObject>();

        m_AvailableSpawnPoints = new List<GameObject>();
        GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("MultiplayerSpawn");
        foreach (GameObject spawn in spawnPoints)
        {
            m_AvailableSpawnPoints.Add(spawn);
        }
        m_AvailableSpawnPoints.Sort(SortBySpawnOrder);

        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT START ///////////////////////
        /// </summary>
        m_SpawnedBotList = new List<GameObject>();
        m_SpawnedEnemyBotList = new List<GameObject>();
        m_CurrentActiveBotInSquad = 0;
        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT END   ///////////////////////
        /// </summary>
    }

    /// <summary>
    /// Spawns a given player in whether you are the master client or not!
    /// The difference is whether the player is local or not
    /// </summary>
    /// <param name="newPlayer"></param>
    /// <param name="selectedSpawn"></param>
    /// <param name="teamNum"></param>
    void SpawnPlayer(PhotonPlayer newPlayer, GameObject selectedSpawn, int teamNum)
    {
        if (selectedSpawn == null || teamNum < 0)
        {
            string errMsg = "ERROR! Could not spawn with a null spawn point or a team of " + teamNum;
            UpdateConnectionLog(errMsg);
            KiwiDebug.ErrorMsg(errMsg);
        }

        // Perform the actual spawn
        Vector3 spawnPos = selectedSpawn.transform.position;
        Quaternion spawnRot = selectedSpawn.transform.rotation;
        string spawnName = selectedSpawn.name;

        string logMessage = string.Empty;

        // If it's just me, locally spawn within the game world, and bypass the IPC
        if (newPlayer == PhotonNetwork.player)
        {
            SpawnPlayerRPC(spawnName, spawnPos, spawnRot, teamNum);
            AssignTeamRPC(teamNum);

            logMessage = "Host player";
        }
        // Otherwise spawn all the other players locally
        else
        {
            // A targeted RPC: the joining client runs SpawnPlayerRPC itself, so the character it
            // creates with PhotonNetwork.Instantiate belongs to that client.
            photonView.RPC("SpawnPlayerRPC", newPlayer, spawnName, spawnPos, spawnRot, teamNum);
            photonView.RPC("AssignTeamRPC", newPlayer, teamNum);

            logMessage = "Player " + newPlayer.name;
        }

        logMessage += " assigned to team " + teamNum + " in spawn " + spawnName + " - " + spawnPos.ToString();
        UpdateConnectionLog(logMessage);
        Debug.Log(logMessage);
    }

    /// <summary>
    /// Helper function for spawning in the player regardless of what team we're on - used by both
    /// RPC and non-RPC spawns.
    /// </summary>
    /// <param name="spawnName"></param>
    /// <param name="spawnPos"></param>
    /// <param name="spawnRot"></param>
    /// <param name="teamNum"></param>
    [RPC]
    public void SpawnPlayerRPC(string spawnName, Vector3 spawnPos, Quaternion spawnRot, int teamNum)
    {
        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT START ///////////////////////
        /// </summary>
        if (Tools.GetGameOptions().m_SelectedSquadMembers.Count >= 3)
        {
            // Only the third chosen squad member decides the player's own prefab, and any other
            // value falls back to the Archer. The entry is not removed here, so a later CreateBot
            // call can still take it.
            CharacterType enumType = Tools.GetGameOptions().m_SelectedSquadMembers[2];
            string characterClassName = string.Empty;

            switch (enumType)
            {
                case CharacterType.Archer:
                    characterClassName = "Prefabs/NC_Archer";
                    break;
                case CharacterType.Jester:
                    characterClassName = "Prefabs/NC_Jester";
                    break;
                case CharacterType.Shadow:
                    characterClassName = "Prefabs/NC_Shadow";
                    break;
                case CharacterType.Wizard:
                    characterClassName = "Prefabs/NC_Wizard";
                    break;
                case CharacterType.Angel:
                    characterClassName = "Prefabs/NC_Angel";
                    break;
                default:
                    characterClassName = "Prefabs/NC_Archer";
                    break;
            }

            Tools.GetGameOptions().m_SelectedCharacter = characterClassName;
        }
        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT END   ///////////////////////
        /// </summary>

        GameObject character = PhotonNetwork.Instantiate(Tools.GetGameOptions().m_SelectedCharacter, spawnPos, spawnRot, 0);

        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT START ///////////////////////
        /// </summary>
        if (Tools.GetGameOptions().m_SinglePlayerMode == true && teamNum == 0)
        {
            m_SpawnedPlayer = character;
        }
        else if(Tools.GetGameOptions().m_SinglePlayerMode == false)
        {
            m_SpawnedPlayer = character;
        }
        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT END   ///////////////////////
        /// </summary>

        Camera.main.GetComponent<CameraControl>().Reset();
        spawnLocation = spawnPos;

        string message = "Spawning " + m_SpawnedPlayer.name + " in " + spawnName;
        UpdateConnectionLog(message);
        Debug.Log(message);

        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT START ///////////////////////
        /// </summary>
        if (Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSquadBased || Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSelectableSquad)
        {
            // Support for 2 player squad starts
            if (Tools.GetGameOptions().m_SinglePlayerMode == true && teamNum != 0)
            {
                m_SpawnedEnemyBotList.Add(m_SpawnedPlayer);
            }
            else
            {
                m_SpawnedBotList.Add(m_SpawnedPlayer);
            }
        }
        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT END   ///////////////////////
        /// </summary>

        photonView.RPC("SetOpponentName", PhotonTargets.OthersBuffered, Tools.GetGameOptions().m_PlayerName);
    }

    /// <summary>
    /// Spawns a random NetworkCharacter in to fill either the red or blue team at the given spawn point
    /// </summary>
    /// <param name="selectedSpawn">The spawn point we're placing the bot in</param>
    /// <param name="teamNum">The color team we're assigning this bot to</param>
    public void SpawnBot(GameObject selectedSpawn, int teamNum)
    {
        // Only the master client spawns bots this way. Other callers get a warning and nothing is
        // created.
        if(PhotonNetwork.isMasterClient == false || selectedSpawn == null || teamNum < 0)
        {
            Debug.Log("WARNING: Something went wrong when spawning a bot!");
            return;
        }
        
		Vector3 spawnPos = selectedSpawn.transform.position;
		Quaternion spawnRot = selectedSpawn.transform.rotation;

        // Offline enemy bots ignore the chosen squad and roll a random class out of the first
        // four.
        bool bForceRandom = (PhotonNetwork.offlineMode == true && teamNum != 0);
        GameObject newBot = CreateBot(spawnPos, spawnRot, bForceRandom);

        // Give him a name related to his character class
        string botName = newBot.GetComponent<NetworkCharacterView>().m_CharacterType.ToString() + Random.Range(10, 99);
        newBot.GetComponent<PhotonView>().RPC("SetPlayerName", PhotonTargets.AllBuffered, botName);

        // Put him on the correct team!
        newBot.GetComponent<PhotonView>().RPC("SetPlayerTeam", PhotonTargets.AllBuffered, teamNum);
        
        // By default AI should be on for Hero Rush and Other modes
        newBot.GetComponent<PhotonView>().RPC("EnableAI", PhotonTargets.AllBuffered, true);

        string logMessage = "AI bot " + botName + " assigned to team " + teamNum + " in spawn " + selectedSpawn.name + " - " + spawnPos.ToString();
        UpdateConnectionLog(logMessage);
        Debug.Log(logMessage);

        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT START ///////////////////////
        /// </summary>
        if (Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSquadBased || Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSelectableSquad)
        {
            // AI should be off for CC and RCS modes
            newBot.GetComponent<PhotonView>().RPC("EnableAI", PhotonTargets.AllBuffered, false);

            if (Tools.GetGameOptions().m_SinglePlayerMode == true && teamNum != 0)
            {
                m_SpawnedEnemyBotList.Add(newBot);
            }
            else
            {
                m_SpawnedBotList.Add(newBot);
                // In squad modes the most recently spawned own-team bot becomes the active
                // character.
                m_SpawnedPlayer = newBot;
            }
        }
        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT END   ///////////////////////
        /// </summary>
    }

    /// <summary>
    /// As we spawn bots on the server start, we want to replicate them on the clients as well
    /// so do it in the RPC for bots!
    /// </summary>
    [RPC]
    public void SpawnBotRPC(Vector3 pos, Quaternion rot, int teamNum)
    {
        // Runs on a non-master client. The bot is created here with a random class, or from this
        // client's own squad selection.
        GameObject newBot = CreateBot(pos, rot);

        // Give him a name related to his character class
        string botName = newBot.GetComponent<NetworkCharacterView>().m_CharacterType.ToString() + Random.Range(10, 99);
        newBot.GetComponent<PhotonView>().RPC("SetPlayerName", PhotonTargets.AllBuffered, botName);

        // Put him on the correct team!
        newBot.GetComponent<PhotonView>().RPC("SetPlayerTeam", PhotonTargets.AllBuffered, teamNum);

        // By default AI on
        newBot.GetComponent<PhotonView>().RPC("EnableAI", PhotonTargets.AllBuffered, true);

        string logMessage = "AI bot " + botName + " assigned to team " + teamNum + " in spawn ??? - " + pos.ToString();
        UpdateConnectionLog(logMessage);
        Debug.Log(logMessage);

        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT START ///////////////////////
        /// </summary>
        if (Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSquadBased || Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSelectableSquad)
        {
            // AI off for CC or RCS
            newBot.GetComponent<PhotonView>().RPC("EnableAI", PhotonTargets.AllBuffered, false);

            if (Tools.GetGameOptions().m_SinglePlayerMode == true && teamNum != 0)
            {
                m_SpawnedEnemyBotList.Add(newBot);
            }
            else
            {
                m_SpawnedBotList.Add(newBot);
                m_SpawnedPlayer = newBot;
            }
        }
        /// <summary>
        /// /////////////////////////////// TURN BASED EDIT END   ///////////////////////
        /// </summary>
    }

    /// <summary>
    /// Assigns the given team to the local player.
    /// Important for simple IFF - is the thing painted red or blue and is it damaging
    /// the right team
    /// </summary>
    /// <param name="teamID"></param>
    [RPC]
    public void AssignTeamRPC(int teamID)
    {
        Tools.GetPlayer().GetComponent<PhotonView>().RPC("SetPlayerTeam", PhotonTargets.AllBuffered, teamID);

        string message = "Assigning " + m_SpawnedPlayer.name + " to team " + teamID;
        UpdateConnectionLog(message);
        Debug.Log(message);
    }

    /// <summary>
    /// Gets the total count of all connected players in the room
    /// </summary>
    public int GetNumConnectedPlayers()
    {
        int playerCount = 0;
        // Returns 0 when not in a room.
        if (PhotonNetwork.room != null)
        {
            playerCount = PhotonNetwork.room.playerCount;
        }

        return playerCount;
    }

    /// <summary>
    /// Called in order to add three bots to every player in the game, making it possible for a player
    /// to "team up" with his companions to defeat the game's AI on a squad basis, or battle individual
    /// AI when in single player against a CPU.
    /// </summary>
    public void PopulateWithBots()
    {
        // The player count includes humans. Offline, the cap comes from the options instead of the
        // room.
        int newPlayerCount = PhotonNetwork.room.playerCount;
        int maxPlayerCount = PhotonNetwork.room.maxPlayers;
        if(PhotonNetwork.offlineMode == true)
        {
            maxPlayerCount = Tools.GetGameOptions().m_MaxPlayers;
        }

        // Fills the match up to three characters per player slot, with humans counting toward that
        // total. Example: maxPlayers 2 with 2 humans gives a target of 6, so 4 bots are added.
        // With 1 human, 5 bots are added. Each bot takes a team and a spawn point the same way a
        // human does.
        while (newPlayerCount < maxPlayerCount * 3)
        {
            UpdateConnectionLog((maxPlayerCount * 3 - newPlayerCount) + " free spots left; adding a bot...");

            newPlayerCount++;
            AddBot();
        }
    }

    public void AddBot()
    {
        // Drop a bot in somewhere
        int teamNum = DetermineTeamAffiliation(null);
        GameObject selectedSpawn = DetermineTeamSpawnPoint(null, teamNum);

        // In squad modes bots for our own team are spawned here, the others by their owners
        if (Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSquadBased || Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSelectableSquad)
        {
            // If it's on our own team, just spawn it in as normal
            if (teamNum == Tools.GetPlayer().GetComponent<NetworkCharacter>().GetPlayerTeam())
            {
                SpawnBot(selectedSpawn, teamNum);
            }
            // Offline there's no one else, so spawn the enemy bot here too
            else if (PhotonNetwork.offlineMode == true)
            {
                SpawnBot(selectedSpawn, teamNum);
            }
            // Otherwise instruct the other clients to spawn it in via RPC
            else
            {
				// In squad modes, enemy-team bots are created by the other client from this
				// buffered RPC, so each side owns its own squad. Buffering also delivers it to
				// clients that receive it later.
				photonView.RPC("SpawnBotRPC", PhotonTargets.OthersBuffered, selectedSpawn.transform.position, selectedSpawn.transform.rotation, teamNum);
            }
        }
        else
        {
            // If we're in the FFA team, just spawn bots anywhere
            SpawnBot(selectedSpawn, teamNum);
        }
    }

    /// <summary>
    /// Toggle the use of the engine-wide bot brain on and off
    /// </summary>
    public void ToggleTheOvermind()
    {
        // Flips the current state, then applies that same state to each bot's AIBase. Single
        // player uses the enemy bots and online uses the local squad, so the two always match.
        bool setAI = !GameObjectExtensions.GetActive(m_Overmind);
        m_Overmind.SetActive(setAI);

        if (Tools.GetGameOptions().m_SinglePlayerMode == true)
        {
            // Turn off all AIs
            foreach (GameObject bot in m_SpawnedEnemyBotList)
            {
                AIBase aiScript = bot.GetComponent<AIBase>();
                if (aiScript != null)
                {
                    aiScript.enabled = setAI;
                }
            }
        }
        else
        {
            // Turn off all AIs
            foreach (GameObject bot in m_SpawnedBotList)
            {
                AIBase aiScript = bot.GetComponent<AIBase>();
                if (aiScript != null)
                {
                    aiScript.enabled = setAI;
                }
            }
        }
        Transform toggleOvermindButton = m_MultiplayerGameUI.transform.FindChild("ToggleOvermind");
        if (setAI)
        {
            toggleOvermindButton.FindChild("Text").GetComponent<Text>().text = "Disengage Autopilot";
        }
        else
        {
            toggleOvermindButton.FindChild("Text").GetComponent<Text>().text = "Engage Autopilot";
        }
    }

    /// <summary>
    /// Simple getter for the game time
    /// </summary>
    /// <returns></returns>
    public float GetGameTime()
    {
        return m_GameTime;
    }

    [RPC]
    protected void SetGameTime(float currentTimeLeft)
    {
        m_GameTime = currentTimeLeft;
    }

    /// <summary>
    /// Gets you the name of the team you're playing against, if single player to the opposing bots!
    /// If online, to the friends name
    /// </summary>
    /// <returns></returns>
    public string GetOpponentName()
    {
        // Single player always reports the CPU team, whatever name arrived by RPC.
        if (Tools.GetGameOptions().m_SinglePlayerMode == true)
        {
            m_OpponentName = "CPU Team";
        }

        return m_OpponentName;
    }
    
    [RPC]
    public void SetOpponentName(string name)
    {
        m_OpponentName = name;
    }

    /// <summary>
    /// /////////////////////////////// TURN BASED EDIT START ///////////////////////
    /// </summary>
    [RPC]
    protected void SetCurrentTurn(bool bIsMyTurn, bool bAllPlayersTookATurn)
    {
        // Events must be raised before m_IsMyTurn is overwritten. RaiseTurnBasedEvents detects a
        // change by comparing the old m_IsMyTurn with the new bIsMyTurn, so swapping these two
        // lines would hide every local or remote turn-ended event.
        RaiseTurnBasedEvents(bIsMyTurn, bAllPlayersTookATurn, false);
        m_IsMyTurn = bIsMyTurn;
        
        
        // The turn arrived but Tools.GetPlayer returns null. Plain turn-based mode gives the turn
        // straight back to the master. Squad modes first try to move on to the next living squad
        // bot.
        if (bIsMyTurn == true && Tools.GetPlayer() == null)
        {
            if(Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeTurnBased)
            {
                photonView.RPC("IncrementTurn", PhotonTargets.MasterClient);
            }
            else if(Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSquadBased || Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSelectableSquad)
            {
                if (m_SpawnedBotList.Count > 0)
                {
                    SelectNextCharacter();
                }
                else
                {
                    Debug.Log("ERROR: We have no more bots to control, but the game has not ended!");
                    photonView.RPC("IncrementTurn", PhotonTargets.MasterClient);
                }
            }

        }

        // Still no player, e.g. after asking for the next turn: nothing to hand the turn to here.
        if(Tools.GetPlayer() == null)
        {
            return;
        }

        Tools.GetPlayer().GetComponent<PhotonView>().RPC("SetMyTurn", PhotonTargets.All, bIsMyTurn);

        // Only ModeSquadBased moves to a new character on every turn. In ModeSelectableSquad the
        // player chooses through SelectSpecificCharacter.
        if (bIsMyTurn == true && Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSquadBased)
        {
			// Set the last player's turn, i.e. the one we are currently playing, to false
            Tools.GetPlayer().GetComponent<PhotonView>().RPC("SetMyTurn", PhotonTargets.All, false);
            
            // Select the next character "of our team" that is now taking our turn
            SelectNextCharacter();
            
            // Start our next characters turn
            Tools.GetPlayer().GetComponent<PhotonView>().RPC("SetMyTurn", PhotonTargets.All, true);
        }
    }

    [RPC]
    public void IncrementTurn()
    {
        if (PhotonNetwork.isMasterClient == true)
        {
            m_CurrentTurnTime = m_SecondsPerTurn;
            m_InBetweenTurns = false;
            bool allPlayersTookATurn = false;

            // Increment turn state
            m_CurrentPlayerTurn++;

            // Wraps the turn index, and only a wrap counts as a completed round. Example: with 2
            // entries, index 1 becomes 2, is reset to 0, and allPlayersTookATurn is true.
            if (m_CurrentPlayerTurn >= m_PlayerTurnList.Length)
            {
                m_CurrentPlayerTurn = 0;
                allPlayersTookATurn = true;
            }

            if (Tools.GetGameOptions().m_SinglePlayerMode == true)
            {
                // Single player only: the local client ends every turn, then takes the turn back
                // only at index 0. Index 1 is therefore a turn in which the local player is
                // inactive.
                SetCurrentTurn(false, allPlayersTookATurn);
                if (m_CurrentPlayerTurn == 0)
                {
                    SetCurrentTurn(true, false);
                }
            }
            else
            {
                // Start turns of enemy squad in a given state
                photonView.RPC("SetCurrentTurn", PhotonTargets.All, false, allPlayersTookATurn);

                // Start next turn by raising event on whatever players turn it is now
                photonView.RPC("SetCurrentTurn", m_PlayerTurnList[m_CurrentPlayerTurn], true, false);
            }
        }

        // This sits outside the master-client check, so every call counts a turn, even a call that
        // did not move the turn.
        m_CurrentTurnCount++;
    }

    [RPC]
    protected void SetTurnTimer(float time, bool inBetweenTurns)
    {
        // This mirrors the master's values each frame; it is not a countdown of its own.
        m_CurrentTurnTime = time;
        m_InBetweenTurns = inBetweenTurns;
    }

    [RPC]
    protected void RaiseTurnBasedEvents(bool bIsMyTurn, bool bAllPlayersTookATurn, bool bInBetweenTurns)
    {
        // Between turns just raise ending turn events
        if (bInBetweenTurns == true)
        {
            if (m_IsMyTurn == true)
            {
                Singleton<EventManager>.GetInstance().SendEvent(EventID.OnLocalPlayerTurnEnding, GetInstanceID());
            }
            else
            {
                Singleton<EventManager>.GetInstance().SendEvent(EventID.OnRemotePlayerTurnEnding, GetInstanceID());
            }

            return;
        }

        // Between turns end - raise global event every time
        if (bIsMyTurn == false)
        {
            Singleton<EventManager>.GetInstance().SendEvent(EventID.OnAnyPlayerTurnEnded, GetInstanceID());
        }

        // My player has changed his state to inactive
        if(m_IsMyTurn == true && bIsMyTurn == false)
        {
            Singleton<EventManager>.GetInstance().SendEvent(EventID.OnLocalPlayerTurnEnded, GetInstanceID());
        }

        // Remote state has changed to inactive
        if(m_IsMyTurn == false && bIsMyTurn == true)
        {
            Singleton<EventManager>.GetInstance().SendEvent(EventID.OnRemotePlayerTurnEnded, GetInstanceID());
        }

        // All players completed a round!
        if (bAllPlayersTookATurn == true)
        {
            Singleton<EventManager>.GetInstance().SendEvent(EventID.OnAllPlayerTurnsEnded, GetInstanceID());
        }
    }

    private void SelectNextCharacter()
    {
        // Update the active button images before switching characters
        GameObject.Find("MainCanvas").GetComponent<PlayerUI>().UpdateButtonImages();
        
        // Increment selected character
        m_CurrentActiveBotInSquad++;

        // We've selected one too many; cycle it back to zero
        if (m_CurrentActiveBotInSquad >= m_SpawnedBotList.Count)
        {
            m_CurrentActiveBotInSquad = 0;
        }

        // Send final event to our next character saying he's selected
        if (m_SpawnedBotList.Count > m_CurrentActiveBotInSquad)
        {
            m_SpawnedPlayer = m_SpawnedBotList[m_CurrentActiveBotInSquad];
            m_SpawnedPlayer.GetComponent<NetworkCharacter>().OnCharacterSelected();
        }
    }

    public void SelectSpecificCharacter(int botIndex)
    {
        // Sanitize input
        if (botIndex < 0 || botIndex > m_SpawnedBotList.Count - 1)
        {
            botIndex = 0;
        }

        // Update the active button images before switching characters
        GameObject.Find("MainCanvas").GetComponent<PlayerUI>().UpdateButtonImages();

        m_SpawnedPlayer = m_SpawnedBotList[botIndex];
        m_SpawnedPlayer.GetComponent<NetworkCharacter>().OnCharacterSelected();

        // If it's currently our turn all characters are on a single mode - so they have to all have our turn states
        if(m_IsMyTurn == true && Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSelectableSquad)
        {
            // Selectable squad: every own bot is switched off first, so only the chosen character
            // holds the turn.
            foreach (GameObject bot in m_SpawnedBotList)
            {
                bot.GetComponent<PhotonView>().RPC("SetMyTurn", PhotonTargets.All, false);
            }
            m_SpawnedPlayer.GetComponent<PhotonView>().RPC("SetMyTurn", PhotonTargets.All, true);
        }

        m_LastSelectedCharacter = botIndex;
    }

    public int GetLastSelectedCharacterIndex()
    {
        return m_LastSelectedCharacter;
    }

    public void SelectSpecificEnemyCharacter(int botIndex)
    {
        // Update the active button images before switching characters
        GameObject.Find("MainCanvas").GetComponent<PlayerUI>().UpdateButtonImages();

        m_SpawnedPlayer = m_SpawnedEnemyBotList[botIndex];
        m_SpawnedPlayer.GetComponent<NetworkCharacter>().OnCharacterSelected();

        // If it's currently not our turn bots are acting on their own - set the enemy turn states to match
        if (m_IsMyTurn == false)
        {
            // Off our turn, only the chosen enemy bot holds the turn.
            foreach (GameObject bot in m_SpawnedEnemyBotList)
            {
                bot.GetComponent<PhotonView>().RPC("SetMyTurn", PhotonTargets.All, false);
            }
            m_SpawnedPlayer.GetComponent<PhotonView>().RPC("SetMyTurn", PhotonTargets.All, true);
        }
    }

    /// <summary>
    /// Removes a character from the active party when a kill event is fired by that character
    /// </summary>
    /// <param name="deadCharacter"></param>
    public void KillBotCharacterInSquad(GameObject deadCharacter)
    {

        if (Tools.GetGameOptions().m_SinglePlayerMode == true)
        {
            // Single player tracks both squads, so the dead character is removed from the list
            // that matches its team.
            if (deadCharacter.GetComponent<NetworkCharacter>().GetPlayerTeam() == 0)
            {
                m_SpawnedBotList.Remove(deadCharacter);
            }
            else
            {
                m_SpawnedEnemyBotList.Remove(deadCharacter);
            }
        }
		else
        {
            // Only characters of our own team are tracked here
            if (deadCharacter.GetComponent<NetworkCharacter>().GetPlayerTeam() != Tools.GetPlayer().GetComponent<NetworkCharacter>().GetPlayerTeam())
            {
                return;
            }

            m_SpawnedBotList.Remove(deadCharacter);
        }
    }


    /////////////////////////////////////////////////////////////////////////////////
    // PRIVATE FUNCTIONS
    /////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// /////////////////////////////// TURN BASED EDIT START ///////////////////////
	/// </summary>
    protected GameObject CreateBot(Vector3 pos, Quaternion rot, bool bForceRandom = false)
    {
        GameObject newBot = null;

		int randomChance = Random.Range(0, 100);
        int charOptionNum = 5;
		if(bForceRandom == true)
        {
            // If you're in casual player vs CPU mode then make sure the computer uses a random 
            // class out of the first four
            charOptionNum = 4;
        }
        
        if (bForceRandom == false)
        {
            if (Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSquadBased || Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSelectableSquad)
            {
                if(Tools.GetGameOptions().m_SelectedSquadMembers.Count > 0)
                {
                    CharacterType enumType = Tools.GetGameOptions().m_SelectedSquadMembers[0];
                    // Each bot takes the next entry from the front of the chosen squad, so bots
                    // come out in selection order. Once the list is empty, the random roll decides
                    // the class.
                    Tools.GetGameOptions().m_SelectedSquadMembers.RemoveAt(0);

                    switch (enumType)
                    {
                        case CharacterType.Archer:
                            randomChance = 1;
                            break;
                        case CharacterType.Jester:
                            randomChance = 3;
                            break;
                        case CharacterType.Shadow:
                            randomChance = 2;
                            break;
                        case CharacterType.Wizard:
                            randomChance = 0;
                            break;
                        case CharacterType.Angel:
                            randomChance = 4;
                            break;
                        default:
                            // No input - do nothing
                            break;
                    }
                }            
            }
        }
        
        // Maps the roll to a prefab: 0 Wizard, 1 Archer, 2 Shadow, 3 Jester, 4 Angel. The squad
        // values set above are chosen so that modulo 5 lands on the matching class, e.g. Jester
        // gives 3 % 5 = 3. With charOptionNum 4, a remainder of 4 never occurs, so Angel is never
        // picked. Random.Range(0, 100) gives 0..99, which splits into 20 per class out of 5 or 25
        // per class out of 4.
        if (randomChance % charOptionNum == 0)
        {
            newBot = PhotonNetwork.Instantiate("Prefabs/NC_Wizard", pos, rot, 0);
        }
        else if (randomChance % charOptionNum == 1)
        {
            newBot = PhotonNetwork.Instantiate("Prefabs/NC_Archer", pos, rot, 0);
        }
        else if (randomChance % charOptionNum == 2)
        {
            newBot = PhotonNetwork.Instantiate("Prefabs/NC_Shadow", pos, rot, 0);
        }
        else if (randomChance % charOptionNum == 3)
        {
            newBot = PhotonNetwork.Instantiate("Prefabs/NC_Jester", pos, rot, 0);
        }
        else if(randomChance % charOptionNum == 4)
        {
            newBot = PhotonNetwork.Instantiate("Prefabs/NC_Angel", pos, rot, 0);
        }

        return newBot;
    }




    /// <summary>
    /// Appends a new log line to the end of the log, unless it repeats the last one
    /// </summary>
    /// <param name="nextLogLine"></param>
    void UpdateConnectionLog(string nextLogLine)
    {
        // Check to make sure we have a new log message
        if (nextLogLine != m_LastLogMessage)
        {
            m_LastLogMessage = nextLogLine;

            string newLog = "\n" + m_LastLogMessage;
            m_MultiplayerGameUI.transform.FindChild("LogPanel").transform.FindChild("LogText").GetComponent<Text>().text += newLog;
        }
    }

    /// <summary>
    /// Simple helper function to display the ping and room names and player counts and different settings on the player HUD
    /// </summary>
    void UpdateStatusText()
    {
        string outputPingString = string.Empty;
        string outputRoomInfoString = string.Empty;

        // Add the room info
        if (PhotonNetwork.room != null)
        {
            outputPingString += "Room name: " + PhotonNetwork.room.name;
            outputPingString += "\n" + PhotonNetwork.room.playerCount + " of " + PhotonNetwork.room.maxPlayers + " players connected";
        }

        outputPingString += "\nTeams: " + Tools.GetGameOptions().m_TeamMode + " - FF: " + Tools.GetGameOptions().m_FriendlyFire;
        outputPingString += "\nBuild version: " + Tools.GetBuildNumber();

        outputPingString += "\n" + PhotonNetwork.GetPing() + " ping to cloud";
        outputPingString += " - " + Tools.GetFPS() + " FPS";
        outputPingString += "\nMap: " + Tools.GetGameOptions().m_MultiplayerLevelPrefab;

        GameObject[] playerList = GameObject.FindGameObjectsWithTag("Player");
        foreach (GameObject player in playerList)
        {
            string playerNameText = string.Empty;

            NetworkCharacterView netView = player.GetComponent<NetworkCharacterView>();
            if (netView != null)
            {
                playerNameText += netView.GetPlayerName();
                bool isCurrentPlayerDead = (netView.m_CurrentHealth <= 0);
                // Removes the suffix Unity adds to instantiated names, leaving only the class
                // name.
                string className = netView.gameObject.name.Replace("(Clone)", string.Empty);

                // Add in team name if using team mode
                if (Tools.GetGameOptions().m_TeamMode == true)
                {
                    outputRoomInfoString += netView.GetPlayerTeam() + "_";
                }

                outputRoomInfoString += playerNameText + " - " + className + "\n";

                // Echo if the player is dead as well
                if (isCurrentPlayerDead == true)
                {
                    outputRoomInfoString += " - DEAD";
                }
            }
            else
            {
                Debug.Log("ERROR: Player " + player.name + " at " + player.transform.position + " has null NetworkCharacterView!?! There's " + playerList.Length + " players total");
            }
        }

        // Display all the output info in the UI
        m_MultiplayerGameUI.transform.FindChild("StatusPanel").transform.FindChild("PingText").GetComponent<Text>().text = outputPingString;
        m_MultiplayerGameUI.transform.FindChild("StatusPanel").transform.FindChild("RoomText").GetComponent<Text>().text = outputRoomInfoString;
    }

    /// <summary>
    /// Loads in the level and sets it online or offline
    /// </summary>
    public void SetUpScene()
    {
        bool isMultiplayerScene = Tools.IsMultiplayerEnabled();

        // Set the game mode based on what options the user checked off ingame
        if (Tools.GetGameOptions().m_EnableTurnBasedGameplay == false)
        {
            Tools.GetGameOptions().m_GameMode = GameOptions.GameMode.ModeAction;
        }
        else if (Tools.GetGameOptions().m_EnableTurnBasedSquadMode == true)
        {
            Tools.GetGameOptions().m_GameMode = GameOptions.GameMode.ModeSquadBased;
        }
        else if (Tools.GetGameOptions().m_EnableTurnBasedSelectableSquadMode == true)
        {
            Tools.GetGameOptions().m_GameMode = GameOptions.GameMode.ModeSelectableSquad;
        }
        else
        {
            Tools.GetGameOptions().m_GameMode = GameOptions.GameMode.ModeTurnBased;
        }
        Debug.Log("Game is set to mode: " + Tools.GetGameOptions().m_GameMode);

        // Turn the status and log displays on as long as we're in a multiplayer scene
        m_MultiplayerGameUI.transform.FindChild("StatusPanel").gameObject.SetActive(isMultiplayerScene && Tools.GetGameOptions().m_DisplayMultiplayerStatus);
        m_MultiplayerGameUI.transform.FindChild("LogPanel").gameObject.SetActive(isMultiplayerScene && Tools.GetGameOptions().m_DisplayMultiplayerLog);

        // The force start button stays off until the match can be started
        m_MultiplayerGameUI.transform.FindChild("ForceStart").gameObject.SetActive(false);

        // Okay, great, now load up the level
        string sceneName = Tools.GetGameOptions().m_MultiplayerLevelPrefab;
        GameObject levelRef = Resources.Load("Levels/" + sceneName) as GameObject;
        // A missing level sets error code 2 and stops here, so no level objects or spawn points
        // are created.
        if (levelRef == null)
        {
            UpdateConnectionLog("ERROR: Cannot load level " + sceneName);
            m_NetworkErrorCode = 2;

			Analytics.GetInstance.LogException(string.Format("Failed to load level:{0}", sceneName), false);
            return;
        }

        GameObject scene = Instantiate(levelRef) as GameObject;
        StaticBatchingUtility.Combine(scene);
        // Unity names an instantiated copy with a "(Clone)" suffix, which is why the level is
        // looked up by that name.
        if(GameObject.Find(sceneName + "(Clone)") != null)
        {
            GameObject localPlayer = GameObject.Find(sceneName + "(Clone)").transform.FindChild("Player").gameObject;
        
            // The level's own enemy set is only active when multiplayer is disabled.
            GameObject.Find(sceneName + "(Clone)").transform.FindChild("EnemySet").gameObject.SetActive(!isMultiplayerScene);
            if (GameObject.Find(sceneName + "(Clone)").transform.FindChild("DM7_backgroundGeo") != null)
            {
                GameObject.Find(sceneName + "(Clone)").transform.FindChild("DM7_backgroundGeo").gameObject.SetActive(true);
            }
            // The level's placeholder Player is hidden. Its transform is only used as the offline
            // spawn position.
            localPlayer.SetActive(false);

            // Without multiplayer, the character is created with a plain Instantiate and has no
            // PhotonView spawn.
            if(Tools.IsMultiplayerEnabled() == false)
            {
                // Okay now spawn in player using character they selected
                GameObject player = Resources.Load(Tools.GetGameOptions().m_SelectedCharacter) as GameObject;
                m_SpawnedPlayer = Instantiate(player, localPlayer.transform.position, localPlayer.transform.rotation) as GameObject;

                if (DbConfig.LOAD_DATA_FROM_DATABASE == true)
                {
                    CharacterBase charBase = m_SpawnedPlayer.GetComponent<CharacterBase>();
                    // Loaded data is always applied at level 1. The query takes the "last" saved
                    // state for this character prefab path.
                    int level = 1;

                    string characterName = Tools.GetGameOptions().m_SelectedCharacter;
                    KiwiCommonDatabase.KDbQuery<AssetState> query = new KiwiCommonDatabase.KDbQuery<AssetState>(
                        new KiwiCommonDatabase.DbOpEq(AssetState.ASSET_ID_COLUMN, characterName),
                        new KiwiCommonDatabase.DbOpEq(AssetState.NAME_COLUMN, "last"));

                    // Query for results
                    AssetState data = Manager<DatabaseManager>.GetInstance().GetDbHelper().QueryForFirst(query);

                    UserAsset dataWrapper = new UserAsset();
                    dataWrapper.level = level;
                    dataWrapper.assetState = data;


                    charBase.PopulateData(dataWrapper);
                }
            }
        }

        Singleton<EventManager>.GetInstance().SendEvent(EventID.OnGameSceneLoaded, GetInstanceID());


        // Special line to allow developers to get special abilities
        if (Tools.GetGameOptions().m_EnableDevCheats == true)
        {
            m_MultiplayerGameUI.transform.FindChild("ForceStart").gameObject.SetActive(true);
            m_MultiplayerGameUI.transform.FindChild("ForceCooldown").gameObject.SetActive(true);
            m_MultiplayerGameUI.transform.FindChild("QuadDamage").gameObject.SetActive(true);

            if (Tools.GetGameOptions().m_SinglePlayerMode == false)
            {
                m_MultiplayerGameUI.transform.FindChild("ToggleOvermind").gameObject.SetActive(true);
            }
        }
    }

    public void ResetAllCooldowns()
    {
        NetworkCharacter character = Tools.GetPlayer().GetComponent<NetworkCharacter>();
        PlayerUI playerUI = Tools.GetPlayer().GetComponent<NetworkCharacterView>().m_PlayerUI;

        for (int i = 0, count = character.m_Abilities.Length; i < count; i++)
        {
            // Set abilities to zero
            Debug.Log("Setting zero cooldown for " + character.GetAbility(i).name);
            // Every ability's cooldown is set to zero, and the buttons are re-enabled after each
            // one.
            character.GetAbility(i).SetCooldown(0, true);
            playerUI.EnableAbilityButtons();
        }        
    }

    public void EnableQuadDamage()
    {
        // Sent to All, and the multiplier of 4 stays until SetDamageMultiplier is called again.
        photonView.RPC("SetDamageMultiplier", PhotonTargets.All, 4.0f);
    }

    [RPC]
    public void SetDamageMultiplier(float multiplier)
    {
        Tools.GetGameOptions().m_DamageMultiplier = multiplier;
    }

    public int GetCurrentTurnCount()
    {
        return m_CurrentTurnCount;
    }
	/// <summary>
	/// /////////////////////////////// TURN BASED EDIT END   ///////////////////////
	/// </summary>
}
