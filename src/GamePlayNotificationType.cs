/// <summary>
/// Splits gameplay notifications into activity-based and state-based categories.
/// </summary>
public enum GamePlayNotificationType
{
    CATEGORY_ACTIVITY,
    CATEGORY_STATE
}
