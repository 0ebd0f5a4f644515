using System.Collections.Generic;

public interface IAnalyticsData {
	/// <summary>
	/// Builds a string key-value payload for the given analytics event.
	/// </summary>
	Dictionary<string,string> GetPayload(AnalyticsID eventID);//conver user data objects into string based key-value collection
}
