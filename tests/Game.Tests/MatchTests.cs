using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The match through the host's scene builders, as the menu's buttons start it.
	[Collection("Engine")]
	public class MatchTests : IDisposable
	{
		readonly string m_Folder = Path.Combine(Path.GetTempPath(), "matchtest-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			EngineHost.Reset(m_Folder);
			Directory.Delete(m_Folder, true);
		}

		static MultiplayerCloud StartFromMenu(bool practice, float botWait)
		{
			Scenes.Register();
			Application.LoadLevel("MainMenu");
			EngineHost.RunFrames(2);
			MainMenuScript menu = MainMenuScript.GetInstance;
			menu.SetPracticeMode(practice);
			Tools.GetGameOptions().m_TimeBeforeAIBotsJoin = botWait;
			for (int character = 1; character <= 3; character++) menu.OnCharacterSelectPressed(character);
			menu.OnMultiPlayerPressed();
			EngineHost.RunFrames(2);
			return MultiplayerCloud.GetInstance;
		}

		static GameObject[] Characters(int team)
		{
			return GameObject.FindGameObjectsWithTag("Player").Where(c => c.GetComponent<NetworkCharacterView>().GetPlayerTeam() == team).ToArray();
		}

		[Fact]
		public void PracticeMatchStartsAlternatesTurnsAndEnds()
		{
			EngineHost.Reset(m_Folder);
			MultiplayerCloud cloud = StartFromMenu(true, 0f);
			EngineHost.RunFrames(60);

			Assert.Equal("offline room", PhotonNetwork.room.name);
			Assert.True(Tools.HasMultiplayerStarted());
			Assert.Equal(3, Characters(0).Length);
			Assert.Equal(3, Characters(1).Length);
			PhotonPlayer[] turns = (PhotonPlayer[])typeof(MultiplayerCloud).GetField("m_PlayerTurnList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cloud);
			Assert.Equal(new[] { PhotonNetwork.player, PhotonNetwork.player }, turns);

			// A short match: two-second turns, one second between, forty on the clock.
			cloud.m_SecondsPerTurn = 2f;
			cloud.m_SecondsBetweenTurns = 1f;
			cloud.photonView.RPC("SetGameTime", PhotonTargets.All, 40f);
			while (GameManager.GetInstance.GetGameState() != GameManager.GameState.Active) EngineHost.Frame();
			Assert.True(cloud.m_IsMyTurn);
			float clock = cloud.GetGameTime();
			EngineHost.Frame();
			Assert.True(cloud.GetGameTime() < clock);

			// The turn runs down, passes to "between turns", then to the other side, and back.
			int frames = 0;
			while (!cloud.m_InBetweenTurns && frames++ < 500) EngineHost.Frame();
			Assert.True(cloud.m_IsMyTurn);
			while (cloud.m_IsMyTurn && frames++ < 1000) EngineHost.Frame();
			Assert.False(cloud.m_InBetweenTurns);
			Assert.Equal(cloud.m_SecondsPerTurn, cloud.m_CurrentTurnTime, 1);
			while (!cloud.m_IsMyTurn && frames++ < 1500) EngineHost.Frame();
			Assert.True(cloud.m_IsMyTurn);

			while (GameManager.GetInstance.GetGameState() != GameManager.GameState.Finished && frames++ < 3000) EngineHost.Frame();
			Assert.Equal(GameManager.GameState.Finished, GameManager.GetInstance.GetGameState());
			Assert.True(cloud.GetGameTime() <= 0f);
			Assert.Equal(GameManager.EndConditionType.Draw, GameManager.GetInstance.GetEndConditionType());
			EngineHost.RunFrames(150);
			Assert.Equal("Time ran out and the score was a tie!", GameObject.Find("Results").GetComponent<UnityEngine.UI.Text>().text);

			cloud.Reconnect();
			EngineHost.Frame();
			Assert.Equal("MainMenu", Application.loadedLevelName);
		}

		[Fact]
		public void OnlineWithNobodyElseCreatesARoomThenBotsFillIn()
		{
			EngineHost.Reset(m_Folder);
			MultiplayerCloud cloud = StartFromMenu(false, 2f);
			EngineHost.RunFrames(5);

			Assert.True(PhotonNetwork.isMasterClient);
			Assert.NotEqual("offline room", PhotonNetwork.room.name);
			Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
			Assert.False(Tools.HasMultiplayerStarted());

			EngineHost.RunFrames(100);
			Assert.True(Tools.HasMultiplayerStarted());
			Assert.Equal(3, Characters(0).Length);
			Assert.Equal(3, Characters(1).Length);
		}
	}
}
