using UnityEngine;



/// <summary>
/// Each property runs a new lookup on every read and caches nothing, so store the result in a local
/// when it is used repeatedly.
/// </summary>
public class DbResourceHelper
{
    /// <summary>
    /// XP symbol resource
    /// </summary>
    public static DbResource RESOURCE_XP
    {
        get
        {
            // These ids must match resource ids present in the market data.
            return DatabaseHelper.GetDbResource("xp");
        }
    }

    /// <summary>
    /// Happiness symbol resource
    /// </summary>
    public static DbResource RESOURCE_HAPPINESS
    {
        get
        {
            return DatabaseHelper.GetDbResource("happiness");
        }
    }

    /// <summary>
    /// Gold coin resource symbol (hard currency)
    /// </summary>
    public static DbResource RESOURCE_GOLD
    {
        get
        {
            return DatabaseHelper.GetDbResource("gold");
        }
    }

    /// <summary>
    /// Silver coin resource (soft currency)
    /// </summary>
    public static DbResource RESOURCE_SILVER
    {
        get
        {
            return DatabaseHelper.GetDbResource("silver");
        }
    }

    /// <summary>
    /// Axe symbol resource
    /// </summary>
    public static DbResource RESOURCE_AXE
    {
        get
        {
            return DatabaseHelper.GetDbResource("axe");
        }
    }

    /// <summary>
    /// Cheer symbol resource
    /// </summary>
    public static DbResource RESOURCE_CHEER
    {
        get
        {
            return DatabaseHelper.GetDbResource("cheer");
        }
    }
}
