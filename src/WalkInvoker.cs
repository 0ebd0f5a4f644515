/*
 * Moves the character set through SetInvoker sideways, at a speed taken from its aim direction and
 * power factor, until it stalls or reaches this object's position. SetInvoker has to be called
 * before Start runs, because Start reads the invoker once to fix the speed and its sign.
 * FixedUpdate then drives the invoker's rigidbody along the ground, following slopes through a
 * short vertical linecast, and damps it while airborne. Arriving, stalling or a turn ending sends
 * Destruct, and OnDestroy resets the invoker's material, velocity and walk animation.
 */
using UnityEngine;

public class WalkInvoker : MonoBehaviour, IEventObserver
{
    /// <summary>
    /// Signed x speed: it follows the sign of the aim and is zero when the aim has no x part.
    /// </summary>
    private float m_MovementSpeed;
    private float m_AnimationSpeed;
    public float m_WalkSpeed = 3.0f;
    private NetworkCharacterView m_InvokerNetworkCharacterView;
    private Transform m_Invoker;
    protected bool m_IsFalling;
    private float m_LastDistanceToDestination;
    /// <summary>
    /// Consecutive physics steps with the invoker nearly still; reset as soon as it moves again.
    /// </summary>
    private int m_FramesNotMoving = 0;

    public virtual void Start()
    {
        // Without an invoker or its rigidbody nothing is set up: speeds stay zero and FixedUpdate
        // does nothing, so only the turn-end event removes the object.
        if (m_Invoker && m_Invoker.rigidbody != null)
        {
            m_InvokerNetworkCharacterView = m_Invoker.GetComponent<NetworkCharacterView>();
            Vector3 diffVector = transform.position - m_Invoker.position;
            m_LastDistanceToDestination = diffVector.magnitude;

            if (m_InvokerNetworkCharacterView)
            {
                // Sign of the aim's x part: an aim of (-2, 1) gives -1, so with power factor 0.5
                // the speed is 3 × 0.5 × -1 = -1.5.
                float directionSign = (m_InvokerNetworkCharacterView.GetCurrentAimVector().x == 0.0f) ? 0.0f : m_InvokerNetworkCharacterView.GetCurrentAimVector().x / Mathf.Abs(m_InvokerNetworkCharacterView.GetCurrentAimVector().x);
                m_MovementSpeed = m_WalkSpeed * m_InvokerNetworkCharacterView.GetCurrentPowerFactor() * directionSign;
                m_AnimationSpeed = m_InvokerNetworkCharacterView.GetCurrentPowerFactor();
            }
        }

        EventManager.GetInstance().RegisterForEvent(this, EventID.OnAnyPlayerTurnEnded);
    }

    public virtual bool OnEvent(EventID id, object payload)
    {
        switch (id)
        {
            case EventID.OnAnyPlayerTurnEnded:
                {
                    SendMessage("Destruct"); // to face any bugs that make this object never destroy itself
                }
                break;
            default:
                break;
        }

        return false;
    }

    void FixedUpdate()
    {
        //Focusing here on main dynamic body, no vault animation or death animation at the moment (but should still work that way)
        if (m_InvokerNetworkCharacterView && !m_InvokerNetworkCharacterView.IsVaulting() && !m_InvokerNetworkCharacterView.IsInKnockback())
        {
            Vector3 diffVector = transform.position - m_Invoker.position;
            float distanceToDestination = diffVector.magnitude;

            if (m_InvokerNetworkCharacterView.m_Animator != null)
            {
                // The animator's walk speed is five times the power factor.
                m_InvokerNetworkCharacterView.m_Animator.SetFloat("walkSpeed", m_AnimationSpeed * 5.0f);
            }

            if (m_InvokerNetworkCharacterView.IsGroundedNew())
            {
                m_IsFalling = false;
                float deltaTime = Time.deltaTime;
                // One physics step of sideways travel; for example, speed 3 and a 0.02 s step give
                // 0.06.
                Vector3 currentMovement = new Vector3(m_MovementSpeed * deltaTime, 0.0f, 0.0f);
                // tan of 45° is 1, so the vertical offset equals the step, and the linecast covers
                // 0.06 above and below the next position, catching slopes up to about 45 degrees.
                Vector3 upOffset = new Vector3(0.0f, Mathf.Tan(0.7853982f) * currentMovement.x, 0.0f); // approx 45 degree
                Vector3 targetSidecheck = m_Invoker.rigidbody.transform.position + currentMovement;
                RaycastHit rHit;
                if (Physics.Linecast(m_Invoker.rigidbody.transform.position + currentMovement + upOffset, m_Invoker.rigidbody.transform.position + currentMovement - upOffset, out rHit))
                {
                    // The ground point that was hit replaces the flat target, so the velocity
                    // tilts to follow the surface; with no hit it stays level.
                    targetSidecheck = rHit.point;
                }

                Vector3 newDirection = targetSidecheck - m_Invoker.rigidbody.transform.position;
                newDirection.Normalize();
                // The direction is rescaled to the full speed, so walking on a slope keeps the
                // same speed as on flat ground.
                newDirection *= Mathf.Abs(m_MovementSpeed);

                m_Invoker.rigidbody.velocity = newDirection;

                //we don't know how far this thing's going, so give it some invuln frames to be safe
                m_InvokerNetworkCharacterView.SetKnockbackMaterial(true);
            }
            else
            {
                Vector3 normalVelocity = m_Invoker.rigidbody.velocity;
                // Check if there's surface under the invoker's feet. Otherwise they should just continue moving in vertical direction.
                if (Physics.Linecast(m_Invoker.rigidbody.transform.position - Vector3.down, m_Invoker.rigidbody.transform.position + 2.0f * Vector3.down) == false)
                {
                    // The linecast starts one unit above the invoker and ends two below; with
                    // nothing in that span, the sideways speed drops to a tenth.
                    normalVelocity.x = normalVelocity.x * 0.1f;
                }

                if (normalVelocity.y > 0.0f)
                {
                    // An upward velocity is reversed, so an airborne invoker only moves down.
                    normalVelocity.y = -normalVelocity.y;
                }

                m_LastDistanceToDestination = distanceToDestination;

                m_Invoker.rigidbody.velocity = normalVelocity;
            }

            Vector3 vectorDifference = m_Invoker.rigidbody.transform.position - transform.position;
            float distance = vectorDifference.magnitude;
            // Coming within 0.5 units of this object's position counts as reaching the
            // destination.
            bool gotCloseEnough = distance < 0.5F;

            float velocityMagnitude = m_Invoker.rigidbody.velocity.magnitude;
            // A speed under 0.1 units per second counts as not moving; the fourth such step in a
            // row sends Destruct below.
            if (velocityMagnitude < 0.1f)
            {
                m_FramesNotMoving++;
            }
            else
            {
                m_FramesNotMoving = 0;
            }

            if (m_FramesNotMoving > 3 || gotCloseEnough) // if it's been stuck for multiple frames, or it's reached it's destination
            {
                SendMessage("Destruct");
            }

            m_LastDistanceToDestination = distanceToDestination;
        }
    }

    public void OnDestroy()
    {
        if (m_InvokerNetworkCharacterView)
        {
            if (!m_InvokerNetworkCharacterView.IsInKnockback()) // if they got knocked back they'll remove this affect when they become grounded
            {
                m_InvokerNetworkCharacterView.SetKnockbackMaterial(false);
                // Stops the invoker so it does not keep sliding at walk speed once the walker is
                // gone.
                m_Invoker.rigidbody.velocity = Vector3.zero;
            }

            if (m_InvokerNetworkCharacterView && m_InvokerNetworkCharacterView.m_Animator != null)
            {
                m_InvokerNetworkCharacterView.m_Animator.SetFloat("walkSpeed", 0.0f);
            }
        }
        // Unregistering runs whether or not an invoker was set, matching the registration Start
        // always makes.
        EventManager.GetInstance().UnregisterForAllEvents(this);
    }

    public void SetInvoker(Transform invoker)
    {
        m_Invoker = invoker;
    }
}
