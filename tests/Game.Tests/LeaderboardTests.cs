/*
 * Drives the leaderboard flow against a local LeaderboardServer that records the path and query of
 * each request. Launch builds the menu objects and calls LeaderboardManager.Init, which creates a
 * user and stores its id in PlayerPrefs. Board opens the popup, reads the rows built under the
 * content object, and closes the popup. RunUntil pumps engine frames while replies arrive. Console
 * output is captured so the tests can check what was logged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using Servers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class LeaderboardTests : IDisposable
    {
        readonly string m_Folder;
        /// <summary>
        /// Not readonly, because one test replaces the server with a new one on the same folder.
        /// </summary>
        LeaderboardServer m_Server;
        /// <summary>
        /// Console output goes here for the test's duration, and the original writer is restored in
        /// Dispose.
        /// </summary>
        readonly StringWriter m_Log = new StringWriter();
        readonly TextWriter m_Console = Console.Out;
        LeaderboardManager m_Manager;
        PopupManager m_Popups;
        Popup m_BoardPopup;
        GameObject m_Content;

        public LeaderboardTests()
        {
            m_Folder = Path.Combine(Path.GetTempPath(), "lbtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Folder);
            EngineHost.Reset(m_Folder);
            m_Server = new LeaderboardServer(m_Folder);
            m_Server.Start();
            Console.SetOut(m_Log);
        }

        public void Dispose()
        {
            Console.SetOut(m_Console);
            EngineHost.Reset(m_Folder);
            m_Server.Stop();
            Directory.Delete(m_Folder, true);
        }

        /// <summary>Runs frames until done() holds (5 s at most), then a little longer so replies in flight are handled.</summary>
        internal static void RunUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The loop stops when done() holds or after 5000 ms; it does not fail on timeout, so
            // the asserts that follow catch that case.
            while (!done() && watch.ElapsedMilliseconds < 5000)
            {
                EngineHost.Frame();
                Thread.Sleep(2);
            }
            // 20 more frames with 5 ms sleeps give in-flight replies about 100 ms, so RunUntil(()
            // => true) only runs these frames.
            for (int i = 0; i < 20; i++)
            {
                EngineHost.Frame();
                Thread.Sleep(5);
            }
        }

        // The menu's part: options, the menu script (awake only), the leaderboard popup and its list, the manager.
        void Launch(bool mapped = true)
        {
            // With mapped false, leaderboards.example stays unresolved, so its requests fail.
            if (mapped) EngineHost.MapHost("leaderboards.example", m_Server.HostAndPort);
            new GameObject("Options").AddComponent<GameOptions>();
            new GameObject("Menu").AddComponent<MainMenuScript>().enabled = false;
            // Animator, CanvasGroup and RectTransform are added when the object is created, before
            // the Popup component.
            m_BoardPopup = new GameObject("LeaderboardPopup", typeof(Animator), typeof(CanvasGroup), typeof(RectTransform)).AddComponent<Popup>();
            m_Popups = new GameObject("MenuCanvas").AddComponent<PopupManager>();
            m_Content = new GameObject("LeaderboardScrollRectContent", typeof(RectTransform));
            m_Manager = new GameObject("LeaderboardManager").AddComponent<LeaderboardManager>();
            // Init runs only after the popups, the content object and the options exist.
            m_Manager.Init();
        }

        string LaunchAndWaitForUser()
        {
            Launch();
            RunUntil(() => PlayerPrefs.HasKey("leaderboardID"));
            return PlayerPrefs.GetString("leaderboardID");
        }

        // Opens the popup, reads "name score" per row, closes it.
        List<string> Board()
        {
            m_Popups.ShowPopup(m_BoardPopup);
            // Waits until at least one row exists; an empty board makes this wait the full 5 s.
            RunUntil(() => m_Content.transform.childCount > 0);
            List<string> rows = new List<string>();
            foreach (Transform row in m_Content.transform)
                rows.Add(row.FindChild("Name").GetComponent<Text>().text + " " + row.FindChild("Score").GetComponent<Text>().text);
            m_Popups.HidePopup();
            return rows;
        }

        [Fact]
        public void FirstLaunchMakesAUserAndTheNextLaunchReusesIt()
        {
            string id = LaunchAndWaitForUser();

            // Single also asserts that exactly one request was made.
            string request = m_Server.Requests.Single();
            Assert.StartsWith("/g666/users/new?", request);
            var query = HttpUtility.ParseQueryString(request.Split('?')[1]);
            Assert.Equal(SystemInfo.deviceUniqueIdentifier + "deadbeef", query["device_id"]);
            Assert.Equal("dummy." + SystemInfo.deviceName + "@test.app.example", query["email"]);
            Assert.Equal("1", id);

            // Reset on the same folder keeps PlayerPrefs, so the second launch finds
            // leaderboardID, sends no request and keeps the id.
            EngineHost.Reset(m_Folder);
            Launch();
            RunUntil(() => true);
            Assert.Single(m_Server.Requests);
            Assert.Equal(id, PlayerPrefs.GetString("leaderboardID"));
        }

        [Fact]
        public void ARelaunchOnTheSameDataFolderRenamesTheUserAndRegistersAWinOnTheRestartedServer()
        {
            LaunchAndWaitForUser();
            // The restarted server gets the same folder as the first one.
            m_Server.Stop();
            EngineHost.Reset(m_Folder);
            m_Server = new LeaderboardServer(m_Folder);
            m_Server.Start();

            Launch();
            m_Manager.UpdateUserName("Turbo Bro");
            // The rename is the new server's first request; the victory below is its second.
            RunUntil(() => m_Server.Requests.Count == 1);
            EventManager.GetInstance().SendEvent(EventID.OnWinConditionVictory, 0);
            RunUntil(() => m_Server.Requests.Count == 2);
            // One victory gives a score of 1 under the new name.
            Assert.Equal(new[] { "Turbo Bro 1" }, Board());
            Assert.DoesNotContain("Error", m_Log.ToString());
        }

        [Fact]
        public void ThePopupListsTheBoardAndClosingEmptiesIt()
        {
            m_Server.AddUser("Alice_____1", 5);
            m_Server.AddUser("Bob", 3);
            LaunchAndWaitForUser();

            // "Alice_____1" is shown as "Alice", without the underscores and what follows them;
            // the test's own user, with no name set, is the " 0" row.
            Assert.Equal(new[] { "Alice 5", "Bob 3", " 0" }, Board());
            // One frame after HidePopup is enough for the rows to be removed.
            EngineHost.Frame();
            Assert.Equal(0, m_Content.transform.childCount);
        }

        [Fact]
        public void ShowingAnotherPopupOverTheBoardEmptiesIt()
        {
            m_Server.AddUser("Alice", 5);
            LaunchAndWaitForUser();
            Popup other = new GameObject("HowToPlayPopup", typeof(Animator), typeof(CanvasGroup), typeof(RectTransform)).AddComponent<Popup>();

            m_Popups.ShowPopup(m_BoardPopup);
            RunUntil(() => m_Content.transform.childCount > 0);
            m_Popups.ShowPopup(other);
            EngineHost.Frame();
            // Showing another popup also clears the rows after one frame.
            Assert.Equal(0, m_Content.transform.childCount);
        }

        [Fact]
        public void AVictoryRaisesTheScore()
        {
            m_Server.AddUser("Alice", 5);
            string id = LaunchAndWaitForUser();

            EventManager.GetInstance().SendEvent(EventID.OnWinConditionVictory, 0);
            RunUntil(() => m_Server.Requests.Count == 2);

            // For example, with id "1" the second request is
            // /g666/users/update_score?user_id=1&score=1.
            Assert.Equal("/g666/users/update_score?user_id=" + id + "&score=1", m_Server.Requests[1]);
            Assert.Equal(new[] { "Alice 5", " 1" }, Board());
        }

        [Fact]
        public void ANameChangeReachesTheBoardUnlessTheServerHoldsIt()
        {
            string id = LaunchAndWaitForUser();

            m_Manager.UpdateUserName("Turbo Bro");
            RunUntil(() => m_Server.Requests.Count == 2);
            Assert.Equal(new[] { "Turbo Bro 0" }, Board());
            EngineHost.Frame();

            // The server already holds a user named "Taken_____" + id with score 2 before the
            // rename to "Taken".
            m_Server.AddUser("Taken_____" + id, 2);
            m_Manager.UpdateUserName("Taken");
            RunUntil(() => m_Server.Requests.Count == 4);
            // The fourth request carries the held name as base_name.
            Assert.Contains("base_name=Taken_____" + id, m_Server.Requests[3]);
            // The held row shows as "Taken 2", while the test's user keeps the name "Turbo Bro"
            // and the score 0.
            Assert.Equal(new[] { "Taken 2", "Turbo Bro 0" }, Board());
            Assert.DoesNotContain("Error", m_Log.ToString());
            Assert.DoesNotContain("Exception", m_Log.ToString());
        }

        [Fact]
        public void UnmappedHostsFailAndAreLoggedWithoutThrowing()
        {
            // This class maps no analytics host either, so both leaderboard and analytics requests
            // fail to resolve.
            Launch(false);
            Analytics analytics = new GameObject("Analytics").AddComponent<Analytics>();
            EngineHost.Frame();
            analytics.LogSessionLengthEvent();
            RunUntil(() => true);

            string log = m_Log.ToString();
            Assert.Contains("Error handling leaderboard data:CreateUser - Could not resolve host: leaderboards.example", log);
            Assert.Contains("Error logging BI event:SessionLength - Could not resolve host: analytics.example", log);
            Assert.DoesNotContain("Exception", log);
            Assert.Empty(m_Server.Requests);
            // A failed user creation stores no id.
            Assert.False(PlayerPrefs.HasKey("leaderboardID"));
        }
    }
}
