/// <summary>
/// What ends the camera's look at a target; sent over RPC as an int.
/// </summary>
public enum OverviewTrigger
{
    Disabled = 0,
    GoesNull,
    StopsMoving,
    Timer
}
