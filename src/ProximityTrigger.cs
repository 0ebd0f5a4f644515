/*
 * Arms a trigger collider after a startup delay. Once an object on m_LayerMask enters it, it waits
 * m_TriggerTime before sending TakeAction and/or Destruct. Activate and Trigger messages are
 * broadcast to this object and its children when it arms and when it detects something.
 */
using UnityEngine;

public class ProximityTrigger : TriggerBase 
{
   public LayerMask m_LayerMask;

   public float     m_StartupTime = 5.0f;
   public float     m_TriggerTime = 1.0f;

    Collider    m_TriggerCollider;
    float       m_Timer;
    bool        m_Active;
    bool        m_Triggered;

    protected void Start() 
    {
        Collider[] comps = GetComponents<Collider>();
        foreach( Collider comp in comps ) {
            // If several trigger colliders exist, the last one found is used.
            if( comp.isTrigger ) {
                m_TriggerCollider = comp;
            }
        }
        if( m_TriggerCollider ) {
            m_TriggerCollider.enabled = false;
        }
        else
        {
            Debug.LogError( "Expecting a TRIGGER COLLIDER on " + gameObject.name + ", but none found.");
            // Without a trigger collider the component disables itself, so Update never runs.
            enabled = false;
        }
    }

    protected void Update() 
    {
        if( false == m_Active )
        {
            m_Timer += Time.deltaTime;
            // With the defaults it arms at 5 s, and a detection at 7 s sends the action at about 8
            // s.
            if( m_Timer >= m_StartupTime )
            {
                m_TriggerCollider.enabled = true;
                m_Timer = 0.0f;
                m_Active = true;

                // Tell the child object the trigger is now active.
                BroadcastMessage("Activate", null, SendMessageOptions.DontRequireReceiver);
            }
        }
        else if( m_Triggered )
        {
            m_Timer += Time.deltaTime;
            // The timer and the flag are reset, so the action is sent once for each detection.
            if( m_Timer >= m_TriggerTime )
            {
                m_Timer = 0.0f;
                m_Triggered = false;

                if( TakeActionOnTrigger ) {
                    SendMessage( "TakeAction" , null, SendMessageOptions.DontRequireReceiver);
                }

                if( DestroyOnTrigger ) {
                   SendMessage( "Destruct" );
                }
            }
        }
    }

    void OnTriggerEnter( Collider otherCollider ) {

        // Is the collider on the collsion mask?
        if( Tools.IsInLayerMask( otherCollider.gameObject, m_LayerMask ) )
        {
            // Entries during the wait only set the flag again and do not restart the timer.
            m_Triggered = true;

            // Tell the child object it's been triggered.
            BroadcastMessage("Trigger", null, SendMessageOptions.DontRequireReceiver);
        }
    }
}
