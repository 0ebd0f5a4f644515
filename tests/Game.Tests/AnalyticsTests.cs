/*
 * Tests that analytics calls each send one request to a local AnalyticsServer and carry the
 * expected fields. The constructor gives each test a fresh engine rooted in its own temporary
 * folder and maps the host analytics.example to that server. The test then reads the events the
 * server received and compares their keys and values. Dispose resets the engine before it stops
 * the server and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Servers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another, so these tests never use the
    /// static EngineHost at the same time as the other "Engine" classes.
    /// </summary>
    [Collection("Engine")]
    public class AnalyticsTests : IDisposable
    {
        readonly string m_Folder;
        readonly AnalyticsServer m_Server = new AnalyticsServer();

        public AnalyticsTests()
        {
            // xUnit makes a new instance for each test, so every test gets its own empty folder.
            m_Folder = Path.Combine(Path.GetTempPath(), "bitest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Folder);
            EngineHost.Reset(m_Folder);
            // Requests the game sends to analytics.example go to the address that Start returns.
            EngineHost.MapHost("analytics.example", m_Server.Start());
        }

        public void Dispose()
        {
            // The engine was rooted in the folder, so it is reset before the folder is deleted.
            EngineHost.Reset(m_Folder);
            m_Server.Stop();
            Directory.Delete(m_Folder, true);
        }

        static string Keys(Dictionary<string, string> e)
        {
            // Ordinal sort makes the result independent of insertion order and culture, e.g. keys
            // {user_id, event} give "event,user_id".
            return string.Join(",", e.Keys.OrderBy(k => k, StringComparer.Ordinal));
        }

        [Fact]
        public void EachEventSendsOneRequestWithItsPayloadAndAppInitSendsNone()
        {
            Analytics analytics = new GameObject("Analytics").AddComponent<Analytics>();
            EngineHost.Frame();

            analytics.LogAppInitEvent();
            analytics.LogSessionLengthEvent();
            analytics.LogException("Photon Response Error", true);
            analytics.LogMatchMakingEvent("room1", null, "startMatch");
            analytics.LogMinigameEvent("room1", "113", "fireAt", "Fireball", "high12");
            // RunUntil also runs 20 more frames after the count is reached, so a fifth request,
            // such as one from LogAppInitEvent, would still arrive before the count check below.
            LeaderboardTests.RunUntil(() => m_Server.Events.Count >= 4);

            // ToDictionary throws on a repeated event name, so two events of one kind also fail
            // the test here.
            Dictionary<string, Dictionary<string, string>> byName = m_Server.Events.ToDictionary(e => e["event"]);
            Assert.Equal(4, m_Server.Events.Count);
            string common = "character_id,event,fps_mean,fps_peak,player_name,session_id,user_id";
            // Here the expected keys are
            // "character_id,event,fps_mean,fps_peak,player_name,session_id,session_length,user_id".
            Assert.Equal(common.Replace("session_id", "session_id,session_length"), Keys(byName["session_length_primitive"]));
            Assert.Equal("Photon Response Error", byName["app_exceptions"]["exception_name"]);
            // The unhandled flag, passed as true, is sent as "1".
            Assert.Equal("1", byName["app_exceptions"]["unhandled"]);
            Dictionary<string, string> match = byName["matchmaking_event"];
            Assert.Equal("ability,action_id,character_id,event,fps_mean,fps_peak,location,minigame_id,player_id,player_name,session_id,user_id", Keys(match));
            // The null ability given to LogMatchMakingEvent arrives as "", and player_id repeats
            // user_id.
            Assert.Equal(match["user_id"], match["player_id"]);
            Assert.Equal("", match["ability"]);
            Dictionary<string, string> minigame = byName["minigame_event"];
            Assert.Equal(new[] { "room1", "113", "fireAt", "Fireball", "high12" },
                new[] { minigame["minigame_id"], minigame["player_id"], minigame["action_id"], minigame["ability"], minigame["location"] });
        }
    }
}
