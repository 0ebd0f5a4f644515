/*
 * Turns a TakeAction message into an explosion run through NetworkItem.Execute. The explosion has
 * a one-shot guard, pushes and damages colliders within half the blast diameter, spawns a particle
 * effect, optionally craters the terrain and sends an OnExplosionTriggered event. The invoker set
 * through SetInvoker decides team filtering and fills the damage record's name and team. Particle
 * and terrain effects reach other clients as Photon RPCs. The terrain RPC is buffered so players
 * who join later still receive it.
 */
using UnityEngine;
using SimpleSQL;

public class Explosive : MonoBehaviour 
{
    public const float particleSystemDurationOffset = 0.0f;

    public float m_BlastDiameter = 5.0f;
    public int m_DamageAtCenter = 10;
    public int m_PushForce = 3;

    public bool m_DamageTerrain = true;
    public float m_DamageTerrainRadius = 2.0f;

    public GameObject m_ParticleSystem;
    public bool m_EnableMultipleExplosions = false;

    DamageData m_DamageData;
    protected Transform m_Invoker = null;
	protected int       m_TeamID = -1;

    protected NetworkItem m_NetworkItem;

    protected void SetInvoker( Transform invoker ) 
    {
		m_Invoker = invoker;
		m_TeamID = m_Invoker.GetComponent<NetworkCharacterView>().GetPlayerTeam();

        m_DamageData.m_InvokerName = m_Invoker.GetComponent<NetworkCharacterView>().GetPlayerName();
        m_DamageData.m_InvokerTeamID = m_TeamID;
    }

    /// <summary>
    /// Explode sets this flag, and Update clears it again only when m_EnableMultipleExplosions is
    /// on, so by default the object explodes at most once.
    /// </summary>
    bool bTriggered = false;

    protected void Start() 
    {
        bTriggered = false;
        m_NetworkItem = GetComponent<NetworkItem>();
    }

    protected void Update() 
    {
        if(m_EnableMultipleExplosions && bTriggered)
        {
            bTriggered = false;
        }
    }

    // Called by the trigger module on the same object.
    void TakeAction() 
    {
        m_NetworkItem.Execute(Explode);
    }

	// Do stuff
	void Explode()
	{
        if(false == bTriggered)
        {
            bTriggered = true;

			// If the object is local and was instanced with a remote-controlled wrapper, destroy it.
			MultiView multiView = GetComponent<MultiView>();
			if( multiView ) {
				Destroy( multiView );
			}
			
            KiwiDebug.Trace( Verbosity.eAll, "EXPLODING:", gameObject.name );

            ApplyPushDamage();

            // With a visible invoker, or none, the particles are sent to all clients; an invisible
            // invoker's explosion spawns them only on this client.
            if(m_Invoker && m_Invoker.GetComponent<NetworkCharacterView>() && m_Invoker.GetComponent<NetworkCharacterView>().IsInvisible())
            {
                if(transform)
                {
                    GenerateParticlesRPC(transform.position);
                }
            }
            else
            {
                m_NetworkItem.photonView.RPC("GenerateParticlesRPC", PhotonTargets.All, transform.position);
            }

            if(m_DamageTerrain)
            {
                m_NetworkItem.photonView.RPC("ApplyTerrainDamageRPC", PhotonTargets.AllBuffered, transform.position, m_DamageTerrainRadius);
            }

            //For now, the destruct is taken care of by each animation, and not here
            Singleton<EventManager>.GetInstance().SendEvent(EventID.OnExplosionTriggered, GetInstanceID());
        }
	}
    
    [RPC]
    void GenerateParticlesRPC(Vector3 explosionCenter)
    {
        if( m_ParticleSystem ) 
        {
            GameObject myParticle = Instantiate( m_ParticleSystem, explosionCenter, transform.rotation ) as GameObject;
            
            ParticleSystem[] particleComps = myParticle.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem particleComp in particleComps)
            {
                // Each particle system's start size and speed are scaled by the blast diameter;
                // with the default 5, a start size of 0.2 becomes 1.
                particleComp.startSize *= m_BlastDiameter;
                particleComp.startSpeed *= m_BlastDiameter;
            }
        }
    }

    void ApplyPushDamage()
    {
        float radius = m_BlastDiameter * 0.5f;

        Collider[] cols = Physics.OverlapSphere(transform.position, radius);
        foreach (Collider col in cols)
        {
            Vector3 closestPoint = col.ClosestPointOnBounds(transform.position);
            float distance = Vector3.Distance(transform.position, closestPoint);
            // modifier falls from 1 at the centre to 0 at the edge: with a diameter of 5 the
            // radius is 2.5, and bounds 1 unit away give 0.6. Here it only filters colliders,
            // since the damage sent is always m_DamageAtCenter.
            float modifier = (radius - distance) / radius;

            // If the hit is zero, then this is a WTF.
            if (modifier <= 0)
                continue;

            // Not friendly fire by default.
            if(m_Invoker != null && col.gameObject == m_Invoker.gameObject)
                continue;

            // The exploding object's own colliders are skipped.
            if(col.gameObject == gameObject)
                continue;

			NetworkCharacterView entityHit = col.GetComponent<NetworkCharacterView>();

            bool bIsHit = false;
			if( entityHit ) {
                // Positive damage hits enemies, or everyone when friendly fire is on. Zero or
                // negative damage hits only characters on the invoker's team. With no invoker,
                // m_TeamID stays -1.
                if( 0 < m_DamageAtCenter )
                {
                    // Dealing damage to a character, so m_FriendlyFire
                    if( Tools.GetGameOptions().m_FriendlyFire || m_TeamID != entityHit.GetPlayerTeam() ) 
                    {
                        bIsHit = true;
                    }
                }
                else
                    bIsHit = (m_TeamID == entityHit.GetPlayerTeam()); // No team bonus. Affect only characters on our team
			}

			// Only force push is there's a rigidbody.
            if( col.rigidbody ) {
				Vector3 dir = col.transform.position - transform.position;
				Vector3 velocity = dir.normalized * m_PushForce;

                // Characters that are hit get a 0.5 knockback, non-character rigidbodies get an
                // impulse, and characters that are not hit are left alone.
                if (bIsHit)
                {
                    entityHit.StartKnockback(velocity, 0.5f);
                }
                else if(null==entityHit)
                {
                    col.rigidbody.AddForce(velocity, ForceMode.Impulse);
                }
            }

            // Apply damage for characters only.
            if (entityHit == null || bIsHit)
            {
                // Non-characters always receive TakeDamage; characters receive it only when
                // bIsHit.
                m_DamageData.m_DamageAmount = m_DamageAtCenter;
                col.SendMessage("TakeDamage", m_DamageData, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

	// when hit something, modify terrain with given brush texture
	[RPC]
    void ApplyTerrainDamageRPC(Vector3 position, float radius)
	{
		// Craters the terrain by finding the object named ImageTerrainQuad and applying a circular
		// brush with value -1 at the blast position.
		ImageTerrainController imgTerrainController = GameObject.Find("ImageTerrainQuad").GetComponent<ImageTerrainController>();
		ImageTerrain terrain = imgTerrainController.GetTerrain();
		terrain.ApplyCircularBrush(position, radius, -1);
	}

}
