/*
 * Runs the in-match HUD. It drives the team progress bars, scores and game clock, the turn-timer
 * bars for turn-based play, the status overlays and spawned status panels, the ability reminders
 * and the end-of-game results popup. Awake publishes the static instance. Start looks up scene
 * objects by name, reads the game options to hide or reveal the turn GUI, and registers for four
 * turn events. Update polls the GameManager state each frame and redraws the HUD while the match
 * is Active or Finished. Turn events only record a TurnState, which UpdateTurnBars turns into bar
 * fills from the MultiplayerCloud turn timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GUIManager : Photon.MonoBehaviour, IEventObserver
{
    /// <summary>
    /// Icons returned by ChangeClassIcon for each character type; the Sprite fields below are the
    /// larger art used by ChangeClassSprite.
    /// </summary>
    public Sprite m_ArcherIcon;
    public Sprite m_JesterIcon;
    public Sprite m_ShadowIcon;
    public Sprite m_WizardIcon;
    public Sprite m_AngelIcon;
    public Sprite m_ArcherSprite;
    public Sprite m_JesterSprite;
    public Sprite m_ShadowSprite;
    public Sprite m_WizardSprite;
    public Sprite m_AngelSprite;

    // TeamHUD variables
    GameObject m_TeamHUD;
    Image m_LeftTeamBar;                   // Reference to the left team bar image object.
    Image m_RightTeamBar;                  // Reference to the right team bar image object.
    Text m_LeftTeamScoreText;               // Reference to the left team score text object.
    Text m_RightTeamScoreText;              // Reference to the right team score text object.
    Text m_LeftTeamNameText;               // Reference to the left team name text object.
    Text m_RightTeamNameText;               // Reference to the right team name text object.
    Text m_GameClock;                       // Reference to the game clock text object.
    Animator m_GameClockAnimator;           // Reference to the game clock text object's animator.
    /// <summary>
    /// Seconds elapsed in the current left-bar fill animation; UpdateGUI adds deltaTime and resets
    /// it to 0 when the animation completes.
    /// </summary>
    private float m_Team0BarTime;
    private float m_Team1BarTime;
    /// <summary>
    /// Set through SetMoving; while true, UpdateGUI lerps the matching bar from the team's old
    /// progress to its current progress.
    /// </summary>
    private bool m_Team0BarMoving = false;
    private bool m_Team1BarMoving = false;
    /// <summary>
    /// Copied from the TeamHUD object's activeSelf in Start; when false, InitializeGUI never runs
    /// and UpdateGUI does nothing.
    /// </summary>
    private bool m_TeamHUDenabled = false;
    /// <summary>
    /// One-shot flags so the one-minute and thirty-second clock triggers fire once per match, not
    /// on every frame below the threshold.
    /// </summary>
    private bool b_MoreThanOneMinuteRemaining = true;
    private bool b_MoreThanThirtySecondsRemaining = true;
    /// <summary>
    /// Length in seconds of a team bar fill animation.
    /// </summary>
    private float timeToMove = 0.75f;

    // TurnBasedHUD variables
    GameObject m_TurnBasedSelectableGUI;         // Reference to the TurnBasedSelectable object. (Parent object)
    Image m_Team0Bar;                   // Reference to the left team bar image object.
    Image m_Team1Bar;                  // Reference to the right team bar image object.
    Image m_Team0BarBase;               
    Image m_Team1BarBase;
    Text m_Team0PlayerName;               // Reference to the left player's name text object.
    Text m_Team1PlayerName;               // Reference to the right player's name text object.
     
    /// <summary>
    /// Resolved in InitializeSelectableSquadModeGUI from the team prefixes, so they point at the
    /// Team0 or Team1 objects depending on which team the local player is on.
    /// </summary>
    Image m_RemoteBar;
    Image m_LocalBar;
    Image m_RemoteBarBase;
    Image m_LocalBarBase;
    Text m_LocalPlayerName;
    Text m_RemotePlayerName;
    /// <summary>
    /// Team colors for the local and remote sides, chosen when the local team is known.
    /// </summary>
    Color m_RemoteColor;
    Color m_LocalColor;
    /// <summary>
    /// Bar tints shown while waiting for the next turn; they are assigned only in InitializeGUI, so
    /// only when the team HUD was active at Start.
    /// </summary>
    Color m_NextTurnColor;
    Color m_OpponentNextTurnColor;
    /// <summary>
    /// Either "Team0" or "Team1"; joined with object names such as "Bar" or "PlayerName" to find
    /// the turn GUI objects.
    /// </summary>
    string m_LocalTeamPrefix;
    string m_RemoteTeamPrefix;

    /// <summary>
    /// Set in Start from the game options; decides whether the turn GUI is hidden or initialized.
    /// </summary>
    bool m_TurnBasedGameplayEnabled;
    int m_TotalPlayers;
    /// <summary>
    /// Cache refreshed by GetCurrentPlayer; it keeps its last value when no player reports that it
    /// is their turn.
    /// </summary>
    GameObject m_CurrentPlayer;
    int m_CurrentPlayerNumber;
    /// <summary>
    /// Set once during Countdown so the log line runs only on the first Countdown frame.
    /// </summary>
    bool m_PlayerOrderSet = false;
    /// <summary>
    /// Becomes true after InitializeSelectableSquadModeGUI runs, and gates UpdateTurnBars so the
    /// bar fields are assigned before use.
    /// </summary>
    bool m_Initialized = false;

    // StatusMessageOverlay variables
    GameObject m_StatusMessageOverlay;      // Reference to the overlay message object.
    Text m_StatusText;                      // Reference to the overlay message text object.
    /// <summary>
    /// Second overlay text chosen by the useAlt overload; both texts share one animator.
    /// </summary>
    Text m_StatusTextAlt;                      // Reference to the overlay message text object.
    Animator m_StatusMessageAnimator;       // Reference to the overlay message text object's animator.

    // End of game popup variables
    Popup m_EndOfGamePopup;
    PopupManager m_PopupManager;
    Text m_Results;
    Text m_TeamsLabel;
    Text m_CrystalPointsLabel;
    Text m_KillPointsLabel;
    Text m_TotalScoreLabel;
    Text m_Team0Label;
    Text m_Team1Label;
    Text m_Team0Crystals;
    Text m_Team1Crystals;
    Text m_Team0Kills;
    Text m_Team1Kills;
    Text m_Team0Total;
    Text m_Team1Total;

    // Ability and tutorial variables
    GameObject m_AbilityInfoPanel;
    /// <summary>
    /// Played to "AbilityInfoOff" when the local turn is ending.
    /// </summary>
    Animator m_AbilityInfoPanelAnimator;
    GameObject m_TutorialArrow;
    Animator m_TutorialArrowAnimator;
    /// <summary>
    /// Panel and text driven by SetAbilityReminder; the animator state name matches the reminder
    /// key.
    /// </summary>
    GameObject m_AbilityReminderPanel;
    Animator m_AbilityReminderAnimator;
    Text m_AbilityReminderText;

    // GUIManager's singleton
    private static GUIManager s_Instance;

    /// <summary>
    /// Written only by OnEvent and read each frame by UpdateTurnBars. None is the starting value
    /// and falls to the default branch, which empties both bars.
    /// </summary>
    public enum TurnState
    {
        LocalTurnBegins = 0,
        RemoteTurnBegins = 1,
        LocalTurnEnds = 2,
        RemoteTurnEnds = 3,
        None = 4
    }

    /// <summary>
    /// The current value starts at None and is reported by GetTutorialState.
    /// </summary>
    public enum TutorialState
    {
        Introduction = 0,
        HowToWalk = 1,
        HowToJump = 2,
        HowToUseAbilities = 3,
        Ending = 4,
        None = 5
    }

    TurnState m_CurrentTurnState = TurnState.None;
    TutorialState m_CurrentTutorialState = TutorialState.None;

    public TurnState GetTurnState()
    {
        return m_CurrentTurnState;
    }

    public TutorialState GetTutorialState()
    {
        return m_CurrentTutorialState;
    }

    /// <summary>
    /// Returns the instance stored by the most recent Awake, or null before any GUIManager has
    /// woken.
    /// </summary>
    public static GUIManager GetInstance
    {
        get { return s_Instance; }
    }

    /// <summary>
    /// Awake runs before any Start, so other scripts can reach the HUD through GetInstance in their
    /// own Start.
    /// </summary>
    void Awake() 
    {
        // Setup the singleton
        s_Instance = this;
    }

    void Start()
    {
        // Find matchHUD in the hierarchy and store it as the m_TeamHUD
        m_TeamHUD = GameObject.Find("TeamHUD");

        // GameObject.Find returns only active objects, so every object looked up here must be
        // active when the scene starts or the following GetComponent calls throw.
        m_TurnBasedSelectableGUI = GameObject.Find("TurnBasedSelectableGUI");
        m_StatusMessageOverlay = GameObject.Find("StatusMessageOverlay");
        m_StatusText = GameObject.Find("StatusText").GetComponent<Text>();
        m_StatusText.text = string.Empty;
        m_StatusTextAlt = GameObject.Find("StatusTextAlt").GetComponent<Text>();
        m_StatusTextAlt.text = string.Empty;
        m_StatusMessageAnimator = m_StatusMessageOverlay.GetComponent<Animator>();

        m_AbilityInfoPanel = GameObject.Find("AbilityInfoPanel");
        m_AbilityInfoPanelAnimator = m_AbilityInfoPanel.GetComponent<Animator>();
        m_AbilityReminderPanel = GameObject.Find("AbilityReminderPanel");
        m_AbilityReminderAnimator = m_AbilityReminderPanel.GetComponent<Animator>();
        m_AbilityReminderText = GameObject.Find("AbilityReminderText").GetComponent<Text>();

        // Turn-based mode comes from the shared game options; the flag is false by default.
        if (Tools.GetGameOptions().m_EnableTurnBasedGameplay == true)
        {
            m_TurnBasedGameplayEnabled = true;
        }

        // If turn based gameplay is off then hide the turn based gui
        if (m_TurnBasedGameplayEnabled == false)
        {
            // Without turn-based play the whole turn GUI is deactivated and is never initialized.
            m_TurnBasedSelectableGUI.gameObject.SetActive(false);
        }

        else
        {
            // With turn-based play the GUI stays active but transparent. This keeps its children
            // findable by GameObject.Find until InitializeSelectableSquadModeGUI sets alpha back
            // to 1.
            m_TurnBasedSelectableGUI.GetComponent<CanvasGroup>().alpha = 0f;
        }

        // Only check the team HUD if it was found
        if (m_TeamHUD != null)
        {
            // Assign the m_TeamHUDenabled to whether or not the m_TeamHUD gui is turned on at start
            m_TeamHUDenabled = m_TeamHUD.activeSelf;
        }
        
        // Only initialize the team HUD if it is enabled
        if (m_TeamHUDenabled == true)
        {
            // If you want something to happen only if the gui is on then we run the function
            InitializeGUI();
        }

        // SET-UP 
        //Get the popup manager
        m_PopupManager = GameObject.Find("MainCanvas").GetComponent<PopupManager>();

        //Get the end of game popup
        m_EndOfGamePopup = m_PopupManager.GetPopup("EndOfGamePopup");
      
        // EVENT HANDLING
        EventManager.GetInstance().RegisterForEvent(this, EventID.OnRemotePlayerTurnEnding);
        // Each event is routed to OnEvent; OnDestroy removes all of these registrations.
        EventManager.GetInstance().RegisterForEvent(this, EventID.OnRemotePlayerTurnEnded);
        EventManager.GetInstance().RegisterForEvent(this, EventID.OnLocalPlayerTurnEnding);
        EventManager.GetInstance().RegisterForEvent(this, EventID.OnLocalPlayerTurnEnded);

        // Hides the tutorial arrow; the option value is passed but the arrow is disabled either
        // way.
        InitializeFUE(Tools.GetGameOptions().m_SinglePlayerMode);
    }

    /// <summary>
    /// Reads the game state each frame; each state block runs independently, so a frame matches at
    /// most one of them.
    /// </summary>
    void Update()
    {
        // COUNTDOWN - once
        if (GameManager.GetInstance.GetGameState() == GameManager.GameState.Countdown)
        {
            // Only marks the order as set and logs it; the flag keeps it to the first Countdown
            // frame.
            if ((m_PlayerOrderSet == false) && Tools.GetGameOptions().m_EnableTurnBasedGameplay == true)
            {
                // Make sure this isn't run multiple Updates
                m_PlayerOrderSet = true;
                Debug.Log("Player order set");
            }
        }
        // ACTIVE - every Update
        if (GameManager.GetInstance.GetGameState() == GameManager.GameState.Active)
        {
            // Deferred to the first Active frame because it reads the local player's team, which
            // InitializeSelectableSquadModeGUI needs. The flag keeps it from running again. With
            // turn-based play off the turn GUI is inactive, so neither it nor the turn bars run.
            if (m_Initialized == false && m_TurnBasedGameplayEnabled == true)
            {
                InitializeSelectableSquadModeGUI();
                m_Initialized = true;
            }
            // Runs every Active frame; it returns at once when the team HUD is disabled.
            UpdateGUI();                                    // Update the GUI
            if (m_Initialized == true)
            {
                // Skipped until the turn GUI has been initialized, because the local and remote
                // bar fields are null before that.
                UpdateTurnBars();
            }
        }
        // FINISHED - every Update
        if (GameManager.GetInstance.GetGameState() == GameManager.GameState.Finished)
        {
            // Keeps the clock updating after the match ends, so UpdateGUI can fire the clock's
            // TriggerNormal for the Finished state.
            UpdateGUI();
        }
    }

    // Init matchHUD object
    void InitializeGUI()
    {
        // Bars start empty so the first progress change animates up from zero.
        m_LeftTeamBar = GameObject.Find("LeftTeamBar").GetComponent<Image>();
        m_RightTeamBar = GameObject.Find("RightTeamBar").GetComponent<Image>();
        m_LeftTeamBar.fillAmount = 0;
        m_RightTeamBar.fillAmount = 0;
        m_LeftTeamScoreText = GameObject.Find("LeftTeamScore").GetComponent<Text>();
        m_RightTeamScoreText = GameObject.Find("RightTeamScore").GetComponent<Text>();
        m_LeftTeamNameText = GameObject.Find("LeftTeamName").GetComponent<Text>();
        m_RightTeamNameText = GameObject.Find("RightTeamName").GetComponent<Text>();
        // The chained assignment gives the name text and the bar the same team color.
        m_LeftTeamNameText.color = m_LeftTeamBar.color = GameManager.GetInstance.GetTeamColor(0);
        m_RightTeamNameText.color = m_RightTeamBar.color = GameManager.GetInstance.GetTeamColor(1);
        
        // Green marks the local side's countdown to its own turn; yellow marks the opponent's
        // upcoming turn.
        m_NextTurnColor = Color.green;
        m_OpponentNextTurnColor = Color.yellow;

        // Scores and names start blank; UpdateGUI fills in scores and SetTeamNames fills in names.
        m_LeftTeamScoreText.text = string.Empty;
        m_RightTeamScoreText.text = string.Empty;
        m_LeftTeamNameText.text = string.Empty;
        m_RightTeamNameText.text = string.Empty;

        m_GameClock = GameObject.Find("GameClock").GetComponent<Text>();
        // Same object as the clock text; its animator receives the warning triggers.
        m_GameClockAnimator = GameObject.Find("GameClock").GetComponent<Animator>();
    }

    // Init the GUI to show selectable characters
    public void InitializeSelectableSquadModeGUI()
    {
        // Reveals the turn GUI that Start left transparent.
        m_TurnBasedSelectableGUI.GetComponent<CanvasGroup>().alpha = 1f;
        // The local player's team decides which side is local. For example, team 1 gives a local
        // prefix "Team1" and a remote prefix "Team0"; any value other than 0 is treated as team 1.
        if (Tools.GetPlayer().GetComponent<NetworkCharacterView>().GetPlayerTeam() == 0)
        {
            m_LocalTeamPrefix = "Team0";
            m_LocalColor = GameManager.GetInstance.GetTeamColor(0);
            m_RemoteTeamPrefix = "Team1";
            m_RemoteColor = GameManager.GetInstance.GetTeamColor(1);
        }
        else
        {
            m_LocalTeamPrefix = "Team1";
            m_LocalColor = GameManager.GetInstance.GetTeamColor(1);
            m_RemoteTeamPrefix = "Team0";
            m_RemoteColor = GameManager.GetInstance.GetTeamColor(0);
        }

        // Names are built from the prefix, e.g. local team 0 finds "Team0Bar" and "Team0BarBase"
        // for the local side and "Team1Bar" for the remote side.
        m_RemoteBar = GameObject.Find(m_RemoteTeamPrefix + "Bar").GetComponent<Image>();
        m_RemoteBarBase = GameObject.Find(m_RemoteTeamPrefix + "BarBase").GetComponent<Image>();
        m_LocalBar = GameObject.Find(m_LocalTeamPrefix + "Bar").GetComponent<Image>();
        m_LocalBarBase = GameObject.Find(m_LocalTeamPrefix + "BarBase").GetComponent<Image>();
        m_RemotePlayerName = GameObject.Find(m_RemoteTeamPrefix + "PlayerName").GetComponent<Text>();
        m_LocalPlayerName = GameObject.Find(m_LocalTeamPrefix + "PlayerName").GetComponent<Text>();
        // All bars and names start empty until the first turn event gives UpdateTurnBars a state
        // to draw.
        m_LocalBar.fillAmount = 0;
        m_RemoteBar.fillAmount = 0;
        m_LocalBarBase.fillAmount = 0;
        m_RemoteBarBase.fillAmount = 0;
        m_RemotePlayerName.text = string.Empty;
        m_LocalPlayerName.text = string.Empty;
    }

    /// <summary>
    /// Maps a character type to its icon; Unknown and any unlisted type fall back to the archer
    /// icon.
    /// </summary>
    Sprite ChangeClassIcon(CharacterType characterType)
    {
        switch (characterType)
        { 
            case CharacterType.Archer:
                return m_ArcherIcon;
            case CharacterType.Jester:
                return m_JesterIcon;
            case CharacterType.Shadow:
                return m_ShadowIcon;
            case CharacterType.Wizard:
                return m_WizardIcon;
            case CharacterType.Angel:
                return m_AngelIcon;
            case CharacterType.Unknown:
                return m_ArcherIcon;
            default:
                return m_ArcherIcon;
        }
    }

    /// <summary>
    /// Sets the rich-text reminder for the given key, then plays the animator state with the same
    /// name. Any unknown key or "None" clears the text, but the key is still passed to Play.
    /// </summary>
    public void SetAbilityReminder(string abilityReminderState)
    {
        switch (abilityReminderState)
        {
            case "Arc":
                m_AbilityReminderText.text = "<color=yellow><b>Arc</b></color> — Tap and hold on your character then pull back to set the angle of the ability. Release to fire!";
                break;
            case "Melee":
                m_AbilityReminderText.text = "<color=orange><b>Melee</b></color> — Tap and hold on your character, pull back to set the angle, then release to attack! <b>(Must be adjacent to a target)</b>";
                break;
            case "Straight":
                m_AbilityReminderText.text = "<color=yellow><b>Straight</b></color> — Tap and hold on your character, pull back to set the angle, then release to fire!";
                break;
            case "Walk":
                m_AbilityReminderText.text = "<color=cyan><b>Walk</b></color> — Tap and hold on your character then drag to the left or right to make them walk.";
                break;
            case "Jump":
                m_AbilityReminderText.text = "<color=lime><b>Jump</b></color> — Tap and hold on your character, pull back to set the angle of the jump, then release to jump!";
                // Jump reuses the "Arc" animator state. The local variable is overwritten after
                // the text is set, so "Jump" shows the jump text and plays "Arc".
                abilityReminderState = "Arc";
                break;
            case "Teleport":
                m_AbilityReminderText.text = "<color=fuchsia><b>Teleport</b></color> — Tap and hold on your character then pull back to set the angle, then release to teleport!";
                // Teleport likewise shows its own text but plays the "Straight" animator state.
                abilityReminderState = "Straight";
                break;
            case "None":
                m_AbilityReminderText.text = string.Empty;
                break;
            default:
                m_AbilityReminderText.text = string.Empty;
                break;
        }
        m_AbilityReminderAnimator.Play(abilityReminderState);
    }

    /// <summary>
    /// Maps a character type to the large sprite used in center status panels; Unknown and unlisted
    /// types return the archer icon field.
    /// </summary>
    Sprite ChangeClassSprite(CharacterType characterType)
    {
        switch (characterType)
        { 
            case CharacterType.Archer:
                return m_ArcherSprite;
            case CharacterType.Jester:
                return m_JesterSprite;
            case CharacterType.Shadow:
                return m_ShadowSprite;
            case CharacterType.Wizard:
                return m_WizardSprite;
            case CharacterType.Angel:
                return m_AngelSprite;
            case CharacterType.Unknown:
                return m_ArcherIcon;
            default:
                return m_ArcherIcon;
        }
    }

    /// <summary>
    /// Redraws both turn bars every Active frame from the current TurnState and the shared turn
    /// timer. Only one side shows a filled bar at a time.
    /// </summary>
    public void UpdateTurnBars()
    {
        float currentTurnTimeRemaining = MultiplayerCloud.GetInstance.m_CurrentTurnTime;
        float secondsPerTurn = MultiplayerCloud.GetInstance.m_SecondsPerTurn;
        float secondsBetweenTurns = MultiplayerCloud.GetInstance.m_SecondsBetweenTurns;

        // Both fractions are computed each frame and each branch uses one. For example, 15 seconds
        // left of a 30-second turn fills 0.5, and 3 seconds left of a 5-second gap fills 0.6.
        float fillPercentageMakingTurn = currentTurnTimeRemaining / secondsPerTurn;
        float fillPercentageBetweenTurns = currentTurnTimeRemaining / secondsBetweenTurns;

        string currentPlayerName = string.Empty;
        string localPlayerName = string.Empty;
        // GetCurrentPlayer searches the scene on every call, so this scans the tagged players up
        // to three times per frame.
        if (GetCurrentPlayer() != null && GetCurrentPlayer().GetComponent<NetworkCharacterView>() != null)
        {
            // The character's class name is what appears as the player name on the bar.
            currentPlayerName = GetCurrentPlayer().GetComponent<NetworkCharacterView>().GetClassName();
        }
        if (Tools.GetPlayer() != null && Tools.GetPlayer().GetComponent<NetworkCharacterView>() != null)
        {
            localPlayerName = Tools.GetPlayer().GetComponent<NetworkCharacterView>().GetClassName();
        }

        switch (m_CurrentTurnState)
        {
                // It is now my turn
            case TurnState.LocalTurnBegins:
                // Local turn: the local bar drains over the turn in the local color, and the
                // remote side is cleared.
                m_LocalBar.color = m_LocalColor;
                m_LocalBar.fillAmount = fillPercentageMakingTurn;
                m_LocalBarBase.fillAmount = 1;
                m_LocalPlayerName.text = localPlayerName;

                m_RemoteBar.color = m_RemoteColor;
                m_RemoteBar.fillAmount = 0f;
                m_RemoteBarBase.fillAmount = 0;
                m_RemotePlayerName.text = string.Empty;
                break;

                // It is now the other player's turn
            case TurnState.LocalTurnEnds:
                // Local turn ending: the remote bar drains over the gap between turns in the
                // opponent-next color, with a countdown caption.
                m_RemoteBar.color = m_OpponentNextTurnColor;
                m_RemoteBar.fillAmount = fillPercentageBetweenTurns;
                m_RemoteBarBase.fillAmount = 1;
                // The cast truncates, so 2.9 seconds left reads "Turn begins in 2".
                m_RemotePlayerName.text = "Turn begins in " + (int)currentTurnTimeRemaining;

                m_LocalBar.color = m_LocalColor;
                m_LocalBar.fillAmount = 0;
                m_LocalBarBase.fillAmount = 0;
                m_LocalPlayerName.text =string.Empty;
                break;

            case TurnState.RemoteTurnBegins:
                // Remote turn: the remote bar drains over the turn and shows the current player's
                // class name.
                m_RemoteBar.color = m_RemoteColor;
                m_RemoteBar.fillAmount = fillPercentageMakingTurn;
                m_RemoteBarBase.fillAmount = 1;
                m_RemotePlayerName.text = currentPlayerName;

                m_LocalBar.color = m_LocalColor;
                m_LocalBar.fillAmount = 0;
                m_LocalBarBase.fillAmount = 0;
                m_LocalPlayerName.text = string.Empty;
                break;

            case TurnState.RemoteTurnEnds:
                // Remote turn ending: the local bar drains over the gap in the next-turn color,
                // with "Your turn begins in" and the truncated seconds.
                m_RemoteBar.color = m_RemoteColor;
                m_RemoteBar.fillAmount = 0;
                m_RemoteBarBase.fillAmount = 0;
                m_RemotePlayerName.text = string.Empty;

                m_LocalBar.color = m_NextTurnColor;
                m_LocalBar.fillAmount = fillPercentageBetweenTurns;
                m_LocalBarBase.fillAmount = 1;
                m_LocalPlayerName.text = "Your turn begins in " + (int)currentTurnTimeRemaining;
                break;

            default:
                // None, the state before any turn event, clears both sides.
                m_RemoteBar.color = m_RemoteColor;
                m_RemoteBar.fillAmount = 0;
                m_RemoteBarBase.fillAmount = 0;
                m_RemotePlayerName.text = string.Empty;

                m_LocalBar.color = m_LocalColor;
                m_LocalBar.fillAmount = 0;
                m_LocalBarBase.fillAmount = 0;
                m_LocalPlayerName.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// UpdateGUI updates the HUD accordingly 
    /// </summary>
    public void UpdateGUI()
    {
        // Everything here depends on InitializeGUI having run, so it is skipped entirely when the
        // team HUD was inactive at Start.
        if (m_TeamHUDenabled == true)
        {
            if (m_Team0BarMoving == true)
            {
                // The lerp parameter is elapsed over timeToMove. At 0.375 seconds of 0.75 the bar
                // sits halfway between old and new progress; Mathf.Lerp clamps the last step past
                // 1.
                if (m_Team0BarTime <= timeToMove)
                {
                    m_Team0BarTime += Time.deltaTime;
                    m_LeftTeamBar.fillAmount = Mathf.Lerp(GameManager.GetInstance.GetTeamOldProgressNormalized(0), GameManager.GetInstance.GetTeamProgressNormalized(0), m_Team0BarTime / timeToMove);
                }
                else
                {
                    // Once the time passes timeToMove, the bar snaps to the exact current progress
                    // and the timer resets for the next SetMoving.
                    m_Team0BarTime = 0;
                    m_Team0BarMoving = false;
                    m_LeftTeamBar.fillAmount = GameManager.GetInstance.GetTeamProgressNormalized(0);
                }
            }
            if (m_Team1BarMoving == true)
            {
                if (m_Team1BarTime <= timeToMove)
                {
                    m_Team1BarTime += Time.deltaTime;
                    m_RightTeamBar.fillAmount = Mathf.Lerp(GameManager.GetInstance.GetTeamOldProgressNormalized(1), GameManager.GetInstance.GetTeamProgressNormalized(1), m_Team1BarTime / timeToMove);
                }
                else
                {
                    m_Team1BarTime = 0;
                    m_Team1BarMoving = false;
                    m_RightTeamBar.fillAmount = GameManager.GetInstance.GetTeamProgressNormalized(1);
                } 
            }

            // A negative truncated score leaves the previous text in place, which is empty until a
            // non-negative score arrives.
            if (((int)GameManager.GetInstance.GetTeamProgress(0)) >= 0)
            {
                m_LeftTeamScoreText.text = ((int)GameManager.GetInstance.GetTeamProgress(0)).ToString();
            }
            if (((int)GameManager.GetInstance.GetTeamProgress(1)) >= 0)
            {
                m_RightTeamScoreText.text = ((int)GameManager.GetInstance.GetTeamProgress(1)).ToString();
            }


            // Formats minutes and zero-padded seconds, e.g. 125 seconds shows "2:05".
            // TimeSpan.Minutes excludes whole hours, so only the minute part within the hour is
            // shown.
            TimeSpan ts = TimeSpan.FromSeconds(MultiplayerCloud.GetInstance.GetGameTime());
            m_GameClock.text = string.Format("{0:D1}:{1:D2}", ts.Minutes, ts.Seconds);

            // The flags make each warning fire once; if the clock first reads 30 or less, both
            // triggers fire on the same frame.
            if (MultiplayerCloud.GetInstance.GetGameTime() <= 60 && b_MoreThanOneMinuteRemaining == true)
            {
                m_GameClockAnimator.SetTrigger("TriggerOneMinuteWarning");
                b_MoreThanOneMinuteRemaining = false;
            }

            if (MultiplayerCloud.GetInstance.GetGameTime() <= 30 && b_MoreThanThirtySecondsRemaining == true)
            {
                m_GameClockAnimator.SetTrigger("TriggerThirtySecondWarning");
                b_MoreThanThirtySecondsRemaining = false;
            }

            // Unlike the warnings, this trigger is set on every frame once time is up or the match
            // is finished.
            if (MultiplayerCloud.GetInstance.GetGameTime() <= 0 || GameManager.GetInstance.GetGameState() == GameManager.GameState.Finished)
            {
                m_GameClockAnimator.SetTrigger("TriggerNormal");
            }
        }
    }

    /// <summary>
    /// UpdateStatusMessageOverlay sets the status message overlay words and plays the animation.
    /// </summary>
    public void UpdateStatusMessageOverlay(string message, Color color, bool useAlt)
    {
        // Writes to the alternate or the main text; both share the single "showMessage" animator
        // flag.
        if (useAlt)
        {
            m_StatusTextAlt.text = message;
            m_StatusTextAlt.color = color;
        }
        else
        {
            m_StatusText.text = message;
            m_StatusText.color = color;
        }
        m_StatusMessageAnimator.SetBool("showMessage", true);
    }

    /// <summary>
    /// Two-argument form that always writes to the main status text.
    /// </summary>
    public void UpdateStatusMessageOverlay(string message, Color color)
    {
        m_StatusText.text = message;
        m_StatusText.color = color;
        m_StatusMessageAnimator.SetBool("showMessage", true);
    }

    /// <summary>
    /// Only clears the animator flag; the text stays until the next message replaces it.
    /// </summary>
    public void HideStatusMessageOverlay()
    {
        m_StatusMessageAnimator.SetBool("showMessage", false);
    }

    public Animator GetStatusMessageAnimator()
    {
        return m_StatusMessageAnimator;
    }

    public GameObject GetCurrentPlayer()
    {
        // Scans every object tagged "Player". If several report their turn, the last one in the
        // returned order wins; if none do, the previous cached player is returned. Each tagged
        // object is expected to carry a NetworkCharacterView.
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");

        foreach (GameObject player in players)
        {
            if (player != null)
            {
                NetworkCharacterView characterView = player.GetComponent<NetworkCharacterView>();
                bool myTurn = characterView.GetMyTurn();
                if (myTurn == true)
                {
                    m_CurrentPlayer = player;
                }
            }
        }
        return m_CurrentPlayer;
    }

    /// <summary>
    /// A null or empty top text shows nothing. Otherwise it spawns the team's prefab, e.g. teamID 1
    /// loads "Prefabs/Team1Status", under MainCanvas/DrawAbove, fills its three texts, tints the
    /// top text with the team color and triggers its animation.
    /// </summary>
    public void DisplayTeamStatusMessage(int teamID, string topText, string middleText, string bottomText)
    {
        if (topText != null && topText != string.Empty)
        { 
            GameObject statusPanel = Instantiate(Resources.Load<GameObject>("Prefabs/Team" + teamID + "Status")) as GameObject;
            // Passing false keeps the prefab's own local layout instead of preserving its world
            // position under the new parent.
            statusPanel.transform.SetParent(GameObject.Find("MainCanvas/DrawAbove").transform, false);
            statusPanel.transform.FindChild("TopText").GetComponent<Text>().text = topText;
            statusPanel.transform.FindChild("TopText").GetComponent<Text>().color = GameManager.GetInstance.GetTeamColor(teamID);
            statusPanel.transform.FindChild("MiddleText").GetComponent<Text>().text = middleText;
            statusPanel.transform.FindChild("BottomText").GetComponent<Text>().text = bottomText;
            statusPanel.GetComponent<Animator>().SetTrigger("TriggerStatus");
        }
    }

    /// <summary>
    /// Like the team panel, but it uses the shared center prefab, nests its texts under "Container"
    /// and shows the character's large sprite; teamID is accepted but not read.
    /// </summary>
    public void DisplayCenterStatusMessage(int teamID, string topText, string middleText, CharacterType charType)
    {
        if (topText != null && topText != string.Empty)
        {
            GameObject statusPanel = Instantiate(Resources.Load<GameObject>("Prefabs/CenterStatus")) as GameObject;
            statusPanel.transform.SetParent(GameObject.Find("MainCanvas/DrawAbove").transform, false);
            statusPanel.transform.FindChild("Container").FindChild("TopText").GetComponent<Text>().text = topText;
            statusPanel.transform.FindChild("Container").FindChild("MiddleText").GetComponent<Text>().text = middleText;
            statusPanel.transform.FindChild("Container").FindChild("CharSprite").GetComponent<Image>().sprite = ChangeClassSprite(charType);
            statusPanel.GetComponent<Animator>().SetTrigger("TriggerStatus");
        }
    }

    /// <summary>
    /// A team value of 1 drives the left bar's animation flag; any other value drives the right
    /// bar's. Starting an animation does not reset the timer, which resets only when an animation
    /// finishes.
    /// </summary>
    public void SetMoving(int team, bool isMoving)
    {
        if (team == 1)
        {
            m_Team0BarMoving = isMoving;
        }
        else
        {
            m_Team1BarMoving = isMoving;
        }
    }

    /// <summary>
    /// Requires InitializeGUI to have run, since the name texts are assigned only there.
    /// </summary>
    public void SetTeamNames(string team0name, string team1name)
    {
        m_LeftTeamNameText.text = team0name;
        m_RightTeamNameText.text = team1name;
    }

    /// <summary>
    /// Translates the four registered turn events into TurnState values that UpdateTurnBars draws
    /// on later frames. For example, the remote turn ending starts the local countdown, and the
    /// remote turn ended starts the local turn. It always returns false.
    /// </summary>
    public bool OnEvent(EventID id, object payload)
    {
        switch (id)
        {
            case EventID.OnRemotePlayerTurnEnding:
                m_CurrentTurnState = TurnState.RemoteTurnEnds;
                break;
            case EventID.OnRemotePlayerTurnEnded:
                m_CurrentTurnState = TurnState.LocalTurnBegins;
                break;
            case EventID.OnLocalPlayerTurnEnding:
                // The ability info panel is hidden as soon as the local turn starts ending.
                m_AbilityInfoPanelAnimator.Play("AbilityInfoOff");
                m_CurrentTurnState = TurnState.LocalTurnEnds;
                break;
            case EventID.OnLocalPlayerTurnEnded:
                m_CurrentTurnState = TurnState.RemoteTurnBegins;
                break;
        }
        return false;
    }

    public void DisplayFinalResults(int team0crystals, int team1crystals, int team0kills, int team1kills,
                                            bool isWinner, int winningTeamID, string team0name, string team1name)
    {
        // Show the final results popup
        m_PopupManager.ShowPopup(m_EndOfGamePopup);
        // The popup is shown first so its children are active; GameObject.Find cannot see them
        // otherwise.
        m_Results = GameObject.Find("Results").GetComponent<Text>();
        m_TeamsLabel = GameObject.Find("TeamsLabel").GetComponent<Text>();
        m_CrystalPointsLabel = GameObject.Find("CrystalPointsLabel").GetComponent<Text>();
        m_KillPointsLabel = GameObject.Find("KillPointsLabel").GetComponent<Text>();
        m_TotalScoreLabel = GameObject.Find("TotalScoreLabel").GetComponent<Text>();
        m_Team0Label = GameObject.Find("Team0Label").GetComponent<Text>();
        m_Team1Label = GameObject.Find("Team1Label").GetComponent<Text>();
        m_Team0Crystals = GameObject.Find("Team0Crystals").GetComponent<Text>();
        m_Team1Crystals = GameObject.Find("Team1Crystals").GetComponent<Text>();
        m_Team0Kills = GameObject.Find("Team0Kills").GetComponent<Text>();
        m_Team1Kills = GameObject.Find("Team1Kills").GetComponent<Text>();
        m_Team0Total = GameObject.Find("Team0Total").GetComponent<Text>();
        m_Team1Total = GameObject.Find("Team1Total").GetComponent<Text>();
        
        string winnerName;
        string loserName;

        // Any winningTeamID other than 0 is treated as team 1.
        if (winningTeamID == 0)
        {
            winnerName = team0name;
            loserName = team1name;
        }
        else
        {
            winnerName = team1name;
            loserName = team0name;
        }
        // The local side's name is replaced. For example, teams "Red" and "Blue" with
        // winningTeamID 1 and isWinner false give winner "Blue" and loser "your team".
        if (isWinner)
        {
            winnerName = "Your team";
        }
        else
        {
            loserName = "your team";
        }

        m_TeamsLabel.text = "Teams";
        m_Team0Label.text = team0name;
        m_Team1Label.text = team1name;
        m_CrystalPointsLabel.text = "Crystals";
        m_KillPointsLabel.text = "Kills";
        m_TotalScoreLabel.text = "Total Score";
        m_Team0Crystals.text = team0crystals.ToString();
        m_Team1Crystals.text = team1crystals.ToString();
        m_Team0Kills.text = team0kills.ToString();
        m_Team1Kills.text = team1kills.ToString();
        // Totals are crystals plus kills, e.g. 3 crystals and 2 kills show 5.
        m_Team0Total.text = (team0crystals + team0kills).ToString();
        m_Team1Total.text = (team1crystals + team1kills).ToString();

        string resultMessage = string.Empty;

        // The result sentence depends on how GameManager says the match ended; an end type not
        // listed leaves the message empty.
        switch (GameManager.GetInstance.GetEndConditionType())
        {
            case GameManager.EndConditionType.Crystals:
                resultMessage = winnerName + " won by destroying all of " + loserName + "'s crystals.";
                break;
            case GameManager.EndConditionType.Kills:
                resultMessage = winnerName + " won by defeating all of " + loserName + "'s characters.";
                break;
            case GameManager.EndConditionType.Points:
                resultMessage = winnerName + " won by scoring at least 7 points.";
                break;
            case GameManager.EndConditionType.TimeOut:
                resultMessage = winnerName + " won by scoring the most points before time ran out.";
                break;
            case GameManager.EndConditionType.Draw:
                resultMessage = "Time ran out and the score was a tie!";
                break;
            case GameManager.EndConditionType.Disconnect:
                resultMessage = "You won because " + loserName + " disconnected!";
                break;
            case GameManager.EndConditionType.None:
                resultMessage = "This should not be seen!! EVER!";
                break;
        }
        m_Results.text = resultMessage;
    }
      
    public void OnDestroy()
    {
        // Removes every registration made in Start so the event manager stops calling this object.
        EventManager.GetInstance().UnregisterForAllEvents(this);
    }

    // FUE Section
    void InitializeFUE(bool enableFUE)
    {
        // Find must run before SetActive(false), because GameObject.Find would not return the
        // arrow once it is inactive.
        m_TutorialArrow = GameObject.Find("TutorialArrow");
        m_TutorialArrowAnimator = m_TutorialArrow.GetComponent<Animator>();
        // The arrow is moved to (-200, -200), its animator flag is cleared and the object is
        // deactivated, so it starts hidden.
        m_TutorialArrow.transform.position = new Vector3(-200, -200);
        m_TutorialArrowAnimator.SetBool("isActive", false);
        m_TutorialArrow.SetActive(false);
    }
}
