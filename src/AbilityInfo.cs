/*
 * Shows an ability's info panel once the pointer has been held on this object for longer than
 * m_MouseHoldDuration, but only while the ability menu option is off. The pointer handlers only
 * set a flag, and Update adds up the hold time and fires the display once per press.
 * SetAbilityInfo must fill in the name, type, description and anchor position before a hold shows
 * anything. Start finds the panel, its container and its animator by scene object name.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AbilityInfo : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private float m_MouseDownTime;
	/// <summary>
	/// Hold time in seconds. With 0.5, a press must last past half a second before the panel opens.
	/// </summary>
	private float m_MouseHoldDuration = 0.5f;
	private bool b_IsMouseDown;
	private bool b_HoldEventTriggered;
	
	private string m_AbilityName;
	private string m_AbilityType;
	private string m_AbilityDescription;
	private Vector3 m_AbilityButtonPos;
	
	private GameObject m_AbilityInfoPanel;
	private Animator m_AbilityInfoPanelAnimator;
	private GameObject m_AbilityInfoPanelContainer;
	private bool m_AbilityMenuEnabled;
	
	void Start()
	{
		m_AbilityInfoPanel = GameObject.Find("AbilityInfoPanel");
		m_AbilityInfoPanelContainer = GameObject.Find("AbilityInfoPanelContainer");
		m_AbilityInfoPanelAnimator = m_AbilityInfoPanel.GetComponent<Animator>();
		
		// Read only once in Start, so later changes to the option have no effect on this
		// component.
		m_AbilityMenuEnabled = Tools.GetGameOptions().m_AbilityMenuEnabled;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Check if force touch is disabled
		if(!m_AbilityMenuEnabled)
		{
			if(b_IsMouseDown)
			{
				m_MouseDownTime += Time.deltaTime;
				// b_HoldEventTriggered keeps a long hold from reopening the panel every frame.
				// Releasing clears it and the timer in the else branch.
				if(m_MouseDownTime > m_MouseHoldDuration && b_HoldEventTriggered == false)
				{
					DisplayAbilityInfo();
					b_HoldEventTriggered = true;
				}
			}
			else
			{
				b_HoldEventTriggered = false;
				m_MouseDownTime = 0.0f;
			}
		}
		
	}
	
	public void OnPointerDown(PointerEventData data)
	{
		b_IsMouseDown = true;
	}
	
	public void OnPointerUp(PointerEventData data)
	{
		b_IsMouseDown = false;
	}
	
	public void SetAbilityInfo(string abilityName, string abilityType, string abilityDescription, Vector3 abilityButtonPos)
	{
		m_AbilityName = abilityName;
		m_AbilityType = abilityType;
		m_AbilityDescription = abilityDescription;
		m_AbilityButtonPos = abilityButtonPos;
		// The literal token "NEWLINE" in the description becomes a real line break in the panel
		// text.
		m_AbilityDescription = m_AbilityDescription.Replace("NEWLINE", "\n");
	}
	
	private void DisplayAbilityInfo()
	{
		// Puts the animator back in its hidden state first, so the show trigger below always
		// starts from off.
		if(m_AbilityInfoPanel != null)
			m_AbilityInfoPanelAnimator.Play("AbilityInfoOff");
		
		// A null or empty name leaves the panel hidden after the reset above.
		if(m_AbilityName != null && m_AbilityName != string.Empty)
		{
			m_AbilityInfoPanel.transform.FindChild("Name").GetComponent<Text>().text = m_AbilityName;
			m_AbilityInfoPanel.transform.FindChild("Type").GetComponent<Text>().text = m_AbilityType;
			m_AbilityInfoPanel.transform.FindChild("Description").GetComponent<Text>().text = m_AbilityDescription;
			
			// update ability info position
			m_AbilityInfoPanelContainer.transform.position = m_AbilityButtonPos;

			// display ability info
			m_AbilityInfoPanelAnimator.SetTrigger("showAbilityInfo");
		}
	}
}
