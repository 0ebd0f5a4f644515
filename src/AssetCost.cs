using UnityEngine;
using SimpleSQL;
using Newtonsoft.Json;



/// <summary>
/// DAO for Asset cost model
/// </summary>
public class AssetCost : KiwiCommonDatabase.BaseDbModel
{

    /// <summary>
    /// Lazily loaded caches for the asset and resource looked up by id.
    /// </summary>
    private Asset _asset;
    [SimpleSQL.Ignore]
    private DbResource _resource;


    #region Columns
    [SimpleSQL.PrimaryKey]
    /// <summary>
    /// ID / primary key
    /// </summary>
    /// <value>The id.</value>
    public int id { get; set; }

    /// <summary>
    /// Asset that has costs
    /// </summary>
    /// <value>The asset id.</value>
    public string assetId { get; set; }

    /// <summary>
    /// This is a convenient field that is not mapped to a database column.
    /// It contains the full asset object of the asset id.
    /// </summary>
    [SimpleSQL.Ignore]
    public Asset asset
    {
        get
        {
            // Loads on first read and keeps the result; a lookup that yields null is retried on
            // each read.
            if (_asset == null)
            {
                _asset = DatabaseHelper.GetAsset(assetId);
            }
            return _asset;
        }
        set
        {
            // Stores the id and keeps value as the loaded asset, so value must not be null.
            assetId = value.id;
            _asset = value;
        }
    }

    /// <summary>
    /// Resource to consume when buying the asset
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
                // Same caching rule as asset: resolved by resourceId on first read.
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
    /// Quantity of the resource to charge
    /// </summary>
    /// <value>The quantity.</value>

    public int quantity { get; set; }


    #endregion

    #region Constructors

    public AssetCost()
    {
    }

    #endregion
}
