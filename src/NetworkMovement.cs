/*
 * Synchronises position and velocity over Photon; the owner writes both on each serialisation.
 * Remote copies either snap to the received values or, with smooth network movement on, glide
 * toward the received position with their physics collider and gravity turned off. Slow
 * rigidbodies are damped toward rest on every client.
 */
using UnityEngine;

public class NetworkMovement : Photon.MonoBehaviour
{
    public Collider m_PhysicsCollider;

    bool m_NewData = false;
    Vector3 m_CorrectPlayerPos;
    Vector3 m_CorrectPlayerVel;
    bool m_bSmoothMovement;

    void Start()
    {
        m_NewData = false;

        if( Tools.IsMultiplayerEnabled() && !photonView.isMine )
        {
            m_bSmoothMovement = Tools.GetGameOptions().m_SmoothNetworkMovement;

            if (m_PhysicsCollider != null && m_bSmoothMovement)
            {
                m_PhysicsCollider.enabled = false;
            }

            if( m_bSmoothMovement)
        	    gameObject.rigidbody.useGravity = false;
        }

        m_CorrectPlayerPos = transform.position;
    }

    void Update()
    {
        if(false == Tools.IsMultiplayerEnabled())
            return;

        if (!photonView.isMine && m_NewData)
        {
            if(m_bSmoothMovement)
            {
                // Each frame covers 5 × deltaTime of the remaining gap, about 8% at 60 fps.
                // m_NewData stays set, so gliding continues toward the last received position.
                transform.position = Vector3.Lerp(transform.position, m_CorrectPlayerPos, Time.deltaTime * 5);
            }
            else
            {
                transform.position = m_CorrectPlayerPos;

                Rigidbody body = GetComponent<Rigidbody>();
                if( body ) 
                {
                    body.velocity = m_CorrectPlayerVel;
                }

                // In snap mode the flag is cleared, so each packet is applied once.
                m_NewData = false;
            }
        }
    }

    // Applying some heavier drag when the velocity reach low values, to make movemet smoother.
    void FixedUpdate()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if( body ) {
            float speed = body.velocity.magnitude;
            if(speed > 0.0f && speed <= 0.15f)
            {
                // Speeds above 0 and up to 0.15 are damped. Inside FixedUpdate, deltaTime is the
                // fixed step, so at 0.02 s each step removes 1.6% of the velocity.
                body.velocity = Vector3.Lerp( body.velocity, Vector3.zero, Time.deltaTime*0.8f);
            }
        }
    }

    void OnPhotonSerializeView( PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)//Outcoming
        {
            // Writes and reads must keep the same order, position then velocity; without a
            // rigidbody a zero velocity is sent so the reader still gets two values.
            stream.SendNext( transform.position );
            Rigidbody body = GetComponent<Rigidbody>();
            if( body ) {
                stream.SendNext( body.velocity );
            } else {
                stream.SendNext( Vector3.zero );
            }
        }
        else
        {
            m_CorrectPlayerPos = (Vector3)stream.ReceiveNext();
            m_CorrectPlayerVel = (Vector3)stream.ReceiveNext();

            m_NewData = true;
        }
    }
}
