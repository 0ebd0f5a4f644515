/*
 * Runs the main menu scene. Start compares the stored build number with the current one and erases
 * PlayerPrefs when they differ, then loads options into the menu widgets, shows the first-run name
 * popup or the first-win popup, and saves. Options move in a fixed loop: ReadOptionsFromFile
 * copies PlayerPrefs into the shared GameOptions, LoadOptions copies GameOptions onto the widgets,
 * SaveOptions copies the widgets back, and WriteOptionsToFile persists them only while
 * RememberOptions is on, erasing every pref otherwise. Button handlers swap panels under
 * MenuCanvas, set mode flags on the Options object and load the ImageTerrain scene. Character
 * selection fills a three-slot squad list through m_CurrentSelectedSquadMemberSlot.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;        // using the unity GUI engine
using UnityEngine.Events;    // For defining events with custom parameters
using System.Collections;
using Random = UnityEngine.Random;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

/// <summary>
/// Most members look up UI objects by name through GameObject.Find and FindChild at call time.
/// These return null for a renamed or missing object, so the member access that follows throws.
/// GameObject.Find also skips inactive objects, so MenuCanvas and the five class objects used by
/// AnimateCharacterSelect must be active when they are looked up.
/// </summary>
public class MainMenuScript : MonoBehaviour
{
    /// <summary>
    /// Page of the how-to-play popup, kept between 1 and 5 by OnHowToPlayNav, which is the only
    /// code here that writes it. Because the field is public, Unity serializes it, so a value set
    /// in the Inspector replaces the initializer of 1.
    /// </summary>
    public int currentPage = 1;

    /// <summary>
    /// Slot images for the squad bar, one per CharacterType. OnCharacterSelectPressed picks one by
    /// the type stored in the current slot and puts it on that slot's CharSprite image.
    /// </summary>
    public Sprite m_ArcherSlot;
    public Sprite m_JesterSlot;
    public Sprite m_ShadowSlot;
    public Sprite m_WizardSlot;
    public Sprite m_AngelSlot;

    public Sprite m_SlotBG;
    public Sprite m_SlotBGSelected;
    /// <summary>
    /// Start shows the New variant, with the animator's isNewHighScore flag set, when GameOptions
    /// reports a new high score, and the plain one otherwise.
    /// </summary>
    public Sprite m_HighScoreButton;
    public Sprite m_HighScoreButtonNew;

    /// <summary>
    /// Zero-based index, 0 to 2, of the squad slot the next pick goes into. It is both an index
    /// into m_SelectedSquadMembers and, plus one, the suffix of the CharSlot1 to CharSlot3 objects.
    /// Squad picks advance it and wrap from 2 to 0, OnCharacterSlotPressed sets it directly, and
    /// ResetCharacterSelectScreen puts it back to 0.
    /// </summary>
    int m_CurrentSelectedSquadMemberSlot;
    /// <summary>
    /// Taken from the MenuCanvas object in Start. Unity runs Start before the first Update, so
    /// Update can use it; the button handlers also assume Start has already run.
    /// </summary>
    PopupManager m_PopupManager;


    /// <summary>
    /// Set in Awake, so it refers to the most recently awoken menu instance and is null before any
    /// Awake has run.
    /// </summary>
    static MainMenuScript s_Instance;

    /// <summary>
    /// Order matters here. The build check can erase all prefs before LoadOptions reads them,
    /// LoadOptions must fill the widgets before SaveOptions reads them back, and the first-win
    /// flags change between the two SaveOptions calls.
    /// </summary>
    void Start()
    {
        //update the version text on the main menu
        string msg = "Build " + Tools.GetBuildNumber();
        // The same build string is compared with the stored BuildVersion below and passed to
        // Photon as the connection version in OnServerStatusPressed.
        GameObject.Find("MenuCanvas").transform.FindChild("VersionText").GetComponent<Text>().text = msg;

        m_PopupManager = GameObject.Find("MenuCanvas").GetComponent<PopupManager>();

        // Starts true, so prefs are also erased when no BuildVersion key exists at all, as on a
        // first install or after WriteOptionsToFile has erased everything.
        bool bClearPrefs = true;

        // Check to see if the build version numbers are different (aka we updated)
        if (PlayerPrefs.HasKey("BuildVersion") && PlayerPrefs.GetString("BuildVersion") == Tools.GetBuildNumber())
        {
            bClearPrefs = false;
        }

        // If the build number is different, delete the PlayerPrefs and replace them with new ones
        if (bClearPrefs)
        {
            KiwiDebug.Trace(Verbosity.eQuiet, "******* CLEARING PLAYER PREFS DUE TO BUILD VERSION MISMATCH ********");
            // After the wipe, BuildVersion is written back at once, and then WriteOptionsToFile
            // runs with whatever RememberOptions value GameOptions holds in memory. If that value
            // is off, WriteOptionsToFile erases everything again, BuildVersion included, and the
            // next launch takes this branch once more.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("BuildVersion", Tools.GetBuildNumber());
            WriteOptionsToFile();
        }

        // Start sending analytics information
        Analytics.GetInstance.LogAppInitEvent();

        Singleton<AudioManager>.GetInstance().Init();

        GameOptions t_Options = Tools.GetGameOptions();

        // LoadOptions reads PlayerPrefs into GameOptions and copies the values onto the option
        // widgets. It has to run before SaveOptions, which copies widget state back into
        // GameOptions and would otherwise store the widgets' scene defaults over the saved values.
        LoadOptions();

        // On the first run the name popup is shown and m_PlayedBefore is set on t_Options, so a
        // first run also meets the m_PlayedBefore condition of the first-win check below.
        if (!t_Options.m_PlayedBefore)
        {
            Popup t_Popup = m_PopupManager.GetPopup("SetNamePopup");
            m_PopupManager.ShowPopup(t_Popup);
            t_Options.m_PlayedBefore = true;
        }

        SaveOptions();

        LeaderboardManager.GetInstance().Init();

        // Keeps the screen from dimming while the menu is open and keeps the app running while it
        // is out of focus.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = true;

        GameObject t_Canvas = GameObject.Find("MenuCanvas");
        // The options sub-buttons start hidden, whatever state the scene was saved in.
        t_Canvas.transform.FindChild("MainMenuButtons").FindChild("OptionsButtons").gameObject.SetActive(false);

        // change highscore button depending on if there's a new highscore or not
        if(t_Options.m_NewHighScore == true)
        {
            // m_NewHighScore is cleared once the highlight is shown, so a later Start shows the
            // plain button unless the flag is set again.
            GameObject.Find("HighScoreButton").GetComponent<Image>().sprite = m_HighScoreButtonNew;
            GameObject.Find("HighScoreButton").GetComponent<Animator>().SetBool("isNewHighScore", true);
            t_Options.m_NewHighScore = false;
        }
        else
        {
            GameObject.Find("HighScoreButton").GetComponent<Image>().sprite = m_HighScoreButton;
            GameObject.Find("HighScoreButton").GetComponent<Animator>().SetBool("isNewHighScore", false);
        }

        // The first-win popup needs a recorded win, the played-before flag and the popup not yet
        // disabled. Showing it moves the state from Won to Finished and sets
        // m_DisableFirstWinPopup, and the SaveOptions call that follows runs after both changes.
        if(t_Options.m_FirstWinState == GameOptions.FirstWinState.Won && t_Options.m_PlayedBefore == true && t_Options.m_DisableFirstWinPopup == false)
        {
            Popup t_Popup = m_PopupManager.GetPopup("FirstWinPopup");
            m_PopupManager.ShowPopup(t_Popup);
            t_Options.m_FirstWinState = GameOptions.FirstWinState.Finished;
            t_Options.m_DisableFirstWinPopup = true;
        }

        SaveOptions();
    }

    /// <summary>
    /// Awake runs before the Start of any scene object, so other scripts can use GetInstance from
    /// their own Start.
    /// </summary>
    void Awake()
    {
        s_Instance = this;
    }

    /// <summary>
    /// Returns the instance set in Awake, or null if no Awake has run yet.
    /// </summary>
    public static MainMenuScript GetInstance
    {
        get { return s_Instance; }
    }

    void Update()
    {
        // handle the back button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape, which Unity also reports for the Android back key, opens the quit popup when
            // nothing is showing, is ignored while the tutorial is up, and otherwise closes the
            // current popup.
            if (m_PopupManager.CurrentPopup == null) // if no popups are currently active, launch the quit game popup
            {
                Popup t_Popup = m_PopupManager.GetPopup("QuitGamePopup");
                m_PopupManager.ShowPopup(t_Popup);
            }
            else if (m_PopupManager.CurrentPopup.name == "TutorialPopup") // if the tutorial popup is active, do nothing
            {
                // Returning here also skips the Angel button refresh below for this frame.
                return;
            }
            else // hide the currently active popup
            {
                m_PopupManager.HidePopup();
            }
        }

        // The Angel button's alpha follows m_EnableDevCheats on every frame: 1 shows the button
        // and 0 makes it fully transparent. A change to m_EnableDevCheats, which SaveOptions makes
        // from the toggle, therefore shows on the next frame. Whether the button can be pressed is
        // set only in OnCharacterSelectPressed.
        Popup t_CharacterPopup = m_PopupManager.GetPopup("CharacterSelectPopup");
        Transform t_Container = t_CharacterPopup.gameObject.transform.FindChild("Panel");

        if(Tools.GetGameOptions().m_EnableDevCheats)
        {
            t_Container.FindChild("CharacterGrid").FindChild("AngelButton").GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        else
        {
            t_Container.FindChild("CharacterGrid").FindChild("AngelButton").GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }
    }

    /// <summary>
    /// Coroutine that logs the session-length event, waits five seconds and then quits.
    /// Application.Quit has no effect in the Unity editor, so there the log line is what shows.
    /// </summary>
    IEnumerator AppQuitHandler()
    {
        // Log the event of app's session length
        Analytics.GetInstance.LogSessionLengthEvent();

        yield return new WaitForSeconds(5);

        Application.Quit();
        Debug.Log("Thanks for playing!");

    }

    /// <summary>
    /// Quits at once. Unlike AppQuitHandler, it sends no session-length event.
    /// </summary>
    public void OnQuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// The three start buttons differ in the two flags they set on the GameOptions of the object
    /// named Options. Single player sets both flags false, multiplayer sets only the multiplayer
    /// flag true, and team sets both true. Each one first drops any open Photon connection and then
    /// loads ImageTerrain.
    /// </summary>
    public void OnSinglePlayerPressed()
    {
        if(PhotonNetwork.connected)
        {
            // Drops any connection left from the room list, as the other start buttons do.
            PhotonNetwork.Disconnect();
        }

		GameObject.Find ("Options").GetComponent<GameOptions> ().m_EnableMultiplayer = false;
        GameObject.Find("Options").GetComponent<GameOptions>().m_TeamMode = false;

        Application.LoadLevel("ImageTerrain");
    }

    public void OnMultiPlayerPressed()
    {
        if(PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }

		GameObject.Find ("Options").GetComponent<GameOptions> ().m_EnableMultiplayer = true;
        GameObject.Find("Options").GetComponent<GameOptions>().m_TeamMode = false;

        Application.LoadLevel("ImageTerrain");
    }

	public void OnMultiTeamPressed()
	{
        if(PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }

        // Of the three start buttons, only the team start sends OnCharacterSelectScreenInactive,
        // tagged with this component's instance id, before the scene load.
        Singleton<EventManager>.GetInstance().SendEvent(EventID.OnCharacterSelectScreenInactive, GetInstanceID());

		GameObject.Find ("Options").GetComponent<GameOptions>().m_EnableMultiplayer = true;
        GameObject.Find("Options").GetComponent<GameOptions>().m_TeamMode = true;

        Application.LoadLevel("ImageTerrain");
	}

    public void OnOptionsPressed()
    {
        // LoadOptions runs first so the widgets match GameOptions and PlayerPrefs at the moment
        // the menu opens. PopulateBotDescriptions runs after it so that the AI text matches the
        // loaded slider value.
        LoadOptions();

        GameObject t_Canvas = GameObject.Find("MenuCanvas");
        t_Canvas.transform.FindChild("OptionsMenu").gameObject.SetActive(true);
        t_Canvas.transform.FindChild("OptionsMenu").FindChild("GameplayOptions").gameObject.SetActive(true);
        t_Canvas.transform.FindChild("OptionsMenu").FindChild("MultiplayerSpecificOptions").gameObject.SetActive(false);
        t_Canvas.transform.FindChild("BackButton").gameObject.SetActive(true);
        t_Canvas.transform.FindChild("MainMenuButtons").gameObject.SetActive(false);
        t_Canvas.transform.FindChild("TitleText").gameObject.SetActive(false);

        PopulateBotDescriptions();
    }

    public void OnOptionsMPPressed()
    {
        // Works like OnOptionsPressed but shows only the multiplayer section and leaves the AI
        // description as it was.
        LoadOptions();

        GameObject t_Canvas = GameObject.Find("MenuCanvas");
        t_Canvas.transform.FindChild("OptionsMenu").gameObject.SetActive(true);
        t_Canvas.transform.FindChild("OptionsMenu").FindChild("GameplayOptions").gameObject.SetActive(false);
        t_Canvas.transform.FindChild("OptionsMenu").FindChild("MultiplayerSpecificOptions").gameObject.SetActive(true);
        t_Canvas.transform.FindChild("BackButton").gameObject.SetActive(true);
        t_Canvas.transform.FindChild("MainMenuButtons").gameObject.SetActive(false);
        t_Canvas.transform.FindChild("TitleText").gameObject.SetActive(false);
    }

    public void OnCreditsPressed()
    {
        // Credits, like the other sub-screens, are closed by OnBackPressed, which turns every
        // sub-screen off.
        GameObject t_Canvas = GameObject.Find("MenuCanvas");
        t_Canvas.transform.FindChild("CreditsText").gameObject.SetActive(true);
        t_Canvas.transform.FindChild("BackButton").gameObject.SetActive(true);
        t_Canvas.transform.FindChild("MainMenuButtons").gameObject.SetActive(false);
        t_Canvas.transform.FindChild("TitleText").gameObject.SetActive(false);
	}

    /// <summary>
    /// Shows the room list screen and opens a Photon connection that uses the build number as the
    /// game version. Photon keeps clients with different versions apart, so only rooms of this
    /// build are listed. The connection stays open after Back and is dropped by the start buttons.
    /// RL_Text holds the refresh prompt until RefreshRoomList fills it.
    /// </summary>
    public void OnServerStatusPressed()
    {
        // Show the room list and turn off the other elements of the main menu
        GameObject t_Canvas = GameObject.Find("MenuCanvas");
        t_Canvas.transform.FindChild("RoomList").gameObject.SetActive(true);
        t_Canvas.transform.FindChild("BackButton").gameObject.SetActive(true);
        t_Canvas.transform.FindChild("MainMenuButtons").gameObject.SetActive(false);
        t_Canvas.transform.FindChild("TitleText").gameObject.SetActive(false);

        // Connect temporarily to the server / lobby to refresh the room list
        PhotonNetwork.ConnectUsingSettings(Tools.GetBuildNumber());

        // Reset the refresh text
        GameObject.Find("MenuCanvas").transform.FindChild("RoomList").transform.FindChild("RL_Text").GetComponent<Text>().text = "Refresh room list";
    }

    /// <summary>
    /// Saves options only when the options screen is the one being closed. It then hides every
    /// sub-screen and restores the main buttons and title, so the same handler serves options,
    /// credits and the room list.
    /// </summary>
    public void OnBackPressed()
    {
        GameObject t_Canvas = GameObject.Find("MenuCanvas");

        if(t_Canvas.transform.FindChild("OptionsMenu").gameObject.activeSelf)
        {
            SaveOptions();

            // Both option sections are turned off so that the next open starts from whichever
            // section its own handler turns on.
            t_Canvas.transform.FindChild("OptionsMenu").FindChild("GameplayOptions").gameObject.SetActive(false);
            t_Canvas.transform.FindChild("OptionsMenu").FindChild("MultiplayerSpecificOptions").gameObject.SetActive(false);
        }
        
        t_Canvas.transform.FindChild("RoomList").gameObject.SetActive(false);
        t_Canvas.transform.FindChild("CreditsText").gameObject.SetActive(false);
        t_Canvas.transform.FindChild("BackButton").gameObject.SetActive(false);
        t_Canvas.transform.FindChild("OptionsMenu").gameObject.SetActive(false);
        t_Canvas.transform.FindChild("MainMenuButtons").gameObject.SetActive(true);
        t_Canvas.transform.FindChild("TitleText").gameObject.SetActive(true);
    }

    public void OnRandomName()
    {
        // Fills the chat settings name field with a generated name and enables Save. Nothing is
        // stored until SavePlayerName accepts the name.
        Popup t_Popup = m_PopupManager.GetPopup("ChatSettingsPopup");
        Transform t_Container = t_Popup.gameObject.transform.FindChild("Panel");

        t_Container.FindChild("PlayerNameText").GetComponent<InputField>().text = GenerateRandomName();
        t_Container.FindChild("Save").GetComponent<Button>().interactable = true;
    }

    // when save button is pressed
    public void SavePlayerName()
    {
        // Reads the name from the chat settings popup. On a match it stores the name through
        // SaveName, disables Save until the field is focused again, hides the warning and closes
        // the current popup. On a failure only the warning is shown, and the popup stays open.
        Popup t_Popup = m_PopupManager.GetPopup("ChatSettingsPopup");
        Transform t_Container = t_Popup.gameObject.transform.FindChild("Panel");

        string name = t_Container.FindChild("PlayerNameText").GetComponent<InputField>().text;

        // Accepts one to twenty words of letters, digits or dots, each followed by at most one
        // whitespace and holding at least six such characters in all, after optional leading
        // digits. Each word matches one way only, so a long name that fails is refused at once.
        // There is no upper limit on length. "Turbo Bro" passes. "Mr. Elf" passes with six. "Ab Cd"
        // fails with four. Two spaces in a row, a leading space, or any character outside ASCII
        // letters, digits and dots fail. The same pattern is repeated in OnFUESavePlayerName, so
        // change both together.
        if (Regex.IsMatch(name, @"^(?>(?:\d*[^\D0-9])?)(?=(?:\s?[.a-zA-Z0-9]){6})[.a-zA-Z0-9]+(?:\s[.a-zA-Z0-9]+){0,19}\s?$"))
        {
            SaveName(name);
            t_Container.FindChild("Save").GetComponent<Button>().interactable = false;
            t_Container.FindChild("Warning").gameObject.SetActive(false);
            m_PopupManager.HidePopup();
        }
        else
        {
            t_Container.FindChild("Warning").gameObject.SetActive(true);
        }
    }

    // when the person clicks in the input field, turn on the save button
    public void OnNameFieldFocus()
    {
        // Focusing the field turns Save back on after a successful save has turned it off.
        Popup t_Popup = m_PopupManager.GetPopup("ChatSettingsPopup");
        Transform t_Container = t_Popup.gameObject.transform.FindChild("Panel");
        t_Container.FindChild("Save").GetComponent<Button>().interactable = true;
    }

    public void OnFUENameFieldFocus()
    {
        // The FUE handlers act on SetNamePopup, found directly under MenuCanvas; this is the popup
        // Start shows on the first run. Apart from that, they mirror the chat settings handlers.
        GameObject t_Canvas = GameObject.Find("MenuCanvas");
        Transform t_Container = t_Canvas.transform.FindChild("SetNamePopup").transform.FindChild("Panel");

        t_Container.FindChild("Save").GetComponent<Button>().interactable = true;
    }

    public void OnFUERandomName()
    {
        GameObject t_Canvas = GameObject.Find("MenuCanvas");
        Transform t_Container = t_Canvas.transform.FindChild("SetNamePopup").transform.FindChild("Panel");

        t_Container.FindChild("PlayerNameText").GetComponent<InputField>().text = GenerateRandomName();

        t_Container.FindChild("Save").GetComponent<Button>().interactable = true;
    }

    public void OnFUESavePlayerName()
    {
        GameObject t_Canvas = GameObject.Find("MenuCanvas");
        Transform t_Container = t_Canvas.transform.FindChild("SetNamePopup").transform.FindChild("Panel");
        Transform t_ChatContainer = t_Canvas.transform.FindChild("ChatSettingsPopup").transform.FindChild("Panel");

        string name = t_Container.FindChild("PlayerNameText").GetComponent<InputField>().text;

        // Same pattern and same rules as in SavePlayerName.
        if (Regex.IsMatch(name, @"^(?>(?:\d*[^\D0-9])?)(?=(?:\s?[.a-zA-Z0-9]){6})[.a-zA-Z0-9]+(?:\s[.a-zA-Z0-9]+){0,19}\s?$"))
        {
            t_Container.FindChild("Save").GetComponent<Button>().interactable = false;
            SaveName(name);
            t_Container.FindChild("Warning").gameObject.SetActive(false);
            // Copying the name into the chat settings field matters. SaveOptions reads
            // m_PlayerName back from that field, so without this copy the next SaveOptions would
            // replace the new name with the field's old text.
            t_ChatContainer.FindChild("PlayerNameText").GetComponent<InputField>().text = name;
            m_PopupManager.HidePopup();

            // Once the name is set, the first run goes straight on to the tutorial popup.
            Popup t_Popup = m_PopupManager.GetPopup("TutorialPopup");
            m_PopupManager.ShowPopup(t_Popup);
        }
        else
        {
            t_Container.FindChild("Warning").gameObject.SetActive(true);
        }
    }

    public void OnReplayTutorialPressed()
    {
        // Sets the ReplayTutorial trigger on the tutorial animator; what plays next is decided by
        // that animator's controller.
        Popup t_Popup = m_PopupManager.GetPopup("TutorialPopup");
        Transform t_Container = t_Popup.gameObject.transform.FindChild("Panel");
            
        Animator _anim = t_Container.FindChild("Tutorial").GetComponent<Animator>();
        _anim.SetTrigger("ReplayTutorial");
    }

    public void ResetTutorialPopup()
    {
        // Jumps the tutorial animator straight to the TutorialIntro state, without a transition.
        Popup t_Popup = m_PopupManager.GetPopup("TutorialPopup");
        Transform t_Container = t_Popup.gameObject.transform.FindChild("Panel");
        t_Container.FindChild("Tutorial").GetComponent<Animator>().Play("TutorialIntro");
    }

    public void SkipTutorialPopup()
    {
    }

    /// <summary>
    /// section picks the page: 1 overview, 2 walk, 3 jump, 4 shoot, 5 last. Every page is hidden
    /// and every pip made non-interactable first; then the chosen page is shown and its pip made
    /// interactable. A section of 0, or any other value outside 1 to 5, leaves the popup blank.
    /// currentPage is not changed here.
    /// </summary>
    public void OnHowToPlayTab(int section)
    {
        Popup t_Popup = m_PopupManager.GetPopup("HowToPlayPopup");
        Transform t_Container = t_Popup.gameObject.transform.FindChild("Panel");

        t_Container.FindChild("Pips").FindChild("Page1").GetComponent<Button>().interactable = false;
        t_Container.FindChild("Pips").FindChild("Page2").GetComponent<Button>().interactable = false;
        t_Container.FindChild("Pips").FindChild("Page3").GetComponent<Button>().interactable = false;
        t_Container.FindChild("Pips").FindChild("Page4").GetComponent<Button>().interactable = false;
        t_Container.FindChild("Pips").FindChild("Page5").GetComponent<Button>().interactable = false;

        // StopHowToPlayMovies activates the walk, jump and shoot pages to reset their animators.
        // It therefore has to run before the pages are turned off below, or those three pages
        // would stay visible.
        StopHowToPlayMovies();

        // Turn off all the pages     
        t_Container.FindChild("OverviewPage").gameObject.SetActive(false);
        t_Container.FindChild("WalkPage").gameObject.SetActive(false);
        t_Container.FindChild("JumpPage").gameObject.SetActive(false);
        t_Container.FindChild("ShootPage").gameObject.SetActive(false);
        t_Container.FindChild("LastPage").gameObject.SetActive(false);

        // Turn on the section that we want to see
        switch (section)
        {
            case 0:
                // Do nothing
                break;
            case 1: // Overview
                t_Container.FindChild("OverviewPage").gameObject.SetActive(true);
                t_Container.FindChild("Pips").FindChild("Page1").GetComponent<Button>().interactable = true;
                break;
            case 2: // Walk
                t_Container.FindChild("WalkPage").gameObject.SetActive(true);
                t_Container.FindChild("Pips").FindChild("Page2").GetComponent<Button>().interactable = true;
                // Movie pages start playing when shown; StopHowToPlayMovies above has already set
                // every movie to stopped.
                Animator _animWalk = t_Container.FindChild("WalkPage").GetComponent<Animator>();
                _animWalk.SetBool("isPlaying", true);
                break;
            case 3: // Jump
                t_Container.FindChild("JumpPage").gameObject.SetActive(true);
                t_Container.FindChild("Pips").FindChild("Page3").GetComponent<Button>().interactable = true;
                Animator _animJump = t_Container.FindChild("JumpPage").GetComponent<Animator>();
                _animJump.SetBool("isPlaying", true);
                break;
            case 4: // Shoot
                t_Container.FindChild("ShootPage").gameObject.SetActive(true);
                t_Container.FindChild("Pips").FindChild("Page4").GetComponent<Button>().interactable = true;
                Animator _animShoot = t_Container.FindChild("ShootPage").GetComponent<Animator>();
                _animShoot.SetBool("isPlaying", true);
                break;
            case 5: // Focus
                t_Container.FindChild("LastPage").gameObject.SetActive(true);
                t_Container.FindChild("Pips").FindChild("Page5").GetComponent<Button>().interactable = true;
                break;
        }
    }

    public void OnHowToPlayNav(int step)
    {
        Popup t_Popup = m_PopupManager.GetPopup("HowToPlayPopup");
        Transform t_Container = t_Popup.gameObject.transform.FindChild("Panel");

        // step is relative, for example -1 or +1. From page 5, +1 gives 6. No
        // tab is shown for that, the value is clamped back to 5 and the right button is disabled.
        // The same holds for stepping below 1.
        currentPage = currentPage + step;
        
        if (currentPage > 0 && currentPage < 6 )
        {
            OnHowToPlayTab(currentPage);
        }

        // disable the nav button when it reaches the limit
        if(currentPage <= 1)
        {
            // Button states are set from the page after the step, so Left is off only on page 1
            // and Right only on page 5. For example, stepping +1 from page 4 shows page 5 and
            // turns Right off.
            t_Container.FindChild("LeftButton").GetComponent<Button>().interactable = false;
            currentPage = 1;
        } 
        else
        {
            t_Container.FindChild("LeftButton").GetComponent<Button>().interactable = true;
        }

        if(currentPage >= 5)
        {
            t_Container.FindChild("RightButton").GetComponent<Button>().interactable = false;
            currentPage = 5;
        }
        else
        {
            t_Container.FindChild("RightButton").GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Toggles one movie page. It reads whether layer 0 of the page's animator is in the MoviePlay
    /// state, swaps the Play and Pause buttons to match the new state, and sets isPlaying to the
    /// opposite of what it read. For example, a stopped movie gets Play hidden, Pause shown and
    /// isPlaying set true. During a transition the animator reports the state being left, so a
    /// press while entering MoviePlay reads as not playing.
    /// </summary>
    public void OnHowToPlayMovie(GameObject moviePage)
    {
        Animator _anim = moviePage.GetComponent<Animator>();
        bool isPlaying = _anim.GetCurrentAnimatorStateInfo(0).IsName("MoviePlay");

        Transform _btn = moviePage.transform;
        if (isPlaying == false)
        {
            _btn.FindChild("Play").gameObject.SetActive(false);
            _btn.FindChild("Pause").gameObject.SetActive(true);
        }
        else
        {
            _btn.FindChild("Play").gameObject.SetActive(true);
            _btn.FindChild("Pause").gameObject.SetActive(false);
        }

        _anim.SetBool("isPlaying", !isPlaying);
    }

    /// <summary>
    /// Sets isPlaying false on the walk, jump and shoot animators. It leaves all three pages
    /// active; OnHowToPlayTab hides them again afterwards.
    /// </summary>
    public void StopHowToPlayMovies()
    {
        Popup t_Popup = m_PopupManager.GetPopup("HowToPlayPopup");
        Transform t_Container = t_Popup.gameObject.transform.FindChild("Panel");

        // Turn on all the pages so the animations will play
        t_Container.FindChild("WalkPage").gameObject.SetActive(true);
        t_Container.FindChild("JumpPage").gameObject.SetActive(true);
        t_Container.FindChild("ShootPage").gameObject.SetActive(true);

        // The parameters are set after activation because an Animator on an inactive object is not
        // running its controller.
        Animator _animWalk = t_Container.FindChild("WalkPage").GetComponent<Animator>();
        _animWalk.SetBool("isPlaying", false);
        Animator _animJump = t_Container.FindChild("JumpPage").GetComponent<Animator>();
        _animJump.SetBool("isPlaying", false);
        Animator _animShoot = t_Container.FindChild("ShootPage").GetComponent<Animator>();
        _animShoot.SetBool("isPlaying", false);
    }

    /// <summary>
    /// m_SinglePlayerMode lives only in GameOptions: ReadOptionsFromFile and WriteOptionsToFile do
    /// not store it.
    /// </summary>
    public bool GetPracticeMode()
    {
        return Tools.GetGameOptions().m_SinglePlayerMode;
    }

    public void SetPracticeMode(bool practiceMode)
    {
        Tools.GetGameOptions().m_SinglePlayerMode = practiceMode;
    }

    /// <summary>
    /// character picks the class: 0 clears the current pick, 1 Archer, 2 Jester, 3 Shadow, 4
    /// Wizard, 5 Angel. The screen is reset first (animations, buttons, info and ability panels).
    /// The pick is then written into m_SelectedSquadMembers at m_CurrentSelectedSquadMemberSlot,
    /// and the panels for the picked class are turned back on. In squad mode the slot image is also
    /// updated and the slot marker moves to the next slot.
    /// </summary>
    public void OnCharacterSelectPressed(int character)
    {
        // Turn off all the character select animations
        AnimateCharacterSelect("Archer", false);
        AnimateCharacterSelect("Jester", false);
        AnimateCharacterSelect("Shadow", false);
        AnimateCharacterSelect("Wizard", false);
        AnimateCharacterSelect("Angel", false);

        string characterName = string.Empty;

        Popup t_Popup = m_PopupManager.GetPopup("CharacterSelectPopup");
        Transform t_Container = t_Popup.gameObject.transform.FindChild("Panel");

        // Every grid button is made pressable again. Outside squad mode, the picked class's button
        // is disabled further down.
        t_Container.FindChild("CharacterGrid").FindChild("ArcherButton").GetComponent<Button>().interactable = true;
        t_Container.FindChild("CharacterGrid").FindChild("JesterButton").GetComponent<Button>().interactable = true;
        t_Container.FindChild("CharacterGrid").FindChild("ShadowButton").GetComponent<Button>().interactable = true;
        t_Container.FindChild("CharacterGrid").FindChild("WizardButton").GetComponent<Button>().interactable = true;
       
        // The Angel button is pressable and visible only while dev cheats are on.
        if(Tools.GetGameOptions().m_EnableDevCheats)
        {
            t_Container.FindChild("CharacterGrid").FindChild("AngelButton").GetComponent<Button>().interactable = true;
        }
        else
        {
            t_Container.FindChild("CharacterGrid").FindChild("AngelButton").GetComponent<Button>().interactable = false;
        }

        if(Tools.GetGameOptions().m_EnableDevCheats)
        {
            t_Container.FindChild("CharacterGrid").FindChild("AngelButton").GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        else
        {
            t_Container.FindChild("CharacterGrid").FindChild("AngelButton").GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            t_Container.FindChild("CharacterGrid").FindChild("AngelButton").GetComponent<Button>().interactable = false;
        }

        // Refresh the character infos
        t_Container.FindChild("CharacterInfoPanel").FindChild("ArcherInfo").gameObject.SetActive(false);
        t_Container.FindChild("CharacterInfoPanel").FindChild("JesterInfo").gameObject.SetActive(false);
        t_Container.FindChild("CharacterInfoPanel").FindChild("ShadowInfo").gameObject.SetActive(false);
        t_Container.FindChild("CharacterInfoPanel").FindChild("WizardInfo").gameObject.SetActive(false);
        t_Container.FindChild("CharacterInfoPanel").FindChild("AngelInfo").gameObject.SetActive(false);

        // Refresh the ability bar
        t_Container.FindChild("CharacterAbilityBar").FindChild("ArcherAbilities").gameObject.SetActive(false);
        t_Container.FindChild("CharacterAbilityBar").FindChild("JesterAbilities").gameObject.SetActive(false);
        t_Container.FindChild("CharacterAbilityBar").FindChild("ShadowAbilities").gameObject.SetActive(false);
        t_Container.FindChild("CharacterAbilityBar").FindChild("WizardAbilities").gameObject.SetActive(false);
        t_Container.FindChild("CharacterAbilityBar").FindChild("AngelAbilities").gameObject.SetActive(false);

        // Turn off the character select help animation
        t_Container.FindChild("FirstTimeOverlay").gameObject.SetActive(false);

        // refresh the character slot so that players could re-do their character selection to overwrite the slot
        if (Tools.GetGameOptions().m_SelectedSquadMembers.Count >= 3)
        {
            // With a full squad, the entry at the current slot is removed here and the new pick is
            // inserted at the same index below, so the count stays 3. For example, [Archer,
            // Jester, Wizard] with slot 1 and Shadow picked becomes [Archer, Wizard] and then
            // [Archer, Shadow, Wizard]. Picking 0 with a full squad removes the entry and inserts
            // nothing, leaving two.
            Tools.GetGameOptions().m_SelectedSquadMembers.RemoveAt(this.m_CurrentSelectedSquadMemberSlot);
        }

        switch (character)
        {
            // 0 leaves no class chosen: the start buttons are disabled and the first-time overlay
            // returns.
            case 0: //Blank
                characterName = string.Empty;
                t_Container.FindChild("SingleButton").GetComponent<Button>().interactable = false;
                t_Container.FindChild("MultiButton").GetComponent<Button>().interactable = false;
                t_Container.FindChild("MultiTeam").GetComponent<Button>().interactable = false;
                t_Container.FindChild("FirstTimeOverlay").gameObject.SetActive(true);

                t_Container.FindChild("CharacterType").GetComponent<Text>().text = string.Empty;
                // For a blank pick the ability bar and info panel are hidden outright; a class
                // pick turns the ability bar back on below.
                t_Container.FindChild("CharacterAbilityBar").gameObject.SetActive(false);
                t_Container.FindChild("CharacterInfoPanel").gameObject.SetActive(false);
                break;
            case 1: //Archer
                characterName = "Archer";

                // Insert grows the list while it holds fewer than three entries, and it needs the
                // slot index to be no greater than the count. Outside squad mode the slot does not
                // advance here, so each pick is inserted at the same index and pushes earlier
                // picks back.
                Tools.GetGameOptions().m_SelectedSquadMembers.Insert(this.m_CurrentSelectedSquadMemberSlot, CharacterType.Archer);
                Singleton<EventManager>.GetInstance().SendEvent(EventID.OnCharacterSelectScreenArcher, GetInstanceID());
                break;
            case 2: //Jester
                characterName = "Jester";

                Tools.GetGameOptions().m_SelectedSquadMembers.Insert(this.m_CurrentSelectedSquadMemberSlot, CharacterType.Jester);
                Singleton<EventManager>.GetInstance().SendEvent(EventID.OnCharacterSelectScreenJester, GetInstanceID());
                break;
            case 3: //Shadow
                characterName = "Shadow";

                Tools.GetGameOptions().m_SelectedSquadMembers.Insert(this.m_CurrentSelectedSquadMemberSlot, CharacterType.Shadow);
                Singleton<EventManager>.GetInstance().SendEvent(EventID.OnCharacterSelectScreenShadow, GetInstanceID());
                break;
            case 4: //Wizard
                characterName = "Wizard";

                Tools.GetGameOptions().m_SelectedSquadMembers.Insert(this.m_CurrentSelectedSquadMemberSlot, CharacterType.Wizard);
                Singleton<EventManager>.GetInstance().SendEvent(EventID.OnCharacterSelectScreenWizard, GetInstanceID());
                break;
            case 5: //Angel
                characterName = "Angel";

                Tools.GetGameOptions().m_SelectedSquadMembers.Insert(this.m_CurrentSelectedSquadMemberSlot, CharacterType.Angel);
                Singleton<EventManager>.GetInstance().SendEvent(EventID.OnCharacterSelectScreenAngel, GetInstanceID());
                break;
        }

        if (character != 0)
        {
            // Turn on the ability bar info panel
            if (!t_Container.FindChild("CharacterAbilityBar").gameObject.GetActive())
            {
                t_Container.FindChild("CharacterAbilityBar").gameObject.SetActive(true);
            }

            // Don't disable the character select button in squad mode
            if (Tools.GetGameOptions().m_EnableTurnBasedGameplay && (Tools.GetGameOptions().m_EnableTurnBasedSquadMode || Tools.GetGameOptions().m_EnableTurnBasedSelectableSquadMode))
            {
            }
            else
            {
                // characterName is one of the five names set in the switch, which match the
                // "<Name>Button" children of CharacterGrid.
                t_Container.FindChild("CharacterGrid").FindChild(characterName + "Button").GetComponent<Button>().interactable = false;
            }

            // The chosen class is kept as the string Prefabs/NC_ plus the class name, for example
            // Prefabs/NC_Wizard for character 4.
            Tools.GetGameOptions().m_SelectedCharacter = "Prefabs/NC_" + characterName;
            AnimateCharacterSelect(characterName, true);

            // Child names are built from characterName, for example WizardInfo and
            // WizardAbilities, and both titles read "Wizard's Abilities".
            t_Container.FindChild("CharacterInfoPanel").FindChild(characterName + "Info").gameObject.SetActive(true);
            t_Container.FindChild("CharacterInfoPanel").FindChild(characterName + "Info").FindChild("Name").GetComponent<Text>().text = characterName + "'s Abilities";

            t_Container.FindChild("CharacterType").GetComponent<Text>().text = characterName;

            t_Container.FindChild("CharacterAbilityBar").FindChild(characterName + "Abilities").gameObject.SetActive(true);
            t_Container.FindChild("CharacterAbilityBar").FindChild("Abilities").GetComponent<Text>().text = characterName + "'s Abilities";

            // Once any class is picked, the start buttons become pressable and stay so until a
            // blank pick or ResetCharacterSelectScreen disables them.
            t_Container.FindChild("SingleButton").GetComponent<Button>().interactable = true;
            t_Container.FindChild("MultiButton").GetComponent<Button>().interactable = true;
            t_Container.FindChild("MultiTeam").GetComponent<Button>().interactable = true;
        }

        // If the squad mode is on, then trigger the next slot highlight and change the character info panel to the next slot
        if(character != 0 && Tools.GetGameOptions().m_EnableTurnBasedGameplay)
        {
            // Squad mode means turn-based gameplay with either squad flag set; this is the same
            // test used above for the grid button.
            if (Tools.GetGameOptions().m_EnableTurnBasedSquadMode || Tools.GetGameOptions().m_EnableTurnBasedSelectableSquadMode)
            {               
                // Update the next character slot with the current selected character
                Sprite newSlot = new Sprite();

                // The type just stored at the current slot picks the slot sprite; for example,
                // CharacterType.Jester gives m_JesterSlot.
                switch (Tools.GetGameOptions().m_SelectedSquadMembers[this.m_CurrentSelectedSquadMemberSlot])
                {
                    case CharacterType.Archer:
                        newSlot = this.m_ArcherSlot;
                        break;
                    case CharacterType.Jester:
                        newSlot = this.m_JesterSlot;
                        break;
                    case CharacterType.Shadow:
                        newSlot = this.m_ShadowSlot;
                        break;

                    case CharacterType.Wizard:
                        newSlot = this.m_WizardSlot;
                        break;

                    case CharacterType.Angel:
                        newSlot = this.m_AngelSlot;
                        break;
                }

                t_Container.FindChild("CharSlot" + (this.m_CurrentSelectedSquadMemberSlot + 1)).FindChild("CharSprite").GetComponent<Image>().sprite = newSlot;
                // The slot label is the enum name of the stored type, for example Wizard.
                t_Container.FindChild("CharSlot" + (this.m_CurrentSelectedSquadMemberSlot + 1)).FindChild("ClassName").GetComponent<Text>().text = Tools.GetGameOptions().m_SelectedSquadMembers[this.m_CurrentSelectedSquadMemberSlot].ToString();

                // Trigger the animation
                t_Container.FindChild("CharSlot" + (this.m_CurrentSelectedSquadMemberSlot + 1)).GetComponent<Animator>().SetTrigger("CharSelected");

                // Increment the current slot to go to the next one
                if (this.m_CurrentSelectedSquadMemberSlot >= 2)
                {
                    // Slot 2 wraps to 0, so after CharSlot3 is filled, the marker trigger below
                    // goes to CharSlot1.
                    this.m_CurrentSelectedSquadMemberSlot = 0;
                }
                else
                {
                    this.m_CurrentSelectedSquadMemberSlot++;
                }

                // Trigger the next slot animation
                t_Container.FindChild("CharSlot" + (this.m_CurrentSelectedSquadMemberSlot + 1)).GetComponent<Animator>().SetTrigger("CurrentSlot");
            }
        }
    }

    /* Called when the character select button at the top of the screen gets clicked */
    public void OnCharacterSlotPressed(int slot)
    {
        // Don't change anything if the player hasn't selected a character for every slot yet
        if (Tools.GetGameOptions().m_SelectedSquadMembers.Count == 3)
        {
            // slot is zero-based like m_CurrentSelectedSquadMemberSlot, so slot 0 targets
            // CharSlot1. A press moves the marker only when all three slots are filled. The next
            // pick then replaces that slot through the remove-and-insert in
            // OnCharacterSelectPressed.
            Popup t_Popup = m_PopupManager.GetPopup("CharacterSelectPopup");
            Transform t_Container = t_Popup.gameObject.transform.FindChild("Panel");

            // Move the current slot marker
            this.m_CurrentSelectedSquadMemberSlot = slot;
            // Play jumps straight to the state, unlike the triggers used while picking.
            t_Container.FindChild("CharSlot" + (this.m_CurrentSelectedSquadMemberSlot + 1)).GetComponent<Animator>().Play("CharSlotCurrent");

            // Play the stay animation on all the other slots so they don't trigger
            for (int i = 0; i <= 2; i++)
            {
                if (i != this.m_CurrentSelectedSquadMemberSlot)
                {
                    t_Container.FindChild("CharSlot" + (i + 1)).GetComponent<Animator>().Play("CharSlotOn");
                }
            }
        }
    }

    // Method for showing the room list and what's currently on the server
    public void RefreshRoomList()
    {
        // Builds a text table from the room list Photon currently holds: a header of counts, then
        // one line per room, with a T after the map for squad-mode rooms.
        RoomInfo[] roomList = PhotonNetwork.GetRoomList();

        // Header information
        string roomListString = string.Empty;
        roomListString += "\n[" + PhotonNetwork.countOfRooms + "] total rooms";
        // These counts come from Photon's lobby statistics for the whole app, not only from the
        // rooms listed below.
        roomListString += "\n[" + PhotonNetwork.countOfPlayersInRooms + "] players in rooms";
        roomListString += "\n[" + PhotonNetwork.countOfPlayers + "] total people in app";
        roomListString += "\n-----";
        
        // Table header
        roomListString += "\nPlayers\tMap\t\t\tRoom Name\n";

        // Loop through each room and build a string for the room list
        foreach (RoomInfo room in roomList)
        {
            // Basic room stats / details
            roomListString += room.playerCount + "/" + room.maxPlayers;

            // Is the room closed?
            if (!room.open)
            {
                roomListString += " *";
            }

            // Map Information
            string mapString = string.Empty;
            // When present, Map must hold a string and GameMode a bool, as the casts require. A
            // missing key leaves an empty map name or a non-squad room.
            if (room.customProperties != null && room.customProperties.ContainsKey("Map")) {
                mapString = (string)room.customProperties["Map"];
            }
            roomListString += "\t\t\t" + mapString;

            // Squad Mode / Single Character
            bool squadMode = false;
            if (room.customProperties != null && room.customProperties.ContainsKey("GameMode")) {
                squadMode = (bool)room.customProperties["GameMode"];
            }
            if (squadMode) {
                roomListString += "T";
            }

            // Room name
            roomListString += "\t\t" + room.name;

            // Add a new line to space them out
            roomListString += "\n";
        }

        // For an open room with 2 of 4 players, map Arena and squad mode on, the line reads 2/4,
        // three tabs, ArenaT, two tabs, then the room name.
        GameObject.Find("MenuCanvas").transform.FindChild("RoomList").transform.FindChild("RL_Text").GetComponent<Text>().text = roomListString;
    }

    public void ToggleCharacterInfo()
    {
        // Decides by whether layer 0 of the info panel's animator is in CharacterInfoShow. Opening
        // activates the panel and closes the ability bar. Closing only flips the IsOpen flags, so
        // the panel stays active while it animates shut.
        Popup t_Popup = m_PopupManager.GetPopup("CharacterSelectPopup");
        Transform t_Container = t_Popup.gameObject.transform.FindChild("Panel");
        Animator _animPanel = t_Container.FindChild("CharacterInfoPanel").GetComponent<Animator>();
        Animator _animAbilityBar = t_Container.FindChild("CharacterAbilityBar").GetComponent<Animator>();

        if (_animPanel.GetCurrentAnimatorStateInfo(0).IsName("CharacterInfoShow") == false)
        {
            // Turn on the info gameobject so we can see some of the cave drawings for the information
            t_Container.FindChild("CharacterInfoPanel").gameObject.SetActive(true);
            _animPanel.SetBool("IsOpen", true);
            _animAbilityBar.SetBool("IsOpen", false);
        }
        else // Hide it so the animations could be reset
        {
            _animPanel.SetBool("IsOpen", false);
            _animAbilityBar.SetBool("IsOpen", true);
        }  
    }

    public void PopToastNotification(string msg)
    {
        // Sets the toast text and plays the toast's animation state; SaveName uses this to confirm
        // a saved name.
        GameObject t_Canvas = GameObject.Find("MenuCanvas");
        Transform t_Container = t_Canvas.transform.FindChild("ToastNotification");

        t_Container.FindChild("Message").GetComponent<Text>().text = msg;

        Animator _animToast = t_Container.GetComponent<Animator>();
        _animToast.Play("ToastNotificationAnimation");
    }

    //bSelected : true = animate to pressed state. false = animate to default state
    void AnimateCharacterSelect(string character, bool bSelected)
    {
        // Finds the class object by its name anywhere in the scene, so this needs one active
        // object named exactly like the class.
        Animator _anim = GameObject.Find(character).GetComponent<Animator>();
        _anim.SetBool("bIsSelected", bSelected);
    }

    void ResetCharacterSelect(string character)
    {
        // Works like AnimateCharacterSelect with false, but also jumps straight to
        // DeselectCharacterOff instead of animating back.
        Animator _anim = GameObject.Find(character).GetComponent<Animator>();
        _anim.SetBool("bIsSelected", false);
        _anim.Play("DeselectCharacterOff");
    }

    public void ResetAllCharacterAnimations()
    {
        // Snaps all five class animations to their deselected state, the same calls
        // ResetCharacterSelectScreen makes.
        ResetCharacterSelect("Archer");
        ResetCharacterSelect("Jester");
        ResetCharacterSelect("Shadow");
        ResetCharacterSelect("Wizard");
        ResetCharacterSelect("Angel");
    }

    string GenerateRandomName()
    {
        // create two random values to use to get a random word from the list
        float _randVal1 = Random.value;
        // Picks one adjective and one noun. Each index is Random.value scaled by the last index
        // and rounded: the 65 adjectives give 0 to 64, so a value of 0.5 picks index 32. Because
        // Random.value includes both 0 and 1 and the result is rounded, the first and last words
        // of each list come up about half as often as the others. Every word is letters and dots,
        // three or more characters long, so the result meets the name rule in SavePlayerName.
        float _randVal2 = Random.value;

        // list of adjectives
        string[] _adj = { "Turbo", "Super", "Mega", "Hella", "Ultra", "Fire", "Master", "Hyper", "Hydro", "Silent", "Stealth", "Maximum",
            "Lord", "Lady", "Deadly", "Magic", "Gas", "First", "Junior", "Taco", "Cheesy", "Sad", "Pro", "Elite", "Capt.", "Short", "Tall", "Able",
            "Useless", "Freaky", "Tough", "Veteran", "Mr.", "Mrs.", "Ms.", "True", "Orange", "Sour", "Sweet", "Salty", "Frosted", "Logical", "Chewy", "Chunky",
            "Crunchy", "Dark", "Villainous", "Killer", "Damp", "Heroic", "Buggy", "Tactical", "Major", "Senior", "Elegant", "Cyber", "Silly", "Playful",
            "Bouncy", "Popular", "Vile", "Shady", "Foolish", "Joyous", "Random"};

        // list of nouns
        string[] _noun = { "Sally", "Johnny", "Copter", "Fighter", "Soldier", "Sentinel", "Guardian", "Bro", "Gal", "Cheater", "Hero", "Villain", "Fart", "Knight",
            "Maniac", "Player", "Wizard", "Archer", "Jester", "Shadow", "Winner", "Skull", "Freak", "Cookie", "Mister", "Zombie", "Grit", "Chicken", "Beef", "Salad",
            "Flake", "Ninja", "Pirate", "Ghost", "Gymnast", "Luchador", "Robot", "Frampton", "Sheep", "Mooch", "Nerd", "Jock", "Princess", "Prince", "Underdog",
            "Kitten", "Fool", "Error", "Elf", "Alien", "Cat", "Dude", "Chick", "Pro", "Friend", "Enemy", "Vindaloo" };

        // determine which index to pull from each array
        int _adjIndex = Mathf.RoundToInt((_adj.Length - 1) * _randVal1);
        int _nounIndex = Mathf.RoundToInt((_noun.Length - 1) * _randVal2);

        // combine anad return both words at the index
        return _adj[_adjIndex] + " " + _noun[_nounIndex];
    }

    void PlayHowToPlayMovie(string movieName, bool isPlaying)
    {
        Popup t_Popup = m_PopupManager.GetPopup("HowToPlayPopup");
        Transform t_Container = t_Popup.gameObject.transform.FindChild("Panel");

        // Sets isPlaying on the panel child named movieName; Transform.Find also accepts a
        // slash-separated path.
        Animator _anim = t_Container.Find(movieName).GetComponent<Animator>();
        _anim.SetBool("isPlaying", isPlaying);
    }

	public void PopulateBotDescriptions() {
        // Shows the face and texts for the AI slider level. All five faces are first moved to x =
        // -100, and then the one for the level is moved back to the origin, so faces are hidden by
        // position rather than by deactivation.
        Transform t_AIControl = GameObject.Find("MenuCanvas").transform.FindChild("OptionsMenu").FindChild("GameplayOptions").FindChild("AIControl");

        // Turn off all the faces then turn them on as needed
        t_AIControl.FindChild("Faces").FindChild("Face1").localPosition = new Vector3(-100, 0, 0);
        t_AIControl.FindChild("Faces").FindChild("Face2").localPosition = new Vector3(-100, 0, 0);
        t_AIControl.FindChild("Faces").FindChild("Face3").localPosition = new Vector3(-100, 0, 0);
        t_AIControl.FindChild("Faces").FindChild("Face4").localPosition = new Vector3(-100, 0, 0);
        t_AIControl.FindChild("Faces").FindChild("Face5").localPosition = new Vector3(-100, 0, 0);

        int botIntelligence = (int)t_AIControl.FindChild("AISlider").GetComponent<Slider>().value;
        string botIntelligenceFlavor = "AI Level ";
        botIntelligenceFlavor = botIntelligenceFlavor + botIntelligence + ": ";

        string botIntelligenceMenu = "NONE";
        switch (botIntelligence)
        {
            case 0:
                botIntelligenceFlavor += "Zzzzz...";
                botIntelligenceMenu = "Bots will skip their moves\nOvermind doesn't even matter";
                t_AIControl.FindChild("Faces").FindChild("Face1").localPosition = new Vector3(0, 0, 0);
                break;
            case 1:
                botIntelligenceFlavor += "How do you play this game?";
                botIntelligenceMenu = "Bots will not attack\nOvermind randomly picks moves";
                t_AIControl.FindChild("Faces").FindChild("Face1").localPosition = new Vector3(0, 0, 0);
                break;
            case 2:
                botIntelligenceFlavor += "I know the controls...";
                botIntelligenceMenu = "Bots will miss a lot and never hit crystals\nOvermind will rarely pick a good move";
                t_AIControl.FindChild("Faces").FindChild("Face2").localPosition = new Vector3(0, 0, 0);
                break;
            case 3:
                botIntelligenceFlavor += "I know the controls...";
                botIntelligenceMenu = "Bots will miss a lot and never hit crystals\nOvermind will rarely pick a good move";
                t_AIControl.FindChild("Faces").FindChild("Face2").localPosition = new Vector3(0, 0, 0);
                break;
            case 4:
                botIntelligenceFlavor += "Please don't hurt me";
                botIntelligenceMenu = "Bots will use ultimates\nOvermind will sometimes pick good moves";
                t_AIControl.FindChild("Faces").FindChild("Face3").localPosition = new Vector3(0, 0, 0);
                break;
            case 5:
                botIntelligenceFlavor += "Please don't hurt me";
                botIntelligenceMenu = "Bots will use ultimates\nOvermind will sometimes pick good moves";
                t_AIControl.FindChild("Faces").FindChild("Face3").localPosition = new Vector3(0, 0, 0);
                break;
            case 6:
                botIntelligenceFlavor += "Hurt me plenty!";
                botIntelligenceMenu = "Bots will start going for crystals\nOvermind will pick good moves more often";
                t_AIControl.FindChild("Faces").FindChild("Face4").localPosition = new Vector3(0, 0, 0);
                break;
            case 7:
                botIntelligenceFlavor += "I'm pro at this game!";
                botIntelligenceMenu = "Bots will miss less\nOvermind will often pick the best move";
                t_AIControl.FindChild("Faces").FindChild("Face4").localPosition = new Vector3(0, 0, 0);
                break;
            case 8:
                botIntelligenceFlavor += "I'm pro at this game!";
                botIntelligenceMenu = "Bots will miss less\nOvermind will often pick the best move";
                t_AIControl.FindChild("Faces").FindChild("Face4").localPosition = new Vector3(0, 0, 0);
                break;
            case 9:
                botIntelligenceFlavor += "I am death incarnate!";
                botIntelligenceMenu = "Bots will be lethal\nOvermind will always pick the best move";
                t_AIControl.FindChild("Faces").FindChild("Face5").localPosition = new Vector3(0, 0, 0);
                break;
            case 10:
                botIntelligenceFlavor += "I am death incarnate!";
                botIntelligenceMenu = "Bots will be lethal\nOvermind will always pick the best move";
                t_AIControl.FindChild("Faces").FindChild("Face5").localPosition = new Vector3(0, 0, 0);
                break;
            default:
                botIntelligenceMenu = "NONE";
                break;
        }

        // NONE marks a level outside 0 to 10. In that case no face is shown and both texts keep
        // their previous content.
        if (botIntelligenceMenu != "NONE"){
            t_AIControl.FindChild("AIText").GetComponent<Text>().text = botIntelligenceFlavor;
            t_AIControl.FindChild("Description").GetComponent<Text>().text = botIntelligenceMenu;
        }
    }

    // Loads the players options from PlayerPrefs
    void LoadOptions()
    {
        // ReadOptionsFromFile runs first so that GameOptions holds the stored values before they
        // are copied onto the widgets. Setting Toggle.isOn, Slider.value and InputField.text from
        // code raises their change events, so any listeners wired to these widgets run during the
        // load.
        ReadOptionsFromFile();

        GameObject t_Canvas = GameObject.Find("MenuCanvas");

        Transform t_OptionsCanvas = t_Canvas.transform.FindChild("OptionsMenu");
        Transform t_GameplayContainer = t_OptionsCanvas.FindChild("GameplayOptions");
        Transform t_MultiContainer = t_OptionsCanvas.FindChild("MultiplayerSpecificOptions");
        Transform t_ChatContainer = t_Canvas.transform.FindChild("ChatSettingsPopup").transform.FindChild("Panel");

        GameOptions t_Options = Tools.GetGameOptions();
        t_GameplayContainer.FindChild("ReallyLongBotWaitTime").GetComponent<Toggle>().isOn = t_Options.m_ReallyLongBotWaitTime;
        t_GameplayContainer.FindChild("EnableDevCheats").GetComponent<Toggle>().isOn = t_Options.m_EnableDevCheats;
        t_GameplayContainer.FindChild("RememberOptions").GetComponent<Toggle>().isOn = t_Options.m_RememberOptions;
        t_GameplayContainer.FindChild("StaticCamera").GetComponent<Toggle>().isOn = t_Options.m_StaticCamera;
        t_GameplayContainer.FindChild("TouchAnywhere").GetComponent<Toggle>().isOn = t_Options.m_TouchAnywhere;
        t_GameplayContainer.FindChild("ForwardAiming").GetComponent<Toggle>().isOn = t_Options.m_ForwardAiming;
        t_GameplayContainer.FindChild("AbilityMenuEnabled").GetComponent<Toggle>().isOn = t_Options.m_AbilityMenuEnabled;

        t_GameplayContainer.FindChild("VolumeControl").FindChild("BGMVolume").GetComponent<Slider>().value = t_Options.m_BGMVolume;
        t_GameplayContainer.FindChild("VolumeControl").FindChild("SFXVolume").GetComponent<Slider>().value = t_Options.m_SFXVolume;

        // The int m_BotIntelligence becomes the AI slider value, which PopulateBotDescriptions
        // reads back from the slider.
        t_GameplayContainer.FindChild("AIControl").FindChild("AISlider").GetComponent<Slider>().value = t_Options.m_BotIntelligence;

        // The multiplayer section's widgets are filled even when only the gameplay section is
        // shown, so both sections stay in step with GameOptions.
        t_MultiContainer.FindChild("JoinSpecificRoom").GetComponent<Toggle>().isOn = t_Options.m_JoinSpecificRoom;
        t_MultiContainer.FindChild("JoinSpecificRoomText").GetComponent<InputField>().text = t_Options.m_JoinSpecificRoomName;
        t_MultiContainer.FindChild("JoinSpecificRoomPrivate").GetComponent<Toggle>().isOn = t_Options.m_JoinSpecificRoomPrivate;
        t_MultiContainer.FindChild("DisplayMultiplayerStatus").GetComponent<Toggle>().isOn = t_Options.m_DisplayMultiplayerStatus;
        t_MultiContainer.FindChild("SmoothNetwork").GetComponent<Toggle>().isOn = t_Options.m_SmoothNetworkMovement;
        t_MultiContainer.FindChild("LogWindow").GetComponent<Toggle>().isOn = t_Options.m_DisplayMultiplayerLog;
        t_MultiContainer.FindChild("LoadSpecificLevel").GetComponent<Toggle>().isOn = t_Options.m_LoadMultiplayerLevelPrefab;
        t_MultiContainer.FindChild("LoadSpecificLevelText").GetComponent<InputField>().text = t_Options.m_MultiplayerLevelPrefab;

        // The player name lives in the chat settings popup field, not on the options screen;
        // SaveOptions reads it from the same field.
        t_ChatContainer.FindChild("PlayerNameText").GetComponent<InputField>().text = t_Options.m_PlayerName;

        t_MultiContainer.FindChild("FriendlyFire").GetComponent<Toggle>().isOn = t_Options.m_FriendlyFire;
        t_MultiContainer.FindChild("NetworkLagUI").GetComponent<Toggle>().isOn = t_Options.m_DisplayNetworkLagUI;
        t_MultiContainer.FindChild("VibratePhone").GetComponent<Toggle>().isOn = t_Options.m_VibrateOnTurn;

        // Both timestamp strings are taken as they are from GameOptions, where ReadOptionsFromFile
        // puts the dates stored by WriteOptionsToFile.
        t_GameplayContainer.FindChild("Timestamp").FindChild("Created").GetComponent<Text>().text = "Save file created on " + t_Options.m_OptionsFileCreationDate;
        t_GameplayContainer.FindChild("Timestamp").FindChild("Saved").GetComponent<Text>().text = "Options last saved on " + t_Options.m_OptionsFileSaveDate;
    }

    // Saves the players options to playerpref settings
    void SaveOptions()
    {
        // Copies every option widget into GameOptions and then calls WriteOptionsToFile. Fields
        // that have no widget, such as m_PlayedBefore, m_DisableFirstWinPopup and the squad-mode
        // flags, keep their GameOptions values and are persisted as they are.
        GameObject t_Canvas = GameObject.Find("MenuCanvas");
        GameOptions t_Options = Tools.GetGameOptions();

        Transform t_OptionsCanvas = t_Canvas.transform.FindChild("OptionsMenu");
        Transform t_GameplayContainer = t_OptionsCanvas.FindChild("GameplayOptions");
        Transform t_MultiContainer = t_OptionsCanvas.FindChild("MultiplayerSpecificOptions");
        Transform t_ChatContainer = t_Canvas.transform.FindChild("ChatSettingsPopup").transform.FindChild("Panel");

        t_Options.m_ReallyLongBotWaitTime = t_GameplayContainer.FindChild("ReallyLongBotWaitTime").GetComponent<Toggle>().isOn;
        t_Options.m_EnableDevCheats = t_GameplayContainer.FindChild("EnableDevCheats").GetComponent<Toggle>().isOn;
        t_Options.m_RememberOptions = t_GameplayContainer.FindChild("RememberOptions").GetComponent<Toggle>().isOn;
        t_Options.m_StaticCamera = t_GameplayContainer.FindChild("StaticCamera").GetComponent<Toggle>().isOn;
        t_Options.m_TouchAnywhere = t_GameplayContainer.FindChild("TouchAnywhere").GetComponent<Toggle>().isOn;
        t_Options.m_ForwardAiming = t_GameplayContainer.FindChild("ForwardAiming").GetComponent<Toggle>().isOn;
        t_Options.m_AbilityMenuEnabled = t_GameplayContainer.FindChild("AbilityMenuEnabled").GetComponent<Toggle>().isOn;

        t_Options.m_BGMVolume = t_GameplayContainer.FindChild("VolumeControl").FindChild("BGMVolume").GetComponent<Slider>().value;
        t_Options.m_SFXVolume = t_GameplayContainer.FindChild("VolumeControl").FindChild("SFXVolume").GetComponent<Slider>().value;

        // The AI slider value is cast to int, so a slider value of 6.7 would be stored as 6.
        t_Options.m_BotIntelligence = (int) t_GameplayContainer.FindChild("AIControl").FindChild("AISlider").GetComponent<Slider>().value;

        t_Options.m_JoinSpecificRoom = t_MultiContainer.FindChild("JoinSpecificRoom").GetComponent<Toggle>().isOn;
        t_Options.m_JoinSpecificRoomName = t_MultiContainer.FindChild("JoinSpecificRoomText").GetComponent<InputField>().text;
        t_Options.m_JoinSpecificRoomPrivate = t_MultiContainer.FindChild("JoinSpecificRoomPrivate").GetComponent<Toggle>().isOn;
        t_Options.m_DisplayMultiplayerStatus = t_MultiContainer.FindChild("DisplayMultiplayerStatus").GetComponent<Toggle>().isOn; ;
        t_Options.m_SmoothNetworkMovement = t_MultiContainer.FindChild("SmoothNetwork").GetComponent<Toggle>().isOn;
        t_Options.m_DisplayMultiplayerLog = t_MultiContainer.FindChild("LogWindow").GetComponent<Toggle>().isOn; ;
        t_Options.m_LoadMultiplayerLevelPrefab = t_MultiContainer.FindChild("LoadSpecificLevel").GetComponent<Toggle>().isOn;
        t_Options.m_MultiplayerLevelPrefab = t_MultiContainer.FindChild("LoadSpecificLevelText").GetComponent<InputField>().text;
        t_Options.m_PlayerName = t_ChatContainer.FindChild("PlayerNameText").GetComponent<InputField>().text;

        t_Options.m_FriendlyFire = t_MultiContainer.FindChild("FriendlyFire").GetComponent<Toggle>().isOn;
        t_Options.m_DisplayNetworkLagUI = t_MultiContainer.FindChild("NetworkLagUI").GetComponent<Toggle>().isOn;
        t_Options.m_VibrateOnTurn = t_MultiContainer.FindChild("VibratePhone").GetComponent<Toggle>().isOn;

        WriteOptionsToFile();
    }

    public void ResetCharacterSelectScreen()
    {
        // Returns the character select popup to its empty state: slot 0 current, squad list
        // cleared, slot labels blank, start buttons disabled, first-time overlay shown, and every
        // class panel and animation reset.
        this.m_CurrentSelectedSquadMemberSlot = 0;
        Popup t_Popup = m_PopupManager.GetPopup("CharacterSelectPopup");
        if (t_Popup == null)
        {
            Debug.Log("DESTROYED");
        }

        Transform t_Container = t_Popup.gameObject.transform.FindChild("Panel");

        Tools.GetGameOptions().m_SelectedSquadMembers.Clear();
        for (int i = 1; i <= 3; i++)
        {
            // CharSlot names are one-based, so the loop runs from 1 to 3. Play jumps each slot
            // straight to CharSlotOff, and CharSlot1 is then switched to CharSlotOffCurrent as the
            // current slot.
            t_Container.FindChild("CharSlot" + i).GetComponent<Animator>().Play("CharSlotOff");
            t_Container.FindChild("CharSlot" + i).FindChild("ClassName").GetComponent<Text>().text = string.Empty;
        }

        // Move the current slot marker
        t_Container.FindChild("CharSlot" + (this.m_CurrentSelectedSquadMemberSlot + 1)).GetComponent<Animator>().Play("CharSlotOffCurrent");

        t_Container.FindChild("SingleButton").GetComponent<Button>().interactable = false;
        t_Container.FindChild("MultiButton").GetComponent<Button>().interactable = false;
        t_Container.FindChild("MultiTeam").GetComponent<Button>().interactable = false;
        t_Container.FindChild("FirstTimeOverlay").gameObject.SetActive(true);

        t_Container.FindChild("CharacterType").GetComponent<Text>().text = string.Empty;
        t_Container.FindChild("CharacterInfoPanel").FindChild("ArcherInfo").gameObject.SetActive(false);
        t_Container.FindChild("CharacterInfoPanel").FindChild("JesterInfo").gameObject.SetActive(false);
        t_Container.FindChild("CharacterInfoPanel").FindChild("ShadowInfo").gameObject.SetActive(false);
        t_Container.FindChild("CharacterInfoPanel").FindChild("WizardInfo").gameObject.SetActive(false);
        t_Container.FindChild("CharacterInfoPanel").FindChild("AngelInfo").gameObject.SetActive(false);

        t_Container.FindChild("CharacterAbilityBar").FindChild("ArcherAbilities").gameObject.SetActive(false);
        t_Container.FindChild("CharacterAbilityBar").FindChild("JesterAbilities").gameObject.SetActive(false);
        t_Container.FindChild("CharacterAbilityBar").FindChild("ShadowAbilities").gameObject.SetActive(false);
        t_Container.FindChild("CharacterAbilityBar").FindChild("WizardAbilities").gameObject.SetActive(false);
        t_Container.FindChild("CharacterAbilityBar").FindChild("AngelAbilities").gameObject.SetActive(false);

        ResetCharacterSelect("Archer");
        ResetCharacterSelect("Jester");
        ResetCharacterSelect("Shadow");
        ResetCharacterSelect("Wizard");
        ResetCharacterSelect("Angel");

        t_Container.FindChild("CharacterAbilityBar").gameObject.SetActive(false);
        t_Container.FindChild("CharacterInfoPanel").gameObject.SetActive(false);
    }

    /* Saves the new assigned username and writes it to a file */
    void SaveName(string nameToSave)
    {
        // Puts the name in GameOptions and shows a toast. PlayerPrefs, UserConfigData and the
        // leaderboard name are updated through WriteNameToFile only while RememberOptions is on;
        // the chat handler is told the new name either way.
        GameOptions t_Options = Tools.GetGameOptions();
        t_Options.m_PlayerName = nameToSave;

        PopToastNotification("Username saved as " + t_Options.m_PlayerName);

        if(Tools.GetGameOptions().m_RememberOptions == true)
        {
            WriteNameToFile();
        }
        
        ChatHandler.GetInstance.ResetUserName(t_Options.m_PlayerName);
    }

    void WriteNameToFile()
    {
        // Writes the name under PlayerNameText, the same key WriteOptionsToFile and
        // ReadOptionsFromFile use, and flushes PlayerPrefs at once instead of waiting for the next
        // options save.
        GameOptions t_Options = Tools.GetGameOptions();

        // Save the pref
        PlayerPrefs.SetString("PlayerNameText", t_Options.m_PlayerName);
        PlayerPrefs.Save();

        // Write the options to a file
        UserConfigData.GetInstance().PlayerName = t_Options.m_PlayerName;

        // Save the name to the leadboards
        LeaderboardManager.GetInstance().UpdateUserName(t_Options.m_PlayerName);
    }

    // Read the player settings from PlayerPrefs on the device
    void ReadOptionsFromFile()
    {
        // PlayerPrefs returns 0, 0.0 or an empty string for a missing key. After a wipe,
        // RememberOptions therefore reads as off, nothing else is loaded, and GameOptions keeps
        // whatever values it already had. With RememberOptions on, every stored field is read,
        // including ones with no widget, such as PlayedBefore and the squad-mode flags.
        GameOptions t_Options = Tools.GetGameOptions();

        // Always need to know if we're remembering settings
        t_Options.m_RememberOptions = PlayerPrefs.GetInt("RememberOptions") == 1 ? true : false;

        if (Tools.GetGameOptions().m_RememberOptions)
        {

            // Booleans are stored as ints and read back as true only for 1.
            t_Options.m_ReallyLongBotWaitTime = PlayerPrefs.GetInt("ReallyLongBotWaitTime") == 1 ? true : false;
            t_Options.m_EnableTurnBasedSquadMode = PlayerPrefs.GetInt("EnableTurnBasedSquadMode") == 1 ? true : false;
            t_Options.m_EnableTurnBasedSelectableSquadMode = PlayerPrefs.GetInt("EnableTurnBasedSelectableSquadMode") == 1 ? true : false;

            t_Options.m_EnableDevCheats = PlayerPrefs.GetInt("EnableDevCheats") == 1 ? true : false;
            t_Options.m_RememberOptions = PlayerPrefs.GetInt("RememberOptions") == 1 ? true : false;
            t_Options.m_PlayedBefore = PlayerPrefs.GetInt("PlayedBefore") == 1 ? true : false;
            t_Options.m_DisableFirstWinPopup = PlayerPrefs.GetInt("DisableFirstWinPopup") == 1 ? true : false;
            t_Options.m_StaticCamera = PlayerPrefs.GetInt("StaticCamera") == 1 ? true : false;
            t_Options.m_TouchAnywhere = PlayerPrefs.GetInt("TouchAnywhere") == 1 ? true : false;
            t_Options.m_ForwardAiming = PlayerPrefs.GetInt("ForwardAiming") == 1 ? true : false;
            t_Options.m_AbilityMenuEnabled = PlayerPrefs.GetInt("AbilityMenuEnabled") == 1 ? true : false;

            // Volumes are read as floats and the AI level as an int, matching the SetFloat and
            // SetInt calls in WriteOptionsToFile.
            t_Options.m_BGMVolume = PlayerPrefs.GetFloat("BGMVolume");
            t_Options.m_SFXVolume = PlayerPrefs.GetFloat("SFXVolume");

            t_Options.m_BotIntelligence = PlayerPrefs.GetInt("BotIntelligence");

            t_Options.m_JoinSpecificRoom = PlayerPrefs.GetInt("JoinSpecificRoom") == 1 ? true : false;
            t_Options.m_JoinSpecificRoomName = PlayerPrefs.GetString("JoinSpecificRoomText");
            t_Options.m_JoinSpecificRoomPrivate = PlayerPrefs.GetInt("JoinSpecificRoomPrivate") == 1 ? true : false;
            t_Options.m_DisplayMultiplayerStatus = PlayerPrefs.GetInt("DisplayMultiplayerStatus") == 1 ? true : false;
            t_Options.m_SmoothNetworkMovement = PlayerPrefs.GetInt("SmoothNetwork") == 1 ? true : false;
            t_Options.m_DisplayMultiplayerLog = PlayerPrefs.GetInt("LogWindow") == 1 ? true : false;
            t_Options.m_LoadMultiplayerLevelPrefab = PlayerPrefs.GetInt("LoadSpecificLevel") == 1 ? true : false;
            t_Options.m_MultiplayerLevelPrefab = PlayerPrefs.GetString("LoadSpecificLevelText");

            t_Options.m_PlayerName = PlayerPrefs.GetString("PlayerNameText");

            t_Options.m_FriendlyFire = PlayerPrefs.GetInt("FriendlyFire") == 1 ? true : false;
            t_Options.m_DisplayNetworkLagUI = PlayerPrefs.GetInt("NetworkLagUI") == 1 ? true : false;
            t_Options.m_VibrateOnTurn = PlayerPrefs.GetInt("VibratePhone") == 1 ? true : false;

            // The dates are the strings WriteOptionsToFile wrote, in whatever format
            // DateTime.ToString produced at that time.
            t_Options.m_OptionsFileCreationDate = PlayerPrefs.GetString("CreationDate");
            t_Options.m_OptionsFileSaveDate = PlayerPrefs.GetString("SaveDate");
        }      
    }

    /// <summary>
    /// With RememberOptions on, writes each option under its key and flushes. With it off, erases
    /// every pref; this also removes BuildVersion, so the next Start finds no stored build and runs
    /// its wipe branch.
    /// </summary>
    void WriteOptionsToFile()
    {
        // If the player has enabled memories, write the file to disk
        if (Tools.GetGameOptions().m_RememberOptions)
        {
            GameOptions t_Options = Tools.GetGameOptions();

            // These keys must match those in ReadOptionsFromFile. Several differ from the field
            // names, for example SmoothNetwork for m_SmoothNetworkMovement and LogWindow for
            // m_DisplayMultiplayerLog.
            PlayerPrefs.SetInt("ReallyLongBotWaitTime", t_Options.m_ReallyLongBotWaitTime ? 1 : 0);
            PlayerPrefs.SetInt("EnableTurnBasedSquadMode", t_Options.m_EnableTurnBasedSquadMode ? 1 : 0);
            PlayerPrefs.SetInt("EnableTurnBasedSelectableSquadMode", t_Options.m_EnableTurnBasedSelectableSquadMode ? 1 : 0);

            PlayerPrefs.SetInt("EnableDevCheats", t_Options.m_EnableDevCheats ? 1 : 0);
            PlayerPrefs.SetInt("RememberOptions", t_Options.m_RememberOptions ? 1 : 0);
            PlayerPrefs.SetInt("PlayedBefore", t_Options.m_PlayedBefore ? 1 : 0);
            PlayerPrefs.SetInt("DisableFirstWinPopup", t_Options.m_DisableFirstWinPopup ? 1 : 0);
            PlayerPrefs.SetInt("StaticCamera", t_Options.m_StaticCamera ? 1 : 0);
            PlayerPrefs.SetInt("TouchAnywhere", t_Options.m_TouchAnywhere ? 1 : 0);
            PlayerPrefs.SetInt("AbilityMenuEnabled", t_Options.m_AbilityMenuEnabled ? 1 : 0);
            PlayerPrefs.SetInt("ForwardAiming", t_Options.m_ForwardAiming ? 1 : 0);

            PlayerPrefs.SetFloat("BGMVolume", t_Options.m_BGMVolume);
            PlayerPrefs.SetFloat("SFXVolume", t_Options.m_SFXVolume);

            PlayerPrefs.SetInt("BotIntelligence", t_Options.m_BotIntelligence);

            PlayerPrefs.SetInt("JoinSpecificRoom", t_Options.m_JoinSpecificRoom ? 1 : 0);
            PlayerPrefs.SetString("JoinSpecificRoomText", t_Options.m_JoinSpecificRoomName);
            PlayerPrefs.SetInt("JoinSpecificRoomPrivate", t_Options.m_JoinSpecificRoomPrivate ? 1 : 0);
            PlayerPrefs.SetInt("DisplayMultiplayerStatus", t_Options.m_DisplayMultiplayerStatus ? 1 : 0);
            PlayerPrefs.SetInt("SmoothNetwork", t_Options.m_SmoothNetworkMovement ? 1 : 0);
            PlayerPrefs.SetInt("LogWindow", t_Options.m_DisplayMultiplayerLog ? 1 : 0);
            PlayerPrefs.SetInt("LoadSpecificLevel", t_Options.m_LoadMultiplayerLevelPrefab ? 1 : 0);
            PlayerPrefs.SetString("LoadSpecificLevelText", t_Options.m_MultiplayerLevelPrefab);

            PlayerPrefs.SetString("PlayerNameText", t_Options.m_PlayerName);

            PlayerPrefs.SetInt("FriendlyFire", t_Options.m_FriendlyFire ? 1 : 0);
            PlayerPrefs.SetInt("NetworkLagUI", t_Options.m_DisplayNetworkLagUI ? 1 : 0);
            PlayerPrefs.SetInt("VibratePhone", t_Options.m_VibrateOnTurn ? 1 : 0);
            
            // CreationDate is written only when the in-memory creation date is empty; that field
            // is filled from prefs by ReadOptionsFromFile. DateTime.Now.ToString formats the date
            // in the device's current culture.
            if(t_Options.m_OptionsFileCreationDate == string.Empty)
            {
                PlayerPrefs.SetString("CreationDate", DateTime.Now.ToString());
            }

            PlayerPrefs.SetString("SaveDate", DateTime.Now.ToString());

            // Rewriting BuildVersion on each save keeps Start's build check passing on the next
            // launch.
            PlayerPrefs.SetString("BuildVersion", Tools.GetBuildNumber());

            // Save it to disk
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.DeleteAll();
        }
    }

    public void ShowErrorDialogBox(string errorMsg)
    {
        // Looks up AlertPopup through the popup manager and does nothing if it is missing. The
        // Okay listener is wired whenever the button exists, but the message is set and the popup
        // shown only when the Description child exists.
        Popup t_Popup = m_PopupManager.GetPopup("AlertPopup");
        if (t_Popup)
        {
            GameObject t_Container = t_Popup.transform.FindChild("Panel").gameObject;
            GameObject t_Message = t_Container.transform.FindChild("Description").gameObject;
            GameObject t_Okay = t_Container.transform.FindChild("Okay").gameObject;

            // Hook up the okay button
            if (t_Okay)
            {
                Button t_Button = t_Okay.GetComponent<Button>();
                // Removed before it is added, so one press runs OnErrorClickOkay once however often
                // the dialog shows.
                t_Button.onClick.RemoveListener(OnErrorClickOkay);
                t_Button.onClick.AddListener(OnErrorClickOkay);
            }

            // Set the description
            if (t_Message)
            {
                Text t_MessageText = t_Message.GetComponent<Text>();
                t_MessageText.text = errorMsg;

                // Show the popup
                m_PopupManager.ShowPopup(t_Popup);
            }
        }
    }

    private void OnErrorClickOkay()
    {
        // Closes whatever popup the manager currently shows, which is the alert when this runs
        // from its Okay button.
        m_PopupManager.HidePopup();
    }
}
