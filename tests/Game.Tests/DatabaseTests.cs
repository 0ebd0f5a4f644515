/*
 * Tests the local game database against a small market JSON. The JSON is deserialized into a
 * MarketDataWrapper and inserted. The tests then read rows back through the generic query helper
 * and through the lookup helpers on the model classes. Each test uses a fresh engine rooted in its
 * own temporary folder, which holds the database file. One test reopens the engine on that folder
 * to check that rows persist. The last test writes rows with plain SQL, without any market data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using KiwiCommonDatabase;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// Json.NET accepts the single-quoted names and strings. Rows link by id: asset state 10
        /// belongs to NC_Knight, and its cost, reward and per-level properties point back to it.
        /// Fireball has a cost but no properties, which the missing-row test relies on.
        /// </summary>
        const string Market = @"{
            'resources': [ { 'id': 'gold' }, { 'id': 'xp' } ],
            'assetCategories': [ { 'id': 'COMBAT' } ],
            'assets': [ { 'id': 'NC_Knight' }, { 'id': 'Fireball' } ],
            'assetStates': [ { 'id': 10, 'assetId': 'NC_Knight', 'name': 'last' } ],
            'assetCosts': [ { 'id': 1, 'assetId': 'Fireball', 'resourceId': 'gold', 'quantity': 50 } ],
            'assetProperties': [ { 'id': 1, 'assetId': 'NC_Knight', 'name': 'chance_to_attack', 'value': '0.25' },
                                 { 'id': 2, 'assetId': 'NC_Knight', 'name': 'aim_time', 'value': '2' } ],
            'assetStateCosts': [ { 'id': 1, 'assetStateId': 10, 'resourceId': 'gold', 'quantity': 5, 'level': 2 } ],
            'assetStateProperties': [ { 'id': 1, 'assetStateId': 10, 'level': 1, 'name': 'max_health', 'value': '100' },
                                      { 'id': 2, 'assetStateId': 10, 'level': 2, 'name': 'max_health', 'value': '120' },
                                      { 'id': 3, 'assetStateId': 10, 'level': 2, 'name': 'min_power', 'value': '0.5' } ],
            'assetStateRewards': [ { 'id': 1, 'assetStateId': 10, 'resourceId': 'xp', 'quantity': 7, 'probability': 0.5 } ],
            'activities': [ { 'id': 'fight' } ],
            'gameReminderNotifications': [ { 'id': 'come_back', 'notificationDelay': 3600, 'notificationString': 'Come back!' },
                                           { 'id': 'bonus', 'notificationDelay': 60, 'notificationString': 'Bonus' } ],
            'gameParams': [ { 'id': 'daily_bonus_count', 'value': '3' },
                            { 'id': 'speed_up_per_hour_cost', 'value': '4' },
                            { 'id': 'vip_speed_up_per_hour_cost', 'value': '2' } ],
            'version': 3
        }";

        readonly string m_Folder;

        public DatabaseTests()
        {
            m_Folder = Path.Combine(Path.GetTempPath(), "dbtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Folder);
            EngineHost.Reset(m_Folder);
        }

        public void Dispose()
        {
            EngineHost.Reset(m_Folder);
            Directory.Delete(m_Folder, true);
        }

        /// <summary>
        /// Every test that needs market rows calls this first, because the constructor leaves the
        /// database without them.
        /// </summary>
        static void LoadMarket(string json)
        {
            JsonConvert.DeserializeObject<MarketDataWrapper>(json).InsertIntoDatabase();
        }

        static List<T> All<T>() where T : BaseDbModel, new()
        {
            // A query with no conditions returns every row of T's table.
            return DatabaseManager.GetDbHelperInstance().QueryForAll(new KDbQuery<T>());
        }

        [Fact]
        public void MarketDataReadAgainReplacesRows()
        {
            LoadMarket(Market);
            // The second load changes only chance_to_attack, to "0.75". The counts stay at 2, 3
            // and 2, so a reload replaces rows rather than adding to them.
            LoadMarket(Market.Replace("'0.25'", "'0.75'"));

            Assert.Equal(2, All<AssetProperty>().Count);
            Assert.Equal("0.75", AssetProperty.GetProperty("NC_Knight", AssetProperty.CHANCE_TO_ATTACK_PROPERTY).value);
            Assert.Equal(3, All<AssetStateProperty>().Count);
            Assert.Equal(2, All<DbResource>().Count);
        }

        [Fact]
        public void DatabaseFileInDataFolderKeepsRowsWhenReopened()
        {
            LoadMarket(Market);
            // Reset reopens the engine on the same folder, so the row found afterwards must have
            // been read from the database file there.
            EngineHost.Reset(m_Folder);

            Assert.True(File.Exists(Path.Combine(m_Folder, DatabaseManager.DATABASE_FILE_NAME)));
            Assert.Equal("Fireball", DatabaseHelper.GetAsset("Fireball").id);
        }

        [Fact]
        public void LookupsResolveLinkedRowsAndProperties()
        {
            LoadMarket(Market);

            Assert.Equal("COMBAT", DatabaseHelper.GetAssetCategory("COMBAT").id);
            Assert.Equal("fight", DatabaseHelper.GetActivity("fight").id);
            Assert.Equal("gold", DbResourceHelper.RESOURCE_GOLD.id);

            // Single also asserts that exactly one cost row exists; its asset and resource are
            // resolved from the ids in the JSON.
            AssetCost cost = All<AssetCost>().Single();
            Assert.Equal("Fireball", cost.asset.id);
            Assert.Equal("gold", cost.resource.id);
            AssetStateCost stateCost = All<AssetStateCost>().Single();
            Assert.Equal("NC_Knight", stateCost.assetState.asset.id);
            Assert.Equal("gold", stateCost.resource.id);
            AssetStateReward reward = All<AssetStateReward>().Single();
            Assert.Equal(10, reward.assetState.id);
            Assert.Equal("xp", reward.resource.id);

            Assert.Equal("2", AssetProperty.GetProperty("NC_Knight", AssetProperty.AIM_TIME_PROPERTY).value);
            Assert.Equal(2, AssetProperty.GetProperties("NC_Knight").Count);
            // The stored text "0.25" is parsed to the float 0.25f.
            Assert.Equal(0.25f, DatabaseHelper.GetAsset("NC_Knight").GetFloatProperty(AssetProperty.CHANCE_TO_ATTACK_PROPERTY));

            // As MultiplayerCloud finds a character's state and hands it on in a UserAsset.
            AssetState state = DatabaseManager.GetDbHelperInstance().QueryForFirst(new KDbQuery<AssetState>(
                new DbOpEq(AssetState.ASSET_ID_COLUMN, "NC_Knight"), new DbOpEq(AssetState.NAME_COLUMN, "last")));
            UserAsset userAsset = new UserAsset();
            userAsset.assetState = state;
            userAsset.level = 2;
            // The asset is reached through the state's assetId, NC_Knight.
            Assert.Equal("NC_Knight", userAsset.asset.id);
            // The level picks the row: level 2 gives the 120 row and level 1 gives the 100 row,
            // both named max_health.
            Assert.Equal(120, state.GetIntProperty(AssetStateProperty.MAX_HEALTH_PROPERTY, 2));
            Assert.Equal(100, state.GetIntProperty(AssetStateProperty.MAX_HEALTH_PROPERTY, 1));
            // min_power exists only at level 2, as "0.5".
            Assert.Equal(0.5f, state.GetFloatProperty(AssetStateProperty.MIN_POWER_PROPERTY, 2));
        }

        [Fact]
        public void MissingRowsGiveNullOrEmpty()
        {
            LoadMarket(Market);

            Assert.Null(DatabaseHelper.GetAsset("nothing"));
            // No asset state has id 99.
            Assert.Null(DatabaseHelper.GetAssetState(99));
            // Fireball has no property rows, so a single lookup gives null and the list is empty
            // rather than null.
            Assert.Null(AssetProperty.GetProperty("Fireball", AssetProperty.CHANCE_TO_ATTACK_PROPERTY));
            Assert.Empty(AssetProperty.GetProperties("Fireball"));
        }

        [Fact]
        public void GameParamsByIdWithPrefixAndDefaults()
        {
            LoadMarket(Market);

            // The enum and the plain id "speed_up_per_hour_cost" reach the same gameParams row.
            Assert.Equal("4", GameParam.GetGameParam(GameParamEnum.SPEED_UP_PER_HOUR_COST).value);
            Assert.Equal("3", GameParam.GetGameParam("daily_bonus_count").value);
            Assert.Equal(3, GameParam.GetDailyBonusCount());
            // The "VIP" prefix selects vip_speed_up_per_hour_cost (2); any other prefix falls back
            // to speed_up_per_hour_cost (4).
            Assert.Equal(2.0, GameParam.GetSpeedUpPerHourCost("VIP"));
            Assert.Equal(4.0, GameParam.GetSpeedUpPerHourCost("other"));
            Assert.Equal(1.0, GameParam.GetSpeedUpPerMinCost("VIP"));
            // No row exists for MAX_VIDEO_AD_COUNT, so the default passed in, 7, comes back.
            Assert.Equal(7, GameParamEnum.MAX_VIDEO_AD_COUNT.GetIntValue(7));
        }

        [Fact]
        public void ReminderNotificationsListStoredRows()
        {
            LoadMarket(Market);

            List<GameReminderNotification> notifications = GameReminderNotification.GetGameReminderNotifications();

            // Ids are sorted before comparing, so the order in which the query returns rows does
            // not matter.
            Assert.Equal(new[] { "bonus", "come_back" }, notifications.Select(n => n.id).OrderBy(id => id));
            Assert.Equal(3600, notifications.Single(n => n.id == "come_back").notificationDelay);
        }

        [Fact]
        public void DownloadCompleteMarksItsPendingDownloadDone()
        {
            DbHelper helper = DatabaseManager.GetDbHelperInstance();
            // Both downloads start with status 1.
            helper.ExecuteSql("insert into PendingDownload (id, bundleName, status) values (?, ?, ?)", 1, "maps", 1);
            helper.ExecuteSql("insert into PendingDownload (id, bundleName, status) values (?, ?, ?)", 2, "voices", 1);

            // Only the row whose bundleName is "maps" moves to status 2; "voices" stays at 1.
            DaemonDownloadable.OnDownloadComplete("maps", null);

            Assert.Equal(2, helper.QueryForFirst(new KDbQuery<PendingDownload>(new DbOpEq("bundleName", "maps"))).status);
            Assert.Equal(1, helper.QueryForFirst(new KDbQuery<PendingDownload>(new DbOpEq("bundleName", "voices"))).status);
        }
    }
}
