using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The abilities past each character's first five, the items they spawn and the level's objectives, in a practice match
	// whose other side passes.
	[Collection("Engine")]
	public class PowersTests : IDisposable
	{
		readonly string m_Folder = Path.Combine(Path.GetTempPath(), "powerstest-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			EngineHost.Reset(m_Folder);
			Directory.Delete(m_Folder, true);
		}

		MultiplayerCloud Start(params int[] squad)
		{
			EngineHost.Reset(m_Folder);
			MultiplayerCloud cloud = MatchTests.StartFromMenu(true, 0f, squad);
			// The other side's bots pass their turns.
			Tools.GetGameOptions().m_BotIntelligence = 0;
			cloud.m_SecondsPerTurn = 4f;
			cloud.m_SecondsBetweenTurns = 0.5f;
			return cloud;
		}

		// In the local side's next turn, the squad's character of that class with the ability selected.
		static NetworkCharacterView Select(MultiplayerCloud cloud, CharacterType type, int ability)
		{
			for (int i = 0; i < 1000 && !(GameManager.GetInstance.GetGameState() == GameManager.GameState.Active && cloud.m_IsMyTurn && !cloud.m_InBetweenTurns
				&& cloud.m_CurrentTurnTime > 1f); i++) EngineHost.Frame();
			cloud.SelectSpecificCharacter(cloud.SpawnedBotList.FindIndex(c => c.GetComponent<NetworkCharacterView>().m_CharacterType == type));
			NetworkCharacterView view = Tools.GetPlayer().GetComponent<NetworkCharacterView>();
			view.SelectAbility(ability);
			return view;
		}

		static void Act(NetworkCharacterView view, float x, float y, float power)
		{
			view.Aim(new Vector2(x, y), power);
			view.Action();
		}

		// The other side's characters, front first.
		static NetworkCharacterView[] Enemies()
		{
			return GameObject.FindGameObjectsWithTag("Player").Select(c => c.GetComponent<NetworkCharacterView>()).Where(c => c.GetPlayerTeam() == 1).OrderBy(c => c.transform.position.x).ToArray();
		}

		// Stands the character on the ground at x.
		static void Place(NetworkCharacterView view, float x)
		{
			view.transform.position = new Vector3(x, -6.5f, 0f);
			view.rigidbody.velocity = Vector3.zero;
			EngineHost.Frame();
			for (int i = 0; i < 50 && !view.IsGroundedNew(); i++) EngineHost.Frame();
		}

		static GameObject Spawned(string name)
		{
			NetworkItem item = UnityEngine.Object.FindObjectsOfType<NetworkItem>().FirstOrDefault(i => i.name == name + "(Clone)");
			return item != null ? item.gameObject : null;
		}

		static void TurnsEnd(MultiplayerCloud cloud, int turns)
		{
			for (int i = 0; i < turns; i++)
			{
				bool mine = cloud.m_IsMyTurn;
				for (int f = 0; f < 500 && cloud.m_IsMyTurn == mine; f++) EngineHost.Frame();
			}
		}

		[Fact]
		public void EachNewAbilityActsInAPlayersTurn()
		{
			MultiplayerCloud cloud = Start(1, 2, 3);

			// Jester 7 aimed along the ground sneaks, as Shadow 6 does; neither ends the turn.
			foreach (CharacterType type in new[] { CharacterType.Jester, CharacterType.Shadow })
			{
				NetworkCharacterView walker = Select(cloud, type, type == CharacterType.Jester ? 7 : 6);
				float x = walker.transform.position.x;
				Act(walker, -1f, 0f, 1f);
				EngineHost.RunFrames(30);
				Assert.True(walker.transform.position.x < x - 1f);
			}

			// Shadow 5 vanishes as soon as it is selected.
			NetworkCharacterView shadow = Select(cloud, CharacterType.Shadow, 5);
			Assert.True(shadow.IsInvisible());

			// Archer 5 looses an arrow and a bomb at once; 6 shoots a grapple whose hook, spawned where it lands, pulls it along.
			Act(Select(cloud, CharacterType.Archer, 5), 1f, 0.5f, 1f);
			Assert.Equal(new[] { "Arrow(Clone)", "Bomb(Clone)" }, UnityEngine.Object.FindObjectsOfType<NetworkItem>().Select(i => i.name).OrderBy(n => n));
			NetworkCharacterView archer = Select(cloud, CharacterType.Archer, 6);
			float start = archer.transform.position.x;
			cloud.m_SecondsBetweenTurns = 1f;
			Act(archer, -1f, -0.2f, 1f);
			for (int i = 0; i < 100 && Spawned("GrappleHook") == null; i++) EngineHost.Frame();
			Assert.NotNull(Spawned("GrappleHook"));
			EngineHost.RunFrames(20);
			Assert.True(archer.transform.position.x < start - 1f);
			cloud.m_SecondsBetweenTurns = 0.5f;

			// Jester 5 leaves a decoy.
			Act(Select(cloud, CharacterType.Jester, 5), 1f, 0f, 1f);
			Assert.NotNull(Spawned("JesterDecoy"));

			// Angel 5 flies up while aimed, without ending the turn; Wizard 6 stuns the other side's front character.
			cloud = Start(4, 5, 1);
			NetworkCharacterView angel = Select(cloud, CharacterType.Angel, 5);
			float ground = angel.transform.position.y;
			angel.Aim(new Vector2(0f, 1f), 1f);
			EngineHost.RunFrames(20);
			angel.Action();
			Assert.True(angel.transform.position.y > ground + 2f);
			NetworkCharacterView wizard = Select(cloud, CharacterType.Wizard, 6);
			NetworkCharacterView enemy = Enemies()[0];
			Place(wizard, enemy.transform.position.x - 6f);
			Act(wizard, 1f, 0f, 1f);
			for (int i = 0; i < 100 && enemy.GetAbility(0).GetCooldownPercent() == 0f; i++) EngineHost.Frame();
			Assert.True(enemy.GetAbility(0).GetCooldownPercent() > 0f);

			// Wizard 5 warps beside it and leaves a field that hurts it when the turn ends.
			wizard = Select(cloud, CharacterType.Wizard, 5);
			Place(wizard, enemy.transform.position.x - 10f);
			Act(wizard, 1f, 0f, 0.8f);
			Assert.Equal(enemy.transform.position.x - 2f, wizard.transform.position.x, 1);
			TurnsEnd(cloud, 1);
			EngineHost.RunFrames(2);
			Assert.True(enemy.m_CurrentHealth < 100);

			// Angel 6 is invincible as soon as it is selected.
			angel = Select(cloud, CharacterType.Angel, 6);
			angel.TakeDamage(new DamageData { m_DamageAmount = 30, m_InvokerTeamID = 1 });
			Assert.Equal(100, angel.m_CurrentHealth);
		}

		[Fact]
		public void HitsKnockbackAndSneaksEndRight()
		{
			MultiplayerCloud cloud = Start(1, 2, 3);
			NetworkCharacterView shadow = Select(cloud, CharacterType.Shadow, 6);
			NetworkCharacterView[] enemies = Enemies();

			// The Shadow's sneak with its first step blocked by a character leaves its target where it stands; aimed
			// straight up it stays put; with no target object it still acts.
			Place(shadow, -20f);
			Place(enemies[0], -18.8f);
			Act(shadow, 1f, 0f, 1f);
			Assert.Equal(-20f, Spawned("SneakTarget").transform.position.x, 1);
			EngineHost.RunFrames(10);
			shadow.SelectAbility(6);
			Act(shadow, 0f, 1f, 1f);
			EngineHost.RunFrames(10);
			Assert.Equal(-20f, shadow.transform.position.x, 0);
			((PlannedWalk)shadow.GetAbility(6)).m_WalkTarget = null;
			shadow.SelectAbility(6);
			Act(shadow, -1f, 0f, 1f);
			Assert.Null(shadow.GetActiveAbility());

			// A knockback slide still running when the turn ends leaves the character's own physics material.
			PhysicMaterial initial = enemies[1].GetComponent<CapsuleCollider>().material;
			enemies[1].m_KnockbackPhysicMaterial = new PhysicMaterial();
			enemies[1].StartKnockback(Vector3.up, 1f);
			cloud.m_CurrentTurnTime = 0f;
			TurnsEnd(cloud, 1);
			Assert.Same(initial, enemies[1].GetComponent<CapsuleCollider>().material);

			// A second hit in the frame of a kill finds the character dead: one kill is scored.
			enemies[2].TakeDamage(new DamageData { m_DamageAmount = 100, m_InvokerTeamID = 0 });
			enemies[2].TakeDamage(new DamageData { m_DamageAmount = 30, m_InvokerTeamID = 0 });
			Assert.Equal(1f, GameManager.GetInstance.GetTeamProgress(0));
		}

		[Fact]
		public void EachTriggerOfTheItemsFiresItsAction()
		{
			MultiplayerCloud cloud = Start(2, 4, 1);

			// Time: the Jester's decoy beside the other side's front character blows up as the third turn ends.
			NetworkCharacterView jester = Select(cloud, CharacterType.Jester, 5);
			NetworkCharacterView[] enemies = Enemies();
			Place(jester, enemies[0].transform.position.x - 1.5f);
			Act(jester, 1f, 0f, 1f);
			TurnsEnd(cloud, 2);
			Assert.NotNull(Spawned("JesterDecoy"));
			Assert.Equal(100, enemies[0].m_CurrentHealth);

			// Distance: the Wizard's frost bolt ends its range short of the back character and stuns it from there.
			NetworkCharacterView wizard = Select(cloud, CharacterType.Wizard, 6);
			Place(wizard, enemies[2].transform.position.x + 11f);
			Act(wizard, -1f, 0f, 1f);
			GameObject bolt = Spawned("FrostBolt");
			float reached = 0f;
			for (int i = 0; i < 100 && bolt != null; i++)
			{
				reached = bolt.transform.position.x;
				EngineHost.Frame();
			}
			Assert.True(reached > enemies[2].transform.position.x + 0.75f);
			Assert.True(enemies[2].GetAbility(0).GetCooldownPercent() > 0f);
			TurnsEnd(cloud, 1);
			EngineHost.Frame();
			Assert.Null(Spawned("JesterDecoy"));
			Assert.True(enemies[0].m_CurrentHealth < 100);

			// Proximity: the Jester's mine blinks once armed, and blows up when a character comes near.
			jester = Select(cloud, CharacterType.Jester, 6);
			Place(jester, -40f);
			Act(jester, -1f, 0.3f, 0.3f);
			GameObject mine = Spawned("JesterMine");
			EngineHost.RunFrames(60);
			Assert.Equal(Color.red, mine.renderer.material.color);
			Place(enemies[1], mine.transform.position.x + 1f);
			EngineHost.RunFrames(30);
			Assert.Null(Spawned("JesterMine"));
			Assert.True(enemies[1].m_CurrentHealth < 100);

			// Damage: another decoy blows up when hurt.
			Act(Select(cloud, CharacterType.Jester, 5), 1f, 0f, 1f);
			EngineHost.Frame();
			Spawned("JesterDecoy").SendMessage("TakeDamage", new DamageData { m_DamageAmount = 15, m_InvokerTeamID = 1 }, SendMessageOptions.RequireReceiver);
			EngineHost.Frame();
			Assert.Null(Spawned("JesterDecoy"));
		}

		[Fact]
		public void CrystalsCapturePointAndKillzoneCountInTheMatch()
		{
			MultiplayerCloud cloud = Start(1, 2, 3);
			NetworkCharacterView archer = Select(cloud, CharacterType.Archer, 0);
			Func<float> myCrystals = () => (float)typeof(GameManager).GetField("m_MyTeamCrystals", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameManager.GetInstance);

			// The other side's crystal takes the local side's damage, and its destruction counts a crystal for the local side.
			DestructibleObjective crystal = GameObject.FindGameObjectsWithTag("DestructibleObjective").Single(c => c.name == "LargeCrystal_R").GetComponent<DestructibleObjective>();
			Assert.Equal(1, crystal.m_TeamID);
			crystal.TakeDamage(new DamageData { m_DamageAmount = 60, m_InvokerTeamID = 0 });
			Assert.Equal(40, crystal.m_Health);
			Assert.Equal(0f, myCrystals());
			crystal.TakeDamage(new DamageData { m_DamageAmount = 60, m_InvokerTeamID = 0 });
			Assert.Equal(1f, myCrystals());
			Assert.Equal(1f, GameManager.GetInstance.GetTeamProgress(0));

			// An archer held on the capture point takes it after five seconds and scores each second after; the other side's
			// front character in the killzone takes damage each second.
			NetworkCharacterView enemy = Enemies()[0];
			Place(archer, -2f);
			Place(enemy, 45f);
			EngineHost.RunFrames(350);
			Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("DestructibleObjective"), c => c.name == "LargeCrystal_R");
			Assert.True(GameManager.GetInstance.GetTeamProgress(0) > 2.5f);
			Assert.Equal(0f, GameManager.GetInstance.GetTeamProgress(1));
			Assert.True(enemy.m_CurrentHealth <= 40);
		}
	}
}
