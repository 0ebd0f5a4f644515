/*
 * Makes the invoker invincible for a limited time, then spawns an explosive package when that
 * ends. TakeAction loads the timer and turns invincibility on. Update counts the timer down in
 * real time, or, with turn-based gameplay, OnEvent takes SecondsCooldownPerTurn off for each turn
 * any player ends. Selecting the ability fires it at once when off cooldown, and a particle effect
 * parented to the invoker marks the state.
 */
using UnityEngine;

public class TurnInvincible : Ability {

	public float m_Duration;
	public ParticleSystem m_InvincibleEffect;
	public GameObject m_ExplosivePackage;
	/// <summary>
	/// Seconds left; with m_Duration 6 and 2 seconds per turn, invincibility ends at the third turn
	/// end.
	/// </summary>
	private float m_CurrentDuration;
	private bool m_CurrentlyInvincible;

	private ParticleSystem m_InvincibleEffectInstance;

	public override void Start ()
	{
		base.Start();
		m_Type = AbilityType.ePassive;
		
		// The null check keeps Start from creating a second effect.
		if (m_InvincibleEffectInstance == null) {
			// Map the invincible effect for the invoker
			Vector3 EffectOffset = new Vector3(0, 1, 0);
			m_InvincibleEffectInstance = Instantiate(m_InvincibleEffect, m_Invoker.transform.position + EffectOffset, 
			                                                  Quaternion.identity) as ParticleSystem;
			m_InvincibleEffectInstance.transform.parent = m_Invoker.transform;
		}
		
		// This passive ability shows no aiming line.
		m_UseAimingLine = false;
	}
	protected override void Update ()
	{
		base.Update();
		
		if (m_CurrentlyInvincible) {
			if (!Tools.GetGameOptions().m_EnableTurnBasedGameplay) {
				m_CurrentDuration -= Time.deltaTime;
			}
			
			// ToggleInvincibility(false) clears m_CurrentlyInvincible, which stops both the
			// countdown and this check.
			if (m_CurrentDuration <= 0.0f) {
				ToggleInvincibility(false);
			}
			
			// The effect is stopped while the invoker is invisible on remote clients; nothing here
			// restarts it.
			if (m_InvincibleEffectInstance.isPlaying && m_Invoker.gameObject.GetComponent<NetworkCharacterView>().IsInvisibleOnRemoteClients())
			{
				m_InvincibleEffectInstance.Stop();
			}
		}
	}
	
	// PlayableCharacter functions
	
	public override void Aim (Vector3 aimVector, float drawbackPower)
	{
	}

	/// <summary>
	/// Nothing is aimed or drawn, so this and the neighbouring overrides are left empty.
	/// </summary>
	public override void DrawTrajectory ()
	{
	}

	public override void DisableTrajectory ()
	{
	}

	public override bool TakeAction (Vector3 aimVector, float drawbackPower, bool onNetworkOriginator)
	{
		m_CurrentDuration = m_Duration;
		ToggleInvincibility(true);
		return true;
	}
	
	public override void OnSelectAbility ()
	{
		base.OnSelectAbility();
		
		// Selecting acts at once through the character's Action call, but only when the cooldown
		// is at zero or below.
		if (GetCooldownPercent() <= 0.0f) {
			m_Invoker.gameObject.GetComponent<NetworkCharacterView>().Action();
		}
	}

	void ToggleInvincibility(bool bIsInvulnerable)
	{
		NetworkCharacterView netview = m_Invoker.GetComponent<NetworkCharacterView>();
		// The state flag is set only when the invoker has a NetworkCharacterView.
		if (netview)
		{
			netview.SetInvincibility(bIsInvulnerable);
			m_CurrentlyInvincible = bIsInvulnerable;
		}

		if (bIsInvulnerable) {
			m_InvincibleEffectInstance.Play();
			
			if (m_InvokerAnimator != null) {
				m_InvokerAnimator.SetTrigger("startInvincible");
			}
			
		} else {
			m_InvincibleEffectInstance.Stop();
			// The package spawns at the invoker's position only when invincibility ends, never
			// when it starts.
			netview.InstancePrefab(m_ExplosivePackage.name, m_Invoker.position, Quaternion.identity, m_Invoker, false);
			
			if (m_InvokerAnimator != null) {
				m_InvokerAnimator.SetTrigger("endInvincible");
			}
		}
	}

	public override void CalculatePerfectAimAndPower(Vector3 targetPos, float arcPredictionSecs, 
	                                                 ref Vector3 outAimVector, ref float outDrawbackPower)
	{
		Debug.Log("ERROR: Cannot calculate aim/power for " + name);
	}
	
	public override bool TestFire (GameObject target, float arcPredictionSecs, Vector3 aimVector, float drawbackPower)
	{
		Debug.Log("ERROR: Cannot test fire for " + name);
		return false;
	}
	
	
	// Handle invincibility event
	public override bool OnEvent (EventID id, object payload)
	{
		switch (id)
		{
		case EventID.OnAnyPlayerTurnEnded:
			// The turn tick applies only while invincible, so the timer does not drain between
			// uses.
			if (Tools.GetGameOptions().m_EnableTurnBasedGameplay && m_CurrentlyInvincible) {
				m_CurrentDuration -= MultiplayerCloud.GetInstance.SecondsCooldownPerTurn;
			}
			break;
		}
		return base.OnEvent(id, payload);
	}
}
