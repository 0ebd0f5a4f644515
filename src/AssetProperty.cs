using UnityEngine;
using SimpleSQL;
using Newtonsoft.Json;
using System.Collections.Generic;

/// <summary>
/// Asset Properties
/// These are dynamic properties that assets can have based on "code". These properties need to be parsed by the code to be used.
/// </summary>
using KiwiCommonDatabase;


public class AssetProperty : KiwiCommonDatabase.BaseDbModel
{
    /// <summary>
    /// Known values for the name column, used as the name argument of GetProperty.
    /// </summary>
    public static string CHANCE_TO_ATTACK_PROPERTY = "chance_to_attack";
    public static string CHANCE_TO_MOVE_PROPERTY = "chance_to_move";
    public static string COOLDOWN_TIME_PROPERTY = "cooldown_time";
    public static string AIM_TIME_PROPERTY = "aim_time";
    public static string AIM_RADIUS_PROPERTY = "aim_radius";
    public static string OWNER_PROPERTY = "owner";

    private Asset _asset;

    #region Columns
    /// <summary>
    /// Internal DB id
    /// </summary>
    /// <value>The id.</value>
    [SimpleSQL.PrimaryKey]
    public int id { get; set; }

    /// <summary>
    /// Parent asset
    /// </summary>
    /// <value>The asset id.</value>
    public string assetId { get; set; }

    /// <summary>
    /// This is a convenient field that is not mapped to a database column.
    /// It contains the asset record from asset id.
    /// </summary>
    /// <value>The asset.</value>
    [Ignore]
    private Asset asset
    {
        get
        {
            // Resolved from assetId on first read and kept until the setter clears it.
            if (_asset == null)
            {
                _asset = DatabaseHelper.GetAsset(assetId);
            }
            return _asset;
        }
        set
        {
            assetId = value.id;
            // Clearing the cache makes the next read load the asset for the new id.
            _asset = null;
        }
    }

    /// <summary>
    /// The property name (ex: WHEEL_COUNT)
    /// </summary>
    /// <value>The name.</value>
    public string name { get; set; }

    /// <summary>
    /// The property value
    /// </summary>
    /// <value>The value.</value>
    public string value { get; set; }

    #endregion

    /// <summary>
    /// Parameterless constructor lets the database layer create rows.
    /// </summary>
    public AssetProperty()
    {
    }

    /// <summary>
    /// Get a property
    /// </summary>
    /// <returns>The property.</returns>
    /// <param name="assetId">Asset id.</param>
    /// <param name="name">Name of the property</param>
    static public AssetProperty GetProperty(string assetId, string name)
    {
        // Matches rows on both assetId and name.
        KDbQuery<AssetProperty> query = new KDbQuery<AssetProperty>(new KiwiCommonDatabase.BaseDbOp[] {
            new DbOpEq("assetId",assetId),
            new DbOpEq("name",name),
        });

        // Only the first match is returned; if several rows share the same asset and name, the
        // others are ignored.
        return Manager<DatabaseManager>.GetInstance().GetDbHelper().QueryForFirst<AssetProperty>(query);

    }

    /// <summary>
    /// Get properties list of the specified asset
    /// </summary>
    /// <returns>The properties.</returns>
    /// <param name="assetId">Asset identifier.</param>
    static public List<AssetProperty> GetProperties(string assetId)
    {
        // Every property row of the asset, filtered on assetId only.
        KDbQuery<AssetProperty> query = new KDbQuery<AssetProperty>(new KiwiCommonDatabase.BaseDbOp[] {
            new DbOpEq("assetId",assetId),
        });

        return Manager<DatabaseManager>.GetInstance().GetDbHelper().QueryForAll<AssetProperty>(query);
    }
}
