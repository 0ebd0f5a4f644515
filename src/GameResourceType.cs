/// <summary>
/// COLLECTABLE is 0, RESOURCE 1, ASSET 2.
/// </summary>
public enum GameResourceType
{
    /// <summary>
    /// for collectable items
    /// </summary>
    COLLECTABLE,
    /// <summary>
    /// for resource items
    /// </summary>
    RESOURCE,
    /// <summary>
    /// for asset items in match making mode
    /// </summary>
    ASSET
}
