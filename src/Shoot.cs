/*
 * Fires a projectile in a straight line. Aim draws a straight preview line from the invoker's
 * collider centre, greys it out during cooldown, and for the local player shows the line and zooms
 * the camera. On the originator only, TakeAction spawns m_Item over Photon. It turns the item to
 * face the aim, hands it the invoker, makes it the camera target and gives it muzzle velocity
 * without gravity.
 */
using UnityEngine;

public class Shoot : Ability
{
	/// <summary>
	/// m_Item needs a collider (read in Aim) and a CameraTarget (read in TakeAction). Its name is
	/// the Photon prefab name.
	/// </summary>
	public GameObject m_Item;

	public Color m_StartColor;
	public Color m_EndColor;

	private LineRenderer m_StraightLine;

	public float m_MuzzleVelocity = 10.0f;

	// Use this for initialization
	public override void Start ()
	{
		base.Start();

		m_Type = AbilityType.eStraight;

		m_StraightLine = CreateArcLine( 2, 0.5f );
	}

	public override void Aim( Vector3 aimVector, float drawbackPower )
	{
		base.Aim( aimVector, drawbackPower );

		// The prediction count is m_MuzzleVelocity × m_Prediction truncated to an int; for
		// example, 10 × 1.55 gives 15.
		Vector3 zoomVector = CalculateStraightLine( m_Item.collider, m_Invoker.collider.bounds.center, aimVector, drawbackPower, (int)(m_MuzzleVelocity * m_Prediction), ref m_StraightLine );

		// Gray it out if on cooldown!
		if( m_CurrentCooldown > 0.0f )
		{
			// During cooldown the line runs from grey to fully transparent.
			m_StraightLine.SetColors( Color.gray, new Color(0.5f, 0.5f, 0.5f, 0) );
		}
		else
		{
			m_StraightLine.SetColors( m_StartColor, m_EndColor );
		}

		TurnInvoker(aimVector, false);

		if( m_Invoker.gameObject == Tools.GetPlayer() )
		{
			DrawTrajectory();

			if( !Tools.GetGameOptions().m_StaticCamera )
			{
				zoomVector = m_Invoker.transform.position + aimVector * (m_MinZoom + (m_MaxZoom - m_MinZoom) * drawbackPower);

				m_CameraControl.ZoomFitPoints(m_Invoker.transform.position, zoomVector);
			}
		}
	}

	public override void DrawTrajectory()
	{
		m_StraightLine.enabled = true;
	}
	
	public override void DisableTrajectory()
	{
		base.DisableTrajectory();

		m_StraightLine.enabled = false;

		// The collision indicator belongs to the local player's UI, so only that invoker hides it.
		if( m_Invoker.gameObject == Tools.GetPlayer() )
		{
			m_PlayerUI.HideCollision();
		}
	}
	
	public override bool TakeAction( Vector3 aimVector, float drawbackPower, bool onNetworkOriginator )
	{
		base.TakeAction(aimVector, drawbackPower, onNetworkOriginator);

		if( onNetworkOriginator == true )
		{
			GameObject go;

			// Calculate rotation away from VEC3_RIGHT
			float angle = Mathf.Acos(Vector3.Dot(aimVector.normalized, new Vector3(1.0f, 0.0f, 0.0f)));
			// Convert from radians to degrees
			angle = Mathf.Rad2Deg * angle;
			
			// Acos gives 0–180° from +X and cannot tell up from down, so a downward aim flips the
			// axis to −Z. For example, aiming (0,−1,0) gives 90° about −Z, which turns +X onto −Y.
			Vector3 axis = new Vector3(0, 0, 1.0f);
			if( aimVector.normalized.y < 0)
			{
				axis *= -1;
			}

			Quaternion rot = Quaternion.AngleAxis( angle, axis );

			// The item spawns at the invoker's collider centre in network group 0.
			go = PhotonNetwork.Instantiate(m_Item.name, m_Invoker.collider.bounds.center, rot, 0);
			
			go.SendMessage ("SetInvoker", m_Invoker, SendMessageOptions.DontRequireReceiver);

			CameraTarget camTarget = go.GetComponent<CameraTarget>();
			camTarget.SetAsTarget( m_OverviewTrigger, m_OverviewDelay );
			
			ParticleAttachment particleAttach = go.GetComponent<ParticleAttachment>();

			if( particleAttach )
			{
				particleAttach.SetParticleRotation( aimVector );
			}

			if( go.rigidbody != null )
			{
				// The speed is always m_MuzzleVelocity along the unit aim direction; drawbackPower
				// does not affect it.
				Tools.SetInvokerVelocity( go.transform, aimVector.normalized * m_MuzzleVelocity );

				// Ensure no gravity initially
				Tools.SetInvokerGravity( go.transform, false );
			}
			else
			{
				Debug.LogWarning( "Expecting a RIGIDBODY on thrown item " + go.name + ", but none found." );
			}
		}
		
		// Returns true even on non-originators, where nothing is spawned.
		return true;
	}

	public override void CalculatePerfectAimAndPower( Vector3 targetPos, float arcPredictionSecs, ref Vector3 outAimVector, ref float outDrawbackPower )
	{
		CalculatePerfectStraightLine( targetPos, ref outAimVector, ref outDrawbackPower );
	}
	
	public override bool TestFire( GameObject target, float arcPredictionSecs, Vector3 aimVector, float drawbackPower )
	{
		return TestFireStraightLine( target, aimVector, drawbackPower );
	}

	public override void OnSelectAbility()
	{
		base.OnSelectAbility();

		if(m_InvokerAnimator != null)
		{
			// Play the throw animation
			m_InvokerAnimator.SetBool("isShooting", true);
		}
	}

	public override void OnDeselectAbility()
	{
		base.OnDeselectAbility();
		
		if(m_InvokerAnimator != null)
		{
			m_InvokerAnimator.SetBool("isShooting", false);
		}
	}
}
