/*
 * Keeps one persistent leaderboard client that sends HTTP GET requests to a web service and fills
 * the leaderboard popup's scroll list. Init must run first: it builds the base URL, restores or
 * requests the player's leaderboard id, registers for win events and creates the row list. Every
 * request goes through WaitForResponse, a coroutine that waits on the download and then reads the
 * body according to its QueryType. Opening the popup requests the board, whose reply
 * displayLeaderboardData lays out; closing the popup destroys the rows it made.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public class LeaderboardManager : MonoBehaviour, IEventObserver
{
    /// <summary>
    /// Single shared instance; stays null until an object with this component runs Awake.
    /// </summary>
    private static LeaderboardManager s_instance = null;

    private static string IP_ADDRESS = "leaderboards.example";
    /// <summary>
    /// PlayerPrefs key that keeps a created user's id between sessions, written only when the game
    /// options ask to remember settings.
    /// </summary>
    private static string LEADERBOARD_ID_KEY = "leaderboardID";

    /// <summary>
    /// Last parsed GetLeaderboard reply; displayLeaderboardData reads both row lists from it.
    /// </summary>
    private RootObject leaderboard;
    private string baseURL;
    /// <summary>
    /// Server-side user id as text; it goes into every request URL and is passed through
    /// Convert.ToInt32 to spot the player's own rows.
    /// </summary>
    private string leaderboardID;

    GameObject m_LeaderboardScrollRectContent = null;
    GameObject m_LeaderboardLoadingCircle = null;
    /// <summary>
    /// Height of the scroll content before any rows were added, captured on the first display and
    /// used to size the content on every later one.
    /// </summary>
    float originalRectHeight = 0.0F;

    bool firstTimeDisplaying = true;

    /// <summary>
    /// Every row and divider instantiated for the popup, kept so emptyLeaderboards can destroy
    /// them; created in Init, which must run before the popup opens or closes.
    /// </summary>
    List<GameObject> m_LeaderboardEntries;

    /// <summary>
    /// Tells WaitForResponse how to read a reply; RegisterWin and SetUserAsHacker have no case of
    /// their own and are only logged.
    /// </summary>
    enum QueryType
    {
        CreateUser, 
        GetLeaderboard,
        RegisterWin,
        ChangeUserName,
        SetUserAsHacker
    }

    public static LeaderboardManager GetInstance()
    {
        return s_instance;
    }

    /// <summary>
    /// DontDestroyOnLoad keeps the first instance across scene loads; any later one removes its
    /// whole GameObject, so requests and event callbacks come from one object.
    /// </summary>
    void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(this);
        } else 
        {
            Destroy(gameObject);
        }
    }

    //called after the level is fully loaded and scripts loaded and initialised
    void Start()
    {

    }

    /// <summary>
    /// Order matters: baseURL has to be set before createLeaderboardUser builds its request URL.
    /// </summary>
    public void Init()
    {
        baseURL = "http://" + IP_ADDRESS + "/g666/";

        // Either takes the saved id at once or starts an async create request, so leaderboardID
        // can still be null when Init returns.
        createLeaderboardUser();

        EventManager.GetInstance().RegisterForEvent(this, EventID.OnWinConditionVictory);
        EventManager.GetInstance().RegisterForEvent(this, EventID.OnWinConditionDefeat);
        EventManager.GetInstance().RegisterForEvent(this, EventID.OnWinConditionDraw);

        //get a reference to the highscoreBtn
        GameObject highscoreBtn = GameObject.Find("HighScoreButton");

        m_LeaderboardEntries = new List<GameObject>();

        if (highscoreBtn)
        {
        }
    }

    /// <summary>
    /// Only a victory reaches the server; defeats and draws are ignored, and false is returned for
    /// every event.
    /// </summary>
    public bool OnEvent(EventID id, System.Object payload)
    {
        switch (id)
        {
            case EventID.OnWinConditionVictory:
                registerWin();
                break;
            case EventID.OnWinConditionDefeat:
                break;
            case EventID.OnWinConditionDraw:
                break;
            default:
                break;
        }
        return false;
    }

    public void OnDestroy() 
    {
        EventManager.GetInstance().UnregisterForAllEvents(this);
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so the circle a previous display switched off
    /// is re-enabled through the cached reference before the lookups; on the first open that
    /// reference is still null and the circle is found in whatever state the scene has it.
    /// </summary>
    public void PopupIsActive(Popup thePopup)
    {
        if (m_LeaderboardLoadingCircle != null)
        {
            m_LeaderboardLoadingCircle.SetActive(true);
        }
        m_LeaderboardScrollRectContent = GameObject.Find("LeaderboardScrollRectContent");
        m_LeaderboardLoadingCircle = GameObject.Find("LeaderboardLoadingCircle");

        //get the leaderboard
        getLeaderboards();
    }

    /// <summary>
    /// Rows are destroyed on close, so each opening rebuilds the list from a fresh request.
    /// </summary>
    public void PopupIsInactive(Popup thePopup)
    {
        emptyLeaderboards();
    }

    //register a win event for this leaderboard ID
    void registerWin()
    {
        // Each victory sends one request with score=1; its reply only reaches the default logging
        // branch.
        string url = baseURL + "users/update_score?user_id=" + leaderboardID + "&score=1";

        WWW www = new WWW(url);

        KiwiDebug.Trace(Verbosity.eVerbose, "Register Win:", url);

        StartCoroutine(WaitForResponse(www, QueryType.RegisterWin));
    }

    //get the leaderboards from the server
    void getLeaderboards()
    {
        string url = baseURL + "leaderboards?user_id=" + leaderboardID;

        WWW www = new WWW(url);

        KiwiDebug.Trace(Verbosity.eVerbose, "Get Leaderboards:", url);

        StartCoroutine(WaitForResponse(www, QueryType.GetLeaderboard));
    }


    //update our name
    public void UpdateUserName(string newName)
    {
        //concat my leaderboard ID with the username - we'll recover this when we get the leaderboard back
        //sneaky, but we need to distinguish people with the same names
        string suffixedName = newName + "_____" + leaderboardID;

        // Example: the name Alex with id 42 is sent as Alex_____42 after URL escaping, and the
        // row's getUnmangledName shows Alex again.
        string url = baseURL + "users/update_basename?user_id=" + leaderboardID + "&base_name=" + WWW.EscapeURL(suffixedName);

        WWW www = new WWW(url);

        KiwiDebug.Trace(Verbosity.eVerbose, "Changing name:", url);

        StartCoroutine(WaitForResponse(www, QueryType.ChangeUserName));
    }

    // ========================================================================


    ///
    /// NETWORK CODE
    ///

    //core network query
    IEnumerator WaitForResponse(WWW www, System.Object id)
    {
        // Wait for download to complete
        yield return www;

        // Reached only after the yield above resumes once the download has finished; id must hold
        // a boxed QueryType or this cast throws.
        QueryType queryType = (QueryType)id;

        // Set by a parse failure or by some transport errors, and checked once at the end so each
        // request shows at most one dialog.
        bool showErrorDialog = false;

        if (www.error == null)
        {
            string data = www.text;

            switch (queryType)
            {
                case QueryType.CreateUser:
                    {
                        try
                        {
                            // The server returns the new user's id in itemId; it is converted to
                            // text for use in later URLs.
                            NewUserResponse response = JsonConvert.DeserializeObject<NewUserResponse>(data);
                            leaderboardID = System.Convert.ToString(response.itemId);

                            //save the leaderboardID
                            if (Tools.GetGameOptions().m_RememberOptions)
                            {
                                // Without the remember option the id lives only in memory, so the
                                // next Init finds no saved key and creates another user.
                                PlayerPrefs.SetString(LEADERBOARD_ID_KEY, leaderboardID);
                                PlayerPrefs.Save();
                            }
                        }
                        catch
                        {
                            showErrorDialog = true;
                        }

                    }
                    break;
                case QueryType.GetLeaderboard:
                    {
                        try
                        {
                            // displayLeaderboardData runs inside this try, so any exception while
                            // laying out rows also ends in the error dialog, with the loading
                            // circle left visible.
                            leaderboard = JsonConvert.DeserializeObject<RootObject>(data);

                            //with this new information, re-calculate the leaderboards
                            displayLeaderboardData();
                        }
                        catch
                        {
                            showErrorDialog = true;
                        }

                    }
                    break;
                case QueryType.ChangeUserName:
                    {
                        try
                        {
                            // Only a reply that cannot be parsed raises the dialog here.
                            NewUserResponse userResponse = JsonConvert.DeserializeObject<NewUserResponse>(data);
                            if (userResponse.itemId == "duplicate")
                            {
                                //we couldn't change the name because it's a duplicate
                            }
                        }
                        catch
                        {
                            showErrorDialog = true;
                        }
                    }
                    break;
                default:
                    {
                        // Replies to RegisterWin and SetUserAsHacker land here and are logged only
                        // when non-empty.
                        if(!string.IsNullOrEmpty(data))
                        {
                            KiwiDebug.Trace(Verbosity.eAll, "Leaderboard Response:" + data);
                        }
                    }
                    break;
            }


        }
        else
        {
            // Every transport error is logged, but only the cases checked below raise the dialog.
            string errorMsg = string.Format( "Error handling leaderboard data:{0} - {1}", queryType.ToString(), www.error );
            KiwiDebug.ErrorMsg( errorMsg );

            // A failed fetch is reported, or the open popup would wait on its loading circle.
            if( www.error.Contains( "503" ) || www.error.Contains( "404" ) || queryType == QueryType.GetLeaderboard )
            {
                showErrorDialog = true;
            }
        }

        if( showErrorDialog )
        {
            // Relies on a MainMenuScript instance in the scene to show the dialog.
            MainMenuScript.GetInstance.ShowErrorDialogBox( "There was a problem fetching the leaderboard. Please try again later." );
        }
    }

    /// <summary>
    /// Builds the popup's rows from leaderboard: up to ten global rows with medals for the top
    /// three, then, if the player is not among them but appears in the local list, a divider and
    /// every local row with consecutive ranks; it then resizes the scroll content to fit and hides
    /// the loading circle. It needs the scroll content that PopupIsActive looks up.
    /// </summary>
    void displayLeaderboardData()
    {
        float totalHeight = 0;
        float finalYOffset = 0;

        bool userShownInGlobalBoard = false;
        bool userShownInLocalBoard = false;
        int globalRank = 0;

        GameObject highscoreBtn = GameObject.Find("HighScoreButton");
        // Showing the board resets the high score button to its normal sprite and stops its
        // new-score animation.
        highscoreBtn.GetComponent<Image>().sprite = MainMenuScript.GetInstance.m_HighScoreButton;
        highscoreBtn.GetComponent<Animator>().SetBool("isNewHighScore", false);

        if (firstTimeDisplaying)
        {
            // Captured once, before any rows exist, so later displays size against the empty
            // content and not an already stretched one.
            originalRectHeight = m_LeaderboardScrollRectContent.GetComponent<RectTransform>().rect.height;
            firstTimeDisplaying = false;
        }
        // Pins the top edge of the content so rows placed downward from y=0 start at the top.
        m_LeaderboardScrollRectContent.GetComponent<RectTransform>().offsetMax = new Vector2(m_LeaderboardScrollRectContent.GetComponent<RectTransform>().offsetMax.x, 0.0f);

        //display up to the first 10 global scores
        int globalBoardMaxRecords = 10;
        // Example: a list of 7 rows lowers the count to 7; a list of 25 still shows 10.
        if (leaderboard.globalLeaderBoardList.Count < globalBoardMaxRecords) globalBoardMaxRecords = leaderboard.globalLeaderBoardList.Count;
        for (int i = 0; i < globalBoardMaxRecords; i++)
        {
            GameObject newLeaderboardEntry = Instantiate(Resources.Load<GameObject>("Prefabs/LeaderboardEntry")) as GameObject;

            Text rankText = newLeaderboardEntry.transform.FindChild("Rank").GetComponent<Text>();
            Text nameText = newLeaderboardEntry.transform.FindChild("Name").GetComponent<Text>();
            Text scoreText = newLeaderboardEntry.transform.FindChild("Score").GetComponent<Text>();

            GameObject medalFirst = newLeaderboardEntry.transform.FindChild("First").gameObject;
            GameObject medalSecond = newLeaderboardEntry.transform.FindChild("Second").gameObject;
            GameObject medalThird = newLeaderboardEntry.transform.FindChild("Third").gameObject;

            // The top three show a medal instead of a number, so their rank text stays empty.
            rankText.text = string.Empty;

            nameText.text = leaderboard.globalLeaderBoardList[i].getUnmangledName;
            scoreText.text = leaderboard.globalLeaderBoardList[i].score;

            if (i == 0) //first place
            {
                medalSecond.SetActive(false);
                medalThird.SetActive(false);
            }
            else if (i == 1) //second place
            {
                medalFirst.SetActive(false);
                medalThird.SetActive(false);
            }
            else if (i == 2) //third place
            {
                medalFirst.SetActive(false);
                medalSecond.SetActive(false);
            }
            else
            {
                // Example: index 3 shows rank 4.
                rankText.text = (i + 1).ToString();
                medalFirst.SetActive(false);
                medalSecond.SetActive(false);
                medalThird.SetActive(false);
            }

            // Each row goes below the earlier ones: with 50-unit rows the y positions run 0, -50,
            // -100 and so on.
            Vector3 newLocation = new Vector3(newLeaderboardEntry.transform.localPosition.x, -1.0F * totalHeight, newLeaderboardEntry.transform.localPosition.z);
            newLeaderboardEntry.transform.localPosition = newLocation;

            // worldPositionStays false keeps the local position set above relative to the new
            // parent.
            newLeaderboardEntry.transform.SetParent(m_LeaderboardScrollRectContent.transform, false);
            m_LeaderboardEntries.Add(newLeaderboardEntry);
            totalHeight += newLeaderboardEntry.GetComponent<RectTransform>().rect.height;


            // Convert.ToInt32 gives 0 for a null id and throws on non-numeric text, which the
            // caller's catch turns into the error dialog.
            if (leaderboard.globalLeaderBoardList[i].userId == System.Convert.ToInt32(leaderboardID))
            {
                //belongs to the current user! highlight!
                nameText.gameObject.GetComponent<Shadow>().effectColor = Color.black;
                rankText.gameObject.GetComponent<Shadow>().effectColor = Color.black;
                scoreText.gameObject.GetComponent<Shadow>().effectColor = Color.black;

                // The player's row keeps BGMain and hides BG; every other row hides BGMain
                // instead.
                newLeaderboardEntry.transform.FindChild("BG").gameObject.SetActive(false);

                userShownInGlobalBoard = true;
            }
            else
            {
                newLeaderboardEntry.transform.FindChild("BGMain").gameObject.SetActive(false);
            }
        }

        if (!userShownInGlobalBoard)
        {
            // Scans the local list for the player and takes the starting rank from its first row;
            // an empty list leaves the local section out.
            for(int loop = 0; loop < leaderboard.localLeaderBoardList.Count; loop ++)
            {
                if (leaderboard.localLeaderBoardList[loop].userId == System.Convert.ToInt32(leaderboardID)) //then this user exists in the local lb
                {
                    userShownInLocalBoard = true;
                }

                //record the rank
                if (loop == 0) globalRank = leaderboard.localLeaderBoardList[loop].rank;
            }

            if (userShownInLocalBoard) //then display our rank!
            {
                // A divider separates the global rows from the local block and is placed at the
                // current height like a row.
                GameObject lbDiv = Instantiate(Resources.Load<GameObject>("Prefabs/LeaderboardDiv")) as GameObject;
                Vector3 newLocation = new Vector3(lbDiv.transform.localPosition.x, -1.0F * totalHeight, lbDiv.transform.localPosition.z);
                lbDiv.transform.localPosition = newLocation;
                lbDiv.transform.SetParent(m_LeaderboardScrollRectContent.transform, false);
                totalHeight += lbDiv.GetComponent<RectTransform>().rect.height;
                m_LeaderboardEntries.Add(lbDiv);

                //shove us at the end of the leaderboard(s)
                for (int i = 0; i < leaderboard.localLeaderBoardList.Count; i++)
                {
                    GameObject newLeaderboardEntry = Instantiate(Resources.Load<GameObject>("Prefabs/LeaderboardEntry")) as GameObject;

                    Text rankText = newLeaderboardEntry.transform.FindChild("Rank").GetComponent<Text>();
                    Text nameText = newLeaderboardEntry.transform.FindChild("Name").GetComponent<Text>();
                    Text scoreText = newLeaderboardEntry.transform.FindChild("Score").GetComponent<Text>();

                    GameObject medalFirst = newLeaderboardEntry.transform.FindChild("First").gameObject;
                    GameObject medalSecond = newLeaderboardEntry.transform.FindChild("Second").gameObject;
                    GameObject medalThird = newLeaderboardEntry.transform.FindChild("Third").gameObject;

                    medalFirst.SetActive(false);
                    medalSecond.SetActive(false);
                    medalThird.SetActive(false);

                    // Local ranks are counted up from the first row, not read per row: if the
                    // first local row has rank 47, three rows show 47, 48 and 49.
                    rankText.text = globalRank.ToString();
                    nameText.text = leaderboard.localLeaderBoardList[i].getUnmangledName;
                    scoreText.text = leaderboard.localLeaderBoardList[i].score;

                    newLocation = new Vector3(newLeaderboardEntry.transform.localPosition.x, -1.0F * totalHeight, newLeaderboardEntry.transform.localPosition.z);
                    newLeaderboardEntry.transform.localPosition = newLocation;

                    newLeaderboardEntry.transform.SetParent(m_LeaderboardScrollRectContent.transform, false);
                    m_LeaderboardEntries.Add(newLeaderboardEntry);
                    totalHeight += newLeaderboardEntry.GetComponent<RectTransform>().rect.height;

                    if (leaderboard.localLeaderBoardList[i].userId == System.Convert.ToInt32(leaderboardID))
                    {
                        //belongs to the current user! highlight!
                        nameText.gameObject.GetComponent<Shadow>().effectColor = Color.black;
                        rankText.gameObject.GetComponent<Shadow>().effectColor = Color.black;
                        scoreText.gameObject.GetComponent<Shadow>().effectColor = Color.black;

                        newLeaderboardEntry.transform.FindChild("BG").gameObject.SetActive(false);
                    }
                    else
                    {
                        newLeaderboardEntry.transform.FindChild("BGMain").gameObject.SetActive(false);
                    }

                    globalRank ++;
                }
            }

            finalYOffset = originalRectHeight - totalHeight - 10;
            m_LeaderboardScrollRectContent.GetComponent<RectTransform>().offsetMin = new Vector2(m_LeaderboardScrollRectContent.GetComponent<RectTransform>().offsetMin.x, finalYOffset);
        }

        // Moves the bottom edge to fit all rows: with an original height of 400 and 600 units of
        // rows, offsetMin.y becomes 400 - 600 - 10 = -210; with fewer rows than fit, the value is
        // positive.
        finalYOffset = originalRectHeight - totalHeight - 10;
        m_LeaderboardScrollRectContent.GetComponent<RectTransform>().offsetMin = new Vector2(m_LeaderboardScrollRectContent.GetComponent<RectTransform>().offsetMin.x, finalYOffset);

        // The circle may not have been found yet when this runs, so it is looked up before being
        // hidden.
        if (m_LeaderboardLoadingCircle == null)
        {
            m_LeaderboardLoadingCircle = GameObject.Find("LeaderboardLoadingCircle");
        }
        m_LeaderboardLoadingCircle.SetActive(false);

    }

    void emptyLeaderboards()
    {
        // Destroy takes effect at the end of the frame; clearing the list right after keeps later
        // displays from touching these rows again.
        foreach (GameObject entry in m_LeaderboardEntries)
        {
            Destroy(entry);
        }

        m_LeaderboardEntries.Clear();
    }

    //create a new leaderboard user
    void createLeaderboardUser()
    {
        //let's try to restore it locally
        if (PlayerPrefs.HasKey(LEADERBOARD_ID_KEY))
        {
            // A saved id from an earlier session is reused, so no request is sent.
            leaderboardID = PlayerPrefs.GetString(LEADERBOARD_ID_KEY);
        }
        else //otherwise, create a new leaderboard user and reload the leaderboard
        {
            Dictionary<string,string> payload = UserConfigData.GetInstance().GetPayload(AnalyticsID.CreateUser);

            // Both values are URL-escaped before going into the query string; the payload must
            // contain device_id and email_id or the dictionary lookup throws KeyNotFoundException.
            string url = string.Format("{0}users/new?device_id={1}&email={2}", baseURL, WWW.EscapeURL(payload["device_id"] + "deadbeef"), WWW.EscapeURL(payload["email_id"]));

            WWW www = new WWW(url);

            KiwiDebug.Trace(Verbosity.eVerbose, "Creating Leaderboard user: ", url);

            // The id arrives later, in the CreateUser branch of WaitForResponse.
            StartCoroutine(WaitForResponse(www, QueryType.CreateUser));          
        }
    }

    /*
     * SetUserAsHacker()
     * Allows us to purge a user from the leaderboards (or augment their score).
     */
    public void SetUserAsHacker(bool setAsHacker)
    {
        //what we're setting them to
        string hackerFlag = setAsHacker ? "1" : "0";

        //build the query
        string url = baseURL + "users/mark_hacker?user_id=" + leaderboardID +  "&is_hacker=" + hackerFlag;

        // Sends is_hacker as 1 or 0 for the current id.
        WWW www = new WWW(url);

        KiwiDebug.Trace(Verbosity.eVerbose, "setting as hacker: ", url);

        StartCoroutine(WaitForResponse(www, QueryType.SetUserAsHacker));
    }
}
