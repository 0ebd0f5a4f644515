/*
 * Looks up single game data records by id: each static method fetches the DatabaseManager
 * singleton's helper on every call and hands the id to its generic QueryObjectById for one record
 * type.
 */
using UnityEngine;

/*
 * Provides queries for game data records by id
 */
public class DatabaseHelper {


    public DatabaseHelper()
    {
    }

    public static Activity GetActivity(string activity_id)
    {
        return Manager<DatabaseManager>.GetInstance().GetDbHelper().QueryObjectById<Activity>(activity_id);
    }

    public static Asset GetAsset(string asset_id)
    {
        return Manager<DatabaseManager>.GetInstance().GetDbHelper().QueryObjectById<Asset>(asset_id);
    }

    /// <summary>
    /// Asset states are keyed by an int, while the other lookups here take a string id.
    /// </summary>
    public static AssetState GetAssetState(int assetState_id)
    {
        return Manager<DatabaseManager>.GetInstance().GetDbHelper().QueryObjectById<AssetState>(assetState_id);
    }

    public static AssetCategory GetAssetCategory(string assetCategory_id)
    {
        return Manager<DatabaseManager>.GetInstance().GetDbHelper().QueryObjectById<AssetCategory>(assetCategory_id);
    }

    public static DbResource GetDbResource(string id)
    {
        return Manager<DatabaseManager>.GetInstance().GetDbHelper().QueryObjectById<DbResource>(id);
    }
}
