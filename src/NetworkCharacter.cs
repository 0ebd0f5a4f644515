using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using KiwiCommonDatabase;

/// <summary>
/// signals: Call PopulateData() whenever a new or existing player loads data.
/// </summary>
public abstract class NetworkCharacter : NetworkObject
{
	// Hard-linked Character Info
	public GameObject[] m_Abilities;
	protected Ability[] m_AbilityInstances;
	protected Vector3 m_CurrentAimVector;
	public float m_MinAimingPower = 0.2f;
	protected float m_CurrentPowerFactor;
	public int m_CurrentHealth;
	public int m_CurrentLevel = 1;
	public int m_MaxHealth;

	public Ability m_ActiveAbility { get; set; }
	public Animator m_Animator { get; private set; }

	public bool IsNPC { get; private set; }

	/// <summary>
	/// Gets or sets the current health.

	/// </summary>
	/// <value>The current health.</value>
	public int CurrentHealth
	{
		get { return m_CurrentHealth; } 
		// The value is clamped to [0, m_MaxHealth]. Init takes the starting health as m_MaxHealth,
		// so the inspector's health is also the maximum.
		set
		{ 
			m_CurrentHealth = value;
			// Clamp health at 0 and max health.
			m_CurrentHealth = Mathf.Clamp(m_CurrentHealth, 0, m_MaxHealth); 
		}
	}

	// Use this for initialization
	public override void Init()
	{
		// For fixing collider.
		m_ContactPointDictionary = new Dictionary<int, ContactPoint[]>();
		m_Animator = gameObject.GetComponent<Animator>();

		// Used for zero-velocity state.
		base.Init();
		LastPosition = transform.position;

		// Store Max Health
		m_MaxHealth = m_CurrentHealth;

		// Allocate memory for abilities.
		m_AbilityInstances = new Ability[m_Abilities.Length];

		// With database loading, the instances are built in PopulateData. Until then
		// m_AbilityInstances holds only nulls.
		if (!DbConfig.LOAD_DATA_FROM_DATABASE)
		{
			// Grab the script of the ability gameObject then have it grab the script of its invoker
			// Once grabbed, we create an instance of it by instantiating a copy.
			UpdateAbilityInstances();
		}

		// Layermask to check for ground
		m_VaultMask = (1 << LayerMask.NameToLayer("World")| 1 << LayerMask.NameToLayer("Player"));
	}

	// Fill in the character info and ability info using database data from UserAsset
	public virtual void PopulateData(UserAsset uAsset)
	{
		if(DbConfig.LOAD_DATA_FROM_DATABASE)
		{
			// Fill in character info.
			string assetId = uAsset.asset.id;
			m_CurrentLevel = uAsset.level;
			// Only the maximum changes here. m_CurrentHealth keeps its value until it is next set
			// through CurrentHealth.
			m_MaxHealth = uAsset.assetState.GetIntProperty(AssetStateProperty.MAX_HEALTH_PROPERTY, m_CurrentLevel);

			// Load abilities
			KDbQuery<AssetProperty> query = new KDbQuery<AssetProperty>(new DbOpEq("name", AssetProperty.OWNER_PROPERTY), new DbOpEq("value", assetId));
			List<AssetProperty> abilityProperties = DatabaseManager.GetDbHelperInstance().QueryForAll<AssetProperty>(query);
			List<Asset> abilities = new List<Asset>();
			List<AssetState> abilityStates = new List<AssetState>();

			// The array is replaced with one slot per owned ability, and the query's order fixes
			// each ability's index.
			m_Abilities = new GameObject[abilityProperties.Count];

			for(int i = 0; i < abilityProperties.Count; ++i)
			{
				// Query ability state via asset id.
				KDbQuery<AssetState> stateQuery = new KDbQuery<AssetState>(new DbOpEq(AssetState.ASSET_ID_COLUMN, abilityProperties[i].assetId), new DbOpEq(AssetState.NAME_COLUMN, "last"));
				AssetState abilityState = Manager<DatabaseManager>.GetInstance().GetDbHelper().QueryForFirst<AssetState>(stateQuery);
				Asset ability = abilityState.asset;

				// Storage
				abilityStates.Add(abilityState);
				abilities.Add(ability);

				// Populate array of abilities.
				GameObject abilityPrefab = Resources.Load<GameObject>("Prefabs/" + abilityProperties[i].assetId);
				m_Abilities[i] = abilityPrefab;
			}

			// Create Ability Instances
			m_AbilityInstances = new Ability[m_Abilities.Length];
			UpdateAbilityInstances();

			// Fill in data for abilities
			int stateIndex = 0;
			// stateIndex stays aligned because the instances are built in the same order as
			// abilityStates.
			foreach(Ability ability in m_AbilityInstances)
			{
				// Populate data of abilities.
				UserAsset abilityUserAsset = new UserAsset();
				abilityUserAsset.assetState = abilityStates[stateIndex];
				abilityUserAsset.level = m_CurrentLevel;
				ability.PopulateData(abilityUserAsset);
				++stateIndex;
			}
		}
	}

	/// <summary>
	/// m_AbilityInstances must already have one slot per m_Abilities entry. Each slot gets a fresh
	/// copy bound to this transform.
	/// </summary>
	private void UpdateAbilityInstances()
	{
		for(int ndx = 0; ndx < m_Abilities.Length; ++ndx)
		{
			m_AbilityInstances[ndx] = Instantiate(m_Abilities[ndx].GetComponent<Ability>()) as Ability;
			m_AbilityInstances[ndx].SetInvoker(transform);
			m_AbilityInstances[ndx].CreateIndicator();
		}
	}

	/// <summary>
	/// Damage is scaled by the game multiplier and truncated, so 15 at 1.5 gives 22. It is applied
	/// locally first, then sent to the others.
	/// </summary>
	public void TakeDamage(DamageData data)
	{
		// Scale damage with Multiplier!
		int dmg = (int)(data.m_DamageAmount * Tools.GetGameOptions().m_DamageMultiplier);

		// Local
		TakeDamageRPC(dmg, data.m_InvokerName, data.m_InvokerTeamID);

		// Send to other players if necessary.
		if (Tools.IsMultiplayerEnabled())
		{
			// Buffered, so players who join later replay the hit. The sender is left out because
			// it already applied the hit.
			photonView.RPC("TakeDamageRPC", PhotonTargets.OthersBuffered, dmg, data.m_InvokerName, data.m_InvokerTeamID);
		}
	}

	// If amount is negative, it's healing. If it's positive it's damage.
	[RPC]
	public virtual void TakeDamageRPC(int amount, string attackerName, int attackerTeam)
	{
		// Clamp amount for safety.
		if (amount > 0)
		{
			// Damage never exceeds remaining health: a hit of 25 against 10 health becomes 10, so
			// the score report gets the real loss.
			amount = Mathf.Clamp(amount, 0, m_CurrentHealth);
			// SFX
			AudioManager.GetInstance().PlaySound(m_SFXHurt);
		}
		else
		{
			// Healing is negative and capped by missing health: at 80 of 100, a heal of -50
			// becomes -20. Zero also lands here and plays no hurt sound.
			amount = Mathf.Clamp(amount, m_CurrentHealth - m_MaxHealth, 0);
		}
		CurrentHealth -= amount;

		bool localPlayerTookDamage = (gameObject == Tools.GetPlayer());

		// Did character get killeed? A hit on a character already at zero takes nothing and kills nothing.
		if(CurrentHealth == 0 && amount > 0)
		{
			// Score points!
			GameManager.GetInstance.ReportCharacterDamage(m_TeamID, amount, true, localPlayerTookDamage);

			// Who killed this guy?
			string attName = string.Empty;
			int attTeam = GameManager.GetInstance.GetMyTeamID();
			// The kill is credited to this client's player name when the attacker shares its team,
			// and otherwise to the opponent's name.
			if(attackerTeam == attTeam)
			{
				attName = Tools.GetGameOptions().m_PlayerName;
			}
			else
			{
				attName = MultiplayerCloud.GetInstance.GetOpponentName();
			}

			// Show score message
			GUIManager.GetInstance.DisplayTeamStatusMessage(attackerTeam, 
			                                                attName, 
			                                                "KILLED " + GetClassNameArticle() + "!",
			                                                "+1 POINTS!");
			KillCharacter();
		}
		else
		{
			// Score points!
			GameManager.GetInstance.ReportCharacterDamage(m_TeamID, amount, false, localPlayerTookDamage);
		}
	}

	public virtual void SelectAbility(int index)
	{
		// Sent to All, so the selecting client also goes through SelectAbilityRPC.
		photonView.RPC("SelectAbilityRPC", PhotonTargets.All, index);
	}

	[RPC]
	public virtual void SelectAbilityRPC(int index)
	{
		// The previous ability is deselected before any check, so an out-of-range index still
		// deselects it while m_ActiveAbility stays set.
		if(m_ActiveAbility != null)
		{
			m_ActiveAbility.OnDeselectAbility();
		}

		// Negative numbers for deselecting abilities.
		if(index < 0)
		{
			// Clearing through a negative index calls ResetAbility. Toggling off the active
			// ability below does not call it, but reopens selection.
			m_ActiveAbility = null;
			ResetAbility();
			return;
		}

		if (index >= m_AbilityInstances.Length)
		{
            KiwiDebug.ErrorMsg("ERROR: " + GetPlayerName() + " attempted SelectAbilityRPC(" + index + ") but there's only " + m_AbilityInstances.Length + " abilities!");
			return;
		}
		if(m_AbilityInstances[index] == m_ActiveAbility)
		{
			m_ActiveAbility = null;

			// Make camera stop looking at the field.
			if(GetPlayerTeam() == GameManager.GetInstance.GetMyTeamID())
			{
				Camera.main.GetComponent<CameraControl>().EnableOverview();
			}

			// Allow other abilities to be selected.
			if (photonView.isMine)
			{
				// Only the owning client changes its own selection mode.
				MultiplayerCloud.GetInstance.m_InSelectionMode = true;
			}
			return;
		}

		// Make camera look at the field.
		if(GetPlayerTeam() == GameManager.GetInstance.GetMyTeamID())
		{
			if(m_AbilityInstances[index].m_UseAimingLine)
			{
				Camera.main.GetComponent<CameraControl>().DisableOverview();
			}
		}

		// Change active ability.
		m_ActiveAbility = m_AbilityInstances[index];
		SelectAbilityFinalise();

		// Don't allow other abilities to be selected.
		if (photonView.isMine)
		{
			MultiplayerCloud.GetInstance.m_InSelectionMode = false;
		}

		// Character SFX
		m_ActiveAbility.OnSelectAbility();
	}

	public abstract void SelectAbilityFinalise();
	public abstract void ResetAbility();
	public abstract void SetNameFinalise();

	public Ability GetAbility(int index)
	{
		if (index >= m_AbilityInstances.Length)
		{
			KiwiDebug.ErrorMsg("ERROR: " + GetPlayerName() + " attempted GetAbility(" + index + ") but there's only " + m_AbilityInstances.Length + " abilities!");
			return null;
		}
		return m_AbilityInstances[index];
	}

	public Ability GetActiveAbility()
	{
		return m_ActiveAbility;
	}

	public Vector3 GetCurrentAimVector()
	{
		return m_CurrentAimVector;
	}

	public float GetCurrentPowerFactor()
	{
		return m_CurrentPowerFactor;
	}

#region Player Name

	public string GetPlayerName()
	{
		return m_PlayerName;
	}

	[RPC]
	public void SetPlayerName(string playerName)
	{
        m_PlayerName = playerName;
		SetNameFinalise();
	}
#endregion

	public int GetPlayerTeam()
	{
		return m_TeamID;
	}

	[RPC]
	public void SetPlayerTeam(int teamID)
	{
		m_TeamID = teamID;
	}

	// power: [0, 1]
	[RPC]
	public void AimRPC(Vector3 aimVector2D, float power)
	{
		// Only really needs to be done on the client, since the aimVector is disrupted when teleported.
		if (!m_ActiveAbility)
			return;

		// Aim vector is a 2D Vector3 (x,y,0)!
		Vector3 aimVector = new Vector3(0f, aimVector2D.y, aimVector2D.x);
		// Input (x, y) becomes local (0, y, x) and then world space, so stick (1, 0) aims along
		// the character's forward.
		m_CurrentAimVector =  transform.TransformDirection(aimVector);
		// 3D aimVector is normalized to their transform.
		m_CurrentAimVector.Normalize();
		m_CurrentPowerFactor = power; 

		// Below m_MinAimingPower (0.2 by default) the trajectory is hidden instead of aimed.
		if(m_CurrentPowerFactor < m_MinAimingPower)
		{
			m_ActiveAbility.DisableTrajectory();
		}
		else
		{
            m_ActiveAbility.Aim(m_CurrentAimVector, m_CurrentPowerFactor);
		}
	}
	/// <summary>
	/// m_ActiveAbility must be set. The other abilities get the shared cooldown only outside
	/// turn-based play.
	/// </summary>
	protected void ApplyCooldowns()
	{
		for(int ndx = 0; ndx < m_AbilityInstances.Length; ++ndx)
		{
			if (m_ActiveAbility == m_AbilityInstances[ndx])
			{
				m_AbilityInstances[ndx].SetCooldown(m_ActiveAbility.m_SelfCooldown, false);
			}
			else
			{
				if (!Tools.GetGameOptions().m_EnableTurnBasedGameplay)
				{
					m_AbilityInstances[ndx].SetCooldown(m_ActiveAbility.m_OtherCooldown, false);
				}
			}
		}
	}

	// When 100% health is empty, character is dead.
	public virtual void KillCharacter()
	{
		// SFX
		AudioManager.GetInstance().PlaySound(m_SFXDeath);

		if (Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSquadBased ||
		    Tools.GetGameOptions().m_GameMode == GameOptions.GameMode.ModeSelectableSquad)
		{
			// Check for Squad-mates
			GameObject.Find("MultiplayerManager").GetComponent<MultiplayerCloud>().KillBotCharacterInSquad(gameObject);
		}

		// Only the master client ends the turn timer, once for everyone.
		if (PhotonNetwork.isMasterClient)
		{
			// Timer should end!
			GameObject.Find("MultiplayerManager").GetComponent<MultiplayerCloud>().GetComponent<PhotonView>().RPC("SetTurnTimer", PhotonTargets.All, 0f, false);
		}

		// Offline, a plain Destroy is enough.
		if(!Tools.IsMultiplayerEnabled())
		{
			Destroy(gameObject);
			return;
		}

		// Only lets the client who controls the character remove it, through PhotonNetwork.Destroy()!
		if(photonView.isMine)
		{
			// The networked destroy is done only by the owner, and the other clients receive it
			// from there.
			PhotonNetwork.Destroy(gameObject);
		}
	}

	public void FindLedge(Vector3 direction)
	{
		float height = 0f;
		// Probe 1.5 radii ahead and cast down from 0.1 above the capsule height. With radius 0.5
		// and height 2, the probe sits 0.75 ahead and 2.1 up. A hit at distance 1.3 gives a ledge
		// 0.8 high, which is at least the radius, so a vault starts.
		Vector3 horizontalChange = direction * (collider as CapsuleCollider).radius * 1.5f;
		float checkHeight = (collider as CapsuleCollider).height + 0.1f;
		Vector3 rayPosition = transform.position + horizontalChange + new Vector3(0f, checkHeight, 0f);
		RaycastHit hit;

		if (Physics.Raycast(rayPosition, Vector3.down, out hit, checkHeight, m_VaultMask))
		{
			height = checkHeight - hit.distance;
		}

		// when there is a Vault barrier
		if (height >= (collider as CapsuleCollider).radius)
		{
			StartCoroutine(Vault(height, direction, 0));
			Debug.DrawLine(rayPosition, hit.point, Color.green, 1);
		}
	}

	// A Vault is basically jumping upwards to an object or a ledge with their own velocity
	// without forces like gravity affecting it.
	public IEnumerator Vault(float height, Vector3 direction, float time)
	{
		m_Vaulting = true;
		bool disabled;

		// vaulting manually for a specific time
		if (time > 0)
		{
			// A positive time skips the launch, the animator flag and the horizontal force. It
			// only holds m_Vaulting for that long.
			disabled = true;
		}
		else
		{
			disabled = false;
			float gravity = -1f * Physics.gravity.y;
			// The launch speed reaches an apex of twice the ledge height, and the fall time covers
			// the drop from the apex back to the ledge. With g 9.81 and height 0.8: speed 5.60,
			// rise 0.57 s, fall 0.40 s, about 0.97 s in all.
			float initialVelocity = Mathf.Sqrt(2f * gravity * height * 2f);
			float timeToApex = initialVelocity / gravity;
			float timeToFall = Mathf.Sqrt(2f * height / gravity);
			time = timeToApex + timeToFall;
			rigidbody.velocity = new Vector3(0f, initialVelocity, 0f);
			
			if(m_Animator != null)
			{
				m_Animator.SetBool("doVault", true);
			}
		}

		while (time > 0)
		{
			time -= Time.deltaTime;
			// added force for horizontal while disabled
			if (!disabled)
			{
				rigidbody.AddForce(direction * 4);
			}
			yield return new WaitForFixedUpdate();
		}
		m_Vaulting = false;
	}
	public bool IsVaulting()
	{
		return m_Vaulting;
	}

	[RPC]
	public void EnableAI(bool bShouldActivate)
	{
		// Disable AI
        AIBase selectionAI = transform.GetComponent<AIBase>();
        if (selectionAI != null)
        {
            // A character without an AIBase ignores this.
            selectionAI.enabled = bShouldActivate;
        }
	}

	#region FixedVelocity

	public void StartFixedVelocity(Vector3 velocity)
	{
		photonView.RPC("StartFixedVelocityRPC", PhotonTargets.All, rigidbody.transform.position, velocity);
	}

	[RPC]
	public void StartFixedVelocityRPC(Vector3 position, Vector3 velocity)
	{
		m_FixedVelocityEnabled = true;

		m_FixedVelocity = velocity;
	}

	public void EndFixedVelocity()
	{
		photonView.RPC("EndFixedVelocityRPC", PhotonTargets.All, rigidbody.transform.position);
	}
	
	[RPC]
	public void EndFixedVelocityRPC(Vector3 position)
	{
		m_FixedVelocityEnabled = false;
		
		m_FixedVelocity = Vector3.zero;
		// Every client snaps to the sender's position so they agree where the move ended.
		rigidbody.transform.position = position;
		// Velocity is cut to 20% when a fixed move ends, except mid-vault, where the jump arc is
		// kept.
		if (!m_Vaulting)
			rigidbody.velocity = 0.2f * rigidbody.velocity;
	}
	#endregion

	/// <summary>
	/// All forced motion stops at any turn end, before the base handling.
	/// </summary>
	protected override void OnAnyPlayerTurnEnded()
	{
		m_FixedVelocityEnabled = false;
		m_FixedVelocity = Vector3.zero;
		rigidbody.velocity = Vector3.zero;

		base.OnAnyPlayerTurnEnded();
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
	}

	public void OnCharacterSelected()
	{
		AudioManager.GetInstance().PlaySound(m_SFXCharacterSelected);
	}

	// SFX
	public AudioClip m_SFXCharacterSelected;
	public AudioClip m_SFXActionTaken;
	public AudioClip m_SFXHurt;
	public AudioClip m_SFXDeath;

	protected string m_ClassName;
	protected string m_PlayerName;
	protected int m_TeamID;

	public abstract string GetClassName();
	public abstract string GetClassNameArticle();

	protected bool m_Vaulting;
	protected LayerMask m_VaultMask;
	protected bool m_FixedVelocityEnabled;
	protected Vector3 LastPosition;
	protected Vector3 m_FixedVelocity;

	// https://docs.unity3d.com/ScriptReference/Collision.html
	// Not sure what would happen to objects already colliding when the scene loads
	// Timing will probably be off.
	protected Dictionary<int, ContactPoint[]> m_ContactPointDictionary;

	/// <summary>
	/// Init must have created the dictionary before collisions arrive.
	/// </summary>
	public void OnCollisionEnter(Collision collision)
	{
		// Dictionary.Add throws on an existing key, so any old entry for this object is removed
		// first. Only the contacts from the moment of entry are kept.
		m_ContactPointDictionary.Remove(collision.gameObject.GetInstanceID());
		m_ContactPointDictionary.Add(collision.gameObject.GetInstanceID(), collision.contacts);
	}

	public void OnCollisionExit(Collision collision)
	{
		m_ContactPointDictionary.Remove(collision.gameObject.GetInstanceID());
	}

	public bool IsGroundedNew()
	{
		Vector3 inDummy;
		return IsGroundedNew(out inDummy);
	}

	public bool IsGroundedNew(out Vector3 surfaceNormal)
	{
		foreach(KeyValuePair<int,ContactPoint[]> entryPair in m_ContactPointDictionary)
		{
			ContactPoint[] contactPoints = entryPair.Value;
			foreach(ContactPoint contactPoint in contactPoints)
			{
				float angleDot = Vector3.Dot(contactPoint.normal, Vector3.up);
				// Float rounding can push the dot product just past ±1, where Acos returns NaN and
				// the slope test could never pass.
				angleDot = Mathf.Clamp(angleDot, -1f, 1f);

				// acos returns radians value.
				float radAngle = Mathf.Abs(Mathf.Acos(angleDot));
				// Convert to degrees
				float angle = (radAngle) * Mathf.Rad2Deg;
				// Normals within 60° of up count as ground. A 45° slope (dot 0.71) qualifies; a
				// vertical wall (dot 0, so 90°) does not. The first match wins, in dictionary
				// order.
				if (angle < 60.0f)
				{
					surfaceNormal = contactPoint.normal;
					return true;
				}
			}
		}
		surfaceNormal = Vector3.zero;
		return false;
	}
}
