/*
 * On TakeAction, sends an RPC to every client, including this one, that stuns colliders within
 * half m_BlastDiameter of the current position. The invoker's team is used for friendly-fire
 * filtering.
 */
using UnityEngine;
using SimpleSQL;

public class Stun : MonoBehaviour {

    public int m_BlastDiameter = 5;
    public float m_StunDuration = 1.0f;

    protected Transform m_Invoker = null;
    protected NetworkItem m_NetworkItem;
	protected int       m_TeamID = -1;

    protected void SetInvoker( Transform invoker ) 
    {
		m_Invoker = invoker;
		m_TeamID = m_Invoker.GetComponent<NetworkCharacterView>().GetPlayerTeam();
    }

    protected void Start() 
    {
        m_NetworkItem = GetComponent<NetworkItem>();
    }

    // Called by the trigger module on the same object.
    void TakeAction() 
    {
        ApplyStunDamage();
    }

    void ApplyStunDamage()
    {
        m_NetworkItem.photonView.RPC("ApplyStunDamageRPC", PhotonTargets.All, transform.position, m_TeamID);
    }

    [RPC]
    void ApplyStunDamageRPC(Vector3 position, int teamID_RPC)
    {
        // Without SetInvoker the team stays -1, and the RPC does nothing.
        if (teamID_RPC == -1)
            return;

        // Float division keeps the half, so a diameter of 5 gives 2.5, not 2.
        float radius = m_BlastDiameter / 2.0f;

        Collider[] cols = Physics.OverlapSphere(position, radius);
        foreach (Collider col in cols)
        {
            Vector3 closestPoint = col.ClosestPointOnBounds(position);
            float distance = Vector3.Distance(position, closestPoint);
            float modifier = (radius - distance) / radius;
            if (modifier <= 0)
                continue;

			NetworkCharacterView entityHit = col.GetComponent<NetworkCharacterView>();

            bool bIsHit = false;
            if( entityHit ) {
                // Characters count as hit only if they are on another team or friendly fire is on;
                // non-characters always receive the stun message. The duration is cast to int, so
                // 1.5 s becomes 1.
                if (Tools.GetGameOptions().m_FriendlyFire || teamID_RPC != entityHit.GetPlayerTeam())
                {
                    bIsHit = true;
                }
			}
			
            // Applying stun effect
            if (entityHit == null || bIsHit)
            {
                // Dealing damage to a character, so m_FriendlyFire
                col.SendMessage("TakeStunDamage", (int)m_StunDuration, SendMessageOptions.DontRequireReceiver);
            }
            
        }
    }    
}
