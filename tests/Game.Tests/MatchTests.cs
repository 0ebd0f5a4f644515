/*
 * Plays whole matches started from the main menu inside the engine host and checks each stage. It
 * covers the offline practice room, alternating turns, end conditions and their result text, a
 * network error mid-match, how the camera fits the map, crystal, kill and mine scoring, a thrown
 * bomb, HUD damage numbers, a mouse-driven turn and bots filling an online room. Every test resets
 * the host on its own temporary folder, then goes through StartFromMenu, which returns the
 * MultiplayerCloud singleton. Tests advance the game frame by frame with loops bounded by
 * counters, and read private fields by reflection.
 */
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
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets a fresh, uniquely named
		/// folder.
		/// </summary>
		readonly string m_Folder = Path.Combine(Path.GetTempPath(), "matchtest-" + Guid.NewGuid().ToString("N"));

		/// <summary>
		/// xUnit calls this after each test; the host is reset on the folder before the folder is
		/// deleted recursively.
		/// </summary>
		public void Dispose()
		{
			EngineHost.Reset(m_Folder);
			Directory.Delete(m_Folder, true);
		}

		/// <summary>
		/// Passes a null step, so the level keeps the builder registered by Scenes.Register.
		/// </summary>
		internal static MultiplayerCloud StartFromMenu(bool practice, float botWait, params int[] squad)
		{
			return StartFromMenu(practice, botWait, null, squad);
		}

		// As above, on the host's level as the given step changes it once built.
		internal static MultiplayerCloud StartFromMenu(bool practice, float botWait, Action level, params int[] squad)
		{
			Scenes.Register();
			// Only when a step is given, registers an ImageTerrain builder that runs Match.Build
			// first and then the step, so the step sees the built level.
			if (level != null) EngineHost.RegisterScene("ImageTerrain", () => { Match.Build(); level(); });
			Application.LoadLevel("MainMenu");
			// Frames run after loading the menu, and again after the multiplayer press, before
			// each singleton is read.
			EngineHost.RunFrames(2);
			MainMenuScript menu = MainMenuScript.GetInstance;
			menu.SetPracticeMode(practice);
			// Tests pass 0 so bots join at once, except the online test, which passes 2 so it can
			// look at the room before the bots arrive.
			Tools.GetGameOptions().m_TimeBeforeAIBotsJoin = botWait;
			// Each number is pressed as a character select, in the order given.
			foreach (int character in squad) menu.OnCharacterSelectPressed(character);
			menu.OnMultiPlayerPressed();
			EngineHost.RunFrames(2);
			return MultiplayerCloud.GetInstance;
		}

		// A practice match of Archer, Jester and Shadow, at the start of the local side's first turn, thirty seconds long.
		MultiplayerCloud StartMyTurn()
		{
			// Resets the host itself, so tests that call this helper do not reset first.
			EngineHost.Reset(m_Folder);
			MultiplayerCloud cloud = StartFromMenu(true, 0f, 1, 2, 3);
			// Set before the wait below, so the local side's turn that it returns to starts with
			// thirty seconds.
			cloud.m_SecondsPerTurn = 30f;
			while (!(GameManager.GetInstance.GetGameState() == GameManager.GameState.Active && cloud.m_IsMyTurn)) EngineHost.Frame();
			return cloud;
		}

		/// <summary>
		/// Team 0 is the local side and team 1 the other side throughout these tests; each
		/// character is found by its "Player" tag.
		/// </summary>
		static GameObject[] Characters(int team)
		{
			return GameObject.FindGameObjectsWithTag("Player").Where(c => c.GetComponent<NetworkCharacterView>().GetPlayerTeam() == team).ToArray();
		}

		[Fact]
		public void PracticeMatchStartsAlternatesTurnsAndEnds()
		{
			EngineHost.Reset(m_Folder);
			MultiplayerCloud cloud = StartFromMenu(true, 0f, 1, 2, 3);
			// Sixty frames give the room, spawns and turn list time to appear before they are
			// checked.
			EngineHost.RunFrames(60);

			Assert.Equal("offline room", PhotonNetwork.room.name);
			Assert.True(Tools.HasMultiplayerStarted());
			Assert.Equal(3, Characters(0).Length);
			Assert.Equal(3, Characters(1).Length);
			// m_PlayerTurnList is private; in the offline room both entries are the one local
			// PhotonPlayer, so both sides' turns belong to it.
			PhotonPlayer[] turns = (PhotonPlayer[])typeof(MultiplayerCloud).GetField("m_PlayerTurnList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cloud);
			Assert.Equal(new[] { PhotonNetwork.player, PhotonNetwork.player }, turns);

			// A short match: two-second turns, one second between, forty on the clock, and nothing scores (no damage dealt,
			// the capture point off).
			Tools.GetGameOptions().m_DamageMultiplier = 0f;
			// The capture objective is switched off through its GameObject.
			UnityEngine.Object.FindObjectOfType<CaptureObjective>().gameObject.SetActive(false);
			cloud.m_SecondsPerTurn = 2f;
			cloud.m_SecondsBetweenTurns = 1f;
			// Sent as an RPC to all targets, as the match sets its clock.
			cloud.photonView.RPC("SetGameTime", PhotonTargets.All, 40f);
			while (GameManager.GetInstance.GetGameState() != GameManager.GameState.Active) EngineHost.Frame();
			Assert.True(cloud.m_IsMyTurn);
			float clock = cloud.GetGameTime();
			EngineHost.Frame();
			// One frame must take time off the game clock once the match is active.
			Assert.True(cloud.GetGameTime() < clock);

			// The turn runs down, passes to "between turns", then to the other side, and back.
			int frames = 0;
			while (!cloud.m_InBetweenTurns && frames++ < 500) EngineHost.Frame();
			// All these waits share one frame counter, so 500, 1000, 1500 and 3000 are running
			// totals. When between turns begins, the turn still counts as the local side's.
			Assert.True(cloud.m_IsMyTurn);
			while (cloud.m_IsMyTurn && frames++ < 1000) EngineHost.Frame();
			Assert.False(cloud.m_InBetweenTurns);
			// When the other side's turn begins, the turn timer has been reset to the full 2
			// seconds, compared to one decimal place.
			Assert.Equal(cloud.m_SecondsPerTurn, cloud.m_CurrentTurnTime, 1);
			while (!cloud.m_IsMyTurn && frames++ < 1500) EngineHost.Frame();
			Assert.True(cloud.m_IsMyTurn);

			while (GameManager.GetInstance.GetGameState() != GameManager.GameState.Finished && frames++ < 3000) EngineHost.Frame();
			Assert.Equal(GameManager.GameState.Finished, GameManager.GetInstance.GetGameState());
			Assert.True(cloud.GetGameTime() <= 0f);
			// With no damage and no capture point, neither side scores, so the clock running out
			// gives a draw.
			Assert.Equal(GameManager.EndConditionType.Draw, GameManager.GetInstance.GetEndConditionType());
			// The results text is checked only after 150 more frames.
			EngineHost.RunFrames(150);
			Assert.Equal("Time ran out and the score was a tie!", GameObject.Find("Results").GetComponent<UnityEngine.UI.Text>().text);

			// Reconnect takes the game back to the main menu within one frame.
			cloud.Reconnect();
			EngineHost.Frame();
			Assert.Equal("MainMenu", Application.loadedLevelName);
		}

		/// <summary>
		/// Reads a private instance field of the GameManager singleton by name; the unboxing cast
		/// throws if the field is not a float.
		/// </summary>
		static float GameManagerField(string name)
		{
			return (float)typeof(GameManager).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameManager.GetInstance);
		}

		[Fact]
		public void ANetworkErrorAfterTheStartHoldsTheMatchWithoutCountingTheTeamsAgain()
		{
			EngineHost.Reset(m_Folder);
			MultiplayerCloud cloud = StartFromMenu(true, 0f, 1, 2, 3);
			while (GameManager.GetInstance.GetGameState() != GameManager.GameState.Active) EngineHost.Frame();
			// 300 is the sum of three characters at the 100 health the other tests start from.
			Assert.Equal(300f, GameManagerField("m_MyTeamMaxHealth"));

			// SendMessage calls the cloud's handler by name, as if the connection had failed.
			cloud.SendMessage("OnFailedToConnectToPhoton");
			EngineHost.RunFrames(400);
			// After 400 frames the team total is still 300, and the match has gone back to
			// Waiting.
			Assert.Equal(300f, GameManagerField("m_MyTeamMaxHealth"));
			Assert.Equal(GameManager.GameState.Waiting, GameManager.GetInstance.GetGameState());
		}

		[Fact]
		public void TheOverviewShowsAllOfAWideMapOnAWiderScreen()
		{
			EngineHost.Reset(m_Folder);
			// A map half again as wide as it is tall, on the 16:9 screen.
			StartFromMenu(true, 0f, () => GameObject.Find("ImageTerrainQuad").transform.localScale = new Vector3(150f, 100f, 1f), 1, 2, 3);
			EngineHost.RunFrames(200);

			Bounds map = GameObject.Find("ImageTerrainQuad").collider.bounds;
			// The map's top edge must land within 10 pixels below the top of the screen, and its
			// bottom edge within 10 pixels above the bottom.
			Assert.InRange(Camera.main.WorldToScreenPoint(map.max).y, Screen.height - 10f, Screen.height + 1f);
			Assert.InRange(Camera.main.WorldToScreenPoint(map.min).y, -1f, 10f);
		}

		[Fact]
		public void ACrystalHitAgainBeforeItsCleanupCountsOnce()
		{
			EngineHost.Reset(m_Folder);
			StartFromMenu(true, 0f, 1, 2, 3);
			while (GameManager.GetInstance.GetGameState() != GameManager.GameState.Active) EngineHost.Frame();

			DestructibleObjective crystal = GameObject.FindGameObjectsWithTag("DestructibleObjective").Single(c => c.name == "LargeCrystal_R").GetComponent<DestructibleObjective>();
			crystal.TakeDamage(new DamageData { m_DamageAmount = 100, m_InvokerTeamID = 0 });
			EngineHost.Frame();
			// Still present one frame after the killing hit, so the second hit below lands before
			// the crystal is cleaned up.
			Assert.NotNull(GameObject.Find("LargeCrystal_R"));
			crystal.TakeDamage(new DamageData { m_DamageAmount = 20, m_InvokerTeamID = 0 });
			// The crystal count and team progress must both be 1 after the two hits.
			Assert.Equal(1f, GameManagerField("m_MyTeamCrystals"));
			Assert.Equal(1f, GameManager.GetInstance.GetTeamProgress(0));
		}

		[Fact]
		public void AMineThatOutlastsItsBlastActsOnceForACharacterNearIt()
		{
			MultiplayerCloud cloud = StartMyTurn();
			// Bot intelligence is turned down to 0 for this test.
			Tools.GetGameOptions().m_BotIntelligence = 0;

			// The Jester, at the left end, throws a mine that stays after it blows up and may blow up more than once.
			cloud.SelectSpecificCharacter(cloud.SpawnedBotList.FindIndex(c => c.GetComponent<NetworkCharacterView>().m_CharacterType == CharacterType.Jester));
			NetworkCharacterView jester = Tools.GetPlayer().GetComponent<NetworkCharacterView>();
			jester.transform.position = new Vector3(-40f, -6.5f, 0f);
			EngineHost.RunFrames(20);
			jester.SelectAbility(6);
			jester.Aim(new Vector2(-1f, 0.3f), 0.3f);
			jester.Action();
			GameObject mine = UnityEngine.Object.FindObjectsOfType<NetworkItem>().Single(i => i.name == "JesterMine(Clone)").gameObject;
			// The mine is kept alive after triggering and allowed to explode more than once, so
			// only the blast logic can stop a second hit.
			mine.GetComponent<ProximityTrigger>().DestroyOnTrigger = false;
			mine.GetComponent<Explosive>().m_EnableMultipleExplosions = true;
			EngineHost.RunFrames(60);

			// A character of the other side comes near: one blast.
			NetworkCharacterView enemy = Characters(1)[0].GetComponent<NetworkCharacterView>();
			// The enemy is put one unit from the mine, on the same ground height.
			enemy.transform.position = new Vector3(mine.transform.position.x + 1f, -6.5f, 0f);
			// Waits up to 100 frames for the first drop below the enemy's starting 100 health.
			for (int i = 0; i < 100 && enemy.m_CurrentHealth == 100; i++) EngineHost.Frame();
			int health = enemy.m_CurrentHealth;
			Assert.True(health < 100);
			EngineHost.RunFrames(30);
			// Thirty more frames near a mine that can still explode must take no more health.
			Assert.Equal(health, enemy.m_CurrentHealth);
		}

		// A bot's choice, as the overmind asks it.
		[Fact]
		public void AMeleeBotKeepsTheProjectileItRolledFor()
		{
			MultiplayerCloud cloud = StartMyTurn();

			// The squad's Shadow with its bot on; a bot at the top skill always rolls for its projectile (ability 3) while the
			// ultimate still cools down.
			NetworkCharacterView shadow = cloud.SpawnedBotList.Find(c => c.GetComponent<NetworkCharacterView>().m_CharacterType == CharacterType.Shadow).GetComponent<NetworkCharacterView>();
			shadow.EnableAI(true);
			EngineHost.Frame();
			// One frame after the bot is enabled, ability 4 must still be cooling down, which is
			// the case the roll depends on.
			Assert.True(shadow.GetAbility(4).GetCooldownPercent() > 0f);
			shadow.GetComponent<AIMelee>().DetermineBestActionForThisTurn();

			// The bot's chosen ability must stay selected after the overmind asks.
			Assert.Equal(shadow.GetAbility(3), shadow.GetActiveAbility());
		}

		/// <summary>
		/// Samples a 64 by 64 grid over ±50 units, stepping 100/64 units from -50 up to 48.4375 on
		/// each axis, and counts the points inside the terrain. A smaller count afterwards means
		/// terrain was cut away.
		/// </summary>
		static int SolidTexels()
		{
			ImageTerrain terrain = GameObject.Find("ImageTerrainQuad").GetComponent<ImageTerrainController>().GetTerrain();
			int solid = 0;
			for (int x = 0; x < 64; x++)
				for (int y = 0; y < 64; y++)
					if (terrain.IsLocationInTerrain(new Vector3((x / 64f - 0.5f) * 100f, (y / 64f - 0.5f) * 100f, 0f))) solid++;
			return solid;
		}

		[Fact]
		public void AThrownBombArcsLandsDamagesTheOtherSideAndCutsTheTerrain()
		{
			MultiplayerCloud cloud = StartMyTurn();

			// The squad's Jester, in front, throws its bomb (ability 3) at the nearest character of the other side, aimed as the bots aim.
			cloud.SelectSpecificCharacter(cloud.SpawnedBotList.FindIndex(c => c.GetComponent<NetworkCharacterView>().m_CharacterType == CharacterType.Jester));
			NetworkCharacterView jester = Tools.GetPlayer().GetComponent<NetworkCharacterView>();
			// The nearest enemy is the one with the smallest horizontal distance to the Jester.
			NetworkCharacterView target = Characters(1).Select(c => c.GetComponent<NetworkCharacterView>()).OrderBy(c => Mathf.Abs(c.transform.position.x - jester.transform.position.x)).First();
			jester.SelectAbility(3);
			Vector3 aim = Vector3.zero;
			float power = 0f;
			// Fills aim and power by reference from the target's collider centre, as the bots' aim
			// does.
			jester.GetActiveAbility().CalculatePerfectAimAndPower(target.collider.bounds.center, 1f, ref aim, ref power);
			// The solid count is taken before the throw, so only the bomb's blast can lower it.
			int solid = SolidTexels();
			jester.Aim(aim.normalized, power);
			jester.Action();

			// Single asserts the bomb is the only network item at this point.
			GameObject bomb = UnityEngine.Object.FindObjectsOfType<NetworkItem>().Single().gameObject;
			float start = bomb.transform.position.y, top = start;
			// Tracks the highest point for up to 300 frames; a destroyed Unity object compares
			// equal to null, which ends the loop.
			for (int i = 0; i < 300 && bomb != null; i++)
			{
				top = Mathf.Max(top, bomb.transform.position.y);
				EngineHost.Frame();
			}
			Assert.True(bomb == null);
			// Rising more than one unit above the release height shows an arc, not a flat shot.
			Assert.True(top > start + 1f);
			Assert.True(target.m_CurrentHealth < 100);
			Assert.Equal(100, jester.m_CurrentHealth);
			Assert.True(SolidTexels() < solid);
		}

		[Fact]
		public void ThePracticeMatchEndsByKillsInDefeatWithTheKillsCounted()
		{
			EngineHost.Reset(m_Folder);
			MultiplayerCloud cloud = StartFromMenu(true, 0f, 1, 2, 3);
			// Short turns, and every hit kills.
			cloud.m_SecondsPerTurn = 4f;
			cloud.m_SecondsBetweenTurns = 1f;
			// A damage multiplier of 10 makes every hit kill.
			Tools.GetGameOptions().m_DamageMultiplier = 10f;

			// Capped at 20000 frames for the match to finish by kills.
			for (int i = 0; i < 20000 && GameManager.GetInstance.GetGameState() != GameManager.GameState.Finished; i++) EngineHost.Frame();
			Assert.Equal(GameManager.EndConditionType.Kills, GameManager.GetInstance.GetEndConditionType());
			Assert.Empty(Characters(0));
			// All three local characters must have been counted as the other side's kills.
			Assert.Equal(3f, (float)typeof(GameManager).GetField("m_OtherTeamKills", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameManager.GetInstance));
			EngineHost.RunFrames(150);
			Assert.Equal("CPU Team won by defeating all of your team's characters.", GameObject.Find("Results").GetComponent<UnityEngine.UI.Text>().text);
		}

		[Fact]
		public void AHitsNumberShowsOnTheHudUntilItsClipEnds()
		{
			EngineHost.Reset(m_Folder);
			StartFromMenu(true, 0f, 1, 2, 3);
			EngineHost.RunFrames(60);
			// A function, so each check searches the HUD again for live DamageNumber texts.
			Func<UnityEngine.UI.Text[]> numbers = () => GameObject.Find("MainCanvas/DrawBelow").GetComponentsInChildren<UnityEngine.UI.Text>().Where(t => t.name == "DamageNumber").ToArray();
			Characters(1)[0].GetComponent<NetworkCharacterView>().TakeDamage(new DamageData { m_DamageAmount = 15f, m_InvokerName = "Archer", m_InvokerTeamID = 0 });

			// Exactly one number shows, with the damage amount written as text.
			Assert.Equal("15", numbers().Single().text);
			EngineHost.RunFrames(100);
			// After 100 frames the number's clip has ended, and it is gone.
			Assert.Empty(numbers());
		}

		/// <summary>
		/// Each call is one full frame, so pressing, dragging and releasing take separate frames.
		/// </summary>
		static void Tap(Vector3 screen, bool down)
		{
			Input.mousePosition = screen;
			Input.SetMouseButton(0, down);
			EngineHost.Frame();
		}

		[Fact]
		public void APlayersTurnFromTheMousePicksASquadMemberAimsAndFires()
		{
			EngineHost.Reset(m_Folder);
			MultiplayerCloud cloud = StartFromMenu(true, 0f, 1, 2, 3);
			// Two-second turns with half-second gaps get the other side's first turn over quickly.
			cloud.m_SecondsPerTurn = cloud.m_CurrentTurnTime = 2f;
			cloud.m_SecondsBetweenTurns = 0.5f;
			// The squad can be picked once the other side's first turn has ended.
			for (int i = 0; i < 3000 && GUIManager.GetInstance.GetTurnState() != GUIManager.TurnState.LocalTurnBegins; i++) EngineHost.Frame();
			// Once the local turn begins, the timer is raised to 30 seconds so the mouse steps
			// cannot run out of time.
			cloud.m_CurrentTurnTime = 30f;

			// Tap the Jester, press its Bomb button, then press, drag up and right, and release.
			GameObject jester = Characters(0).Single(c => c.GetComponent<NetworkCharacterView>().m_CharacterType == CharacterType.Jester);
			Vector3 onJester = Camera.main.WorldToScreenPoint(jester.collider.bounds.center);
			Tap(onJester, true);
			Tap(onJester, false);
			Assert.Equal(jester, Tools.GetPlayer());
			// The button in Slot4 is clicked directly through its onClick event.
			GameObject.Find("MainCanvas/AbilityMenu/AbilityMenuContents/Container/Slot4/AbilityButton(Clone)").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			Tap(new Vector3(640f, 450f, 0f), true);
			// Dragging while held moves 120 pixels right and 60 up from the press point; that must
			// raise the power factor above 0.5.
			Tap(new Vector3(760f, 510f, 0f), true);
			Assert.True(jester.GetComponent<NetworkCharacterView>().GetCurrentPowerFactor() > 0.5f);
			// Items are counted before the release, so exactly one new item shows that the release
			// fired.
			int flying = UnityEngine.Object.FindObjectsOfType<NetworkItem>().Length;
			Tap(new Vector3(760f, 510f, 0f), false);

			Assert.Equal(flying + 1, UnityEngine.Object.FindObjectsOfType<NetworkItem>().Length);
			EngineHost.Frame();
			// The frame after firing, the turn has passed to between turns.
			Assert.True(cloud.m_InBetweenTurns);
		}

		[Fact]
		public void OnlineWithNobodyElseCreatesARoomThenBotsFillIn()
		{
			EngineHost.Reset(m_Folder);
			// Starts an online match in which bots join after 2 seconds.
			MultiplayerCloud cloud = StartFromMenu(false, 2f, 1, 2, 3);
			EngineHost.RunFrames(5);

			Assert.True(PhotonNetwork.isMasterClient);
			Assert.NotEqual("offline room", PhotonNetwork.room.name);
			// Before the bots join, only the local player exists, and the match has not started.
			Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
			Assert.False(Tools.HasMultiplayerStarted());

			// A hundred frames later both full squads of three are present.
			EngineHost.RunFrames(100);
			Assert.True(Tools.HasMultiplayerStarted());
			Assert.Equal(3, Characters(0).Length);
			Assert.Equal(3, Characters(1).Length);
		}
	}
}
