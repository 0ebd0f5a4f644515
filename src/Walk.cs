/*
 * Walks the invoker left or right. Aim turns the aim's x component and drawback power into a
 * movement speed, flipped unless forward aiming is on, and a 0–1 animation speed. FixedUpdate
 * applies that speed to the rigidbody on each physics step while Walk is the active ability, off
 * cooldown, grounded and not in knockback. m_IsSliding records that the knockback material was
 * set, so it is cleared once when walking stops.
 */
using UnityEngine;

public class Walk : Ability {

	public float m_WalkSpeed;
	private float m_MovementSpeed;
	private float m_AnimationSpeed;
	bool m_IsSliding;

	// Unity functions

	public override void Start ()
	{
		base.Start();
		m_Type = AbilityType.eWalk;
	}

	// PlayableCharacter functions
	
	public override void Aim (Vector3 aimVector, float drawbackPower)
	{
		// In turn-based play, aims outside this character's turn are ignored and the last speed
		// stays.
		if (Tools.GetGameOptions().m_EnableTurnBasedGameplay && !m_Invoker.gameObject.GetComponent<NetworkCharacterView>().GetMyTurn()) {
			return;
		}
		
		if (Tools.GetGameOptions().m_ForwardAiming) {
			// Walk speed 4, aim x 0.5 and power 1 give 2 units per second, or −2 in reverse
			// aiming; animation speed is 0.5 either way.
			m_MovementSpeed = m_WalkSpeed * aimVector.x * drawbackPower;
			TurnInvoker(aimVector, false);
		} else {
			m_MovementSpeed = m_WalkSpeed * -aimVector.x * drawbackPower;
			TurnInvoker(aimVector, true);
		}
		
		m_AnimationSpeed = Mathf.Abs(m_MovementSpeed / m_WalkSpeed);
		
		if (m_Invoker.gameObject == Tools.GetPlayer() && !Tools.GetGameOptions().m_StaticCamera)
		{
			Vector3 aimLocation = m_Invoker.transform.position + aimVector * (m_MinZoom + (m_MaxZoom - m_MinZoom) * drawbackPower);
			m_CameraControl.ZoomFitPoints(m_Invoker.transform.position, aimLocation);
		}
	}

	public override void DrawTrajectory ()
	{
	}

	public override void DisableTrajectory ()
	{
		// Zeroing both speeds stops FixedUpdate from moving or animating after aiming ends.
		m_MovementSpeed = 0.0f;
		m_AnimationSpeed = 0.0f;
		
		if (m_InvokerAnimator != null) {
			m_InvokerAnimator.SetFloat("walkSpeed", 0.0f);
		}
	}
	
	public override bool TakeAction (Vector3 aimVector, float drawbackPower, bool onNetworkOriginator)
	{
		// Only the camera retargets here; the movement itself comes from FixedUpdate.
		m_CameraControl.SetTarget(m_InvokerCharacter.gameObject, m_OverviewTrigger, m_OverviewDelay, false);
		return true;
	}
	
	void FixedUpdate() {
		
		// Walking has continuous movement, so it is best updated here
		if (m_InvokerCharacter != null && GetCooldownPercent() == 0.0f && m_InvokerCharacter.GetActiveAbility() == this)
		{
			if (m_InvokerAnimator != null) {
				m_InvokerAnimator.SetFloat("walkSpeed", m_AnimationSpeed);
			}
			
			if (m_InvokerCharacter.IsGrounded () && !m_InvokerCharacter.IsInKnockback()) {
				// Vertical velocity is kept so gravity and jumps still apply, and z is forced to
				// 0.
				m_Invoker.rigidbody.velocity = new Vector3(m_MovementSpeed, m_Invoker.rigidbody.velocity.y, 0.0f);
				m_InvokerCharacter.SetKnockbackMaterial(true);
				m_IsSliding = true;
			}
		} else if (m_IsSliding) {
			// The knockback material stays while knockback is active, so knockback keeps its own
			// material.
			if (!m_InvokerCharacter.IsInKnockback()) {
				m_InvokerCharacter.SetKnockbackMaterial(false);
			}
			m_IsSliding = false;
		}
	}

	public override void CalculatePerfectAimAndPower(Vector3 targetPos, float arcPredictionSecs, 
	                                                 ref Vector3 outAimVector, ref float outDrawbackPower)
	{
		CalculatePerfectStraightLine(targetPos, ref outAimVector, ref outDrawbackPower);
	}
	
	public override bool TestFire (GameObject target, float arcPredictionSecs, Vector3 aimVector, float drawbackPower)
	{
		// Walking is always treated as a possible action.
		return true;
	}
}
