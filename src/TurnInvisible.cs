/*
 * Hides the invoker for a limited time. TakeAction loads the timer and calls
 * ToggleVisibility(false), and Update counts down, in real time or by OnEvent per ended turn, and
 * restores visibility at zero. ToggleVisibility flags invisibility on the network view, then hides
 * the mesh and status only where the invoker is not the local player. The local player always sees
 * the looping smoke, and others see it only with m_ShowSmokeToOthers. Particle instances are made
 * in SetInvoker and parented to the invoker.
 */
using UnityEngine;

public class TurnInvisible : Ability {

	public float m_InvisibleDuration = 2.0f;
	public bool m_ShowSmokeToOthers;
	public ParticleSystem m_DisappearParticle;
	public ParticleSystem m_InvisibilityParticle;
	public bool m_DisableStatus = true;

	// Invisbility state
	bool m_bIsVisible = true;
	/// <summary>
	/// Starts at 0, so the first Update calls ToggleVisibility(true), which returns at once because
	/// the invoker is already visible.
	/// </summary>
	float m_CurrentDuration;
	private ParticleSystem m_DisappearParticleInstance;
	private ParticleSystem m_InvisibilityParticleInstance;
	
	// Unity functions

	public override void Start ()
	{
		base.Start();
		
		m_UseAimingLine = false;
	}

	protected override void Update ()
	{
		base.Update();
		
		m_Type = AbilityType.ePassive;
		if (!Tools.GetGameOptions().m_EnableTurnBasedGameplay) {
			m_CurrentDuration -= Time.deltaTime;
		}
		// Checked every frame; the timer keeps falling below zero while visible, and
		// ToggleVisibility(true) returns early then.
		if (m_CurrentDuration <= 0.0f) {
			ToggleVisibility(true);
		}
	}
	
	// PlayableCharacter functions
	
	public override void SetInvoker (Transform invoker)
	{
		base.SetInvoker (invoker);
		
		// Each effect is made once per ability and only when its prefab is assigned.
		if (m_InvisibilityParticleInstance == null && m_InvisibilityParticle) {
			// Map the invisibility effect for the invoker
			m_InvisibilityParticleInstance = Instantiate(m_InvisibilityParticle, m_Invoker.transform.position,
			                                             m_InvisibilityParticle.transform.rotation) as ParticleSystem;
			m_InvisibilityParticleInstance.transform.parent = m_Invoker.transform;
		}
		
		if (m_DisappearParticleInstance == null && m_DisappearParticle) {
			// Map the disappearance effect for the invoker
			m_DisappearParticleInstance = Instantiate(m_DisappearParticle, m_Invoker.transform.position,
			                                          m_DisappearParticle.transform.rotation) as ParticleSystem;
			m_DisappearParticleInstance.transform.parent = m_Invoker.transform;
		}
	}

	public override void Aim (Vector3 aimVector, float drawbackPower)
	{
	}

	public override void DrawTrajectory ()
	{
	}

	public override void DisableTrajectory ()
	{
	}

	public override bool TakeAction (Vector3 aimVector, float drawbackPower, bool onNetworkOriginator)
	{
		m_CurrentDuration = m_InvisibleDuration;
		ToggleVisibility(false);
		return true;
	}
	
	public override void OnSelectAbility ()
	{
		base.OnSelectAbility();
		
		if (GetCooldownPercent() <= 0.0f) {
			m_Invoker.gameObject.GetComponent<NetworkCharacterView>().Action();
		}
	}
	
	void ToggleVisibility(bool isVisible)
	{
		// Repeated requests for the current state do nothing, so triggers and particles fire once
		// per change.
		if (isVisible == m_bIsVisible) {
			return;
		}

		if (m_Invoker == null) {
			return;
		}
			
		bool isLocalPlayer = m_Invoker.gameObject == Tools.GetPlayer();
		NetworkCharacterView networkView = m_Invoker.gameObject.GetComponent<NetworkCharacterView>();

		networkView.SetInvisibility(!isVisible);
		
		if (m_InvisibilityParticleInstance) {
			// Smoke loops only for the local player while invisible; elsewhere it plays one cycle.
			m_InvisibilityParticleInstance.loop = isLocalPlayer && !isVisible;
		}
		
		if (m_DisappearParticleInstance) {
			m_DisappearParticleInstance.loop = false;
		}
		
		// Restoring shows the mesh, stops both effects, shows the status if it was hidden and
		// fires the end trigger.
		if (isVisible) {
			m_bIsVisible = true;
			UpdateMesh (m_bIsVisible);
			
			if (m_InvisibilityParticleInstance) {
				m_InvisibilityParticleInstance.Stop();
			}
			if (m_DisappearParticleInstance) {
				m_DisappearParticleInstance.Stop();
			}

			if (m_DisableStatus) {
				networkView.ToggleStatus(true);
			}
			
			if (m_InvokerAnimator != null) {
				m_InvokerAnimator.SetTrigger("endInvisible");
			}
		} else {
			m_bIsVisible = false;
			// The local player keeps its own mesh and status; only other clients' copies hide
			// them.
			if (!isLocalPlayer) {
				UpdateMesh(m_bIsVisible);

				if (m_DisableStatus) {
					networkView.ToggleStatus(false);
				}
			}
			
			if (isLocalPlayer || m_ShowSmokeToOthers) {
				if (m_InvisibilityParticleInstance) {
					m_InvisibilityParticleInstance.Play();
				}
			}
			
			if (m_DisappearParticleInstance) {
				m_DisappearParticleInstance.Play();
			}
			
			if (m_InvokerAnimator != null) {
				m_InvokerAnimator.SetTrigger("startInvisible");
			}
		}
	}
	
	void UpdateMesh (bool bIsEnabled)
	{
		// The invoker needs a direct child named "Mesh"; it is switched on and off as a whole.
		m_Invoker.transform.Find("Mesh").gameObject.SetActive(bIsEnabled);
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
	
	// Handle invisibility event
	public override bool OnEvent (EventID id, object payload)
	{
		switch (id)
		{
		case EventID.OnAnyPlayerTurnEnded:
			// Unlike the real-time path, this subtracts per ended turn whether or not the invoker
			// is invisible.
			if (Tools.GetGameOptions().m_EnableTurnBasedGameplay) {
				m_CurrentDuration -= MultiplayerCloud.GetInstance.SecondsCooldownPerTurn;
			}
			break;
		}
		return base.OnEvent(id, payload);
	}
}
