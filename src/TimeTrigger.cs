/*
 * Counts m_TimeToLive down, in real time or by SecondsCooldownPerTurn per ended turn in turn-based
 * games. When it reaches zero, it sends TakeAction and/or Destruct exactly once.
 */
using UnityEngine;

// A trigger forwarding generic actions when its time to live runs out.
public class TimeTrigger : TriggerBase, IEventObserver
{
    public  float m_TimeToLive;
    
    bool  m_HasTriggered = false;

    protected void Start() 
    {
        if (Tools.GetGameOptions().m_EnableTurnBasedGameplay)
        {
            Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnAnyPlayerTurnEnded);
        }
    }

    protected void Update() 
    {
        if( false == Tools.GetGameOptions().m_EnableTurnBasedGameplay) {
            m_TimeToLive -= Time.deltaTime;
        }

        if(m_TimeToLive <= 0.0f && !m_HasTriggered ) {

            // The flag is set before sending, so later frames, with the time already at or below
            // zero, skip the block.
            m_HasTriggered = true;

            KiwiDebug.Trace( Verbosity.eAll, gameObject.name + " TimeTrigger: triggered" );

            if( TakeActionOnTrigger ) {
                //Note: if Destruct is called after, this could cause an infinite recursion...
                SendMessage( "TakeAction" , null, SendMessageOptions.DontRequireReceiver);
            }

            if( DestroyOnTrigger ) {
                SendMessage( "Destruct" );
            }
        }
    }

    public bool OnEvent(EventID id, System.Object payload)
    {
        switch (id)
        {
            case EventID.OnAnyPlayerTurnEnded:
                {
                    // A turn counts only while time remains. With 10 s left and 4 s per turn, the
                    // trigger fires after the third turn end, at -2.
                    if (m_TimeToLive > 0.0f && Tools.GetGameOptions().m_EnableTurnBasedGameplay) {
                        m_TimeToLive -= MultiplayerCloud.GetInstance.SecondsCooldownPerTurn;
                    }
                }
                break;
        }
        return false;
    }

    public void OnDestroy()
    {
        // Unregistering keeps the event manager from holding a destroyed observer.
        Singleton<EventManager>.GetInstance().UnregisterForAllEvents(this);
    }
}
