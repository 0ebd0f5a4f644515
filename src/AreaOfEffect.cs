/*
 * Sends a TakeDamage message, carrying damage data, to colliders within a radius of this object,
 * filtered by team relative to an invoker. SetInvoker must run first, since it records the
 * invoker's team and fills the damage payload. Until then the team stays -1 and TakeAction does
 * nothing.
 */
using UnityEngine;

public class AreaOfEffect : MonoBehaviour {

	public float m_Radius = 5.0f;
	public float m_Damage = 1.0f;
	public bool m_AffectEnemies = true;
	public bool m_AffectFriendlies;
	
	// Current Information
	Transform m_Invoker;
	int m_TeamID = -1;
	DamageData m_DamageData;
	
	// Setup Info
	protected void SetInvoker(Transform invoker)
	{
		m_Invoker = invoker;
		m_TeamID = m_Invoker.GetComponent<NetworkCharacterView>().GetPlayerTeam();
		m_DamageData.m_DamageAmount = m_Damage;
		m_DamageData.m_InvokerName = m_Invoker.GetComponent<NetworkCharacterView>().GetPlayerName();
		m_DamageData.m_InvokerTeamID = m_TeamID;
	}
	
	void Awake ()
	{
	}
	
	void TakeAction ()
	{
		if(m_TeamID == -1)
			return;
		ApplyAoEDamage(m_Damage, m_Radius);
	}
	
	void ApplyAoEDamage (float damage, float radius)
	{
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius);
		
		foreach(Collider hitCollider in hitColliders)
		{
			// Neither the invoker nor this object is hit by its own area.
			if(m_Invoker != null && hitCollider.gameObject == m_Invoker.gameObject)
				continue;
			if(hitCollider.gameObject == this.gameObject)
				continue;
			NetworkCharacterView targetCharacter = hitCollider.gameObject.GetComponent<NetworkCharacterView>();
			bool shouldSendDamage = false;
			if(targetCharacter)
			{
				if(m_AffectFriendlies && m_TeamID == targetCharacter.GetPlayerTeam())
					shouldSendDamage = true;
				if(m_AffectEnemies && m_TeamID != targetCharacter.GetPlayerTeam())
					shouldSendDamage = true;
			}
			// Colliders without a NetworkCharacterView are messaged regardless of the team flags.
			if(targetCharacter == null || shouldSendDamage)
			{
				// DontRequireReceiver lets colliders lacking a TakeDamage handler pass without
				// error.
				hitCollider.SendMessage("TakeDamage", m_DamageData, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
