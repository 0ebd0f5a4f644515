/// <summary>
/// Fixed ids and defaults for the GameParam table.
/// </summary>
public class Config
{
    /// <summary>
    /// GameParam ids are lowercase.
    /// </summary>
    public const string DAILY_BONUS_COUNT = "daily_bonus_count";

    /// <summary>
    /// Used for the per-hour, per-minute and minimum speed-up costs when no row gives one, so it
    /// must parse as an int.
    /// </summary>
    public const string DEFAULT_SPEEDUP_COST = "1";
}
