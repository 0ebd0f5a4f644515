/*
 * Drives one networked character's visuals, UI and per-turn state on top of NetworkCharacter.
 * Start wires up the canvas, the status bar, the airborne trail and the invisibility effect
 * instances, and Update and FixedUpdate then run knockback timing, the airborne animation, the
 * stun effect and ledge finding. Aim and Action run their RPC body locally first and then forward
 * the same RPC to other clients through photonView. Fields for invincibility, invisibility, stun
 * turns and knockback duration are set by one group of methods and read by TakeDamageRPC,
 * ActionRPC and Update to choose which popups and effects to show.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class NetworkCharacterView : NetworkCharacter {


	protected const float m_FallingVelocityThreshold = 23.0f;
	protected const int m_FallingDmg = 30;

	public GameObject m_Mesh { get; set;}

	public GameObject m_ActiveParticles { get; set;}
	public GameObject m_DeathParticleSystem;
	
	public GameObject m_StunParticleSystem;
	private GameObject m_StunParticleInstanceGO;
	private int m_StunTurnsRemaining;

	public PhysicMaterial m_KnockbackPhysicMaterial;
	protected PhysicMaterial m_InitialPhysicsMaterial;
	private float m_KnockbackDuration;

	public CharacterType m_CharacterType = CharacterType.Unknown; 

	public PlayerUI m_PlayerUI { get; private set; }

	public StatusBarUI m_MyStatusUI { get; private set; }

	public GameOptions m_GameOptions { get; private set;}
	private GameObject m_CanvasGO;

	private bool m_bIsInvincible;

	private bool m_UsedPassiveAbility;

	private bool m_CancelState;

	private ParticleSystem m_AirborneTrail;

	public ParticleSystem m_DamageParticlesWhileInvisible;
	public ParticleSystem m_ActionParticlesWhileInvisible;
	public ParticleSystem m_ParticlesOnReappear;

	protected bool m_bIsInvisible;
	private ParticleSystem m_DamageParticlesWhileInvisibleInstance;
	private ParticleSystem m_ActionParticlesWhileInvisibleInstance;
	private ParticleSystem m_ParticlesOnReappearInstance;

	protected bool m_IsMyTurn;

	/// <summary>
	/// Holds objects that SpawnObjects parented under a child transform, so that DetachObjects can
	/// destroy them later; the list is allocated in Start.
	/// </summary>
	List<GameObject> m_AttachedObjects;

	void Start() {
		// The base is initialised first, before anything here reads the team, health or name.
		base.Init ();
		m_AttachedObjects = new List<GameObject>();

		// The canvas found here is reused later by TakeDamageRPC to flash the damage indicator.
		m_CanvasGO = GameObject.Find ("MainCanvas");
		m_PlayerUI = m_CanvasGO.GetComponent<PlayerUI> ();

		m_GameOptions = Tools.GetGameOptions ();

		m_Mesh = transform.FindChild("Mesh").gameObject;

		// The collider's starting material is cached so that SetKnockbackMaterial(false) and
		// EndKnockback can put it back after a knockback slide.
		m_InitialPhysicsMaterial = GetComponent<CapsuleCollider> ().material;
		m_KnockbackDuration = 0.0f;

		// Only the owning client broadcasts the name. AllBuffered means players who join later
		// still receive it. An empty name falls back to the one stored in the game options.
		if( punComponent.isMine ){
			if (string.IsNullOrEmpty (m_PlayerName)) {
				photonView.RPC( "SetPlayerName", PhotonTargets.AllBuffered, Tools.GetGameOptions().m_PlayerName );
			} else {
				photonView.RPC( "SetPlayerName", PhotonTargets.AllBuffered, m_PlayerName );
			}
		}

		// The team colour tints both the status bar and the airborne trail.
		Color myColor = GameManager.GetInstance.GetTeamColor( GetPlayerTeam() );

		InitializeStatus( myColor );

		m_AirborneTrail = Instantiate(Resources.Load<ParticleSystem>("Prefabs/CharacterTrail"), collider.bounds.center, Quaternion.identity) as ParticleSystem;
		// Passing worldPositionStays as true keeps the trail at the collider's centre while it
		// becomes a child of the character.
		m_AirborneTrail.transform.SetParent( transform, true);
		m_AirborneTrail.startColor = myColor;
		
		// The invisibility effects are created without a parent and only if a prefab is assigned;
		// they are moved onto the character each time they play.
		if (m_DamageParticlesWhileInvisibleInstance == null && m_DamageParticlesWhileInvisible != null)
			m_DamageParticlesWhileInvisibleInstance = Instantiate(m_DamageParticlesWhileInvisible, transform.position, m_DamageParticlesWhileInvisible.transform.rotation) as ParticleSystem;

		if (m_ActionParticlesWhileInvisibleInstance == null && m_ActionParticlesWhileInvisible != null)
			m_ActionParticlesWhileInvisibleInstance = Instantiate(m_ActionParticlesWhileInvisible, transform.position, m_ActionParticlesWhileInvisible.transform.rotation) as ParticleSystem;
		
		if (m_ParticlesOnReappearInstance == null && m_ParticlesOnReappear != null)
			m_ParticlesOnReappearInstance = Instantiate(m_ParticlesOnReappear, transform.position, m_ParticlesOnReappear.transform.rotation) as ParticleSystem;
		
	}

	public override void PopulateData(UserAsset uAsset) {
		base.PopulateData (uAsset);

		// With database loading on, the minimum aiming power comes from the asset state at the
		// character's current level; otherwise the existing value stays.
		if (DbConfig.LOAD_DATA_FROM_DATABASE) {
			m_MinAimingPower = uAsset.assetState.GetFloatProperty (AssetStateProperty.MIN_POWER_PROPERTY, m_CurrentLevel);
		}
	}

	[RPC]
	public override void TakeDamageRPC(int amount, string attackerName, int attackerTeam){
		// While invincible, only an "INVULNERABLE!" popup is shown and the method returns before
		// the base call, so health, the status bar and the damage flash stay unchanged.
		if (m_bIsInvincible) {
			GameObject damageOffset = Instantiate(Resources.Load<GameObject>("Prefabs/DamageOffset")) as GameObject;
			damageOffset.transform.SetParent (GameObject.Find ("MainCanvas/DrawBelow").transform, false);
			
			FollowTarget2D followTarget = damageOffset.GetComponent<FollowTarget2D> ();
			followTarget.SetTarget (gameObject.transform); 
			
			Transform damageMessageObj = damageOffset.transform.FindChild ("DamageMessage");
			
			damageMessageObj.GetComponent<Text> ().text = "INVULNERABLE!";
			
			damageOffset.GetComponent<Animator> ().SetTrigger ("bShowMessage");
			return;
		}
		
		// The popup is placed under MainCanvas/DrawBelow and follows the character on screen.
		if(gameObject != null) {
			GameObject damageOffset = Instantiate(Resources.Load<GameObject>("Prefabs/DamageOffset")) as GameObject;
			damageOffset.transform.SetParent (GameObject.Find ("MainCanvas/DrawBelow").transform, false);
			
			FollowTarget2D followTarget = damageOffset.GetComponent<FollowTarget2D> ();
			followTarget.SetTarget (gameObject.transform); 
			
			Transform damageNumberObj = damageOffset.transform.FindChild ("DamageNumber");
			
			if(amount > 0) {
				damageNumberObj.GetComponent<Text> ().text = amount.ToString();

				damageOffset.GetComponent<Animator> ().SetTrigger ("bShowDamage");
				
			} else if (m_CurrentHealth < m_MaxHealth) {
				damageNumberObj.GetComponent<Text> ().text = (-amount).ToString();
				damageNumberObj.GetComponent<Text> ().color = Color.green;
				
				damageOffset.GetComponent<Animator> ().SetTrigger ("bShowDamage");
			}
		}

		// The base applies the amount, then the status bar is refreshed from the new health
		// fraction.
		base.TakeDamageRPC (amount, attackerName, attackerTeam);
		m_MyStatusUI.SetFillAmount (GetNormalizedHealth ());
		
		// The screen flash plays only in single player or for the locally owned player, and only
		// for real damage.
		if(!Tools.IsMultiplayerEnabled() || (photonView.isMine && gameObject == Tools.GetPlayer())) {
			if (amount > 0) {
				m_CanvasGO.transform.FindChild ("DamageIndicator").GetComponent<Animator> ().SetTrigger ("bFlashDamageIndicator");
			}
		}


		// While invisible, a one-shot burst is moved to the character and played so that the hit
		// can still be seen.
		if (m_bIsInvisible && m_DamageParticlesWhileInvisibleInstance != null) {
			m_DamageParticlesWhileInvisibleInstance.loop = false;
			m_DamageParticlesWhileInvisibleInstance.transform.position = this.transform.position;
			m_DamageParticlesWhileInvisibleInstance.Play();
		}
	}
	
	public void SetInvincibility(bool bIsInvincible) {
		m_bIsInvincible = bIsInvincible;
	}

	public void SetInvisibility(bool bIsInvisible) {
		// The reappear burst plays only on a change from invisible to visible, never on repeated
		// calls with the same value.
		if (m_ParticlesOnReappearInstance && !bIsInvisible  && m_bIsInvisible) {

			m_ParticlesOnReappearInstance.loop = false;
			m_ParticlesOnReappearInstance.transform.position = this.transform.position;
			m_ParticlesOnReappearInstance.Play();
		}


		m_bIsInvisible = bIsInvisible;
		// The event is sent only when the character becomes invisible, not when it reappears.
		if (bIsInvisible) {
			Singleton<EventManager>.GetInstance().SendEvent(EventID.OnCharacterSetInvisibilityTrue, this);
		}
	}

	public bool IsInvisibleOnRemoteClients() {
		// This is true only on clients that do not own this character.
		return !punComponent.isMine && m_bIsInvisible;
	}

	public bool IsInvisible() {
		return m_bIsInvisible;
	}

	/// <summary>
	/// Decides whether the player's release fires the active ability. If it does, the ability is
	/// checked for cooldown, the turn rules and analytics, and then it runs locally and is mirrored
	/// to other clients.
	/// </summary>
	public void Action() {
		bool takeAction = false;

		if (m_ActiveAbility == null) {
			return;
		}
		
		if(m_ActiveAbility.m_UseAimingLine) {
			// An aimed ability fires when power reaches the minimum; below it the release counts
			// as a cancel and nothing happens.
			if(m_CurrentPowerFactor >= m_MinAimingPower) {
				m_UsedPassiveAbility = false;
				takeAction = true;
			}
		} else {
			// Non-aimed abilities always fire. A passive one is also flagged, and the flag stays
			// until OnAnyPlayerTurnEnded clears it.
			if(m_ActiveAbility.GetAbilityType() == AbilityType.ePassive){
				m_UsedPassiveAbility = true;
			}
			takeAction = true;
		}

		if (takeAction) {
			// A cooldown above zero means the ability is not ready. The trajectory is hidden and,
			// for the local player, the camera offset is reset, and then nothing fires.
			if (m_ActiveAbility.GetCooldownPercent () > 0.0f) {
				m_ActiveAbility.DisableTrajectory();
				if(gameObject == Tools.GetPlayer()){
					Camera.main.GetComponent<CameraControl>().SetOffset( Vector3.zero );
				}
				return;
			}

			// Analytics uses the room name, or "singlePlayer" when no Photon room exists.
			string roomName = (PhotonNetwork.room == null) ? "singlePlayer" : PhotonNetwork.room.name;
			
			Analytics.GetInstance.LogMinigameEvent( roomName, null, "fireAt", m_ActiveAbility.name, gameObject.transform.position.ToString() );
			
			//NOT PLAYER'S TURN = RETURN
			if(Tools.GetGameOptions().m_EnableTurnBasedGameplay && !m_IsMyTurn){
				m_ActiveAbility.DisableTrajectory();
				return;
			}

			// The local run decides success. Other clients get ActionRPC without waiting, and
			// their return values are not used here.
			bool bAbilityExecutedSuccessfully = ActionRPC();

			if(Tools.IsMultiplayerEnabled()) {
				photonView.RPC("ActionRPC", PhotonTargets.Others);
			}
			if(bAbilityExecutedSuccessfully) {
				// Cooldowns are applied only when the local execution succeeded.
				ApplyCooldowns();

				// deselect ability so the UI doesn't show the indicator after the ability has been executed
				if (gameObject == Tools.GetPlayer())
				{
					SelectAbility( -1 );
				}
			}
		}
	}

	[RPC]
	public bool ActionRPC() {
		if (m_ActiveAbility == null) {
			return true;
		}

		// The third argument is true only on the owning copy, not on clones.
		bool bAbilityExecutedSuccessfully = m_ActiveAbility.TakeAction(m_CurrentAimVector, m_CurrentPowerFactor, !IsClone);
		m_ActiveAbility.DisableTrajectory();

		if (bAbilityExecutedSuccessfully && m_ActiveAbility.m_EndsTurn) {

			// Zeroing the turn timer for all clients, the action-taken event and the sound happen
			// only on the non-clone copy, so each happens once per action rather than once per
			// client.
			if(!IsClone){
				GameObject.Find( "MultiplayerManager" ).GetComponent<MultiplayerCloud>().GetComponent<PhotonView>().RPC ("SetTurnTimer", PhotonTargets.All, 0f, false );

				Singleton<EventManager>.GetInstance().SendEvent(EventID.OnLocalPlayerActionTaken, GetInstanceID());
			
				Singleton<AudioManager>.GetInstance().PlaySound(m_SFXActionTaken);
			}
		}
		// Abilities marked to show through invisibility play a one-shot burst at the character
		// while it is hidden.
		if (m_bIsInvisible && m_ActionParticlesWhileInvisibleInstance != null && m_ActiveAbility.m_ShowsThroughInvisiblity) {
			m_ActionParticlesWhileInvisibleInstance.loop = false;
			m_ActionParticlesWhileInvisibleInstance.transform.position = this.transform.position;
			m_ActionParticlesWhileInvisibleInstance.Play();
		}

		return bAbilityExecutedSuccessfully;
	}

	public void Aim(Vector2 aimVector2D, float power) {
		// The aim is applied locally at once. The Vector2 is cast to Vector3 for the RPC sent to
		// other clients.
		AimRPC(aimVector2D, power);

		if (gameObject == Tools.GetPlayer()) {
			if(Tools.GetGameOptions().m_StaticCamera && m_ActiveAbility != null)
				Camera.main.GetComponent<CameraControl>().ZoomFitPoints( transform.position, transform.position + Vector3.up * m_ActiveAbility.m_FixedZoom );

			// This uses the same threshold as Action: power below the minimum shows the indicator
			// and sets the cancel state, which GetCancelState reports.
			if(m_CurrentPowerFactor < m_MinAimingPower){
				//Disable power definition
				m_PlayerUI.ShowIndicator();
				m_CancelState = true;
				
			}else{
				//Enable power definition
				m_PlayerUI.HideIndicator();
				m_CancelState = false;
			}
		}

		if(Tools.IsMultiplayerEnabled()) {
			photonView.RPC("AimRPC", PhotonTargets.Others, (Vector3)aimVector2D, power);
		}
	}

	public bool GetCancelState(){
		return m_CancelState;
	}

	public void StartKnockback(Vector3 forceVector, float slideDuration){
		// The sender's current position is sent to every client, including this one, so that each
		// client starts the slide from the same spot.
		photonView.RPC("StartKnockbackRPC", PhotonTargets.All, transform.position, this.rigidbody.velocity, forceVector, slideDuration);

	}

	[RPC]
	public void StartKnockbackRPC(Vector3 curPosition, Vector3 curVelocity, Vector3 forceVector, float slideDuration){
		// The velocity is zeroed before the impulse so that the force acts from rest.
		SetKnockbackMaterial (true);
		transform.position = curPosition;
		rigidbody.velocity = Vector3.zero;
		rigidbody.AddForce (forceVector, ForceMode.Impulse);
		// Overlapping knockbacks keep the longer remaining time. Example: 1.5 s left and a new 0.8
		// s slide keeps 1.5 s.
		m_KnockbackDuration = Mathf.Max(m_KnockbackDuration, slideDuration);
		
		Camera.main.GetComponent<CameraControl> ().SetTarget (this.gameObject, OverviewTrigger.StopsMoving, 1.0f, false);

	}

	public void EndKnockback(){
		SetKnockbackMaterial (false);
		// Zeroing the duration makes IsInKnockback false and lets FixedUpdate control the velocity
		// again.
		m_KnockbackDuration = 0.0f;
		GetComponent<CapsuleCollider> ().material = m_InitialPhysicsMaterial;
	}

	public void SetKnockbackMaterial(bool setMaterialOn){
		if (setMaterialOn) {
			GetComponent<CapsuleCollider> ().material = m_KnockbackPhysicMaterial;
		} else {
			GetComponent<CapsuleCollider> ().material = m_InitialPhysicsMaterial;
		}
	}

	public bool IsInKnockback(){
		return m_KnockbackDuration > 0?true:false;
	}

	public void InitializeStatus(Color myColor){
		GameObject statusObj = (GameObject) Instantiate(Resources.Load<GameObject>("Prefabs/PlayerStatusUI"));
		
		statusObj.transform.SetParent (GameObject.Find ("MainCanvas/DrawBelow").transform, false);
		
		// The status bar is placed under the canvas rather than under the character, so OnDestroy
		// removes it explicitly.
		m_MyStatusUI = statusObj.GetComponent<StatusBarUI> ();
		
		SetStatusTarget (transform);

		Color activeColor;
		// The bar's active colour is green for the local player's team and white otherwise,
		// including when no local player exists yet.
		if (Tools.GetPlayer() && Tools.GetPlayer().GetComponent<NetworkCharacterView>() && 
		    GetPlayerTeam() == Tools.GetPlayer().GetComponent<NetworkCharacterView>().GetPlayerTeam()) {
			activeColor = Color.green;
		} else {
			activeColor = Color.white;
		}
		m_MyStatusUI.Initialize(GetClassName(), myColor, activeColor, GetPlayerTeam() );
		m_MyStatusUI.SetFillAmount (GetNormalizedHealth ());
		
	}

	/// <summary>
	/// Facing is read from the mesh's local yaw: below 90 means facing right (yaw 0), otherwise
	/// facing left (yaw 180). The mesh turns only when it is not already facing that way.
	/// FixedUpdate uses the same split at 90.
	/// </summary>
	public void LookLeft(){
		if (m_Mesh!=null) {
			if (m_Mesh.transform.localEulerAngles.y < 90) {
				m_Mesh.transform.localRotation = Quaternion.Euler(m_Mesh.transform.localEulerAngles.x, 180, m_Mesh.transform.localEulerAngles.z);
			}
		}
	}

	public void LookRight(){
		if (m_Mesh!=null) {
			if (m_Mesh.transform.localEulerAngles.y > 90) {
				m_Mesh.transform.localRotation = Quaternion.Euler(m_Mesh.transform.localEulerAngles.x, 0, m_Mesh.transform.localEulerAngles.z);
			}
		}
	}

	/// <summary>
	/// Casts three downward rays from the capsule's mid-height: one at the centre and one on each
	/// side at 1.1 radii. Any hit counts as grounded, and a missing capsule gives false. Example:
	/// with height 2 and radius 0.5, the rays start 1 unit up at x offsets of ±0.55, are 1.5 long,
	/// and reach 0.5 below the transform.
	/// </summary>
	public bool IsGrounded(){
		
		bool isGrounded = false;
		CapsuleCollider capsule = GetComponent<CapsuleCollider>();
		if (capsule) {
			
			Vector3 start = transform.position + new Vector3( 0f, capsule.height/2, 0 );
			float distanceToCast = (capsule.height/2) + 0.5f;
			
			Ray leftRay = new Ray( start + new Vector3(-capsule.radius*1.1f,0f,0f), Vector3.down);
			bool isOnLeftSide = Physics.Raycast(leftRay, distanceToCast);
			
			Ray ray = new Ray(start, Vector3.down);
			bool isOnMidSide = Physics.Raycast(ray, distanceToCast);
			
			Ray rightRay = new Ray( start + new Vector3(capsule.radius*1.1f,0f,0f), Vector3.down);
			bool isOnRightSide = Physics.Raycast(rightRay, distanceToCast);
			
			isGrounded = isOnLeftSide || isOnMidSide || isOnRightSide;
		}
		
		return isGrounded;
	}

	public override void ResetAbility() {
		if(gameObject == Tools.GetPlayer()) {
			m_PlayerUI.SelectButton(-1);
		}
	}

	public override void SelectAbilityFinalise() {
		if (gameObject == Tools.GetPlayer () && m_ActiveAbility != null && m_PlayerUI != null) {
			m_PlayerUI.SetIndicator( m_ActiveAbility.GetIndicator() );
		}
		if (m_ActiveParticles) {
			Destroy(m_ActiveParticles);
		}
	}

	/// <summary>
	/// Every turn end stops any knockback whatever its timer says, uses up one stun turn (Update
	/// removes the stun effect at zero or below), and clears the passive-ability flag.
	/// </summary>
	protected override void OnAnyPlayerTurnEnded(){
		if (IsInKnockback()) {
			EndKnockback();
		}
		m_StunTurnsRemaining--;
		m_UsedPassiveAbility = false;

		base.OnAnyPlayerTurnEnded ();
	}

	protected override void Update(){
		base.Update ();

		// The knockback timer counts down in real time and ends the slide as soon as it reaches
		// zero.
		if (m_KnockbackDuration > 0) {
			m_KnockbackDuration -= Time.deltaTime;

			if(m_KnockbackDuration <= 0.0f ){
				EndKnockback();
			}
		}

		var isGrounded = IsGrounded();

		if(m_Animator != null) {
			m_Animator.SetBool("isAirborne", !isGrounded);
		}

		// The trail emits only while the character is airborne and visible.
		if (isGrounded) { 
			m_AirborneTrail.enableEmission = false;
		} else {
			m_AirborneTrail.enableEmission = !m_bIsInvisible;
		}

		if (m_StunParticleInstanceGO != null) {
			// On clones, the stun effect is hidden while the character is invisible so that it
			// cannot reveal the character.
			if (IsInvisible () && IsClone) {
				m_StunParticleInstanceGO.SetActive (false);
			} else {
				m_StunParticleInstanceGO.SetActive (true);
			}

			if (m_StunTurnsRemaining <= 0) {
				Destroy(m_StunParticleInstanceGO);
				m_StunParticleInstanceGO = null;
			}
		}
	}

	void FixedUpdate(){
		
		// Skipped while vaulting or sliding, so that the knockback slide is not overwritten by the
		// fixed velocity.
		if (!m_Vaulting && m_KnockbackDuration <= 0.0f) {
		
			if(m_FixedVelocityEnabled){
				rigidbody.velocity = m_FixedVelocity;
			}
		
			// Ledge search runs only when the movement direction, worked out by VectorToDirection
			// with 0.2 as its threshold argument, matches the way the mesh faces.
			var moveDirection = Tools.VectorToDirection (rigidbody.velocity, 0.2f);
			var lookingAt = (m_Mesh.transform.localEulerAngles.y < 90 ? Vector3.right : Vector3.left);
			
			if (moveDirection == lookingAt) {
				FindLedge(moveDirection);
			}
		}
	}
	public float GetNormalizedHealth(){
		// Health is converted to float before dividing. Example: 45 of 60 gives 0.75.
		return (float)m_CurrentHealth / (float)m_MaxHealth;
	}

	public void ToggleStatus(bool visible){
		m_MyStatusUI.ToggleVisibility (visible);
	}

	public void SetStatusTarget(Transform target){
		m_MyStatusUI.SetTarget (target);
	}

	public bool GetMyTurn(){
		return m_IsMyTurn;
	}

	[RPC]
	public void SetMyTurn(bool bIsMyTurn){
		// The selection-changed event is sent only when the turn is given, not when it is taken
		// away.
		if (bIsMyTurn) {
			Singleton<EventManager>.GetInstance().SendEvent(EventID.OnCharacterSelectionChanged, this);
		}

		m_IsMyTurn = bIsMyTurn;

	}

	public override void KillCharacter(){
		
		// The death effect is spawned without a parent at the character's position, before the
		// base kill runs.
		if (m_DeathParticleSystem) {
			
			GameObject deathEffect = Instantiate(m_DeathParticleSystem) as GameObject;
			deathEffect.transform.position = gameObject.transform.position;
		}

		base.KillCharacter ();
	}

	public override void OnDestroy(){
		base.OnDestroy ();
		// Listeners get this view's instance ID, not the object itself.
		Singleton<EventManager>.GetInstance ().SendEvent (EventID.NetworkCharacterViewOnDestroy, GetInstanceID ());

		if (m_MyStatusUI != null) {
			Destroy(m_MyStatusUI.gameObject);
		}

		// The invisibility effects made in Start have no parent, so they go with the character, once a
		// burst still playing could end.
		if (m_DamageParticlesWhileInvisibleInstance != null)
			Destroy(m_DamageParticlesWhileInvisibleInstance.gameObject, m_DamageParticlesWhileInvisibleInstance.duration);
		if (m_ActionParticlesWhileInvisibleInstance != null)
			Destroy(m_ActionParticlesWhileInvisibleInstance.gameObject, m_ActionParticlesWhileInvisibleInstance.duration);
		if (m_ParticlesOnReappearInstance != null)
			Destroy(m_ParticlesOnReappearInstance.gameObject, m_ParticlesOnReappearInstance.duration);
	}

	public void TakeStunDamage(int turnsStunned) {
		// The stun sets every ability's cooldown to the stun length.
		for (int i = 0; i < m_AbilityInstances.Length; ++i) {
			m_AbilityInstances [i].SetCooldown (turnsStunned, false);
		}

		// An existing stun effect is replaced, so a new stun restarts both the visual and the turn
		// count. Example: 2 turns means two turn ends bring the counter to 0, and Update then
		// destroys the effect.
		if (m_StunParticleInstanceGO != null) {
			Destroy(m_StunParticleInstanceGO);
		}
		m_StunParticleInstanceGO = Instantiate(m_StunParticleSystem) as GameObject;
		m_StunParticleInstanceGO.transform.parent = transform;
		m_StunParticleInstanceGO.transform.localPosition = Vector3.zero;
		m_StunTurnsRemaining = turnsStunned;
	}

	public override void SetNameFinalise() {
		if (m_MyStatusUI != null) {
			m_MyStatusUI.SetPlayerName (GetClassName ());
		}
	}

	public override string GetClassName() {
		// The class name is the CharacterType enum name.
		return m_CharacterType.ToString ();
	}
	public override string GetClassNameArticle() {
		string defineArticle = "A";

		// "AN" is used when the enum name starts with an uppercase vowel, otherwise "A". Example:
		// the default Unknown gives "AN Unknown".
		if(m_CharacterType.ToString()[0] == 'A' || m_CharacterType.ToString()[0] == 'E' || m_CharacterType.ToString()[0] == 'I' || m_CharacterType.ToString()[0] == 'O' || m_CharacterType.ToString()[0] == 'U') {
			defineArticle += "N";
		}

		return defineArticle + " " + m_CharacterType.ToString();
	}

	/// <summary>
	/// Animation-event handler. The parameter string must split on single spaces into exactly three
	/// parts: the child transform name, then a Resources path or "ActiveAbility", then an attach
	/// flag.
	/// </summary>
	public void SpawnObjects(string parameters) {
		string[] splitParameters = parameters.Split(' ');
		if(splitParameters.Length != 3) {
			Debug.LogWarning(name + " triggered a SpawnObjects animation event with " + splitParameters.Length + " parameters, expected 3. ABORTING!");
			return;
		}

		string attachParentName = splitParameters[0];
		string objectToSpawn = splitParameters[1];
		bool attach;
		GameObject newObject;

		//Special case: spawn object from this character's active ability.
		if(objectToSpawn == "ActiveAbility") {
			if(m_ActiveAbility != null && m_ActiveAbility.m_SpawnableObject != null) {
				newObject = Instantiate(m_ActiveAbility.m_SpawnableObject) as GameObject;
			} else {
				if(m_ActiveAbility == null) {
					Debug.LogWarning(name + " triggered a SpawnObjects animation event using ActiveAbility, but there is no active ability. ABORTING!");
				} else {
					Debug.LogWarning(name + " triggered a SpawnObjects animation event using ActiveAbility, but " + m_ActiveAbility.name + " is not set up with a Spawnable Object. ABORTING!");
				}
				return;
			}
		} else {
			newObject = Instantiate(Resources.Load<GameObject>(objectToSpawn)) as GameObject;
			if(newObject == null) {
				Debug.LogWarning(name + " triggered a SpawnObjects animation event, but the resource " + objectToSpawn + " could not be found. ABORTING!");
				return;
			}
		}
		
		// bool.TryParse accepts "true" or "false" in any letter case.
		if(!bool.TryParse(splitParameters[2], out attach)) {
			Debug.LogWarning(name + " triggered a SpawnObjects animation event, but " + splitParameters[2] + " is not a boolean value. ABORTING!");
			return;
		}

		bool foundParent = false;
		// The search includes the root transform. Every child with the matching name is handled,
		// so when names repeat, the last match decides the final parent or pose.
		Transform[] allChildren = GetComponentsInChildren<Transform>();
		foreach(Transform child in allChildren) {
			if(child.name == attachParentName) {
				if(attach) {
					newObject.transform.SetParent(child, false);
					m_AttachedObjects.Add(newObject);
				} else {
					newObject.transform.position = child.transform.position;
					newObject.transform.rotation = child.transform.rotation;
				}
				foundParent = true;
			}
		}

		// When invisible and no matching child exists, the object is moved far off to z = -500
		// instead of logging a warning.
		if(!foundParent){
			if(m_bIsInvisible){
				newObject.transform.position = new Vector3(0,0,-500);
			}else{
				Debug.LogWarning(name + " triggered a SpawnObjects animation event, but no objects matching " + attachParentName + " were found in this character!");
			}
		}
	}

	/// <summary>
	/// Only attached objects are destroyed; objects that were only placed at a child stay in the
	/// scene.
	/// </summary>
	public void DetachObjects() {
		foreach(GameObject attachedObject in m_AttachedObjects) {
			Destroy(attachedObject);
		}

		m_AttachedObjects.Clear();
	}
	
	public bool UsedPassiveAbility() {
		return m_UsedPassiveAbility;
	}
}
