/*
 * Payload node holding the five strings that describe one minigame or matchmaking action.
 */
using System.Collections.Generic;

public class MinigameEventData : IAnalyticsData
{
    private string minigameId = null;
    private string playerId = null;
    private string actionId = null;
    private string ability = null;
    private string location = null;
    public MinigameEventData(
        string minigameId,
        string playerId,
        string actionId,
        string ability,
        string location
        )
    {
        this.minigameId = minigameId;
        this.playerId = playerId;
        this.actionId = actionId;
        this.ability = ability;
        this.location = location;
    }

    /// <summary>
    /// Every key is always written, even when its value is null; the event ID is ignored, and nulls
    /// become empty query values when AnalyticsData formats the payload.
    /// </summary>
    public Dictionary<string, string> GetPayload(AnalyticsID eventID)
    {
        Dictionary<string, string> payload = new Dictionary<string,string>();
                
        payload["minigame_id"] = minigameId;
        payload["player_id"] = playerId;
        payload["action_id"] = actionId;
        payload["ability"] = ability;
        payload["location"] = location;
        return payload;
    }
}
