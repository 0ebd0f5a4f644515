/// <summary>
/// A player's asset: the state it is in and its level. Not a table.
/// </summary>
public class UserAsset
{
    public AssetState assetState;
    public int level;

    public Asset asset
    {
        get
        {
            return assetState.asset;
        }
    }
}
