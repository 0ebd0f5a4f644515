/*
 * Keeps this object on a target's position, and optionally its rotation, after the frame's
 * movement. Once the target is gone or was never set, it stops all child particle systems a single
 * time.
 */
using UnityEngine;

public class ParticleConstraint : MonoBehaviour {

    private GameObject m_Target;
    private bool m_Rotate;
    private bool m_ParticlesStopped;


    void LateUpdate()
    {
        if (m_Target != null)
        {
            transform.position = m_Target.transform.position;
            if (m_Rotate)
            {
                transform.rotation = m_Target.transform.rotation;
            }
        }
        else if( !m_ParticlesStopped )
        {
            // m_ParticlesStopped keeps this from running again, so later frames skip the child
            // lookup.
            ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
            foreach( ParticleSystem pSystem in systems )
            {
                pSystem.Stop();
            }
            m_ParticlesStopped = true;
        }
    }

    public void SetTarget( GameObject target, bool rotate )
    {
        m_Target = target;
        m_Rotate = rotate;
    }
}
