/*
 * Keeps one current popup at a time: showing one closes the previous one, and each open or close
 * passes through ProcessPopup, which sends events, logs analytics and resets screens for popups
 * picked out by name. Popups are found once in Start, indexed by GameObject name and deactivated,
 * so only the shown one stays active.
 */
using UnityEngine;
using System.Collections;


public class PopupManager : MonoBehaviour
{
    public Popup CurrentPopup;

    Hashtable m_Popups;

    public void Start()
    {
        m_Popups = new Hashtable();

        // FindObjectsOfType returns active objects only, so popups that are inactive at Start are
        // not indexed. Hashtable.Add throws if two popups share a name.
        Popup[] popups = FindObjectsOfType<Popup>();

        for (int i = 0; i < popups.Length; i++)
        {
            m_Popups.Add(popups[i].name, popups[i]);
            popups[i].gameObject.SetActive(false);
        }

        if (CurrentPopup != null)
        {
            ShowPopup(CurrentPopup);
        }
    }

    public Popup GetPopup(string name)
    {
        // Unknown names give null.
        return (Popup)m_Popups[name];
    }

    /// <summary>
    /// popup must not be null, or SetActive throws. The previous popup closes through its own
    /// animation, after its close handling runs as in HidePopup.
    /// </summary>
    public void ShowPopup(Popup popup)
    {
        if (CurrentPopup != null)
        {
            CurrentPopup.IsOpen = false;
            ProcessPopup(false);
            CurrentPopup = null;
        }

        CurrentPopup = popup;
        CurrentPopup.gameObject.SetActive(true);
        CurrentPopup.IsOpen = true;
        ProcessPopup(true);
        
    }

    public void HidePopup()
    {
        if (CurrentPopup != null)
        {
            CurrentPopup.IsOpen = false;
        }

        // Runs before CurrentPopup is cleared, so the name checks in ProcessPopup still see the
        // closing popup.
        ProcessPopup(false);

        CurrentPopup = null;
    }

    private void ProcessPopup(bool bShow)
    {
        if (CurrentPopup && bShow && CurrentPopup.name == "CharacterSelectPopup")
        {
            Singleton<EventManager>.GetInstance().SendEvent(EventID.OnCharacterSelectScreenActive, GetInstanceID());
            MainMenuScript.GetInstance.ResetCharacterSelectScreen();
        }
        else
        {
            // Sent on every call except showing the character select popup, so opening any other
            // popup also reports that screen inactive.
            Singleton<EventManager>.GetInstance().SendEvent(EventID.OnCharacterSelectScreenInactive, GetInstanceID());
        }

        if (CurrentPopup && bShow && CurrentPopup.name == "TutorialPopup")
        {
            MainMenuScript.GetInstance.ResetTutorialPopup();
        }
        
        if (CurrentPopup && CurrentPopup.name == "ChatPopup")
        {
            if (bShow)
            {
                Analytics.GetInstance.LogMinigameEvent("chat", null, "enterChat", null, null);
                ChatHandler.GetInstance.SignalChatWindowVisible();
            }
            else
            {
                Analytics.GetInstance.LogMinigameEvent("chat", null, "leaveChat", null, null);
                ChatHandler.GetInstance.SignalChatWindowHidden();
            }
        }

		if( CurrentPopup && CurrentPopup.name == "LeaderboardPopup" )
		{
			if( bShow )
			{
				LeaderboardManager.GetInstance().PopupIsActive( CurrentPopup );
			}
			else
			{
				LeaderboardManager.GetInstance().PopupIsInactive( CurrentPopup );
			}
		}
    }
}
