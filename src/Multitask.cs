using UnityEngine;

/// <summary>
/// Aims with the first child only, but TakeAction fires every child with the same aim and power.
/// </summary>
public class Multitask : Ability
{
	public GameObject[] m_Abilities;

	private Ability[] m_AbilityInstances;
	
	private int m_DefaultAbility;

	private void Awake()
	{
		m_AbilityInstances = new Ability[m_Abilities.Length];
		for(int i = 0; i < m_Abilities.Length; i++)
		{
			// Children are clones, so their state is separate from the prefabs; kept as this object's
			// children, they are destroyed with it.
			m_AbilityInstances[i] = Instantiate(m_Abilities[i].GetComponent<Ability>()) as Ability;
			m_AbilityInstances[i].transform.parent = transform;
		}
	}

	public override void Start()
	{
		base.Start();
		m_Type = AbilityType.eDecoy;
	}

	public override void SetInvoker( Transform invoker )
	{
		base.SetInvoker( invoker );

		foreach( Ability copy in m_AbilityInstances )
		{
			copy.SetInvoker( invoker );
		}
	}
	
	public override void Aim( Vector3 aimVector, float drawbackPower )
	{
		// Use the first ability as our default
		m_AbilityInstances[m_DefaultAbility].Aim(aimVector, drawbackPower);
	}
	
	public override void DrawTrajectory()
	{
	}
	
	public override void DisableTrajectory()
	{
		m_AbilityInstances[m_DefaultAbility].DisableTrajectory();
	}
	
	public override bool TakeAction( Vector3 aimVector, float drawbackPower, bool onNetworkOriginator = true )
	{
		// Fire all abilities
		foreach( Ability ability in m_AbilityInstances )
		{
			ability.TakeAction(aimVector, drawbackPower, onNetworkOriginator);
		}

		// Returns true even if some children decline to act.
		return true;
	}

	public override void CalculatePerfectAimAndPower( Vector3 targetPos, float arcPredictionSecs, ref Vector3 outAimVector, ref float outDrawbackPower )
	{
		CalculatePerfectArcLine( targetPos, arcPredictionSecs, ref outAimVector, ref outDrawbackPower );
	}
	
	public override bool TestFire( GameObject target, float arcPredictionSecs, Vector3 aimVector, float drawbackPower )
	{
		return TestFireArcLine( target, arcPredictionSecs, aimVector, drawbackPower );
	}

	public override float GetMaxArcDistance()
	{
		// Find the first ability that has an arc distance
		foreach (Ability ability in m_AbilityInstances ) {
			// Zero means "no arc", so the first child with a nonzero distance wins; it returns 0
			// if none has one.
			if( ability.GetMaxArcDistance() != 0.0f )
			{
				return ability.GetMaxArcDistance();
			}
		}

		return 0.0f;
	}
}
