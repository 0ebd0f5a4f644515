using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The bots' choices in a practice match, as the overmind asks them.
	[Collection("Engine")]
	public class BotTests : IDisposable
	{
		readonly string m_Folder = Path.Combine(Path.GetTempPath(), "bottest-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			EngineHost.Reset(m_Folder);
			Directory.Delete(m_Folder, true);
		}

		[Fact]
		public void AMeleeBotKeepsTheProjectileItRolledFor()
		{
			EngineHost.Reset(m_Folder);
			MultiplayerCloud cloud = MatchTests.StartFromMenu(true, 0f, 1, 2, 3);
			cloud.m_SecondsPerTurn = 30f;
			while (!(GameManager.GetInstance.GetGameState() == GameManager.GameState.Active && cloud.m_IsMyTurn)) EngineHost.Frame();

			// The squad's Shadow with its bot on; a bot at the top skill always rolls for its projectile (ability 3) while the
			// ultimate still cools down.
			NetworkCharacterView shadow = cloud.SpawnedBotList.Find(c => c.GetComponent<NetworkCharacterView>().m_CharacterType == CharacterType.Shadow).GetComponent<NetworkCharacterView>();
			shadow.EnableAI(true);
			EngineHost.Frame();
			Assert.True(shadow.GetAbility(4).GetCooldownPercent() > 0f);
			shadow.GetComponent<AIMelee>().DetermineBestActionForThisTurn();

			Assert.Equal(shadow.GetAbility(3), shadow.GetActiveAbility());
		}
	}
}
