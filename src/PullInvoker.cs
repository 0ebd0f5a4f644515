/*
 * Pulls the invoker's character toward this object by giving it a fixed velocity of m_PullPower.
 * It sends Destruct when the character gets within 0.5 units, stops closing in, or any player's
 * turn ends. OnDestroy ends the fixed velocity and unregisters from the event manager. Pulling
 * starts in Start only if SetInvoker was already called and the invoker has a rigidbody and a
 * NetworkCharacter.
 */
using UnityEngine;
using SimpleSQL;

public class PullInvoker : MonoBehaviour, IEventObserver
{
    public float    m_PullPower = 20;
    Transform       m_Invoker = null;
    protected bool m_IsPulling = false;
    float m_LastDistanceToDestination = 0.0f;
    int   m_FramesNotMoving = 0;

    void Start()
    {
        
        if( m_Invoker && m_Invoker.rigidbody)
        {
            Vector3 subtraction = transform.position - m_Invoker.position;
            m_LastDistanceToDestination = subtraction.magnitude;
            // This vector points from the invoker to this object, giving the direction the
            // character is pushed.
            Vector3 velocity = transform.position - m_Invoker.position;
            NetworkCharacter netChar = m_Invoker.gameObject.GetComponent<NetworkCharacter>();
            if (netChar)
            {
                m_IsPulling = true;
                netChar.StartFixedVelocity(velocity.normalized * m_PullPower);
            }
        }

        Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnAnyPlayerTurnEnded);
    }

    public virtual bool OnEvent(EventID id, System.Object payload)
    {
        switch(id)
        {
            case EventID.OnAnyPlayerTurnEnded:
                {
                    SendMessage ("Destruct");
                }
                break;
        }
        return false;
    }

    // Called when the collider is destroyed
    public void OnDestroy()
    {
        // Restore player movement
        if (m_Invoker)
        {
            NetworkCharacter netChar = m_Invoker.gameObject.GetComponent<NetworkCharacter>();
            if (netChar)
            {
                netChar.EndFixedVelocity();
            }
        }

        Singleton<EventManager>.GetInstance().UnregisterForAllEvents(this);
    }

    protected void SetInvoker( Transform invoker ) 
    {
        m_Invoker = invoker;
    }

    void FixedUpdate()
    {
        if (m_IsPulling)
        {
            // Check if we are near character
            Vector3 subtraction = transform.position - m_Invoker.position;
            float distanceToDestination = subtraction.magnitude;

            Vector3 velocity = m_Invoker.rigidbody.transform.position - transform.position;
            float mag = velocity.magnitude;
            // Stop the pulling
            bool stopPulling = mag < 0.5 ? true : false;

            // Closing speed per step: dropping from 10 to 9.6 units over a 0.02 s step gives 20.
            // Moving away gives a negative speed, which also counts as not moving.
            float speed = (m_LastDistanceToDestination - distanceToDestination) / Time.deltaTime;

            // Check if I am applying force but can't move
            if (speed < 0.1f)
                m_FramesNotMoving++;
            else
                m_FramesNotMoving = 0;

            // If we are not moving for 3 frames, stop pulling (hitting wall, etc...)
            if (m_FramesNotMoving > 3 || stopPulling)
            {
                // The counter resets on any step at 0.1 or faster, so four slow steps in a row are
                // needed.
                SendMessage("Destruct");
            }

            m_LastDistanceToDestination = distanceToDestination;
        }
    }
}
