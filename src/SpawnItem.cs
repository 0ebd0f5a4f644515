using UnityEngine;

// The virtual override for generic actions triggered by the Trigger abstract class
public class SpawnItem : MonoBehaviour 
{
    public GameObject   m_Item;

    protected Transform m_Invoker = null;
    protected int       m_TeamID = -1;
    protected NetworkItem m_NetworkItem;
    /// <summary>
    /// Ensures only one item spawns even if TakeAction fires repeatedly.
    /// </summary>
    private bool        m_bHasSpawned = false;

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
        m_NetworkItem.Execute(SpawnItemPrefab);
    }

	void SpawnItemPrefab()
	{
        if (!m_bHasSpawned)
        {
            // The invoker must be set, or this call throws.
            GameObject spawnedItem = m_NetworkItem.InstancePrefab(m_Item.name, transform.position, Quaternion.identity, m_Invoker.transform, false);
            m_bHasSpawned = true;
            KiwiDebug.Trace(Verbosity.eVerbose, "Spawning item : " + spawnedItem.name);
        }
    }    
}
