/*
 * Drives the player's ability-button HUD. Each frame it waits for a player object and then builds
 * one button per ability from a prefab. After that it refreshes the cooldown overlays and the
 * periodic touch reminder. When the ability-menu option is on, it also places the popup menu by
 * screen quadrant. A game option picks between two layouts: a fixed container built by Initialize,
 * or a popup menu that follows the player, built by InitializeAbilityMenu. Most Show/Hide methods
 * branch on that same option. UpdateButtonImages destroys the buttons and raises flags so that
 * Update rebuilds them on a later frame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerUI : MonoBehaviour, IEventObserver
{
	/// <summary>
	/// Prefab cloned once per ability. Its hierarchy must hold "Icon" (with a "Cooldown" child),
	/// "Counter" and "Turns", plus Button and Image components. If any is missing, Find returns
	/// null and building the buttons throws.
	/// </summary>
	public GameObject m_Button;
	/// <summary>
	/// SelectButton puts this sprite on the selected button's background Image and m_OffIcon on
	/// every other button.
	/// </summary>
	public Sprite m_OnIcon;
	public Sprite m_OffIcon;

	/// <summary>
	/// Player whose abilities are shown; it stays null until Tools.GetPlayer returns an object.
	/// </summary>
	private GameObject m_Player;
	
	/// <summary>
	/// Set true at the end of either build method; until then Update only tries to build and skips
	/// the cooldown and reminder refresh.
	/// </summary>
	private bool m_Initialized = false;
	
	/// <summary>
	/// DisableAbilityButtons uses the clear colour for button backgrounds and the disabled colour
	/// for icons and cooldown overlays; EnableAbilityButtons restores all three to this colour.
	/// </summary>
	private Color m_EnabledButtonColor = new Color(1.0f, 1.0f, 1.0f, 1.0f); // B: (255, 255, 255, 255)
	private Color m_DisabledButtonColor = new Color(0.75f, 0.75f, 0.75f, 0.75f); // B: (191, 191, 191, 191)
	private Color m_ClearButtonColor = new Color(0.5f, 0.5f, 0.5f, 0.5f); // B: (127, 127, 127, 127)

	/// <summary>
	/// Parallel arrays indexed by ability slot, each sized to the player's m_Abilities length when
	/// built. UpdateIconCooldowns reads GetAbility(i) with the same index.
	/// </summary>
	private GameObject[] m_ButtonList;
	private Image[] m_ButtonCooldowns;
	private Text[] m_ButtonCooldownCounts;
	private Text[] m_ButtonCooldownTurnLabels;
	/// <summary>
	/// Animator for the fixed button container; its "isVisible" bool shows or hides the whole
	/// container.
	/// </summary>
	private Animator m_ContainerAnimator;
	private GameObject m_PortraitContainer;
	private GameObject m_ButtonContainer;
	
	/// <summary>
	/// Scene object that FollowTarget2D keeps on the player; its Animator plays the touch
	/// reminders.
	/// </summary>
	private GameObject m_PT2D;
	private Animator m_TouchReminder;
	/// <summary>
	/// -1 means no button is selected; otherwise it is an index into m_ButtonList.
	/// </summary>
	private int m_SelectedButton = -1;
	/// <summary>
	/// Counts up in seconds; the reminder fires once it exceeds the 5-second period and then
	/// restarts from 0.
	/// </summary>
	private float m_ReminderTimer = 0.0f;
	private float m_ReminderPeriod = 5.0f;
	/// <summary>
	/// Set true by both build methods, so no reminder plays until ResumeTouchReminder clears it.
	/// </summary>
	private bool m_SuspendReminder = false;
	/// <summary>
	/// Only checked in the squad game modes, where it forces a rebuild after UpdateButtonImages.
	/// </summary>
	private bool m_ButtonsNeedInitialization = true;
	/// <summary>
	/// Animator bool parameter name; SelectButton picks it from the ability type and
	/// ShowTouchReminder sets it.
	/// </summary>
	private string m_TouchReminderType = "showReminder";
	
	private GameObject m_CurrentIndicator;
	/// <summary>
	/// Animators of the current indicator's direct children, rebuilt by SetIndicator and driven by
	/// the On/Off/Show/Hide methods.
	/// </summary>
	private List<Animator> m_IndicatorAnimators;
	
	private GameObject m_CollisionIndicator;

	private AbilityInfo m_AbilityInfo;

	private GameObject m_AbilityMenu;
	private GameObject m_AbilityMenuContents;
	private Animator m_AbilityMenuAnimator;
	/// <summary>
	/// Visibility request only; UpdateAbilityMenu turns it into animator parameters every frame.
	/// </summary>
	private bool b_IsMenuVisible = false;
	private GameObject m_SelectedAbilityMenu;
	private Image m_SelectedAbilityIcon;
	private Text m_SelectedAbilityInfo;
	
	/// <summary>
	/// Caches scene objects by name. If one is missing, Find returns null and the following
	/// GetComponent call throws. The selected-ability panel starts hidden.
	/// </summary>
	void Start()
	{
		m_ContainerAnimator = GameObject.Find("AbilityContainer").GetComponent<Animator>();
		m_PortraitContainer = GameObject.Find("AbilityContainer/PortraitContainer");
		m_ButtonContainer = GameObject.Find("AbilityContainer/ButtonContainer");

		m_AbilityMenu = GameObject.Find("AbilityMenu");
		m_AbilityMenuContents = GameObject.Find("AbilityMenuContents");
		m_AbilityMenuAnimator = GameObject.Find("AbilityMenu").GetComponent<Animator>();
		
		m_SelectedAbilityMenu = GameObject.Find("SelectedAbilityMenu");
		m_SelectedAbilityIcon = GameObject.Find("SelectedAbilityIcon").GetComponent<Image>();
		m_SelectedAbilityInfo = GameObject.Find("SelectedAbilityInfo").GetComponent<Text>();
		m_SelectedAbilityMenu.SetActive(false);
	}
	
	void Update()
	{
		// Squad modes rebuild whenever, while still unbuilt, Tools.GetPlayer returns a different
		// object than the cached one. Other modes build once for the first non-null player.
		if(Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSquadBased || Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSelectableSquad)
		{
			if (!m_Initialized && m_Player != Tools.GetPlayer())
			{
				m_Player = Tools.GetPlayer();
				if (m_Player != null) { Initialize(); }
			}
			else if (m_Initialized)
			{
				if(!m_SuspendReminder) UpdateTouchReminder();
				UpdateIconCooldowns();
			}

			// Rebuilds for the current player after UpdateButtonImages has destroyed the buttons
			// and set this flag.
			if(m_ButtonsNeedInitialization && m_Player != null)
			{
				Initialize();
			}
		}
		else
		{
			if(!m_Initialized)
			{
				// On a multiplayer server the component disables itself, so Update stops and
				// m_Player stays unassigned.
				if(Tools.IsMultiplayerServer()) { enabled = false; }
				else { m_Player = Tools.GetPlayer(); }

				if(m_Player != null) { Initialize(); }
			}
			else
			{
				if(!m_SuspendReminder) UpdateTouchReminder();
				UpdateIconCooldowns();
			}
		}


		// Menu placement runs every frame whether or not the buttons are built; UpdateAbilityMenu
		// itself returns early without a player.
		if(Tools.GetGameOptions().m_AbilityMenuEnabled)
		{
			UpdateAbilityMenu();
		}
	}

	/// <summary>
	/// Both build methods set the timer to 4.0. At 60 fps, about 61 frames later it passes 5.0, and
	/// ShowTouchReminder resets it to 0.
	/// </summary>
	void UpdateTouchReminder()
	{
		m_ReminderTimer += Time.deltaTime;

		if(m_ReminderTimer > m_ReminderPeriod)
		{
			ShowTouchReminder();
		}
	}
	
	/// <summary>
	/// Needs the arrays from a build method, which is why Update calls it only once m_Initialized
	/// is true. A percent of exactly 0 hides the overlay. Otherwise the fill shows the percent and
	/// the counter shows the turns. For example, 0.5 with 2 turns gives a half fill, "2" and
	/// "TURNS". This method never sets interactable back to true; EnableAbilityButtons does that.
	/// </summary>
	void UpdateIconCooldowns()
	{		
		for (var i = 0; i < m_ButtonCooldowns.Length; i++) 
		{
			float cooldown = 0.0f;
			int turns = 0;
			if(m_Player != null)
			{
				cooldown = m_Player.GetComponent<NetworkCharacterView>().GetAbility(i).GetCooldownPercent();
				turns = m_Player.GetComponent<NetworkCharacterView>().GetAbility(i).GetCooldownTurns();
			}
			
			if (cooldown == 0.0f) 
			{
				m_ButtonCooldowns[i].enabled = false;
				m_ButtonCooldownCounts[i].text = string.Empty;
				m_ButtonCooldownCounts[i].enabled = false;
				m_ButtonCooldownTurnLabels[i].text = string.Empty;
				m_ButtonCooldownTurnLabels[i].enabled = false;
			}
			else 
			{
				m_ButtonList[i].GetComponent<Button>().interactable = false;
				m_ButtonCooldowns[i].enabled = true;
				m_ButtonCooldowns[i].fillAmount = cooldown;
				m_ButtonCooldownCounts[i].enabled = true;
				m_ButtonCooldownCounts[i].text = turns.ToString();
				
				m_ButtonCooldownTurnLabels[i].enabled = true;
				// Only counts above 1 take the plural, so both 1 and 0 show "TURN".
				if(turns > 1)
				{
					m_ButtonCooldownTurnLabels[i].text = "TURNS";
				}
				else
				{
					m_ButtonCooldownTurnLabels[i].text = "TURN";
				}
			}
		}
	}

	/// <summary>
	/// Sets "menuDirection" from the quadrant of the player's projected centre. Screen y starts at
	/// the bottom, giving bottom-left 1, top-left 2, bottom-right 0 and top-right 3. For example,
	/// on a 1920x1080 screen a centre at (1500, 200) has x ≥ 960 and y &lt; 540, so it gets 0.
	/// </summary>
	void UpdateAbilityMenu()
	{
		if(m_Player == null)
		{
			return;
		}
		else
		{
			Vector3 playerPosition  = Camera.main.WorldToScreenPoint(m_Player.collider.bounds.center);
			
			if(playerPosition.x < Screen.width / 2)
			{
				if(playerPosition.y < Screen.height / 2)
				{
					m_AbilityMenuAnimator.SetInteger("menuDirection", 1);
				}
				else
				{
					m_AbilityMenuAnimator.SetInteger("menuDirection", 2);
				}
			}
			else
			{
				if(playerPosition.y < Screen.height / 2)
				{
					m_AbilityMenuAnimator.SetInteger("menuDirection", 0);
				}
				else
				{
					m_AbilityMenuAnimator.SetInteger("menuDirection", 3);
				}
			}
			
			
			// A requested menu still stays hidden while the player's centre projects outside the
			// screen rectangle. Hiding it also clears "isFaded".
			if(b_IsMenuVisible)
			{
				if(playerPosition.x < 0 || playerPosition.x > Screen.width || playerPosition.y < 0 || playerPosition.y > Screen.height)
				{
					m_AbilityMenuAnimator.SetBool("isVisible", false);
				}
				else
				{
					m_AbilityMenuAnimator.SetBool("isVisible", true);
				}
			}
			else
			{
				m_AbilityMenuAnimator.SetBool("isFaded", false);
				m_AbilityMenuAnimator.SetBool("isVisible", false);
			}
		}
	}
	
	/// <summary>
	/// With the ability-menu option on, building is handed to InitializeAbilityMenu. Otherwise
	/// button i is parented under the ButtonContainer's i-th child, so that container needs at
	/// least as many children as the player has abilities, or GetChild throws.
	/// </summary>
	void Initialize()
	{
		if(Tools.GetGameOptions().m_AbilityMenuEnabled)
		{
			InitializeAbilityMenu();
			return;
		}
		
		// Hide the ability display for the Enemy Team
		if(Tools.GetGameOptions().m_SinglePlayerMode && Tools.GetPlayer().GetComponent<NetworkCharacter>().GetPlayerTeam() != 0)
		{
			m_ContainerAnimator.SetBool("isVisible", false);
		}
		
		// The reminder animator is found before SelectButton(-1) further down, which plays a state
		// on it.
		m_PT2D = GameObject.Find("PlayerTransform2D");
		m_PT2D.GetComponent<FollowTarget2D>().SetTarget(m_Player.transform);
		m_TouchReminder = m_PT2D.GetComponent<Animator>();
		
		// Find the CollisionIndicator and then hide it
		if(m_CollisionIndicator == null)
		{
			m_CollisionIndicator = GameObject.Find("CollisionIndicator");
			m_CollisionIndicator.SetActive(false);
		}
		
		// Start timer right before the end so that the first touch reminder happens immediately
		m_ReminderTimer = m_ReminderPeriod - 1.0f;
		
		// Get List of abilities from player and initialize button images
		GameObject[] abilities = m_Player.GetComponent<NetworkCharacterView>().m_Abilities;
		m_ButtonList = new GameObject[abilities.Length];
		m_ButtonCooldowns = new Image[abilities.Length];
		m_ButtonCooldownCounts = new Text[abilities.Length];
		m_ButtonCooldownTurnLabels = new Text[abilities.Length];
		for(int i = 0; i < abilities.Length; i++)
		{
			m_ButtonList[i] = Instantiate(m_Button) as GameObject;
			
			// Passing false keeps the prefab's local layout instead of preserving its world
			// position.
			m_ButtonList[i].transform.SetParent(m_ButtonContainer.transform.GetChild(i), false);
			
			GameObject iconImage = m_ButtonList[i].transform.Find("Icon").gameObject;
			iconImage.GetComponent<Image>().sprite = abilities[i].GetComponent<Ability>().m_Icon;
			
			GameObject cooldown = iconImage.transform.Find("Cooldown").gameObject;
			m_ButtonCooldowns[i] = cooldown.GetComponent<Image>();
			
			GameObject cooldownCounter = m_ButtonList[i].transform.Find("Counter").gameObject;
			m_ButtonCooldownCounts[i] = cooldownCounter.GetComponent<Text>();

			GameObject cooldownTurnLabel = m_ButtonList[i].transform.Find("Turns").gameObject;
			m_ButtonCooldownTurnLabels[i] = cooldownTurnLabel.GetComponent<Text>();
			
			AddListenerByLambda(i, m_ButtonList[i]);		

			if (Tools.GetGameOptions().m_AbilityMenuEnabled == false)
			{
				// Tooltip component placed 4 units left of and 10 units above the button's world
				// position.
				m_AbilityInfo = m_ButtonList[i].AddComponent("AbilityInfo") as AbilityInfo;
				m_AbilityInfo.SetAbilityInfo(abilities [i].GetComponent<Ability> ().GetAbilityInfoName(),
				                             abilities [i].GetComponent<Ability> ().GetAbilityInfoType(),
				                             abilities [i].GetComponent<Ability> ().GetAbilityInfoDescription(),
				                             new Vector3 (m_ButtonList [i].transform.position.x - 4, 
				             							  m_ButtonList [i].transform.position.y + 10));
			}
		}
		
		// Clears any highlight and sets m_SelectedButton to -1 for the new buttons.
		SelectButton(-1);
		
		m_SuspendReminder = true;
		// Shows only the portrait matching the player's character type.
		TogglePortraits(m_Player.GetComponent<NetworkCharacterView>().m_CharacterType);
		
		// Restarts the container animation from its first frame on the base layer.
		m_ContainerAnimator.Play(0, -1, 0.0f);
		m_Initialized = true;
		m_ButtonsNeedInitialization = false;
		
		// Final state after building. If the game is not active, the buttons are hidden. If it is
		// not our turn and we are not in selection mode, they are hidden too. If it is not our
		// turn but we are in selection mode, they stay visible but disabled.
		if (GameManager.GetInstance.GetGameState () != GameManager.GameState.Active)
		{
			GameObject.Find("MainCanvas").GetComponent<PlayerUI>().HideButtons();
		}
		else if (Tools.GetPlayer() != null && Tools.GetPlayer().GetComponent<NetworkCharacterView>().GetMyTurn() == false && MultiplayerCloud.GetInstance.m_InSelectionMode == false)
		{
			GameObject.Find("MainCanvas").GetComponent<PlayerUI>().HideButtons();
		}
		else if (Tools.GetPlayer() != null && Tools.GetPlayer().GetComponent<NetworkCharacterView>().GetMyTurn() == false && MultiplayerCloud.GetInstance.m_InSelectionMode == true)
		{
			GameObject.Find("MainCanvas").GetComponent<PlayerUI>().DisableAbilityButtons();
		}
	}

	/// <summary>
	/// Same build sequence as Initialize, but the menu follows the player and ability i goes into
	/// "Slot" + (i + 1), so ability 0 lands in Slot1. This path has no team check, portraits or
	/// tooltips.
	/// </summary>
	void InitializeAbilityMenu()
	{
		m_PT2D = GameObject.Find("PlayerTransform2D");
		m_PT2D.GetComponent<FollowTarget2D>().SetTarget(m_Player.transform);
		m_TouchReminder = m_PT2D.GetComponent<Animator>();
		
		m_AbilityMenu.GetComponent<FollowTarget2D>().SetTarget(m_Player.transform);

		// Find the CollisionIndicator and then hide it
		if(m_CollisionIndicator == null)
		{
			m_CollisionIndicator = GameObject.Find("CollisionIndicator");
			m_CollisionIndicator.SetActive(false);
		}
		
		// Start timer right before the end so that the first touch reminder happens immediately
		m_ReminderTimer = m_ReminderPeriod - 1.0f;
		
		// Get List of abilities from player and initialize button images
		GameObject[] abilities = m_Player.GetComponent<NetworkCharacterView>().m_Abilities;
		m_ButtonList = new GameObject[abilities.Length];
		m_ButtonCooldowns = new Image[abilities.Length];
		m_ButtonCooldownCounts = new Text[abilities.Length];
		m_ButtonCooldownTurnLabels = new Text[abilities.Length];
		for(int i = 0; i < abilities.Length; i++)
		{
			m_ButtonList[i] = Instantiate(m_Button) as GameObject;
			m_ButtonList[i].transform.SetParent(GameObject.Find("MainCanvas/AbilityMenu/AbilityMenuContents/Container/Slot" + (i + 1)).transform, false);
			
			GameObject iconImage = m_ButtonList[i].transform.Find("Icon").gameObject;
			iconImage.GetComponent<Image>().sprite = abilities[i].GetComponent<Ability>().m_Icon;
			
			GameObject cooldown = iconImage.transform.Find("Cooldown").gameObject;
			m_ButtonCooldowns[i] = cooldown.GetComponent<Image>();
			
			GameObject cooldownCounter = m_ButtonList[i].transform.Find("Counter").gameObject;
			m_ButtonCooldownCounts[i] = cooldownCounter.GetComponent<Text>();
			
			GameObject cooldownTurnLabel = m_ButtonList[i].transform.Find("Turns").gameObject;
			m_ButtonCooldownTurnLabels[i] = cooldownTurnLabel.GetComponent<Text>();
			
			AddListenerByLambda(i, m_ButtonList[i]);		
		}
		
		SelectButton(-1);
		
		m_SuspendReminder = true;
		
		m_AbilityMenuAnimator.Play(0, -1, 0.0f);
		m_Initialized = true;
		m_ButtonsNeedInitialization = false;
		
		if (GameManager.GetInstance.GetGameState () != GameManager.GameState.Active)
		{
			GameObject.Find("MainCanvas").GetComponent<PlayerUI>().HideButtons();
		}
		else if (Tools.GetPlayer() != null && Tools.GetPlayer().GetComponent<NetworkCharacterView>().GetMyTurn() == false && MultiplayerCloud.GetInstance.m_InSelectionMode == false)
		{
			GameObject.Find("MainCanvas").GetComponent<PlayerUI>().HideButtons();
		}
		else if (Tools.GetPlayer() != null && Tools.GetPlayer().GetComponent<NetworkCharacterView>().GetMyTurn() == false && MultiplayerCloud.GetInstance.m_InSelectionMode == true)
		{
			GameObject.Find("MainCanvas").GetComponent<PlayerUI>().DisableAbilityButtons();
		}
	}

	// Shows the ability menu
	public void ShowAbilityMenu()
	{
		b_IsMenuVisible = true;
	}

	// Hides the ability menu and the selected ability panel
	public void HideAbilityMenu()
	{
		b_IsMenuVisible = false;
		m_SelectedAbilityMenu.SetActive(false);
	}

	// Returns the visibility of the ability menu
	public bool IsAbilityMenuVisible()
	{
		return b_IsMenuVisible;
	}

	/// <summary>
	/// The index is passed as a parameter, so each closure keeps its own value instead of sharing a
	/// loop variable. A click first selects the ability on the character and then updates the
	/// highlight.
	/// </summary>
	public void AddListenerByLambda(int i, GameObject button) 
	{
		button.GetComponent<Button>().onClick.AddListener(() => 
		                                                  {
			m_Player.GetComponent<NetworkCharacterView>().SelectAbility(i);
			SelectButton(i);
		});
	}
	
	/// <summary>
	/// Child index must match the enum's integer value. A value of 2 shows only the third child,
	/// and an out-of-range value hides every portrait.
	/// </summary>
	void TogglePortraits(CharacterType character)
	{			
		for(int i=0; i < m_PortraitContainer.transform.childCount; i++)
		{
			if(i == (int)character)
			{
				m_PortraitContainer.transform.GetChild(i).gameObject.SetActive(true);
			}
			else
			{
				m_PortraitContainer.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Toggles the selection: passing the current index, or any negative value, clears it. For
	/// example, with button 2 selected, SelectButton(2) sets -1 and returns after stopping the
	/// reminder, while SelectButton(1) highlights button 1.
	/// </summary>
	public void SelectButton(int i)
	{
		Ability desiredAbility = null;
		// Toggle the indicator over the appropriate ability button
		foreach(GameObject button in m_ButtonList)
		{
			button.GetComponent<Image>().sprite = m_OffIcon;
		}

		// If nothing was selected before, enable the toggled indicator
		if(i != m_SelectedButton && i >= 0)
		{
			m_ButtonList[i].GetComponent<Image>().sprite = m_OnIcon;
		}
		// If something was selected, disable the toggled indicator
		else
		{
			i = -1;
		}
		
		m_SelectedButton = i;
		// Needs m_TouchReminder, which the build methods assign before their first call here.
		m_TouchReminder.Play("Off");
		
		if(m_SelectedButton == -1)
		{ 
			return;
		}

		if( m_SelectedButton != -1 && m_Player.GetComponent<NetworkCharacterView>().GetAbility(m_SelectedButton) != null )
		{
			desiredAbility = m_Player.GetComponent<NetworkCharacterView>().GetAbility(m_SelectedButton);
		}


		if (m_SelectedButton != -1)
		{

			// Walking gets the plain reminder, aimed abilities get the shoot reminder, and passive
			// or unknown types get none.
			switch( desiredAbility.GetAbilityType () )
			{
			case AbilityType.eWalk:
				m_TouchReminderType = "showReminder";
				break;
			case AbilityType.eArc:
				m_TouchReminderType = "showShootReminder";
				break;
			case AbilityType.eJump:
				m_TouchReminderType = "showShootReminder";
				break;
			case AbilityType.eMelee:
				m_TouchReminderType = "showShootReminder";
				break;
			case AbilityType.eStraight:
				m_TouchReminderType = "showShootReminder";
				break;
			case AbilityType.eTeleport:
				m_TouchReminderType = "showShootReminder";
				break;
			case AbilityType.ePassive:
				m_TouchReminderType = "showNoReminder";
				break;
			case AbilityType.eUnknown:
				m_TouchReminderType = "showNoReminder";
				break;
			default:
				m_TouchReminderType = "showNoReminder";
				break;
			}
		}

		// Turn off Ability Reminders
		GUIManager.GetInstance.SetAbilityReminder("None");

		// Opens the selected-ability panel only in menu mode, on our turn, and for abilities that
		// use the aiming line.
		if(Tools.GetGameOptions().m_AbilityMenuEnabled == true &&
		   MultiplayerCloud.GetInstance.m_IsMyTurn == true && m_SelectedButton != -1 &&
		   desiredAbility.m_UseAimingLine == true)
		{
			AbilityInMenuSelected();
		}


		// Setting the timer one second before the period makes a reminder play about a second
		// after a selection, unless reminders are suspended.
		m_ReminderTimer = m_ReminderPeriod - 1.0f;
	}
	
	void ShowTouchReminder()
	{	
		// Only sets the bool true; clearing it is left to the animator or to playing the "Off"
		// state.
		m_TouchReminder.SetBool(m_TouchReminderType, true);
		m_ReminderTimer = 0.0f;
	}
	
	public void SuspendTouchReminder()
	{
		m_TouchReminder.Play("Off");
		m_SuspendReminder = true;
	}
	
	public void ResumeTouchReminder()
	{
		// Sets the timer to 1.0, so the next reminder comes a little over 4 seconds later.
		m_ReminderTimer = m_ReminderPeriod - 4.0f;
		m_SuspendReminder = false;
	}
	
	/// <summary>
	/// Reuses one list and keeps only the indicator's direct children. Turn/Show methods must come
	/// after this call, because they iterate the list without a null check.
	/// </summary>
	public void SetIndicator(GameObject indicator)
	{
		m_CurrentIndicator = indicator;
		
		if(m_IndicatorAnimators == null)
		{
			m_IndicatorAnimators = new List<Animator>();
		}
		else
		{
			m_IndicatorAnimators.Clear();
		}
		
		foreach(Transform ind in m_CurrentIndicator.transform)
		{
			m_IndicatorAnimators.Add(ind.GetComponent<Animator>());
		}
	}
	
	public void TurnOnIndicator()
	{
		foreach(Animator ind in m_IndicatorAnimators)
		{
			ind.SetBool("isOn", true);
		}
	}
	
	public void TurnOffIndicator()
	{
		foreach(Animator ind in m_IndicatorAnimators)
		{
			ind.SetBool("isOn", false);
		}
	}
	
	public void ShowIndicator()
	{
		foreach(Animator ind in m_IndicatorAnimators)
		{
			ind.SetBool("isVisible", true);
		}	
	}
	
	public void HideIndicator()
	{
		if (m_IndicatorAnimators == null)
		{
			KiwiDebug.WarningMsg("WARNING: Cannot hide indicators because the indicator animators are null!");
			return;
		}

		foreach(Animator ind in m_IndicatorAnimators)
		{
			ind.SetBool("isVisible", false);
		}
	}
	
	/// <summary>
	/// In container mode the whole container animates. In menu mode each button is toggled active,
	/// skipping destroyed ones, which compare equal to null in Unity.
	/// </summary>
	public void ShowButtons()
	{
		if(!Tools.GetGameOptions().m_AbilityMenuEnabled)
		{
			m_ContainerAnimator.SetBool("isVisible", true);
		}
		else
		{
			foreach(GameObject button in m_ButtonList)
			{
				if(button != null)
				{
					button.SetActive(true);
				}
			}
		}
	}
	
	public void HideButtons()
	{
		if(!Tools.GetGameOptions().m_AbilityMenuEnabled)
		{
			m_ContainerAnimator.SetBool("isVisible", false);
		}
		else
		{
			foreach(GameObject button in m_ButtonList)
			{
				if(button != null)
				{
					button.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Dims every surviving button and blocks clicks. m_ButtonCooldowns must still be the same
	/// length as m_ButtonList.
	/// </summary>
	public void DisableAbilityButtons()
	{
		for(int i = 0; i < m_ButtonList.Length; i++) 
		{
			if(m_ButtonList[i] != null)
			{
				m_ButtonList[i].GetComponent<Button>().interactable = false;
				m_ButtonList[i].GetComponent<Image>().color = m_ClearButtonColor;
				m_ButtonList[i].transform.FindChild("Icon").GetComponent<Image>().color = m_DisabledButtonColor;
				m_ButtonCooldowns[i].GetComponent<Image>().color = m_DisabledButtonColor;
			}	
		}
	}

	public void EnableAbilityButtons()
	{
		for(int i = 0; i < m_ButtonList.Length; i++) 
		{
			if(m_ButtonList[i] != null)
			{
				m_ButtonList[i].GetComponent<Button>().interactable = true;
				m_ButtonList[i].GetComponent<Image>().color = m_EnabledButtonColor;
				m_ButtonList[i].transform.FindChild("Icon").GetComponent<Image>().color = m_EnabledButtonColor;
				m_ButtonCooldowns[i].GetComponent<Image>().color = m_EnabledButtonColor;	
			}	
		}
	}

	/// <summary>
	/// Clears the selection while the buttons still exist, then destroys them at the end of the
	/// frame. The raised flag makes Update rebuild from the player's current abilities.
	/// </summary>
	public void UpdateButtonImages()
	{
		SelectButton(-1);
		foreach(GameObject button in m_ButtonList)
		{
			Destroy(button);
			m_Initialized = false;
		}
		m_ButtonsNeedInitialization = true;
	}
	
	/// <summary>
	/// Uses the indicator found by a build method; calling it before one ran leaves the field null.
	/// </summary>
	public void ShowCollision()
	{
		m_CollisionIndicator.SetActive(true);
	}
	
	public void HideCollision()
	{
		m_CollisionIndicator.SetActive(false);
	}
	
	/// <summary>
	/// LookRotation points local +Z along the normal. The extra 90° turn about X first maps local
	/// +Y onto +Z, so the indicator's up axis ends up along the surface normal.
	/// </summary>
	public void UpdateCollision(Vector3 newPosition, Vector3 normal)
	{
		m_CollisionIndicator.transform.position = newPosition;
		m_CollisionIndicator.transform.rotation = Quaternion.LookRotation(normal) * Quaternion.Euler(90,0,0);
	}

	/// <summary>
	/// Returns false for every event id and changes no state.
	/// </summary>
	public bool OnEvent(EventID id, object payload)
	{
		switch(id)
		{
		case EventID.OnSelectAbility:
			if(Tools.GetGameOptions().m_AbilityMenuEnabled == true && MultiplayerCloud.GetInstance.m_IsMyTurn == true)
			{
			}
			break;
		default:
			break;
		}
		return false;
	}

	/// <summary>
	/// If either menu reference was lost, they are looked up again and the fade is skipped this
	/// call. Either way, the selected-ability panel is shown and filled.
	/// </summary>
	public void AbilityInMenuSelected()
	{
		if (m_AbilityMenu == null)
		{
			m_AbilityMenu = GameObject.Find("AbilityMenu");
			m_AbilityMenuAnimator = m_AbilityMenu.GetComponent<Animator>();
		}
		else if (m_AbilityMenuAnimator == null)
		{
			m_AbilityMenu = GameObject.Find("AbilityMenu");
			m_AbilityMenuAnimator = m_AbilityMenu.GetComponent<Animator>();
		}
		else
		{
			m_AbilityMenuAnimator.SetBool("isFaded", true);
		}
		
		m_SelectedAbilityMenu.SetActive(true);
		DisplaySelectedAbilityMenu();
	}

	/// <summary>
	/// Reverses AbilityInMenuSelected, then clears the character's active ability with -1, switches
	/// the camera to overview and puts the game back in selection mode.
	/// </summary>
	public void CancelAbility()
	{
		if (m_AbilityMenu == null)
		{
			m_AbilityMenu = GameObject.Find("AbilityMenu");
			m_AbilityMenuAnimator = m_AbilityMenu.GetComponent<Animator>();
		}
		else if (m_AbilityMenuAnimator == null)
		{
			m_AbilityMenu = GameObject.Find("AbilityMenu");
			m_AbilityMenuAnimator = m_AbilityMenu.GetComponent<Animator>();
		}
		else
		{
			m_AbilityMenuAnimator.SetBool("isFaded", false);
		}

		m_SelectedAbilityMenu.SetActive(false);
		if (m_Player != null)
		{
			m_Player.GetComponent<NetworkCharacter>().SelectAbility(-1);
		}
		
		Camera.main.GetComponent<CameraControl>().EnableOverview();
		MultiplayerCloud.GetInstance.m_InSelectionMode = true;
	}

	public void DisplaySelectedAbilityMenu()
	{
		if (m_Player != null)
		{
			Ability selectedAbility = m_Player.GetComponent<NetworkCharacter>().GetActiveAbility();
			m_SelectedAbilityIcon.sprite = selectedAbility.m_Icon;
			// Shows the text as "Name - Description" using the active ability's info strings.
			m_SelectedAbilityInfo.text = (selectedAbility.GetAbilityInfoName() + " - "+ selectedAbility.GetAbilityInfoDescription());
		}
	}

	/// <summary>
	/// GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so corners 0 and 2
	/// are the minimum and maximum. The test is half-open: the left and bottom edges count as
	/// inside, the right and top edges do not.
	/// </summary>
	public bool IsMouseOverAbilityMenu(Vector3 mousePos)
	{
		Vector3[] corners = new Vector3[4];
		m_AbilityMenuContents.GetComponent<RectTransform>().GetWorldCorners(corners);
		
		// Check to see if the position is over the menu rectangle
		if(mousePos.x >= corners[0].x && mousePos.x < corners[2].x && 
		   mousePos.y >= corners[0].y && mousePos.y < corners[2].y)
		{
			return true;
		}
		
		return false;
	}
}
