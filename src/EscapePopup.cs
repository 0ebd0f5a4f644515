/// <summary>
/// This script is recieved the subsytem and carries out the popup for overriding Escape Key functionality
/// </summary>

using UnityEngine;

/// <summary>
/// Carries the popup used when the Escape key's usual behaviour is overridden.
/// </summary>
public class EscapePopup : Popup
{
    PopupManager m_PopupManager;
    /// <summary>
    /// The manager is fetched lazily from the parent, and only while it is still unset.
    /// </summary>
    void Update()
    {
        if (m_PopupManager == null)
            m_PopupManager = gameObject.transform.parent.gameObject.GetComponent<PopupManager>();
    }
}
