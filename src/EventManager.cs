using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each event's observers are kept in a HashSet, so registering twice has no effect and delivery
/// order is not defined.
/// </summary>
public class EventManager : Singleton<EventManager>
{
    Dictionary<EventID, HashSet<IEventObserver>> eventMap;
	public EventManager()
    {
        eventMap = new Dictionary<EventID, HashSet<IEventObserver>>();
    }

	public void Update ()
    {

	}

    public void Reset()
    {
        // This drops every registration, including registrations of observers that are still
        // alive.
        eventMap.Clear();
    }

    public void RegisterForEvent(IEventObserver observer, EventID id)
    {
        //Create an entry for this event if one doesn't exist
        if(!eventMap.ContainsKey(id))
        {
            eventMap[id] = new HashSet<IEventObserver>();
        }

        //Add this guy to the interested events' register
        eventMap[id].Add(observer);
    }

    public void SendEvent(EventID id, object payload)
    {
        //Check to see whether anyone is registered for the event we're broadcasting
        if(eventMap.ContainsKey(id))
        {
            //If so, send the event to those guys
            HashSet<IEventObserver> receivers = eventMap[id];
            // If an observer registers or unregisters for this event inside OnEvent, the set
            // changes during enumeration and an InvalidOperationException is thrown.
            foreach(IEventObserver o in receivers)
            {
                if(o != null)
                {
                    o.OnEvent(id, payload);
                }
            }
        }
    }

    public void UnregisterForEvent(IEventObserver observer, EventID id)
    {
        //If there's an existing entry for this event, unregister for it
        if (eventMap.ContainsKey(id))
        {
            if (eventMap[id].Contains(observer))
            {
                eventMap[id].Remove(observer);
            }
        }
    }

    public void UnregisterForAllEvents(IEventObserver observer)
    {
        // Emptied sets stay in the map, and SendEvent then iterates them without result.
        foreach (KeyValuePair<EventID, HashSet<IEventObserver>> pair in eventMap)
        {
            //Check to see whether this guy is registered for this event
            if (pair.Value.Contains(observer))
                pair.Value.Remove(observer);
        }
    }
}
