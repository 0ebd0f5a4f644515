/*
 * Reacts when a collider on the chosen layers hits or enters this object. It can spawn an oriented
 * particle effect at the contact, then sends TakeAction and Destruct to this object's other
 * components as the TriggerBase flags allow. Physical collisions take the point and normal from
 * the first contact. Trigger entries use this object's own position and its negative right axis
 * instead. The particle spawn is a direct call, so it happens on the local client only.
 */
using UnityEngine;

public class ContactTrigger : TriggerBase 
{
	public LayerMask m_CollisonLayerMask;

    public GameObject m_OrientedParticleSystem;	// The instanced particle asset which will be spawn in the point of contact

	void OnCollisionEnter( Collision collision ) 
	{
		// Objects outside m_CollisonLayerMask are ignored, so no particles, action or destruction
		// follow.
		if( false == Tools.IsInLayerMask( collision.gameObject, m_CollisonLayerMask ) ){
			return;
		}

        if (m_OrientedParticleSystem && collision.contacts.Length > 0 )
        {
            // Make particle system oriented with the collision normal
            ContactPoint point = collision.contacts[0];
            // FromToRotation maps the effect's up axis onto the surface normal; for a normal of
            // (0,0,1) the effect's up points along world +z.
            Quaternion rot = Quaternion.FromToRotation( Vector3.up, point.normal );

            GenerateContactTriggerParticlesRPC(point.point, rot);
        }

		// As for a one shot, use 'OnCollisionEnter'.
		if( TakeActionOnTrigger ) {
			KiwiDebug.Trace( Verbosity.eAll, gameObject.name + " CONTACTTRIGGER:OnCollisionEnter: taking action on trigger" );
			// TakeAction goes out before Destruct; DontRequireReceiver lets objects without a
			// TakeAction handler pass silently, while the Destruct call uses the default that
			// expects a receiver.
			SendMessage("TakeAction", null, SendMessageOptions.DontRequireReceiver );
		}

		// As for continuous collisions, use 'OnCollisionStay'.
		if( DestroyOnTrigger ) {
			KiwiDebug.Trace( Verbosity.eAll, gameObject.name + " CONTACTTRIGGER:OnCollisionEnter: destroy on trigger" );
			SendMessage("Destruct");
		}
	}

    
    [RPC]
    void GenerateContactTriggerParticlesRPC(Vector3 location, Quaternion orientation)
    {
        GameObject myParticle = Instantiate( m_OrientedParticleSystem, location, orientation ) as GameObject;
        KiwiDebug.Trace( Verbosity.eVerbose, "Spawning particles : " + myParticle.name );
    }

    RaycastHit GetPointOfContact()
    {
        // Creating bogus raycast informations...
        return new RaycastHit()
        {
            point = this.transform.position,
            normal = -this.transform.right
        };
    }

    void OnTriggerEnter(Collider other)
    {
        if (false == Tools.IsInLayerMask(other.gameObject, m_CollisonLayerMask))
        {
            return;
        }

        // A trigger collider yields no contact points, so the point and normal come from
        // GetPointOfContact.
        if (m_OrientedParticleSystem)
        {
            // Make particle system oriented with the collision normal
            RaycastHit point = GetPointOfContact();
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, point.normal);
            GenerateContactTriggerParticlesRPC(point.point, rot);
        }

        if (TakeActionOnTrigger)
        {
            KiwiDebug.Trace(Verbosity.eAll, gameObject.name + " CONTACTTRIGGER:OnTriggerEnter: taking action on trigger");
            SendMessage("TakeAction", null, SendMessageOptions.DontRequireReceiver);
        }

        if (DestroyOnTrigger)
        {
            KiwiDebug.Trace(Verbosity.eAll, gameObject.name + " CONTACTTRIGGER:OnTriggerEnter: taking action on trigger");
            SendMessage("Destruct");
        }
    }
}
