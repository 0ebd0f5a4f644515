using UnityEngine;

/// <summary>
/// Picks between a ground and an air ability each aim from the slope of the aim against the ground;
/// index 0 is air, 1 is ground, so m_Abilities needs at least two entries.
/// </summary>
public class Multiaim : Ability
{
	private enum tAimType
	{
		eAirAim = 0,
		eGroundAim = 1
	}
	
	public GameObject[] m_Abilities = new GameObject[2];
	
	private Ability[] m_AbilityInstances;
	
	private int m_DefaultAbility;
	
	private tAimType m_CurrentAimType;
	
	private void Awake()
	{
		m_AbilityInstances = new Ability[m_Abilities.Length];
		for(int i = 0; i < m_Abilities.Length; i++)
		{
			// Each child ability is a clone of its prefab component, so each Multiaim owns its own
			// instances, kept as its children so they are destroyed with it.
			m_AbilityInstances[i] = Instantiate(m_Abilities[i].GetComponent<Ability>()) as Ability;
			m_AbilityInstances[i].transform.parent = transform;
		}
	}
	
	public override void Start()
	{
		base.Start();
		m_Type = AbilityType.eWalk;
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
		NetworkCharacter netChar = m_Invoker.GetComponent<NetworkCharacter>();
		if( netChar )
		{
			tAimType selectedAimType = tAimType.eAirAim;
			
			// Determine if any 'ground' abilities can be used
			Vector3 normal;
			if( netChar.IsGroundedNew( out normal ) )
			{
				// Aim within 85 degrees of the ground normal counts as air; near-parallel or into
				// the ground counts as ground, e.g. a flat aim on level ground is 90 degrees, so
				// ground.
				float dot = Vector3.Dot( aimVector, normal );
				// Account for floating point errors
				dot = Mathf.Clamp( dot, -1.0f, 1.0f );
				float angle = Mathf.Abs( Mathf.Acos( dot ) );
				float degrees = angle * Mathf.Rad2Deg;
				if( degrees > 85.0f )
				{
					selectedAimType = tAimType.eGroundAim;
				}
			}
			
			// If our selected aim type has changed, then disable the ability
			if( selectedAimType != m_CurrentAimType )
			{
				// The old ability's preview is hidden before switching so it doesn't linger.
				DisableTrajectory();
				m_CurrentAimType = selectedAimType;
			}
			
			m_AbilityInstances[(int)m_CurrentAimType].Aim(aimVector, drawbackPower);
		}
	}
	
	public override void DrawTrajectory()
	{
		m_AbilityInstances[(int)m_CurrentAimType].DrawTrajectory();
	}
	
	public override void DisableTrajectory()
	{
		m_AbilityInstances[(int)m_CurrentAimType].DisableTrajectory();
	}
	
	public override bool TakeAction( Vector3 aimVector, float drawbackPower, bool onNetworkOriginator = true )
	{
		return m_AbilityInstances[(int)m_CurrentAimType].TakeAction(aimVector, drawbackPower, onNetworkOriginator);
	}
	
	public override void CalculatePerfectAimAndPower( Vector3 targetPos, float arcPredictionSecs, ref Vector3 outAimVector, ref float outDrawbackPower )
	{
		// Not much use in here
	}
	
	public override bool TestFire( GameObject target, float arcPredictionSecs, Vector3 aimVector, float drawbackPower )
	{
		return false;
	}
}
