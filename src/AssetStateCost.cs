using UnityEngine;
using SimpleSQL;
using Newtonsoft.Json;


/// <summary>
/// DAO for asset state costs
/// </summary>
public class AssetStateCost : KiwiCommonDatabase.BaseDbModel
{
    /// <summary>
    /// Lazily loaded caches for the linked state and resource, excluded from the table mapping.
    /// </summary>
    [Ignore]
    private AssetState _assetState;
    [Ignore]
    private DbResource _resource;


    #region Columns
    [SimpleSQL.PrimaryKey]
    /// <summary>
    /// ID / Primary key
    /// </summary>
    /// <value>The id.</value>
    public int id { get; set; }

    /// <summary>
    /// Asset state that has costs
    /// </summary>
    /// <value>The asset state id.</value>
    public int assetStateId { get; set; }

    /// <summary>
    /// This is a convenient field that is not mapped to a database column.
    /// It contains the assetState full object based on the assetState id.
    /// </summary>
    [Ignore]
    public AssetState assetState
    {
        get
        {
            // Loaded by assetStateId on first read and kept; a null lookup result is retried on
            // every read.
            if (_assetState == null)
            {
                _assetState = DatabaseHelper.GetAssetState(assetStateId);
            }
            return _assetState;
        }
        set
        {
            // The id is stored and value kept as the loaded state; value must not be null.
            assetStateId = value.id;
            _assetState = value;
        }
    }

    /// <summary>
    /// Resource to consume when buying the state
    /// </summary>
    /// <value>The resource id.</value>
    public string resourceId { get; set; }

    /// <summary>
    /// This is a convenient field that is not mapped to a database column.
    /// It contains the full resource object of the resource id.
    /// </summary>
    [Ignore]
    public DbResource resource
    {
        get
        {
            if (_resource == null)
            {
                // Resolved by resourceId the same way, once per instance.
                _resource = DatabaseHelper.GetDbResource(resourceId);
            }
            return _resource;
        }
        set
        {
            resourceId = value.id;
            _resource = value;
        }
    }

    /// <summary>
    /// Quantity of resource needed
    /// </summary>
    /// <value>The quantity.</value>

    public int quantity { get; set; }

    /// <summary>
    /// Level (0..n)
    /// </summary>
    /// <value>The level.</value>
    public int level { get; set; }

    /// <summary>
    /// Version of upgrade
    /// A state can have multiple ways to reach said state. This is the version number of the version to use.
    /// </summary>
    /// <value>The version.</value>
    public int version { get; set; }

    #endregion

    /// <summary>
    /// Parameterless constructor lets the database layer and the JSON deserializer create
    /// instances.
    /// </summary>
    public AssetStateCost()
    {
    }
}
