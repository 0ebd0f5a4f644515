using System.Collections.Generic;

/// <summary>
/// Payload node for exceptions: exception_name holds the message and unhandled is "1" or "0"; the
/// event ID is ignored.
/// </summary>
public class AppExceptionData : IAnalyticsData
{
    private string msg;
    private bool unhandled;
    public AppExceptionData(string msg, bool unhandled)
    {
        this.msg = msg;
        this.unhandled = unhandled;
    }

    public Dictionary<string, string> GetPayload(AnalyticsID eventID)
    {
        Dictionary<string, string> payload = new Dictionary<string,string>();

        payload["exception_name"] = msg;
        payload["unhandled"] = unhandled == true ? "1" : "0";
        return payload;
    }
}
