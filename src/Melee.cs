/*
 * Provides a short-range melee attack using a hit box that is cloned from a prefab, parented to
 * the invoker and rotated along the aim direction. A collider query on that hit box reports which
 * objects it touches. Aim and TestFire judge the target from that report and the cooldown, and
 * TakeAction applies knockback and damage to the touched objects. Damage data is filled in two
 * places: the amount in Start and the invoker's name and team in SetInvoker. It is then sent with
 * every TakeDamage message.
 */
using UnityEngine;
using UnityEngine.UI;

public class Melee : Ability
{
	/// <summary>
	/// The prefab must contain a child "MeleeHitBox" with children "LargeHitDome", "SmallHitDome"
	/// and "Smoke PS", plus a MeshRenderer and a ColliderQuery somewhere below it, because Start
	/// looks all of these up unconditionally.
	/// </summary>
	public GameObject m_HitBox;

	private GameObject m_MyHitBoxInstance;
	private MeshRenderer m_MyHitBoxRenderer;
	/// <summary>
	/// Its touch count and object list drive target validity in Aim, the hit test in TestFire and
	/// the hits in TakeAction.
	/// </summary>
	private ColliderQuery m_MyColliderQuery;
	private DamageData m_DamageData;

	private GameObject m_meleeFXLargeDome;
	private GameObject m_meleeFXSmallDome;
	private GameObject m_meleeFXSmoke;

	public GameObject m_ValidTargetReticule;
	public GameObject m_InvalidTargetReticule;
	private GameObject validReticuleInstance;
	private GameObject invalidReticuleInstance;

	public Color m_InvalidTargetColor = new Color(1.0f, 0.0f, 0.0f, 0.5f);
	public Color m_ValidTargetColor = new Color(0.0f, 1.0f, 0.0f, 0.5f);

	public int m_Damage;
	public float m_Knockback;
	public GameObject m_ContactParticles;

	/// <summary>
	/// Written by Aim and read by DrawTrajectory to pick which reticule is shown.
	/// </summary>
	private bool m_targetIsValid;

	public override void Start()
	{
		base.Start();

		m_Type = AbilityType.eMelee;
		// The hit box starts at the centre of the invoker's collider bounds and is parented to the
		// invoker, so it follows the character and only its rotation changes later.
		m_MyHitBoxInstance = Instantiate( m_HitBox ) as GameObject;
		m_MyHitBoxInstance.transform.position = m_Invoker.collider.bounds.center;
		m_MyHitBoxInstance.transform.parent = m_Invoker.transform;

		// Find our melee hit VFX objects
		GameObject parentGameObject = m_MyHitBoxInstance.transform.FindChild ("MeleeHitBox").gameObject;
		m_meleeFXLargeDome = parentGameObject.transform.FindChild ("LargeHitDome").gameObject;
		m_meleeFXSmallDome = parentGameObject.transform.FindChild ("SmallHitDome").gameObject;
		m_meleeFXSmoke = parentGameObject.transform.FindChild ("Smoke PS").gameObject;

		if (m_meleeFXLargeDome != null && m_meleeFXSmallDome != null && m_meleeFXSmoke != null) {
			// Make sure VFX are disabled by default
			m_meleeFXLargeDome.SetActive (false);
			m_meleeFXSmallDome.SetActive (false);
			m_meleeFXSmoke.SetActive (false);
		}

		m_MyHitBoxRenderer = m_MyHitBoxInstance.GetComponentInChildren<MeshRenderer>();
		m_MyColliderQuery = m_MyHitBoxInstance.GetComponentInChildren<ColliderQuery>();
		m_MyColliderQuery.m_OriginObject = m_Invoker.gameObject;

		// The hit box mesh is hidden here and nothing in this class turns it back on, so the
		// reticules alone show the aim.
		m_MyHitBoxRenderer.enabled = false;

		// Set up reticules
		if( m_ValidTargetReticule != null && m_InvalidTargetReticule != null )
		{
			validReticuleInstance = Instantiate( m_ValidTargetReticule ) as GameObject;
			validReticuleInstance.transform.position = m_Invoker.collider.bounds.center;
			validReticuleInstance.transform.SetParent( m_Invoker.transform );

			invalidReticuleInstance = Instantiate( m_InvalidTargetReticule ) as GameObject;
			invalidReticuleInstance.transform.position = m_Invoker.collider.bounds.center;
			invalidReticuleInstance.transform.SetParent( m_Invoker.transform );

			validReticuleInstance.SetActive(false);
			invalidReticuleInstance.SetActive(false);
		}

		// The amount is copied once, so changing m_Damage after Start does not change the damage
		// sent.
		m_DamageData.m_DamageAmount = m_Damage;
	}

	public override void Aim( Vector3 aimVector, float drawbackPower )
	{
		base.Aim( aimVector, drawbackPower );

		// Position our hit box in front of the icarus
		m_MyHitBoxInstance.transform.rotation = Quaternion.LookRotation( aimVector );

		// Make sure our reticules are facing correctly
		validReticuleInstance.transform.rotation = Quaternion.LookRotation( aimVector );
		// The reticules turn with the hit box so the shown marker matches the volume being
		// queried.
		invalidReticuleInstance.transform.rotation = Quaternion.LookRotation( aimVector );

		// Check if there's a valid target in the way
		if( m_CurrentCooldown > 0.0f )
		{
			// Can't fire anyway
			m_targetIsValid = false;
		}
		else if( m_MyColliderQuery.GetTouchCount() > 0 )
		{
			// Any touch counts as valid here, whoever it is; the team and friendly-fire checks
			// happen only in TakeAction.
			m_targetIsValid = true;
		}
		else
		{
			m_targetIsValid = false;
		}

		TurnInvoker(aimVector, false);

		// Only the local player's own invoker shows reticules and moves the camera; other invokers
		// still update the rotation and validity.
		if( m_Invoker.gameObject == Tools.GetPlayer() )
		{
			DrawTrajectory();

			if( !Tools.GetGameOptions().m_StaticCamera )
			{
				// The zoom distance runs from m_MinZoom to m_MaxZoom by drawbackPower. For
				// example, with a minimum of 5, a maximum of 15 and a power of 0.5, the point is 5
				// + 10 × 0.5 = 10 units along aimVector.
				Vector3 zoomVector = m_Invoker.transform.position + aimVector * (m_MinZoom + (m_MaxZoom - m_MinZoom) * drawbackPower);

				m_CameraControl.ZoomFitPoints(m_Invoker.transform.position, zoomVector);
			}
		}
	}

	public override void SetInvoker( Transform invoker )
	{
		base.SetInvoker( invoker );

		// The invoker must carry a NetworkCharacterView; its name and team travel with every
		// TakeDamage message this ability sends.
		m_DamageData.m_InvokerName = m_Invoker.GetComponent<NetworkCharacterView>().GetPlayerName();
		m_DamageData.m_InvokerTeamID = m_Invoker.GetComponent<NetworkCharacterView>().GetPlayerTeam();
	}

	public override void DrawTrajectory()
	{
		// Show the reticule matching the target's validity
		if( m_targetIsValid )
		{
			validReticuleInstance.SetActive(true);
			invalidReticuleInstance.SetActive(false);
		}
		else
		{
			invalidReticuleInstance.SetActive(true);
			validReticuleInstance.SetActive(false);
		}
	}

	public override void DisableTrajectory()
	{
		base.DisableTrajectory();

		m_meleeFXLargeDome.SetActive (false);
		m_meleeFXSmallDome.SetActive (false);
		m_meleeFXSmoke.SetActive (false);

		invalidReticuleInstance.SetActive(false);
		validReticuleInstance.SetActive(false);
	}

	public override bool TakeAction( Vector3 aimVector, float drawbackPower, bool onNetworkOriginator )
	{
		base.TakeAction( aimVector, drawbackPower, onNetworkOriginator );

		// base.TakeAction has already run, so the base effects happen even when the attack misses
		// and this returns false.
		if( m_MyColliderQuery.GetTouchCount() == 0 )
		{
			return false;
		}

		NetworkCharacterView invokerChar = m_Invoker.GetComponent<NetworkCharacterView>();

		GameObject[] enemies = m_MyColliderQuery.GetGameObjects();
		foreach( GameObject enemy in enemies )
		{
			if( enemy == m_Invoker.gameObject )
			{
				continue;
			}

			// Don't apply knockback if the enemy isn't valid
			NetworkCharacterView networkChar = enemy.GetComponent<NetworkCharacterView>();
			bool hasValidTarget = false;
			if( networkChar )
			{
				// A target is valid when it is a networked character and either friendly fire is
				// on or it is on another team. Teammates without friendly fire get neither
				// knockback nor damage.
				if ( Tools.GetGameOptions().m_FriendlyFire || invokerChar.GetPlayerTeam() != networkChar.GetPlayerTeam() )
				{
					hasValidTarget = true;
					m_CameraControl.SetTarget( enemy, m_OverviewTrigger, m_OverviewDelay, false );
				}
			}

			// Knockback
			if( enemy.rigidbody )
			{
				// The knockback points from the invoker to the enemy with length m_Knockback. For
				// example, an offset of (3,4,0) with m_Knockback 10 gives (6,8,0). Valid
				// characters get a 0.5 knockback only on the originator. Non-character rigidbodies
				// get an impulse on every peer.
				Vector3 offset = enemy.transform.position - m_Invoker.position;
				Vector3 knockback = offset.normalized * m_Knockback;

				if( hasValidTarget )
				{
					if( onNetworkOriginator )
						networkChar.StartKnockback( knockback, 0.5f );
					
				}
				else if( networkChar == null )
				{
					// Knockback non-players
					enemy.rigidbody.AddForce( knockback, ForceMode.Impulse );
				}
			}

			// Damage
			if( onNetworkOriginator )
			{
				// Damage and particles apply only on the originator, to objects without a
				// NetworkCharacterView (with or without a rigidbody) and to valid characters.
				if( !networkChar || hasValidTarget )
				{
					Vector3 particleOffset = enemy.transform.position - m_Invoker.transform.position;
					Quaternion particleOrientation = Quaternion.identity;
					// The particles are turned so that Vector3.left points from the invoker to the
					// enemy, and spawn at the enemy's collider centre.
					particleOrientation.SetFromToRotation( Vector3.left, particleOffset );

					// Make some big red particles pop
					Instantiate( m_ContactParticles, enemy.collider.bounds.center, particleOrientation );

					// Process damage
					enemy.SendMessage( "TakeDamage", m_DamageData, SendMessageOptions.DontRequireReceiver );
				}
			}
		}

		// Returns true whenever anything was touched, even if the only touched object was the
		// invoker.
		return true;
	}

	public override void CalculatePerfectAimAndPower( Vector3 targetPos, float arcPredictionSecs, ref Vector3 outAimVector, ref float outDrawbackPower )
	{
		CalculatePerfectStraightLine( targetPos, ref outAimVector, ref outDrawbackPower );
	}

	public override bool TestFire( GameObject target, float arcPredictionSecs, Vector3 aimVector, float drawbackPower )
	{
		bool canHitTarget = false;
		
		// Only the hit box is rotated, not the reticules or m_targetIsValid, and it stays at this
		// test rotation. The result reads whatever the collider query currently reports.
		m_MyHitBoxInstance.transform.rotation = Quaternion.LookRotation( aimVector );
		
		if( m_CurrentCooldown > 0.0f )
		{
			// Can't fire
			canHitTarget = false;
		}
		else if( m_MyColliderQuery.GetTouchCount() > 0 )
		{
			GameObject[] enemies = m_MyColliderQuery.GetGameObjects();
			foreach( GameObject enemy in enemies )
			{
				if( enemy == target )
				{
					canHitTarget = true;
					break;
				}
			}
		}

		return canHitTarget;
	}

	public override void OnSelectAbility()
	{
		base.OnSelectAbility();
		
		if(m_InvokerAnimator != null)
		{
			// The animator flag is set while the ability is selected and cleared in
			// OnDeselectAbility.
			m_InvokerAnimator.SetBool("isMeleeing", true);
		}
	}
	
	public override void OnDeselectAbility()
	{
		base.OnDeselectAbility();
		
		if(m_InvokerAnimator != null)
		{
			m_InvokerAnimator.SetBool("isMeleeing", false);
		}
	}
}
