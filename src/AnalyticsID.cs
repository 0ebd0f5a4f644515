/// <summary>
/// Analytics events; IAnalyticsData.GetPayload takes one to build its key-value payload.
/// </summary>
public enum AnalyticsID
{
	CreateUser,
	GetUser,
	AppInit,
	MinigameEvent,
	MatchMakingEvent,
	SessionLength,
	AppException,
}
