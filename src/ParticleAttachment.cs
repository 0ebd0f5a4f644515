/*
 * Spawns a copy of a particle prefab at this object's position and hands it to the copy's
 * ParticleConstraint so it follows this object. An optional start size and start rotation, set
 * beforehand, are applied to the copy. Turn-based effects loop, register for turn-end events and
 * stop once a set number of turns has passed. The copy is destroyed together with this object.
 */
using UnityEngine;

public class ParticleAttachment : MonoBehaviour, IEventObserver {

	public GameObject m_ParticleSystem = null;
	
	/// <summary>
	/// Counted in turn ends: with 2, the effect stops on the third turn end, since UpdateTurn stops
	/// only once the counter exceeds this.
	/// </summary>
	public int m_StopAfterNumTurns = 999;

	/// <summary>
	/// Values of zero or less leave the prefab's start size as it is; Start reads this once, so
	/// SetParticleSize must be called before Start runs.
	/// </summary>
	private float m_ParticleSizeOverride = -1f;

	private Vector3 m_AimVector = Vector3.zero;

	public bool m_RotateParticles;

	public bool m_IsTurnBased = false;
	
	private int m_CurrentTurn;

	private GameObject m_InstantiatedParticles = null;
	
	// Use this for initialization
	void Start () {
	   if( m_ParticleSystem != null )
       {
            m_InstantiatedParticles = Instantiate( m_ParticleSystem, transform.position, Quaternion.identity ) as GameObject;
            ParticleConstraint constraint = m_InstantiatedParticles.GetComponent<ParticleConstraint>();
            if( constraint != null )
            {
                constraint.SetTarget( gameObject, m_RotateParticles );
            }
            else
            {
                KiwiDebug.WarningMsg("Looking for Particle Constraint in this GO but none was found:", gameObject.name);
            }
            if( m_ParticleSizeOverride > 0f )
            {
                ParticleSystem[] systems = m_InstantiatedParticles.GetComponentsInChildren<ParticleSystem>();
                foreach( ParticleSystem pSystem in systems )
                {
                    pSystem.startSize = m_ParticleSizeOverride;
                }
            }
			if(m_RotateParticles)
			{
				ParticleSystem ps = m_InstantiatedParticles.GetComponent<ParticleSystem>();
				if(ps != null)
				{
					// Angle between the aim and world up, negated for aims toward negative x; aim
					// (-1,0,0) gives acos(0) ≈ 1.571, then -1.571. An unset zero aim normalizes to
					// zero and gives ≈ 1.571.
					float angle = Mathf.Acos(Vector3.Dot(m_AimVector.normalized, new Vector3(0,1,0)));
					if(m_AimVector.x < 0)
					{
						angle = angle * -1;
					}
					ps.startRotation = angle;
				}
			}
            if (m_IsTurnBased)
            {
                Singleton<EventManager>.GetInstance().RegisterForEvent(this, EventID.OnAnyPlayerTurnEnded);
                // Looping keeps the effect running until UpdateTurn stops it.
                m_InstantiatedParticles.GetComponent<ParticleSystem>().loop = true;
                m_InstantiatedParticles.GetComponent<ParticleSystem>().Play();
            }
        }
        else
        {
            KiwiDebug.ErrorMsg("Particle System is NULL:", gameObject.name);
        }	
	}

    public void SetParticleSize(float size)
    {
        m_ParticleSizeOverride = size;
    }
	
	// to handle particle rotation AoE
	public void SetParticleRotation(Vector3 aimVector)
	{
		m_AimVector = aimVector;
	}
	
	public bool OnEvent(EventID id, System.Object payload)
    {
        switch (id)
        {
            case EventID.OnAnyPlayerTurnEnded:
                {
                    UpdateTurn();
                    break;
                }
        }
        return false;
    }

    private void UpdateTurn()
    {
        if (m_InstantiatedParticles)
        {
            ++m_CurrentTurn;
            // The counter starts at zero and rises once per turn end; after the limit, Stop is
            // called again on each later turn.
            if (m_CurrentTurn > m_StopAfterNumTurns)
            {
                m_InstantiatedParticles.GetComponent<ParticleSystem>().Stop();
            }
        }
    }

    private void OnDestroy()
    {
        Singleton<EventManager>.GetInstance().UnregisterForAllEvents(this);
        if (m_InstantiatedParticles != null)
        {
            Destroy(m_InstantiatedParticles);
        }
    }
}
