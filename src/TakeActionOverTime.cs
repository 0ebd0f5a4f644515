/*
 * Sends TakeAction at fixed intervals and Destruct once m_Duration runs out. Time is counted in
 * real time or, in turn-based games, as SecondsCooldownPerTurn per ended turn.
 */
using UnityEngine;
using SimpleSQL;

public class TakeActionOverTime : MonoBehaviour, IEventObserver
{
    public float m_Duration = 3.0f;
    public float m_TimeBetweenPulses = 1.0f;
    float m_TimeSinceLastPulse = 0.0f;

    void Start()
    {
        if( Tools.GetGameOptions().m_EnableTurnBasedGameplay) {

            Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnAnyPlayerTurnEnded);
        }

	    // instantly fire an action
	    m_TimeSinceLastPulse = m_TimeBetweenPulses;
    }
	
    void Update()
    {
        if( false == Tools.GetGameOptions().m_EnableTurnBasedGameplay) 
        {
            m_Duration -= Time.deltaTime;
            m_TimeSinceLastPulse += Time.deltaTime;
        }

        // Start primes the timer at exactly one interval, so in real time the first Update pulses,
        // while in turn-based mode the strict comparison waits for the first ended turn.
        // Subtracting keeps the remainder, and at most one pulse goes out per frame.
        if (m_TimeSinceLastPulse > m_TimeBetweenPulses)
        {
            m_TimeSinceLastPulse -= m_TimeBetweenPulses;
            SendMessage( "TakeAction" , null, SendMessageOptions.DontRequireReceiver);
        }

        // Once the duration is used up, Destruct is sent every frame; ObjectDestroyer ignores
        // repeats.
        if (m_Duration <= 0)
            SendMessage( "Destruct" );
    }

    public bool OnEvent(EventID id, System.Object payload)
    {
        switch( id )
        {
            case EventID.OnAnyPlayerTurnEnded :
                {
                    if( Tools.GetGameOptions().m_EnableTurnBasedGameplay) {
                        m_Duration -= MultiplayerCloud.GetInstance.SecondsCooldownPerTurn;
                        m_TimeSinceLastPulse += MultiplayerCloud.GetInstance.SecondsCooldownPerTurn;
                    }
                }
                break;
        }
        return false;
    }

    public void OnDestroy()
    {
        Singleton<EventManager>.GetInstance().UnregisterForAllEvents(this);
    }
}
