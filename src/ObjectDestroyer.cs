/*
 * Handles Destruct messages: the first call can send TakeAction to a chosen component, then
 * destroys this object through NetworkItem. Later calls do nothing.
 */
using UnityEngine;

// The virtual override for generic actions triggered by the Trigger abstract class
public class ObjectDestroyer : MonoBehaviour 
{
	public Component ExecuteActionOnThisBeforeDeath;
    protected NetworkItem m_NetworkItem;

    bool doingDestruction = false;
    
    protected void Start()
    {
        doingDestruction = false;
        // Destruct relies on this NetworkItem, so one must be on the same object and Start must
        // have run.
        m_NetworkItem = GetComponent<NetworkItem>();
    }

    public void Destruct()
    {
        if(false == doingDestruction)
		{
            if (ExecuteActionOnThisBeforeDeath != null)
            {
                ExecuteActionOnThisBeforeDeath.SendMessage("TakeAction", null, SendMessageOptions.DontRequireReceiver);
            }

            doingDestruction = true;
            m_NetworkItem.Execute(destroyObject);
		}
    }

    void destroyObject()
    {
        m_NetworkItem.DestroyObject();
    }
}
