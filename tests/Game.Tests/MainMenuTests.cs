/*
 * Tests the MainMenu scene as it is loaded from the registered scenes. Launch resets the engine on
 * this test's folder, loads MainMenu, runs three frames and returns the canvas's PopupManager. The
 * tests then drive the menu through MainMenuScript, the widgets found under MenuCanvas, and key
 * presses. Calling Launch twice on the same folder stands for a relaunch, with PlayerPrefs kept.
 * No server is mapped, so network requests fail.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class MainMenuTests : IDisposable
    {
        /// <summary>
        /// The folder is created in Launch rather than in a constructor, so Launch can run twice on
        /// it; every test calls Launch, so it exists when Dispose deletes it.
        /// </summary>
        readonly string m_Folder = Path.Combine(Path.GetTempPath(), "menutest-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            EngineHost.Reset(m_Folder);
            Directory.Delete(m_Folder, true);
        }

        PopupManager Launch()
        {
            Directory.CreateDirectory(m_Folder);
            EngineHost.Reset(m_Folder);
            Scenes.Register();
            Application.LoadLevel("MainMenu");
            // Three frames let the scene's scripts start before anything is checked.
            EngineHost.RunFrames(3);
            return GameObject.Find("MenuCanvas").GetComponent<PopupManager>();
        }

        static Transform Canvas(string path)
        {
            // The path is relative to MenuCanvas, e.g. "SetNamePopup/Panel/Warning"; a missing
            // path gives null.
            return GameObject.Find("MenuCanvas").transform.Find(path);
        }

        [Fact]
        public void FirstLaunchShowsBuildAsksForNameAndStoresBuild()
        {
            PopupManager popups = Launch();

            Assert.Equal("Build " + Tools.GetBuildNumber(), Canvas("VersionText").GetComponent<Text>().text);
            Assert.Equal("SetNamePopup", popups.CurrentPopup.name);
            // On a first launch the name popup is already open.
            Assert.True(popups.CurrentPopup.IsOpen);
            Assert.Equal(Tools.GetBuildNumber(), PlayerPrefs.GetString("BuildVersion"));
        }

        [Fact]
        public void OptionsChangedOnTheOptionsScreenAreKeptByTheNextLaunchWithoutTheNamePopup()
        {
            Launch();
            MainMenuScript.GetInstance.OnOptionsPressed();
            Canvas("OptionsMenu/GameplayOptions/StaticCamera").GetComponent<Toggle>().isOn = false;
            Canvas("OptionsMenu/GameplayOptions/AIControl/AISlider").GetComponent<Slider>().value = 4f;
            MainMenuScript.GetInstance.OnBackPressed();
            // PlayerPrefs are saved before the second Launch reads them.
            PlayerPrefs.Save();

            PopupManager popups = Launch();

            Assert.Null(popups.CurrentPopup);
            Assert.True(Tools.GetGameOptions().m_RememberOptions);
            Assert.False(Tools.GetGameOptions().m_StaticCamera);
            // The slider value 4f is kept as the whole number 4.
            Assert.Equal(4, Tools.GetGameOptions().m_BotIntelligence);
            MainMenuScript.GetInstance.OnOptionsPressed();
            Assert.False(Canvas("OptionsMenu/GameplayOptions/StaticCamera").GetComponent<Toggle>().isOn);
        }

        [Fact]
        public void FirstRunNameIsStoredOnlyWhenValid()
        {
            PopupManager popups = Launch();
            InputField field = Canvas("SetNamePopup/Panel/PlayerNameText").GetComponent<InputField>();
            GameObject warning = Canvas("SetNamePopup/Panel/Warning").gameObject;

            // This name is refused: the warning shows, nothing is stored and the popup stays on
            // top.
            field.text = "Ab Cd";
            MainMenuScript.GetInstance.OnFUESavePlayerName();
            Assert.True(warning.activeSelf);
            Assert.NotEqual("Ab Cd", PlayerPrefs.GetString("PlayerNameText"));
            Assert.Equal("SetNamePopup", popups.CurrentPopup.name);

            // A valid name hides the warning, is stored and closes the popup.
            field.text = "Turbo Bro";
            MainMenuScript.GetInstance.OnFUESavePlayerName();
            Assert.False(warning.activeSelf);
            Assert.Equal("Turbo Bro", PlayerPrefs.GetString("PlayerNameText"));
            Assert.False(popups.GetPopup("SetNamePopup").IsOpen);
        }

        [Fact]
        public void ALongNameEndingInAStrayCharacterIsRefusedAtOnceOnBothScreens()
        {
            PopupManager popups = Launch();
            // 25 characters: 24 'a' then '!'.
            string name = new string('a', 24) + "!";
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();

            Canvas("SetNamePopup/Panel/PlayerNameText").GetComponent<InputField>().text = name;
            MainMenuScript.GetInstance.OnFUESavePlayerName();
            popups.ShowPopup(popups.GetPopup("ChatSettingsPopup"));
            Canvas("ChatSettingsPopup/Panel/PlayerNameText").GetComponent<InputField>().text = name;
            MainMenuScript.GetInstance.SavePlayerName();

            // Both save calls together must finish within 1000 ms.
            Assert.True(watch.ElapsedMilliseconds < 1000, watch.ElapsedMilliseconds + " ms");
            Assert.True(Canvas("SetNamePopup/Panel/Warning").gameObject.activeSelf);
            Assert.True(Canvas("ChatSettingsPopup/Panel/Warning").gameObject.activeSelf);
        }

        [Fact]
        public void ALeaderboardThatCannotBeFetchedIsReportedWithTheAlert()
        {
            // No server is mapped here, so every request fails as with no network.
            PopupManager popups = Launch();

            popups.ShowPopup(popups.GetPopup("LeaderboardPopup"));
            // One frame is enough for the failed fetch to bring up the alert.
            EngineHost.Frame();
            Assert.Equal("AlertPopup", popups.CurrentPopup.name);
            Assert.Equal("There was a problem fetching the leaderboard. Please try again later.",
                Canvas("AlertPopup/Panel/Description").GetComponent<Text>().text);
        }

        [Fact]
        public void EscapeClosesThePopupOnTopElseAsksToQuit()
        {
            PopupManager popups = Launch();

            // The first Escape closes the open name popup; the second, with nothing open, opens
            // QuitGamePopup.
            Input.PressKey(KeyCode.Escape);
            EngineHost.Frame();
            Assert.False(popups.GetPopup("SetNamePopup").IsOpen);
            Assert.Null(popups.CurrentPopup);

            Input.PressKey(KeyCode.Escape);
            EngineHost.Frame();
            Assert.Equal("QuitGamePopup", popups.CurrentPopup.name);
            Assert.True(popups.CurrentPopup.IsOpen);
        }
    }
}
