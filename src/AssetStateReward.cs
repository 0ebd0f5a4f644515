using UnityEngine;
using SimpleSQL;
using Newtonsoft.Json;
using KiwiCommonDatabase;


/// <summary>
/// One possible resource grant for an asset state, selected by level and version; probability is
/// the chance, from 0.0 to 1.0, that it is granted.
/// </summary>
public class AssetStateReward : BaseDbModel
{
    /// <summary>
    /// Caches for the linked state and resource, excluded from the table mapping.
    /// </summary>
    [Ignore]
    private AssetState _assetState;
    [Ignore]
    private DbResource _resource;

    #region Columns
    [PrimaryKey]
    /// <summary>
    /// ID / Primary key
    /// </summary>
    /// <value>The id.</value>
    public int id { get; set; }

    /// <summary>
    /// AssetState this reward is attached to
    /// </summary>
    /// <value>The asset state id.</value>
    public int assetStateId { get; set; }

    /// <summary>
    /// This is a convenient field that is not mapped to a database column.
    /// It contains the AssetState full object based on the AssetState id.
    /// </summary>
    [Ignore]
    public AssetState assetState
    {
        get
        {
            // Loaded by assetStateId on first read, then reused; null results are looked up again.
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
    /// Level
    /// </summary>
    /// <value>The level.</value>
    public int level { get; set; }

    /// <summary>
    /// Resource ID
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
                // Resolved by resourceId once per instance.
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
    /// Quantity rewarded.
    /// </summary>
    /// <value>The quantity.</value>
    public int quantity { get; set; }

    /// <summary>
    /// This is the version of the asset reward
    /// </summary>
    /// <value>The version.</value>
    public int version { get; set; }

    /// <summary>
    /// Probability of the reward being granted. (0.0 to 1.0)
    /// </summary>
    /// <value>The probability.</value>
    public float probability { get; set; }

    #endregion

    #region Constructors

    public AssetStateReward()
    {

    }
    #endregion
}
