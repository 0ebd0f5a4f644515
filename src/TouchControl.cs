/*
 * Turns mouse and touch input into aiming for the local player's character. A press activates the
 * player, either near the character or anywhere above a safe zone, depending on the touch-anywhere
 * option. A drag sends a direction and a 0–1 strength to NetworkCharacterView.Aim and drives an
 * on-screen aim circle. Release calls Action. Input is handled only in some turn states. A press
 * also handles squad character selection and the ability menu, and a finger cursor follows the
 * pointer. Update refreshes the character view before handling input each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchControl : MonoBehaviour 
{
	public float m_TurnBasedCharacterSelectRadius = 50f;
	public GameObject m_FingerCursorUI;
	
	
	private float bannerScale;
	private float refRatio;
	private float aspectRatio;
	private bool m_bPlayerActive;
    private Vector2 m_ClickPosition;
	private PlayerUI m_PlayerUI;
	private NetworkCharacterView m_NCV;
	private GameObject m_AimCircleBase;
	private Animator m_AimCircleAnimator;
	private GameObject m_AimCircleArrow;
	private Text m_CancelText;
	private bool m_TapOriginCaptured;
	private bool m_TouchAnywhere;
	private bool m_HasAlreadyAimed;
	private bool m_ResetAimCircleAnimator;
	private bool m_AbilityMenuOpened;
	private float m_AngleAdjustment;
	
	void Start()
	{
		m_PlayerUI = GameObject.Find("MainCanvas").GetComponent<PlayerUI>();
		m_AimCircleBase = GameObject.Find("AimCircleBase");
		m_AimCircleArrow = GameObject.Find("AimCircleArrow");
		m_CancelText = GameObject.Find("CancelText").GetComponent<Text>();
		
		m_AimCircleAnimator = m_AimCircleBase.GetComponent<Animator>();
		// The aim circle is a square 11% of the screen width, the same fraction used for the
		// touch-anywhere safe zone.
		m_AimCircleBase.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width*0.11f, Screen.width*0.11f);
		m_AimCircleBase.SetActive(false);
		
		// Without forward aiming, the arrow is turned an extra 180 degrees, matching the negated
		// drag direction in CalculateTrajectory.
		if(!Tools.GetGameOptions().m_ForwardAiming)
			m_AngleAdjustment = 180f;
		
		m_CancelText.text = "Release to \ncancel";
		m_TouchAnywhere = Tools.GetGameOptions().m_TouchAnywhere;
	}
	
	void Update()
	{
		// Refreshed only while a player exists. Otherwise m_NCV keeps its previous reference.
		if(Tools.GetPlayer())
			m_NCV = Tools.GetPlayer().GetComponent<NetworkCharacterView>();

		CheckForInput();
		UpdateFingerCursor();
	}

    private void ActivatePlayer()
    {
		m_bPlayerActive = true;
		
		// remove touch reminder
		m_PlayerUI.SuspendTouchReminder();
		m_PlayerUI.TurnOnIndicator();
		
		// Update camera effects
		Camera.main.GetComponent<CameraControl>().SetOffset(Vector3.zero);
    }

    public void DeactivatePlayer()
    {
		m_bPlayerActive = false;	
		m_PlayerUI.TurnOffIndicator();
		
		// Update camera effects
		Camera.main.GetComponent<CameraControl>().SetOffset(Vector3.zero);
	}

    private void CalculateTrajectory()
    {
        // calculate trajectory
        Vector2 delta = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - m_ClickPosition;
        Vector2 direction;
		
		if (Tools.GetGameOptions().m_ForwardAiming)
        {
            direction = delta;
        }
        else
        {
            direction = delta * -1;
        }

		// percentage (strength)
		float length = (Screen.height < Screen.width) ? Screen.height : Screen.width;
		length /= 2;
		length /= 2;
		float percentage = delta.magnitude / length;
		percentage = Mathf.Clamp(percentage, 0, 1);
		
		m_NCV.Aim(direction, percentage);
		
		if(m_TouchAnywhere)
		{
			// Cancelling before any aim plays Starting once, guarded by m_ResetAimCircleAnimator.
			// Cancelling after aiming clears isAiming and re-arms that guard. Otherwise the circle
			// shows aiming.
			if(m_NCV.GetCancelState() && !m_HasAlreadyAimed)
			{
				if(!m_ResetAimCircleAnimator)
				{
					m_AimCircleAnimator.Play("Starting");
					m_ResetAimCircleAnimator = true;
				}
			}
			else if(m_NCV.GetCancelState() && m_HasAlreadyAimed)
			{
				m_AimCircleAnimator.SetBool("isAiming", false);
				m_ResetAimCircleAnimator = false;
			}
			else
			{
				m_AimCircleAnimator.SetBool("isAiming", true);
				m_HasAlreadyAimed = true;
			}	
		}
    }

    private void CheckForInput()
    {
		GUIManager.TurnState currentTurnState = GUIManager.GetInstance.GetTurnState();
		// Input is handled when no turn is running, in the local player's own turn, or once the
		// remote turn has ended; otherwise the aim circle is cleared.
		if(currentTurnState == GUIManager.TurnState.None || currentTurnState == GUIManager.TurnState.LocalTurnBegins || currentTurnState == GUIManager.TurnState.RemoteTurnEnds)
		{
			// check for mouse down
	        if(Input.GetMouseButtonDown(0))
	        {	
	            m_ClickPosition = Input.mousePosition;
				
				// first check for characters before we allow the player to be active.
				
				CheckSelectedPlayer();
				
				if(Tools.GetGameOptions().m_TouchAnywhere)
				{
					// Presses in the bottom strip do not activate. On a 1920 wide screen, that
					// means y at or below 211.2 px.
					float safeZone = Screen.width*0.11f; // 11% of screen width
					if(m_NCV != null && m_NCV.GetActiveAbility() != null && m_ClickPosition.y > safeZone)
						ActivatePlayer();
				}
				else
				{
		            // 20% of the shorter side. On 1920x1080 that is 216 px.
		            float tapRadius = (Screen.height < Screen.width) ? Screen.height*0.2f : Screen.width*0.2f; // 20% of the width of the screen
		            
		            Vector3 playerScreenPos = new Vector3();
		            
		            // With no player, playerScreenPos stays at zero, so the distance is measured
		            // from the bottom-left corner.
		            if(Tools.GetPlayer())
		            {
		            	playerScreenPos = Camera.main.WorldToScreenPoint(Tools.GetPlayer().collider.bounds.center);
		            }
		            if(Vector3.Distance(playerScreenPos, Input.mousePosition) < tapRadius)
		            {
		                m_ClickPosition = playerScreenPos;
						if(m_NCV.GetActiveAbility() != null)
		                	ActivatePlayer();
		            }
		            else if(m_bPlayerActive)
		            {
		                // click somewhere else while active(pressing), deactivate
		                DeactivatePlayer();
						m_PlayerUI.ResumeTouchReminder();
		            }
				}
	        }
	
	        // check for mouse drag
	        if(Input.GetMouseButton(0) && m_bPlayerActive)
	        {
				if(m_TouchAnywhere)
				{
					// On the first drag frame the circle is placed under the finger, and that spot
					// becomes the aim origin until release.
					if(!m_TapOriginCaptured)
					{
						m_AimCircleBase.SetActive(true);
						m_AimCircleAnimator.SetBool("isAiming", false);
						m_AimCircleBase.transform.position = Input.mousePosition;
						m_TapOriginCaptured = true;
						m_HasAlreadyAimed = false;
					}
					Vector3 fingerPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y);
					// Points from the finger back to the origin, opposite the drag. Atan2 gives
					// radians, converted here to degrees.
					Vector3 direction = m_AimCircleBase.transform.position - fingerPosition;
					float angle = Mathf.Atan2(direction.y, direction.x)*(180/Mathf.PI);
					
					m_AimCircleArrow.transform.rotation = Quaternion.AngleAxis(angle + m_AngleAdjustment, Vector3.forward);
				}
				
				// Ability buttons stay disabled for the whole drag and are re-enabled on release
				// while the player is active.
				m_PlayerUI.DisableAbilityButtons();
					
	            CalculateTrajectory();
	        }
	
	        // check for mouse up
	        if(Input.GetMouseButtonUp(0))
	        {
				if(m_bPlayerActive)
				{
					// The player is deactivated and the buttons restored before Action fires the
					// aimed ability.
					DeactivatePlayer();
					m_PlayerUI.EnableAbilityButtons();
					m_NCV.Action();
				}
				else
					Camera.main.GetComponent<CameraControl>().SetOffset(Vector3.zero);
					
				if(m_TouchAnywhere)
				{
					m_TapOriginCaptured = false;
					m_AimCircleBase.SetActive(false);
				}
	        }	
		}
		else
		{
			// clear up for turn based
			if(m_TouchAnywhere)
			{
				m_TapOriginCaptured = false;
				m_AimCircleBase.SetActive(false);
			}
		}
    }

	private void CheckSelectedPlayer()
	{
		MultiplayerCloud mc = GameObject.Find("MultiplayerManager").GetComponent<MultiplayerCloud>();
		if(mc.m_InSelectionMode && Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSelectableSquad)
		{
			int selectedCharIndex = -1;
			// Starts above any accepted distance, so the loop keeps the closest bot within range.
			float minDistance = 10000;
			
			for(int i = 0; i < mc.SpawnedBotList.Count; i++)
			{
				GameObject bot = mc.SpawnedBotList[i];
				
				Vector3 botScreenPos = Camera.main.WorldToScreenPoint(bot.collider.bounds.center);
				
				float diff = Vector3.Distance(Input.mousePosition, botScreenPos);
				
				// On a 1920 wide screen the banner is 192 + 19.2 = 211.2 px high. Presses below
				// that select nothing.
				float bannerHeight = Screen.width/10f + (Screen.width/10f)*0.1f; // player banner area
				// On a 1920 wide screen this is 100 px, so bots within 150 px of the press are
				// candidates.
				float minDifference = Screen.width/19.2f; // 50 pixels
				
				if(diff < minDifference*1.5 && diff < minDistance)
				{
					// make sure that the selection is not within the banner area
					if(Input.mousePosition.y >= bannerHeight)
					{
						selectedCharIndex = i;
						minDistance = diff;
					}
				}
			}
			
			if(selectedCharIndex != -1)
			{
				// With the ability menu on, presses over the menu are ignored. Otherwise the bot
				// is selected, unless a passive ability was used, and the menu is shown.
				if(Tools.GetGameOptions().m_AbilityMenuEnabled)
				{
					if(!GameObject.Find("MainCanvas").GetComponent<PlayerUI>().IsMouseOverAbilityMenu(m_ClickPosition))
					{
						if(!Tools.GetPlayer().GetComponent<NetworkCharacterView>().UsedPassiveAbility())
						{
							mc.SelectSpecificCharacter(selectedCharIndex);
						}
						
						GameObject.Find("MainCanvas").GetComponent<PlayerUI>().ShowAbilityMenu();
					}
				}
				else
				{
					if(!Tools.GetPlayer().GetComponent<NetworkCharacterView>().UsedPassiveAbility())
					{
						mc.SelectSpecificCharacter(selectedCharIndex);
					}
				}
			}
			else
			{
				// hide ability menu
				if(Tools.GetGameOptions().m_AbilityMenuEnabled && 
					GameObject.Find("MainCanvas").GetComponent<PlayerUI>().IsAbilityMenuVisible() &&
					!GameObject.Find("MainCanvas").GetComponent<PlayerUI>().IsMouseOverAbilityMenu(m_ClickPosition))
				{
					GameObject.Find("MainCanvas").GetComponent<PlayerUI>().HideAbilityMenu();
				}
			}
		}
	}
	
	private void UpdateFingerCursor()
	{
		GameOptions options = Tools.GetGameOptions();
		// Missing options still show the cursor. Only an explicit false turns it off.
		if(options != null && options.m_EnableFingerCursor == false)
			return;
	
		if(Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
		{
			m_FingerCursorUI.SetActive(true);
			m_FingerCursorUI.transform.position = Input.mousePosition;
		}
		if(Input.GetMouseButtonUp(0))
		{
			m_FingerCursorUI.SetActive(false);
		}
	}

}
