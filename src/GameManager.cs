/*
 * Runs one match from start to result. Offline it starts at once; in multiplayer it waits until an
 * opponent is found with no network error, then plays a countdown. Each active frame it checks the
 * end conditions, plays the matching result animation and, once a popup is requested, shows the
 * final results. Other components report damage, kills, respawns and held control through the
 * Report methods, which count only while the state is Active, and the HUD reads progress back
 * through the getters. Awake publishes the singleton before Start looks up scene objects by name,
 * and five turn and surrender events arrive through OnEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Team data is stored relative to the local player ("My" and "Other") rather than by team ID, so
/// each public method takes a team ID and compares it with m_MyTeam to choose a side.
/// </summary>
public class GameManager : MonoBehaviour, IEventObserver
{
	/// <summary>
	/// If this is left null or empty, FindGameplayObjectives returns early and no objective group
	/// is pruned.
	/// </summary>
	public string 	m_GameplayObjectiveName;	// Name of gameplay objective children under GameplayObjectives to keep active in scene

	/// <summary>
	/// Awake writes the inverse of this flag into the shared game options as team mode, so it must
	/// be set before Awake runs.
	/// </summary>
	public bool		m_FreeForAll		= false;
	public bool		m_Respawn 			= false;	// Can the player respawn after dying, or is that it?
	/// <summary>
	/// CheckForGameEnd ends the match when a score reaches this value, the normalized progress
	/// getters divide by it, and CheckForGameEndType compares crystal totals against it.
	/// </summary>
	public float	m_ScoreTarget 		= 20.0f;
	/// <summary>
	/// Each kill adds this amount to both the score and the kill counter, and any value above zero
	/// makes Initialize treat the match as scored.
	/// </summary>
	public float	m_KillReward		= 1.0f;		// How many crystals are awarded for killing a player?
	/// <summary>
	/// These are parsed from RGBA hex strings when the field is initialized. Team 0 uses the first
	/// colour, and any other ID uses the second.
	/// </summary>
	public Color	m_TeamID0Color			=  Tools.HexToColor("dd51e3ff");
	public Color	m_TeamID1Color			=  Tools.HexToColor("26fcffff");

	/// <summary>
	/// This label stays as is offline. In multiplayer, Update replaces it with the cloud room name
	/// once an opponent is found, and it is passed as the room to every analytics event.
	/// </summary>
	private string 	m_Room				= "Single Player";

	/// <summary>
	/// InitializeTeamHUD sets these from the local player's team, and Initialize uses them to tint
	/// destructible objectives.
	/// </summary>
	private Color	m_MyTeamColor;
	private Color	m_OtherTeamColor;

	private Text	m_StatusText;
	private float	m_ElapsedTime;

	/// <summary>
	/// When this is false, the progress getters fall back to health ratios and GetScoreTarget
	/// returns -1.
	/// </summary>
	private bool	m_ScoreGame;				// If something needs to track score, this is set to true.

	/// <summary>
	/// This is 0 until InitializeTeamHUD reads the local player's team. m_OtherTeam is then set to
	/// the other ID.
	/// </summary>
	private int 	m_MyTeam;
	private int		m_OtherTeam;
	private string	m_MyTeamName;
	private string	m_OtherTeamName;
	private float	m_MyTeamHealth;				// Total current health of team
	private float	m_MyTeamMaxHealth;			// Starting total health of team
	private float	m_OtherTeamHealth;			// Total current health of team
	private float	m_OtherTeamMaxHealth;		// Starting total health of team
	private float	m_MyTeamObjectiveHealth;	// Total health of destructible objectives
	private float	m_MyTeamObjectiveMaxHealth;
	private float	m_OtherTeamObjectiveHealth;
	private float	m_OtherTeamObjectiveMaxHealth;

	private float	m_MyTeamScore;				// Current Score
	private float	m_OtherTeamScore;
	/// <summary>
	/// Kill counters grow by m_KillReward per kill, not by 1, so they equal the number of kills
	/// only when the reward is 1. CheckForGameEndType compares them against 3.
	/// </summary>
	private float	m_MyTeamKills;
	private float	m_OtherTeamKills;
	/// <summary>
	/// Only objective rewards from ReportObjectiveDamage add to the crystal totals.
	/// </summary>
	private float	m_MyTeamCrystals;			// Crystals
	private float	m_OtherTeamCrystals;

	/// <summary>
	/// Each Report method copies the current value into its Old field before changing it, so the
	/// Old field holds the value from before the latest change, which GetTeamOldProgressNormalized
	/// reads.
	/// </summary>
	private float	m_MyTeamScoreOld;			// These exist for animating the progress
	private float	m_OtherTeamScoreOld;
	private float	m_MyTeamHealthOld;
	private float	m_OtherTeamHealthOld;
	
	/// <summary>
	/// The state moves from Waiting to Countdown (multiplayer only), then Active, then Finished.
	/// ShowNetworkError forces it back to Waiting while an error code is set.
	/// </summary>
	private GameState m_GameState;

	/// <summary>
	/// Start looks these up with LogFind and hides them. Update or MyPlayerDeathSequence activates
	/// one when its result happens.
	/// </summary>
	private GameObject m_CountdownAnimation;
	private GameObject m_VictoryAnimation;
	private GameObject m_YouAreDeadAnimation;
	private GameObject m_DefeatAnimation;
	private GameObject m_DrawAnimation;

	/// <summary>
	/// The timer root and its parts are read in Start. TurnBasedStatusUpdates shows the timer
	/// during a live turn and hides it between turns.
	/// </summary>
	private GameObject m_TurnTimer;
	private Animator m_TurnTimerAnimator;
	private Image m_TurnTimerFill;
	private Text m_TurnTimerText;

	/// <summary>
	/// The button is shown when the match ends or the local player dies, and Initialize hides it
	/// again when not in single player mode.
	/// </summary>
	private GameObject m_ReconnectButton;

	private bool m_TurnBasedGameplayEnabled = false;
	private bool m_SelectableSquadModeEnabled = false;

	/// <summary>
	/// Circle 1, 2 and 3 follow slots 0, 1 and 2 of m_MyTeamList. The selected circle marks the bot
	/// the local player currently controls.
	/// </summary>
	private GameObject m_SelectCharacterCircle1;
	private Animator m_SelectCharacterCircle1Animator;
	private GameObject m_SelectCharacterCircle2;
	private Animator m_SelectCharacterCircle2Animator;
	private GameObject m_SelectCharacterCircle3;
	private Animator m_SelectCharacterCircle3Animator;
	private GameObject m_SelectedCharacterCircle;
	private CanvasGroup m_SelectedCharacterCanvas;
	private GameObject m_CurrentPlayerMarker;
	private CanvasGroup m_CurrentPlayerMarkerCanvas;
	/// <summary>
	/// The array has fixed size three. In selection mode it is cleared and refilled each frame in
	/// the order of the spawned bot list.
	/// </summary>
	private GameObject [] m_MyTeamList = new GameObject[3];

	private GameObject m_MultiplayerStatus;
	private Animator m_MultiplayerStatusAnimator;

	/// <summary>
	/// The surrender event sets m_OppositionSurrendered, after which CheckForGameEnd returns
	/// OppositionSurrendered every frame. m_OpponentDisconnected is set only when Update handles
	/// that result, and CheckForGameEndType needs both flags to report Disconnect.
	/// </summary>
	private bool m_OppositionSurrendered = false;
	private bool m_OpponentDisconnected = false;
	private bool m_AbilityMenuEnabled = false;

	/// <summary>
	/// CheckForGameEnd produces this each frame. Update plays animations and sends events only when
	/// the value differs from m_LastEndCondition.
	/// </summary>
	enum GameEndCondition
	{
			None,
			Win,
			Lose,
			Draw,
			OppositionSurrendered
	};

	private GameEndCondition m_LastEndCondition;

	/// <summary>
	/// This is the reason reported with the final results, and CheckForGameEndType sets it.
	/// </summary>
	public enum EndConditionType
	{
		Crystals,
		Kills,
		Points,
		TimeOut,
		Draw,
		Disconnect,
		None
	};

	/// <summary>
	/// This is set only on Win and OppositionSurrendered. It decides which team the results popup
	/// names as the winner.
	/// </summary>
	private bool m_IsWinner;
	/// <summary>
	/// TriggerEndOfGamePopup sets this, and Update clears it after showing the popup once.
	/// </summary>
	private bool m_TriggerEndOfGamePopup;

	private EndConditionType m_EndConditionType = EndConditionType.None;

	/// <summary>
	/// This returns None until the state first reaches Finished. From then on, Update recomputes
	/// the value every frame.
	/// </summary>
	public EndConditionType GetEndConditionType()
	{
		return m_EndConditionType;
	}

// Static singleton instance
	private static GameManager s_Instance = null;

	/// <summary>
	/// This returns the GameManager whose Awake ran last, or null before any Awake has run.
	/// </summary>
	public static GameManager GetInstance
	{
		get
		{
			return s_Instance;
		}
	}

	public enum GameState
	{
		Waiting,
		Countdown,
		Active,
		Finished
	};

	/// <summary>
	/// Unity runs every Awake before any Start, so other components can read GetInstance from their
	/// own Start.
	/// </summary>
	void Awake()
	{
		// Save a reference to the GameManager component as our singleton instance
		s_Instance = this;

		Tools.GetGameOptions().m_TeamMode = !m_FreeForAll;
	}

	// Use this for initialization
	void Start ()
	{
		// Update chooses the offline or multiplayer path from this state on the next frame.
		m_GameState = GameState.Waiting;

		// Show version of the app
		LogFind("VersionText").GetComponent<Text> ().text = "Build " + Tools.GetBuildNumber();

		// Every named object must exist in the scene. LogFind deactivates this GameObject for any
		// missing name.
		m_CountdownAnimation = LogFind("CountdownAnimation");
		m_VictoryAnimation = LogFind("VictoryAnimation");
		m_YouAreDeadAnimation = LogFind("YouAreDeadAnimation");
		m_DefeatAnimation = LogFind("DefeatAnimation");
		m_DrawAnimation = LogFind("DrawAnimation");
		m_MultiplayerStatus = LogFind("MultiplayerStatus");
	
		m_TurnTimer = LogFind("TurnTimer");
		m_TurnTimerAnimator = m_TurnTimer.GetComponent<Animator>();
		m_MultiplayerStatusAnimator = m_MultiplayerStatus.GetComponent<Animator>();
		// FindChild searches only the timer's direct children for "Fill" and "Text".
		m_TurnTimerFill = m_TurnTimer.transform.FindChild("Fill").GetComponent<Image>();
		m_TurnTimerText = m_TurnTimer.transform.FindChild("Text").GetComponent<Text>();

		m_TurnTimer.SetActive(false);

		m_ReconnectButton = LogFind("Reconnect");
		
		// Objective groups are pruned here, before Initialize counts destructibles, so removed
		// objectives add no health or scoring.
		FindGameplayObjectives();

		// Find Objects
		m_SelectCharacterCircle1 = GameObject.Find("SelectCharacterCircle1");
		m_SelectCharacterCircle1Animator = m_SelectCharacterCircle1.GetComponent<Animator>();
		m_SelectCharacterCircle1Animator.SetBool("isActive", false);
		m_SelectCharacterCircle2 = GameObject.Find("SelectCharacterCircle2");
		m_SelectCharacterCircle2Animator = m_SelectCharacterCircle2.GetComponent<Animator>();
		m_SelectCharacterCircle2Animator.SetBool("isActive", false);
		m_SelectCharacterCircle3 = GameObject.Find("SelectCharacterCircle3");
		m_SelectCharacterCircle3Animator = m_SelectCharacterCircle3.GetComponent<Animator>();
		m_SelectCharacterCircle3Animator.SetBool("isActive", false);
		m_SelectedCharacterCircle = GameObject.Find("SelectedCharacterCircle");
		m_SelectedCharacterCanvas = m_SelectedCharacterCircle.GetComponent<CanvasGroup>();
		m_SelectedCharacterCanvas.alpha = 0f;

		m_CurrentPlayerMarker = GameObject.Find("CurrentPlayerMarker");
		m_CurrentPlayerMarkerCanvas = GameObject.Find("CurrentPlayerMarker").GetComponent<CanvasGroup>();
		m_CurrentPlayerMarkerCanvas.alpha = 0f;


		// These options are read once here. Later changes to them have no effect on this match.
		if (Tools.GetGameOptions().m_EnableTurnBasedGameplay) {
			m_TurnBasedGameplayEnabled = true;
		}

		if (Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSelectableSquad) {
			m_SelectableSquadModeEnabled = true;
		}

		m_CountdownAnimation.SetActive(false);
		m_VictoryAnimation.SetActive(false);
		m_YouAreDeadAnimation.SetActive(false);
		m_DefeatAnimation.SetActive(false);
		m_DrawAnimation.SetActive(false);
		// Each registered event is handled in OnEvent, and OnDestroy removes all registrations.
		Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnRemotePlayerTurnEnding);
		Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnRemotePlayerTurnEnded);
		Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnLocalPlayerActionTaken);
		Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnLocalPlayerTurnEnding);
		Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnWinConditionSurrender);

		m_AbilityMenuEnabled = Tools.GetGameOptions().m_AbilityMenuEnabled;
	}

	// Update is called once per frame
	void Update ()
	{
		// Update status overlay for specific error messages in multiplayer
		if (Tools.IsMultiplayerEnabled ()) {
			// The status message stays shown as long as the network error code is non-zero.
			// ShowNetworkError also writes the overlay text.
			Animator animator = GUIManager.GetInstance.GetStatusMessageAnimator ();
			animator.SetBool ("showMessage", ShowNetworkError ());
			
			// Once the countdown starts the state is no longer Waiting, and no countdown starts while
			// a network error holds it at Waiting, so this branch and the coroutine start only once
			// per match.
			if(m_GameState == GameState.Waiting && Tools.HasMultiplayerStarted() && Tools.GetNetworkErrorCode() == 0)
			{
				// Show "Opponent Found!" message
				if (m_MultiplayerStatus != null) {
					m_MultiplayerStatusAnimator.SetTrigger("opponentFound");
				}
				
				StartCoroutine(MultiplayerCountdown());
				// The room name is read once, when the countdown starts.
				m_Room = GameObject.Find("MultiplayerManager").GetComponent<MultiplayerCloud>().CurrentRoomName;
			}
		} else {
			// Offline there is no countdown: Initialize runs on the first frame and the match
			// becomes Active at once.
			if(m_GameState == GameState.Waiting)
			{
				Initialize();
				m_GameState = GameState.Active;
			}		
		}

		// In-game
		if (m_GameState == GameState.Active)
		{
			// Both turn helpers read the MultiplayerCloud component on "MultiplayerManager" every
			// frame, so turn-based play needs that object.
			if (m_TurnBasedGameplayEnabled) {
				// Show the timer and delegate whose turn it is
				TurnBasedStatusUpdates();

				// Update turn markers for player clarity
				UpdateTurnMarkers();
			}

			// Detect end-of-game conditions
			GameEndCondition end = CheckForGameEnd();
			// When the result goes back to None after an end, m_LastEndCondition is reset, though
			// the state is already Finished by then.
			if(m_LastEndCondition != end)
			{
				m_LastEndCondition = end;
				
				// Win, Lose and surrender each log an analytics event. Draw only sends its event
				// and breadcrumb.
				switch(end)
				{
					case GameEndCondition.OppositionSurrendered:
					{
						// Setting this flag here lets CheckForGameEndType report Disconnect
						// instead of a points result.
						m_OpponentDisconnected = true;
						m_IsWinner = true;
						m_VictoryAnimation.SetActive(true);
						m_VictoryAnimation.GetComponent<Animator>().SetTrigger("PlayerVictory");

						Singleton<EventManager>.GetInstance().SendEvent(EventID.OnWinConditionVictory, GetInstanceID());

						Analytics.GetInstance.LogMinigameEvent(m_Room, null, "endRound", "win", null);
						Splunk.GetInstance.BreadCrumb("endRound");

						break;
					}

					case GameEndCondition.Win:
					{
						m_IsWinner = true;
						m_VictoryAnimation.SetActive(true);
						m_VictoryAnimation.GetComponent<Animator>().SetTrigger("PlayerVictory");

						Singleton<EventManager>.GetInstance().SendEvent(EventID.OnWinConditionVictory, GetInstanceID());

						// The high score flag is set only for a normal win, not for a surrender.
						Tools.GetGameOptions().m_NewHighScore = true;

						// First win popup stuff
						if (Tools.GetGameOptions().m_FirstWinState == GameOptions.FirstWinState.NotPlayed &&
							!Tools.GetGameOptions().m_DisableFirstWinPopup) {
							// Tag flag to show popup next main menu load
							Tools.GetGameOptions().m_FirstWinState = GameOptions.FirstWinState.Won;
						}

						Analytics.GetInstance.LogMinigameEvent(m_Room, null, "endRound", "win", null);
						Splunk.GetInstance.BreadCrumb("endRound");

						break;
					}
					case GameEndCondition.Lose:
					{
						m_DefeatAnimation.SetActive(true);
						m_DefeatAnimation.GetComponent<Animator>().SetTrigger("PlayerDefeated");

						Singleton<EventManager>.GetInstance().SendEvent(EventID.OnWinConditionDefeat, GetInstanceID());

						Analytics.GetInstance.LogMinigameEvent(m_Room, null, "endRound", "lose", null);
						Splunk.GetInstance.BreadCrumb("endRound");

						break;
					}
					case GameEndCondition.Draw:
					{
						m_DrawAnimation.SetActive(true);
						m_DrawAnimation.GetComponent<Animator>().SetTrigger("Draw");
						Singleton<EventManager>.GetInstance().SendEvent(EventID.OnWinConditionDraw, GetInstanceID());
						Splunk.GetInstance.BreadCrumb("endRound");
						break;
					}
				}
			}

			// Any non-None result finishes the match in the same frame. After that, the Report
			// methods ignore new events and this Active block stops running.
			if (end != GameEndCondition.None) {
				GameObject mainCanvas = GameObject.Find("MainCanvas");
				mainCanvas.GetComponent<PlayerUI>().HideButtons();
	
				// show restart button
				m_ReconnectButton.SetActive(true);

				m_GameState = GameState.Finished;
			}
		}

		// This block runs every frame once the match is Finished.
		if(m_GameState == GameState.Finished)
		{
			GUIManager.GetInstance.HideStatusMessageOverlay();

			//if we are already done and need our popup
			if (CheckForGameEndType() != EndConditionType.None && m_TriggerEndOfGamePopup == true) {
				int currentTeam;
				//then we need to set our teams correctly for the popup
				if (m_IsWinner)
				{
					currentTeam = m_MyTeam;
				}
				else
				{
					currentTeam = m_OtherTeam;
				}
				// Results are passed in team-ID order, team 0 first. For example, if the local
				// player is on team 1 with 5 crystals and the opponent has 12, the call passes 12
				// and then 5, with names swapped the same way.
				if (m_MyTeam == 0) {
					GUIManager.GetInstance.DisplayFinalResults((int)m_MyTeamCrystals, (int)m_OtherTeamCrystals, (int)m_MyTeamKills, (int)m_OtherTeamKills, m_IsWinner, currentTeam, m_MyTeamName, m_OtherTeamName);
				} else {
					GUIManager.GetInstance.DisplayFinalResults((int)m_OtherTeamCrystals, (int)m_MyTeamCrystals, (int)m_OtherTeamKills, (int)m_MyTeamKills, m_IsWinner, currentTeam, m_OtherTeamName, m_MyTeamName);
				}

				m_TriggerEndOfGamePopup = false;
			}	
		}
	}

	/// <summary>
	/// Other components call this. The popup appears only once the state is Finished, so an earlier
	/// call waits until then.
	/// </summary>
	public void TriggerEndOfGamePopup()
	{
		m_TriggerEndOfGamePopup = true;
	}

	/// <summary>
	/// Each child of "GameplayObjectives" is an objective group. The group whose name matches
	/// m_GameplayObjectiveName keeps its contents, and every other group loses all its children. In
	/// multiplayer, PhotonNetwork.Destroy removes them across the network.
	/// </summary>
	void FindGameplayObjectives()
	{
		// Exit if name is null
		if (m_GameplayObjectiveName == null || m_GameplayObjectiveName == string.Empty) {
			Debug.Log ("GameManager was not set up with a gameplay objective name and will act as deathmatch.");
			return;
		}

		// Iterate into GameplayObjectives
		GameObject objectives = GameObject.Find ("GameplayObjectives");
		bool networked = Tools.IsMultiplayerEnabled ();
		// Group objects are activated and kept. Only their children are destroyed.
		foreach (Transform child in objectives.transform) {
			// Set all objectives active as a precaution
			child.gameObject.SetActive (true);

			// If not the objective we're looking for, delete children below
			if (child.name != m_GameplayObjectiveName) {
				foreach (Transform grandChild in child) {
					if (networked) {
						PhotonNetwork.Destroy (grandChild.gameObject);
					} else {
						Destroy (grandChild.gameObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Code 1 means the server connection failed, and code 2 means the level failed to load, shown
	/// with the configured prefab name. Any other non-zero code gets a generic message. The method
	/// returns whether the overlay should show, and forcing Waiting keeps the countdown from
	/// starting while the error lasts.
	/// </summary>
	bool ShowNetworkError ()
	{
		int code = Tools.GetNetworkErrorCode ();
		if (code != 0) {
			switch (code) {
			case 1:
				GUIManager.GetInstance.UpdateStatusMessageOverlay ("CANNOT CONNECT TO GAME SERVER!\nError code " + code, Color.blue);
				break;
			case 2:
				GUIManager.GetInstance.UpdateStatusMessageOverlay ("CANNOT LOAD LEVEL!\n[" + Tools.GetGameOptions().m_MultiplayerLevelPrefab + "]", Color.blue);
				break;
			default:
				GUIManager.GetInstance.UpdateStatusMessageOverlay ("UNKNOWN ERROR!\nError code " + code, Color.blue);
				break;
			}

			m_GameState = GameState.Waiting;

			return true;
		}

		return false;
	}


	/// <summary>
	/// Before multiplayer starts, this only prompts when offline mode is on. Afterwards it plays
	/// the "opponent found" trigger.
	/// </summary>
	void DisplayConnectedPlayers()
	{
		// Display appropriate messages as necessary
		if (!Tools.HasMultiplayerStarted()) {
			if (PhotonNetwork.offlineMode) {
				GUIManager.GetInstance.UpdateStatusMessageOverlay ("Offline mode enabled\nPress Start to begin", Color.blue);
			}
			return;
		}
		
			// Show "Opponent Found!" message
			if (m_MultiplayerStatus != null) {
				m_MultiplayerStatusAnimator.SetTrigger("opponentFound");
			}
	}

	void TurnBasedStatusUpdates ()
	{
		// In squad selection mode, and only when the multiplayer log option is on, the overlay
		// names the character being picked or the one just selected.
		if (m_SelectableSquadModeEnabled) {
		
			// Get key states
			bool selectionMode = MultiplayerCloud.GetInstance.m_InSelectionMode;
			
			// If in selection mode, display message until real player is selected
			if (selectionMode && Tools.GetPlayer() != null) {
				
				if (Tools.GetGameOptions().m_DisplayMultiplayerLog) {
					GUIManager.GetInstance.UpdateStatusMessageOverlay ("Pick a character! " + Tools.GetPlayer().GetComponent<NetworkCharacterView>().GetPlayerName (), Color.blue, true);
				}
			} else if (Tools.GetPlayer() != null) {
			
				if (Tools.GetGameOptions().m_DisplayMultiplayerLog) {
					GUIManager.GetInstance.UpdateStatusMessageOverlay (Tools.GetPlayer().GetComponent<NetworkCharacterView>().GetPlayerName () + " selected", Color.blue, true);
				}
			}
		}
		
		// Update turn timer fill
		float remainingTime = GameObject.Find ("MultiplayerManager").GetComponent<MultiplayerCloud>().m_CurrentTurnTime;
		float secondsPerTurn = MultiplayerCloud.GetInstance.m_SecondsPerTurn;
		bool betweenTurns = GameObject.Find ("MultiplayerManager").GetComponent<MultiplayerCloud>().m_InBetweenTurns;
		if (!betweenTurns) {
			// For example, 7.4 seconds left of a 10-second turn gives a fill of 0.74 and the text
			// "8", because the whole seconds are truncated and then 1 is added. The flashing
			// trigger is set every frame while fewer than 3 seconds remain.
			float remainingTimeFactor = remainingTime / secondsPerTurn;
			m_TurnTimer.SetActive (true);
			m_TurnTimerFill.fillAmount = remainingTimeFactor;
			m_TurnTimerText.text = ((int)remainingTime + 1).ToString ();
			if (remainingTime < 3 && remainingTime > 0) {
				m_TurnTimerAnimator.SetTrigger("setFlashing");
			}
		} else if (betweenTurns && Tools.GetPlayer() && Tools.GetPlayer().GetComponent<NetworkCharacterView>() && !Tools.GetPlayer().GetComponent<NetworkCharacterView>().GetMyTurn()) {
			// Hide when a character is selected
			m_TurnTimer.SetActive (false);
		} else {
			
			if (Tools.GetGameOptions().m_DisplayMultiplayerLog) {
				GUIManager.GetInstance.UpdateStatusMessageOverlay ("Next turn in " + (int)remainingTime, Color.cyan);
			}
			
			m_TurnTimer.SetActive (false);
		}
	}

	void UpdateTurnMarkers()
	{
		// Get Key

		bool betweenTurns = GameObject.Find ("MultiplayerManager").GetComponent<MultiplayerCloud>().m_InBetweenTurns;
		bool selectionMode = GameObject.Find ("MultiplayerManager").GetComponent<MultiplayerCloud>().m_InSelectionMode;

		// Between Turns marker
		if (!betweenTurns) {
			// The current-player marker is shown at 0.9 alpha during a turn. It is set fully
			// transparent when the current player is invisible on remote clients, so that player
			// is not marked.
			m_CurrentPlayerMarkerCanvas.alpha = 0.9f;
			if(GUIManager.GetInstance.GetCurrentPlayer() != null)
			{
				NetworkCharacterView currentPlayerView = GUIManager.GetInstance.GetCurrentPlayer().GetComponent<NetworkCharacterView>();
				if (currentPlayerView.IsInvisibleOnRemoteClients()) {
					m_CurrentPlayerMarkerCanvas.alpha = 0;
				} else {
					m_CurrentPlayerMarker.GetComponent<FollowTarget2D>().SetTarget(GUIManager.GetInstance.GetCurrentPlayer().transform);
				}			
			}
		} else {
			m_CurrentPlayerMarkerCanvas.alpha = 0;
		}

		// Ability Menu Enabled
		if (m_SelectableSquadModeEnabled) {

			// Get the selected playerID first and factor it into each Player look at below
			int selectedPlayerID = -1;
			if (selectionMode) {
				// Get Squad
				for(int i = 0; i < m_MyTeamList.Length; i++)
					m_MyTeamList[i] = null;

				int iteratorCount = 0;
				foreach(GameObject bot in MultiplayerCloud.GetInstance.SpawnedBotList)
				{
					m_MyTeamList[iteratorCount] = bot;
					if(Tools.GetPlayer() == bot)
					{
						selectedPlayerID = iteratorCount;
					}
					iteratorCount++;
				}

				// Ability Menu Enabled
				if (m_AbilityMenuEnabled) {
					if (!Tools.GetPlayer().GetComponent<NetworkCharacterView>().UsedPassiveAbility()) {
						if (m_MyTeamList[0] != null) {
							m_SelectCharacterCircle1.GetComponent<FollowTarget2D>().SetTarget(m_MyTeamList[0].transform);
							m_SelectCharacterCircle1Animator.SetBool("isActive", true);
						}
						if (m_MyTeamList[1] != null) {
							m_SelectCharacterCircle2.GetComponent<FollowTarget2D>().SetTarget(m_MyTeamList[1].transform);
							m_SelectCharacterCircle2Animator.SetBool("isActive", true);
						}
						if (m_MyTeamList[2] != null) {
							m_SelectCharacterCircle3.GetComponent<FollowTarget2D>().SetTarget(m_MyTeamList[2].transform);
							m_SelectCharacterCircle3Animator.SetBool("isActive", true);
						}	
					}
				} else {
					
					// No Ability Menu
					// Update each selection dot
					if (m_MyTeamList[0] != null) {
						if (selectedPlayerID == 0) {
							m_SelectCharacterCircle1Animator.SetBool("isActive", false);
						} else {
							m_SelectCharacterCircle1.GetComponent<FollowTarget2D>().SetTarget(m_MyTeamList[0].transform);
							m_SelectCharacterCircle1Animator.SetBool("isActive", true);
						}
					} else {
						m_SelectCharacterCircle1Animator.SetBool("isActive", false);
					}
					if (m_MyTeamList[1] != null) {
						if (selectedPlayerID == 1) {
							m_SelectCharacterCircle2Animator.SetBool("isActive", false);
						} else {
							m_SelectCharacterCircle2.GetComponent<FollowTarget2D>().SetTarget(m_MyTeamList[1].transform);
							m_SelectCharacterCircle2Animator.SetBool("isActive", true);
						}
					} else {
						m_SelectCharacterCircle2Animator.SetBool("isActive", false);
					}
					if (m_MyTeamList[2] != null) {
						if (selectedPlayerID == 2) {
							m_SelectCharacterCircle3Animator.SetBool("isActive", false);
						} else {
							m_SelectCharacterCircle3.GetComponent<FollowTarget2D>().SetTarget(m_MyTeamList[2].transform);
							m_SelectCharacterCircle3Animator.SetBool("isActive", true);
						}
					} else {
						m_SelectCharacterCircle3Animator.SetBool("isActive", false);
					}
				}
			} else {
				// Hide selection circles
				m_SelectCharacterCircle1Animator.SetBool("isActive", false);
				m_SelectCharacterCircle2Animator.SetBool("isActive", false);
				m_SelectCharacterCircle3Animator.SetBool("isActive", false);
				m_SelectedCharacterCanvas.alpha = 0;
			}

			// Update Selected character only when necessary		
			if (Tools.GetPlayer() != null && selectionMode && !m_AbilityMenuEnabled) {
				m_SelectedCharacterCircle.GetComponent<FollowTarget2D>().SetTarget(Tools.GetPlayer().transform);
				m_SelectedCharacterCanvas.alpha = 1;
			} else {
				m_SelectedCharacterCanvas.alpha = 0;
			}
		}
	}

	/// <summary>
	/// This calls InitializeTeamHUD first so that team IDs and colours are set. It then sums
	/// maximum health on each side by comparing every tagged character and objective with the local
	/// player through TeamsMatch. Both totals use +=, so they rely on starting at zero.
	/// </summary>
	void Initialize()
	{
		//adding character HUD setup call
		InitializeTeamHUD();

		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		// Player-tagged and Enemy-tagged characters are merged so that both sides are counted,
		// whichever tag they carry.
		GameObject[] allChars = new GameObject[players.Length + enemies.Length];
		players.CopyTo(allChars, 0);
		enemies.CopyTo(allChars, players.Length);
		foreach(GameObject character in allChars)
		{
			if(TeamsMatch(Tools.GetPlayer(), character))
			{
				m_MyTeamMaxHealth += character.GetComponent<NetworkCharacterView>().m_MaxHealth;
			}
			else
			{
				m_OtherTeamMaxHealth += character.GetComponent<NetworkCharacterView>().m_MaxHealth;
			}
		}
		m_MyTeamHealth = m_MyTeamMaxHealth;
		m_OtherTeamHealth = m_OtherTeamMaxHealth;
		m_MyTeamHealthOld = m_MyTeamHealth;
		m_OtherTeamHealthOld = m_OtherTeamHealth;

		GameObject[] destructibles = GameObject.FindGameObjectsWithTag("DestructibleObjective");
		foreach(GameObject destructible in destructibles)
		{
			if(TeamsMatch(Tools.GetPlayer(), destructible))
			{
				m_MyTeamObjectiveMaxHealth += destructible.GetComponent<DestructibleObjective>().m_Health;
				destructible.GetComponent<DestructibleObjective>().InitializeStatus(m_MyTeamColor);
			}
			else
			{
				m_OtherTeamObjectiveMaxHealth += destructible.GetComponent<DestructibleObjective>().m_Health;
				destructible.GetComponent<DestructibleObjective>().InitializeStatus(m_OtherTeamColor);
			}
		}

		//If we have scorable events
		if (m_KillReward > 0
			|| destructibles.Length > 0
			|| GameObject.FindGameObjectWithTag("ControlObjective") != null)
		{
			m_ScoreGame = true;
		}
		m_MyTeamObjectiveHealth = m_MyTeamObjectiveMaxHealth;
		m_OtherTeamObjectiveHealth = m_OtherTeamObjectiveMaxHealth;

		if (Tools.GetGameOptions().m_SinglePlayerMode == false) {
			m_ReconnectButton.SetActive(false);
		}
		GUIManager.GetInstance.HideStatusMessageOverlay();
	}

	/// <summary>
	/// This runs a 6-second countdown. When enabled, the camera steps through the players: with 3
	/// players the interval is 2, so (int)(t / 2) picks index 2 for t in [4, 6), 1 for [2, 4) and 0
	/// below 2. Players are therefore visited from last to first.
	/// </summary>
	IEnumerator MultiplayerCountdown()
	{
		// Turn on countdown
		m_GameState = GameState.Countdown;
		m_CountdownAnimation.SetActive(true);
		m_CountdownAnimation.GetComponent<Animator>().SetTrigger("StartCountdown");
		Singleton<EventManager>.GetInstance().SendEvent(EventID.OnCountdownStarted, GetInstanceID());

		if (Tools.GetGameOptions().m_VibrateOnTurn)
		{
			Tools.VibratePhone();
		}	

		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		float countdownTime = 6.0f;
		float focusInterval = countdownTime / (float)players.Length;

		//adding character HUD setup call
		InitializeTeamHUD();

		while(countdownTime > 0.0f)
		{
			countdownTime -= Time.deltaTime;

			//adding character HUD setup call
			InitializeTeamHUD();

			if(Tools.GetGameOptions().m_ShowOtherPlayersOnCountdown)
			{
				// Shows next player in countdown
				Camera.main.GetComponent<CameraControl>().SetTarget(players[(int)(countdownTime / focusInterval)], false);
			}
			yield return null;
		}

		// Health totals are gathered only after the countdown, and the state becomes Active only
		// after that.
		Initialize();
		Camera.main.GetComponent<CameraControl>().Reset();

		// Only the master client refreshes the button images at the start.
		if (PhotonNetwork.isMasterClient) {
			GameObject mainCanvas = GameObject.Find("MainCanvas");
			mainCanvas.GetComponent<PlayerUI>().UpdateButtonImages();
		}

		m_GameState = GameState.Active;
	}

	/// <summary>
	/// If the name is not found, this returns null after logging an error and deactivating this
	/// GameObject.
	/// </summary>
	GameObject LogFind(string name)
	{
		GameObject found = GameObject.Find(name);

		if(found == null)
		{
			Debug.LogError("GameManager could not find " + name + "! Deactivating GameManager.");
			gameObject.SetActive(false);
		}

		return found;
	}

	public GameState GetGameState()
	{
		return m_GameState;
	}

	/// <summary>
	/// Each object must carry either a NetworkCharacterView or a DestructibleObjective, and the
	/// view is checked first. Two objects match when their team IDs are equal.
	/// </summary>
	public bool TeamsMatch(GameObject objectOne, GameObject objectTwo)
	{
		int objectOneTeam;
		int objectTwoTeam;
		if(objectOne.GetComponent<NetworkCharacterView>() != null)
		{
			objectOneTeam = objectOne.GetComponent<NetworkCharacterView>().GetPlayerTeam();
		}
		else
		{
			objectOneTeam = objectOne.GetComponent<DestructibleObjective>().m_TeamID;
	
		}

		if(objectTwo.GetComponent<NetworkCharacterView>() != null)
		{
			objectTwoTeam = objectTwo.GetComponent<NetworkCharacterView>().GetPlayerTeam();
		}
		else
		{
			objectTwoTeam = objectTwo.GetComponent<DestructibleObjective>().m_TeamID;
		}

		return objectOneTeam == objectTwoTeam;
	}

	/// <summary>
	/// team is the damaged character's team, and a kill credits the opposing side. For example,
	/// with m_KillReward 1, a kill on the local team adds 1 to the other team's score and kills.
	/// When me and kill are both true, the local death sequence also runs.
	/// </summary>
	public void ReportCharacterDamage(int team, int amount, bool kill, bool me)
	{
		if(m_GameState != GameState.Active)
		{
			return;
		}

		if(team == m_MyTeam)
		{
			m_MyTeamHealthOld = m_MyTeamHealth;
			m_MyTeamHealth -= amount;
			if(kill == true)
			{
				m_OtherTeamScoreOld = m_OtherTeamScore;
				m_OtherTeamScore += m_KillReward;
				m_OtherTeamKills += m_KillReward;
				GUIManager.GetInstance.SetMoving(team, true);
			}
		}
		else
		{
			m_OtherTeamHealthOld = m_OtherTeamHealth;
			m_OtherTeamHealth -= amount;
			if(kill == true)
			{
				m_MyTeamScoreOld = m_MyTeamScore;
				m_MyTeamScore += m_KillReward;
				m_MyTeamKills += m_KillReward;
				GUIManager.GetInstance.SetMoving(team, true);
			}
		}

		if(me && kill)
		{
			MyPlayerDeathSequence();
		}
	}

	/// <summary>
	/// The objective's team loses health. On a kill, reward goes to the opposing side's score and
	/// crystals, and SetMoving receives the damaged team.
	/// </summary>
	public void ReportObjectiveDamage(int team, int amount, bool kill, int reward)
	{
		if (m_GameState != GameState.Active)
		{
			return;
		}

		if(team == m_MyTeam)
		{
			m_MyTeamObjectiveHealth -= amount;
			if(kill)
			{
				m_OtherTeamScoreOld = m_OtherTeamScore;
				m_OtherTeamScore += reward;
				m_OtherTeamCrystals += reward;
				GUIManager.GetInstance.SetMoving(team, true);
			}
		}
		else
		{
			m_OtherTeamObjectiveHealth -= amount;
			if(kill)
			{
				m_MyTeamScoreOld = m_MyTeamScore;
				m_MyTeamScore += reward;
				m_MyTeamCrystals += reward;
				GUIManager.GetInstance.SetMoving(team, true);
			}
		}
	}

	/// <summary>
	/// This adds health back without changing maximum health, and keeps the previous value in the
	/// Old field.
	/// </summary>
	public void ReportRespawn(int team, int health)
	{
		if (m_GameState != GameState.Active)
		{
			return;
		}

		if (team == m_MyTeam)
		{
			m_MyTeamHealthOld = m_MyTeamHealth;
			m_MyTeamHealth += health;
		}
		else
		{
			m_OtherTeamHealthOld = m_OtherTeamHealth;
			m_OtherTeamHealth += health;
		}
	}

	/// <summary>
	/// Held control adds only to the holding team's score, not to kills or crystals.
	/// </summary>
	public void ReportControlHeld(int team, float amount)
	{
		if(m_GameState != GameState.Active)
		{
			return;
		}

		if(team == m_MyTeam)
		{
			m_MyTeamScoreOld = m_MyTeamScore;
			m_MyTeamScore += amount;
		}
		else
		{
			m_OtherTeamScoreOld = m_OtherTeamScore;
			m_OtherTeamScore += amount;
		}
	}

	/// <summary>
	/// Each later check overrides earlier ones: health, then score target, then time out, then
	/// surrender. For example, if the other team's health hits zero with respawn off but the other
	/// team also reaches the score target, the result is Lose. When time runs out, the score
	/// comparison decides the result.
	/// </summary>
	GameEndCondition CheckForGameEnd()
	{
		GameEndCondition retVal = GameEndCondition.None;

		if(m_OtherTeamHealth == 0 && m_Respawn == false)
		{
			retVal = GameEndCondition.Win;
		}
		else if(m_MyTeamHealth == 0 && m_Respawn == false)
		{
			retVal = GameEndCondition.Lose;
		}

		if(m_MyTeamScore >= m_ScoreTarget)
		{
			retVal = GameEndCondition.Win;
		}
		else if(m_OtherTeamScore >= m_ScoreTarget)
		{
			retVal = GameEndCondition.Lose;
		}

		if(MultiplayerCloud.GetInstance.GetGameTime() <= 0 )
		{
			if(m_MyTeamScore > m_OtherTeamScore)
			{
				retVal = GameEndCondition.Win;
			}
			else if(m_OtherTeamScore > m_MyTeamScore)
			{
				retVal = GameEndCondition.Lose;
			}
			else
			{
				retVal = GameEndCondition.Draw;
			}
		}

		if (m_OppositionSurrendered)
		{
			KiwiDebug.Trace(Verbosity.eAll, "<color=#00ffff>Opposition Surrenders</color>");
			retVal = GameEndCondition.OppositionSurrendered;
		}

		return retVal;
	}

	/// <summary>
	/// The checks run in priority order: disconnect, then timed-out draw, then timed-out win, then
	/// unequal scores, then a draw when scores are equal. Among unequal scores, Kills (3 or more on
	/// either side) overrides Crystals (either side at or above the target), which overrides
	/// Points.
	/// </summary>
	EndConditionType CheckForGameEndType ()
	{
		EndConditionType retVal = EndConditionType.Points;

		if (m_OppositionSurrendered && m_OpponentDisconnected)
		{
			retVal = EndConditionType.Disconnect;
		}
		else if (MultiplayerCloud.GetInstance.GetGameTime() <= 0 && m_MyTeamScore == m_OtherTeamScore) {
			retVal = EndConditionType.Draw;
		}
		else if (MultiplayerCloud.GetInstance.GetGameTime() <= 0 && m_MyTeamScore != m_OtherTeamScore) {
			retVal = EndConditionType.TimeOut;
		}
		else if (m_MyTeamScore != m_OtherTeamScore) {
			retVal = EndConditionType.Points;
			if (m_MyTeamCrystals >= m_ScoreTarget || m_OtherTeamCrystals >= m_ScoreTarget) {
				retVal = EndConditionType.Crystals;
			}
			if (m_MyTeamKills >= 3 || m_OtherTeamKills >= 3) {
				retVal = EndConditionType.Kills;
			}
		}
		else {
			retVal = EndConditionType.Draw;
		}

		m_EndConditionType = retVal;

		return m_EndConditionType;
	}

	// When local player is dead, enable restart message.
	void MyPlayerDeathSequence()
	{		
		if (Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSquadBased || Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSelectableSquad) {
			return;
		}
		
		m_YouAreDeadAnimation.SetActive(true);
		m_YouAreDeadAnimation.GetComponent<Animator>().SetTrigger("PlayerDefeated");
		
		GameObject mainCanvas = GameObject.Find("MainCanvas");
		mainCanvas.GetComponent<PlayerUI>().HideButtons();
		
		// show restart button
		m_ReconnectButton.SetActive(true);

		// log
		Analytics.GetInstance.LogMinigameEvent(m_Room, null, "endRound", "killed", null);

		if (!Tools.IsMultiplayerEnabled()) {
			StartCoroutine(RestartRound(5.0f));
		}
	}

	/// <summary>
	/// After the delay, the currently loaded scene is reloaded by its index, which resets all match
	/// state.
	/// </summary>
	IEnumerator RestartRound(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Application.LoadLevel(Application.loadedLevel);
	}

	public int GetMyTeamID()
	{
		return m_MyTeam;
	}

	/// <summary>
	/// -1 means the match is not scored. Otherwise the raw score for that side is returned.
	/// </summary>
	public float GetTeamProgress(int team)
	{
		if(team == m_MyTeam)
		{
			if(m_ScoreGame == true)
			{
				return m_MyTeamScore;
			}
			else
			{
				return (-1);
			}
		}
		else
		{
			if(m_ScoreGame == true)
			{
				return m_OtherTeamScore;
			}
			else
			{
				return (-1);
			}
		}
	}

	/// <summary>
	/// In a scored match this returns score over target, for example 5 of 20 gives 0.25. Otherwise
	/// it returns current health over starting health.
	/// </summary>
	public float GetTeamProgressNormalized(int team)
	{
		if(team == m_MyTeam)
		{
			if(m_ScoreGame == true)
			{
				return m_MyTeamScore/m_ScoreTarget;
			}
			else
			{
				return m_MyTeamHealth/m_MyTeamMaxHealth;
			}
		}
		else
		{
			if(m_ScoreGame == true)
			{
				return m_OtherTeamScore/m_ScoreTarget;
			}
			else
			{
				return m_OtherTeamHealth/m_OtherTeamMaxHealth;
			}
		}
	}

	/// <summary>
	/// This is the same ratio as GetTeamProgressNormalized, but built from the values held before
	/// the latest change, so the HUD can animate between the two.
	/// </summary>
	public float GetTeamOldProgressNormalized(int team)
	{
		if(team == m_MyTeam)
		{
			if(m_ScoreGame == true)
			{
				return m_MyTeamScoreOld/m_ScoreTarget;
			}
			else
			{
				return m_MyTeamHealthOld/m_MyTeamMaxHealth;
			}
		}
		else
		{
			if(m_ScoreGame == true)
			{
				return m_OtherTeamScoreOld/m_ScoreTarget;
			}
			else
			{
				return m_OtherTeamHealthOld/m_OtherTeamMaxHealth;
			}
		}
	}

	public float GetScoreTarget()
	{
		if (m_ScoreGame)
		{
			return m_ScoreTarget;
		}

		return -1;
	}

	public Color GetTeamColor(int team)
	{
		if(team == 0)
		{
			return m_TeamID0Color;
		}
		else
		{
			return m_TeamID1Color;
		}
	}


	/// <summary>
	/// Every handled event returns false. Without the ability menu, selection mode turns on when
	/// the remote turn starts ending. With the menu, it turns on when the remote turn has ended.
	/// Any local action or local turn end turns it off.
	/// </summary>
	public bool OnEvent(EventID id, object payload)
	{
		switch (id)
		{

			case EventID.OnLocalPlayerActionTaken:
			{
				//triggers anytime a local player takes any kind of action: Move, Action, Attack, etc
				GameObject mainCanvas = GameObject.Find("MainCanvas");
				mainCanvas.GetComponent<PlayerUI>().DisableAbilityButtons();

				// Exit selection mode
				MultiplayerCloud.GetInstance.m_InSelectionMode = false;

				break;
			}

			case EventID.OnLocalPlayerTurnEnding:
			{
				GameObject mainCanvas = GameObject.Find("MainCanvas");
				mainCanvas.GetComponent<PlayerUI>().HideButtons();

				if (m_AbilityMenuEnabled)
				{
					mainCanvas.GetComponent<PlayerUI>().HideAbilityMenu();
				}

				// Exit selection mode
				MultiplayerCloud.GetInstance.m_InSelectionMode = false;
				
				// Deploy selected ability
				NetworkCharacterView characterView = Tools.GetPlayer().GetComponent<NetworkCharacterView>();
				if (characterView && characterView.m_ActiveAbility) {
					GameObject inputManager = GameObject.Find ("InputManager");
					inputManager.GetComponent<TouchControl>().DeactivatePlayer();
					mainCanvas.GetComponent<PlayerUI>().EnableAbilityButtons();
					characterView.Action();
					characterView.SelectAbility(-1);
				}

				break;
			}

			case EventID.OnRemotePlayerTurnEnding:
			{
				GameObject mainCanvas = GameObject.Find("MainCanvas");
				mainCanvas.GetComponent<PlayerUI>().ShowButtons();
				mainCanvas.GetComponent<PlayerUI>().DisableAbilityButtons();

				//enable selection mode when the opponent starts their turn
				if (!m_AbilityMenuEnabled) {
					MultiplayerCloud.GetInstance.m_InSelectionMode = true;
				}
				break;
			}

			case EventID.OnRemotePlayerTurnEnded:
			{
				GameObject mainCanvas = GameObject.Find("MainCanvas");
				mainCanvas.GetComponent<PlayerUI>().ShowButtons();
				mainCanvas.GetComponent<PlayerUI>().EnableAbilityButtons();

				if (m_AbilityMenuEnabled) {
					MultiplayerCloud.GetInstance.m_InSelectionMode = true;
				}
					
				if (Tools.GetGameOptions().m_VibrateOnTurn)
				{
					Tools.VibratePhone();	
				}

				break;
			}

			case EventID.OnWinConditionSurrender:
			{
				m_OppositionSurrendered = true;

				KiwiDebug.Trace(Verbosity.eAll, "Got surrender message");

				break;
			}

		}
		return false;
	}

	/// <summary>
	/// Unregistering stops EventManager from calling back into a destroyed object.
	/// </summary>
	public void OnDestroy()
	{
		Singleton<EventManager>.GetInstance().UnregisterForAllEvents(this);
	}

	/// <summary>
	/// Team ID and names are reread on each call. Names go to the GUI in team-ID order, so team 0's
	/// name is always first.
	/// </summary>
	void InitializeTeamHUD()
	{
		// Safety first! Make sure the player obj's not null
		if (Tools.GetPlayer() == null || Tools.GetPlayer().GetComponent<NetworkCharacterView>() == null) {
			KiwiDebug.WarningMsg("WARNING: Can't initialize team HUD because player is null!");
			return;
		}

		m_MyTeam = Tools.GetPlayer().GetComponent<NetworkCharacterView>().GetPlayerTeam();
		m_MyTeamName = Tools.GetGameOptions().m_PlayerName;
		m_OtherTeamName = MultiplayerCloud.GetInstance.GetOpponentName();
		
		if(m_MyTeam == 0)
		{
			m_MyTeamColor = m_TeamID0Color;
			m_OtherTeamColor = m_TeamID1Color;
			m_OtherTeam = 1;

			GUIManager.GetInstance.SetTeamNames(m_MyTeamName, m_OtherTeamName);
		}
		else
		{
			m_MyTeamColor = m_TeamID1Color;
			m_OtherTeamColor = m_TeamID0Color;
			m_OtherTeam = 0;
			
			GUIManager.GetInstance.SetTeamNames(m_OtherTeamName, m_MyTeamName);
		}
	}
}
