using UnityEngine;
using SimpleSQL;
using Newtonsoft.Json;
using KiwiCommonDatabase;


/// <summary>
/// Links a collectable, stored as a string, to an asset state at a given level.
/// </summary>
public class AssetStateRewardCollectable : BaseDbModel
{
    [Ignore]
    private AssetState _assetState;


    #region Columns
    [PrimaryKey]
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
            // Loaded by assetStateId on first read and reused afterwards.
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
    /// Collectable
    /// </summary>
    /// <value>The collectable.</value>
    public string collectable { get; set; }


    #endregion

    #region Constructors

    public AssetStateRewardCollectable()
    {

    }
    #endregion
}
