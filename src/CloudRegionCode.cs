/// <summary>
/// Used to identify the cloud servers.
/// </summary>
public enum CloudRegionCode
{
    eu,
    us,
    asia,
    jp,
    /// <summary>
    /// none is last, so eu through jp keep the values 0 to 3.
    /// </summary>
    none, // used when creating a client without running the bestRegionSummaryFromStorage
}
