/*
 * Sends Destruct once the invoker is farther from this object than m_DistanceToLive; until
 * SetInvoker has run, nothing happens.
 */
using UnityEngine;

// A trigger forwarding generic actions when a distance is reached.
public class DistanceTrigger : TriggerBase 
{
    public  float       m_DistanceToLive;
    
    protected Transform m_Invoker = null;
    protected int       m_TeamID = -1;

    protected void SetInvoker( Transform invoker ) 
    {
		m_Invoker = invoker;
		// The invoker must carry a NetworkCharacterView for its team to be read.
		m_TeamID = m_Invoker.GetComponent<NetworkCharacterView>().GetPlayerTeam();
    }

    protected void Update() 
    {
        if( m_Invoker && Vector3.Distance( transform.position, m_Invoker.position ) > m_DistanceToLive ) {
            SendMessage( "Destruct" , null, SendMessageOptions.DontRequireReceiver);
        }
    }
    
}
