using UnityEngine;
using SimpleSQL;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Reflection;
using KiwiCommonDatabase;


/// <summary>
/// Wrapper for all the market model records
/// This class is designed to match specific fields that have the same name in our DB.
/// </summary>
public class MarketDataWrapper
{
    /// <summary>
    /// Public field names act as the JSON keys when deserialized; a renamed field is left null
    /// because its key no longer matches.
    /// </summary>
    public List<DbResource> resources;
    public List<Asset> assets;
    public List<AssetCategory> assetCategories;
    public List<AssetCost> assetCosts;
    public List<AssetProperty> assetProperties;
    public List<AssetState> assetStates;
    public List<AssetStateCost> assetStateCosts;
    public List<AssetStateProperty> assetStateProperties;
    public List<AssetStateReward> assetStateRewards;
    public List<AssetStateRewardCollectable> assetStateRewardCollectables;
    public List<Activity> activities;
    public List<GameReminderNotification> gameReminderNotifications;
    public List<GameParam> gameParams;

    /// <summary>
    /// Carried with the payload but not written by InsertIntoDatabase.
    /// </summary>
    public int version;

    /// <summary>
    /// Tells whether a field of the wrapper is a DB table.
    /// </summary>
    /// <returns>Always <c>false</c>.</returns>
    /// <param name="field">A field found in the market data wrapper.</param>
    static public bool IsDbTable(FieldInfo field)
    {
        return false;
    }


    /// <summary>
    /// Inserts every market table of the wrapper into the database.
    /// </summary>
    public void InsertIntoDatabase()
    {
        // Order puts resources, categories, assets and states before the cost, property and reward
        // rows that reference them by id; add new referencing tables after their parents.
        DatabaseManager dm = Manager<DatabaseManager>.GetInstance();

       dm.InsertMarketTable<DbResource>(resources);
        dm.InsertMarketTable<AssetCategory>(assetCategories);
        dm.InsertMarketTable<Asset>(assets);
        dm.InsertMarketTable<AssetState>(assetStates);
        dm.InsertMarketTable<AssetCost>(assetCosts);
        dm.InsertMarketTable<AssetProperty>(assetProperties);
        dm.InsertMarketTable<AssetStateCost>(assetStateCosts);
        dm.InsertMarketTable<AssetStateProperty>(assetStateProperties);
        dm.InsertMarketTable<AssetStateReward>(assetStateRewards);
        dm.InsertMarketTable<AssetStateRewardCollectable>(assetStateRewardCollectables);
        dm.InsertMarketTable<Activity>(activities);
        dm.InsertMarketTable<GameReminderNotification>(gameReminderNotifications);
        dm.InsertMarketTable<GameParam>(gameParams);
    }
}
