/*
 * Destroys its GameObject once the elapsed time reaches every child particle system's duration
 * and, unless m_IgnoreParticleCountForCleanup is set, none of them has live particles left.
 */
using UnityEngine;

public class ParticleCleanup : MonoBehaviour {

    private ParticleSystem[] m_ParticleSystems = null;

    private float m_Time;

    public bool m_IgnoreParticleCountForCleanup;

	void Start () 
    {
        m_ParticleSystems = GetComponentsInChildren<ParticleSystem>();
    }
	
	void Update () 
    {
        m_Time += Time.deltaTime;
        bool shouldCleanup = true;
        // With no particle systems found, shouldCleanup stays true and the object is destroyed in
        // its first Update.
        foreach( ParticleSystem pSystem in m_ParticleSystems )
        {
            if( m_Time < pSystem.duration )
            {
                shouldCleanup = false;
            }
            else if( !m_IgnoreParticleCountForCleanup && pSystem.particleCount > 0 )
            {
                shouldCleanup = false;
            }
        }
        if( shouldCleanup )
        {
            Destroy( gameObject );
        }
	}
}
