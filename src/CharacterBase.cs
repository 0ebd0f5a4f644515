/*
 * Drives a networked game character: health and healing, ability selection, aiming and firing,
 * knockback, ledge vaulting and its floating status bar. Most public actions (Aim, Action,
 * SelectAbility, TakeDamage) run their matching RPC method locally and then, in multiplayer, send
 * the same RPC through Photon to the other clients. Knockback is the exception, and it goes to all
 * clients, including the sender. AimRPC stores the aim vector and power that ActionRPC later uses,
 * so aiming must come before firing. Abilities are built from prefabs either in Start or, when
 * database loading is on, in PopulateData; InitializeStatus must run before anything touches the
 * status bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using KiwiCommonDatabase;

/* CharacterBase class
 * Handles general functionality of characters.
 * Components: General health/damage.
 */
public class CharacterBase : Photon.MonoBehaviour {
	/// <summary>
	/// Prefabs that must each carry an Ability component; PopulateData replaces this array when
	/// data comes from the database.
	/// </summary>
	public GameObject[] m_Abilities;
	public int m_CurrentLevel = 1;
	/// <summary>
	/// Start overwrites this with m_CurrentHealth, so the starting health set on the component acts
	/// as the maximum; PopulateData may set it again from the database.
	/// </summary>
	public int m_MaxHealth;
	protected Ability[] m_AbilityInstances;
	/// <summary>
	/// Null means nothing is selected, and AimRPC and ActionRPC then do nothing.
	/// </summary>
	protected Ability m_ActiveAbility;
	protected Vector3 m_CurrentAimVector;
	protected float m_CurrentPowerFactor;
	/// <summary>
	/// Power below this value hides the trajectory instead of aiming, and makes Aim show the player
	/// indicator.
	/// </summary>
	protected float m_MinPowerFactor = 0.2f;
	protected GameObject m_Mesh, m_Emitter, m_ActiveParticles;
	protected Vector3 m_PerfectAimVector;
	protected float m_PerfectPower;
	protected Vector3 m_LastPosition;
	public int m_CurrentHealth;
	public GameObject m_StunParticleSystem;
	public PhysicMaterial m_KnockbackPhysicMaterial;
	protected PhysicMaterial m_InitialPhysicMaterial;
	/// <summary>
	/// Seconds of knockback left; Update counts it down, and while it is positive FixedUpdate skips
	/// ledge checks.
	/// </summary>
	protected float m_KnockbackDuration;
	protected float m_FallingVelocityThreshold = 23.0f;
	protected int m_FallingDmg = 30;
	
	protected PlayerUI m_PlayerUI;
	protected StatusBarUI m_MyStatusUI;
	protected GameOptions m_GameOptions;
	protected Animator m_Animator;
	
	/// <summary>
	/// True while the Vault coroutine runs, so FixedUpdate cannot start a second vault.
	/// </summary>
	protected bool m_Vaulting = false;
	protected LayerMask m_VaultMask;
	
	protected string m_PlayerName;
	protected int m_TeamID;
	
	/// <summary>
	/// Starts true, so a character can act until a turn system calls SetMyTurn(false); Action only
	/// checks this when turn-based play is on.
	/// </summary>
	protected bool m_IsMyTurn = true;
	
	// Check wether character sits on the floor
	public bool IsGrounded(){
		// Casts three downward rays from mid-height of the capsule: one at the centre and one 1.1
		// radii to each side along world x. Each ray reaches half the height plus 0.5. For height
		// 2 and radius 0.5, the rays start 1 unit up at x-0.55, x and x+0.55 and reach 0.5 below
		// the transform. A hit by any ray counts, and the result is false with no capsule.
		bool groundedCheck = false;
		CapsuleCollider cCollider = GetComponent<CapsuleCollider>();
		
		if (cCollider!= null){
			Vector3 charPos = transform.position + new Vector3(0, cCollider.height/2, 0);
			float distance = cCollider.height/2 + 0.5f;
		    Ray leftRay = new Ray( charPos + new Vector3(-cCollider.radius*1.1f,0,0), Vector3.down );
			bool isHitLeft = Physics.Raycast(leftRay, distance);
			
			Ray centerRay = new Ray( charPos, Vector3.down );
		    bool isHitCenter = Physics.Raycast(centerRay, distance);
			
			Ray rightRay = new Ray( charPos + new Vector3(cCollider.radius*1.1f,0,0), Vector3.down );
			bool isHitRight = Physics.Raycast(rightRay, distance);
			
			groundedCheck = isHitLeft || isHitCenter || isHitRight;
		}
		
		return groundedCheck;
	}
	
	protected virtual void Start () {
		
		// Seeds the position Update compares against, only for the owning client.
		if(Tools.IsMultiplayerEnabled() && photonView != null && photonView.isMine)
		{
			m_LastPosition = transform.position;
		}
		// Needs a "MainCanvas" object that carries a PlayerUI.
		m_PlayerUI = GameObject.Find("MainCanvas").GetComponent("PlayerUI") as PlayerUI;
		m_GameOptions = Tools.GetGameOptions();
		m_Mesh = transform.FindChild("Mesh").gameObject;
		m_Emitter = transform.FindChild("Emitter").gameObject;
		m_PerfectAimVector = Vector3.zero;
		m_PerfectPower = 0;
		m_MaxHealth = m_CurrentHealth;
		
		m_Animator = gameObject.GetComponent<Animator>();
		
		// Instantiate this character's abilities
		if(!DbConfig.LOAD_DATA_FROM_DATABASE)
		{
			UpdateAbilityInstances();
			SelectAbility(0);
		}
		
		// Remote copies are disabled, so Update and FixedUpdate stop running there; ActionRPC also
		// checks this flag.
		if(Tools.IsMultiplayerEnabled() && !photonView.isMine)
		{
			enabled = false;
		}
		
		m_InitialPhysicMaterial = GetComponent<CapsuleCollider>().material;
		// Single-layer mask for the World layer, used by FindLedge's raycast.
		m_VaultMask = 1 << LayerMask.NameToLayer("World");
	}
	
	/// <summary>
	/// Only acts with database loading on. It finds the AssetProperty rows that name this character
	/// as owner. Each row's assetId picks an ability, its "last" AssetState and the prefab at
	/// Resources/Prefabs/&lt;assetId&gt;.
	/// </summary>
	public virtual void PopulateData(UserAsset uAsset){
		if(DbConfig.LOAD_DATA_FROM_DATABASE)
		{
			string characterId = uAsset.asset.id;
			m_CurrentLevel = uAsset.level;
			m_MaxHealth = uAsset.assetState.GetIntProperty(AssetStateProperty.MAX_HEALTH_PROPERTY, m_CurrentLevel);

			KDbQuery<AssetProperty> query = new KDbQuery<AssetProperty>(new DbOpEq("name", AssetProperty.OWNER_PROPERTY), 
											new DbOpEq("value", characterId));
											
			List<AssetProperty> ownerProperties = 
			DatabaseManager.GetDbHelperInstance().QueryForAll<AssetProperty>(query);
			
			List<Asset> abilityAssetList= new List<Asset>();
			List<AssetState> abilityAssetStateList = new List<AssetState>();

			// Array sized to the ownership rows, so i runs in step with the state list.
			m_Abilities = new GameObject[ownerProperties.Count];
			int i=0;
			foreach(AssetProperty ownerProperty in ownerProperties)
			{
				KDbQuery<AssetState> stateQuery = new KDbQuery<AssetState>(new DbOpEq(AssetState.ASSET_ID_COLUMN, ownerProperty.assetId),
													new DbOpEq(AssetState.NAME_COLUMN, "last"));
													
				AssetState abilityAssetState = DatabaseManager.GetInstance().GetDbHelper().
																QueryForFirst<AssetState>(stateQuery);
				Asset abilityAsset = abilityAssetState.asset;
				abilityAssetStateList.Add(abilityAssetState);
				abilityAssetList.Add(abilityAsset);
				
				GameObject abilityPrefab = 
				Resources.Load("Prefabs/"+ownerProperty.assetId, typeof(GameObject)) as GameObject;
				m_Abilities[i] = abilityPrefab;
				i++;
			}
			
			// Instances must exist before they can be filled. Index j matches i because both loops
			// walk the same order.
			UpdateAbilityInstances();
			
			//populate with data from db
			int j = 0;
			foreach(Ability ab in m_AbilityInstances)
			{
				UserAsset uAsst = new UserAsset();
				uAsst.assetState = abilityAssetStateList[j];
				// Abilities take the character's level rather than a level of their own.
				uAsst.level = m_CurrentLevel;
				ab.PopulateData(uAsst);
				j++;
			}
			SelectAbility(0);
		}
	}
	
	private void UpdateAbilityInstances() {
		m_AbilityInstances = new Ability[m_Abilities.Length];
		for(int i = 0; i < m_Abilities.Length; i++) 
		{
			// Each entry is a copy of the prefab's Ability component, and the whole array is
			// replaced on every call.
			m_AbilityInstances[i] = 
				Instantiate(m_Abilities[i].GetComponent<Ability>()) as Ability;
			m_AbilityInstances[i].SetInvoker(transform);
			
			// Only the local player's abilities get an aim indicator.
			if(gameObject == Tools.GetPlayer())
			{
				m_AbilityInstances[i].CreateIndicator();
			}
		}
	}
	
	// Update is called once per frame
	protected void Update () 
	{
		// Nothing ticks until the multiplayer match has started.
		if(Tools.IsMultiplayerEnabled() && !Tools.HasMultiplayerStarted())
		{
			return;
		}
		
		// Updates the stored position only after a move of more than 0.1 units.
		if(Tools.IsMultiplayerEnabled() && photonView.isMine && Vector3.Distance(m_LastPosition, transform.position) > 0.1f)
		{
			m_LastPosition = transform.position;
		}
		
		if(m_KnockbackDuration > 0) {
			m_KnockbackDuration -= Time.deltaTime;
			// Crossing zero ends the knockback. Remote copies are disabled and rely on the owner's
			// EndKnockback RPC.
			if(m_KnockbackDuration <= 0) {
				EndKnockback();
			}
		}
	}
	
	public void Aim(Vector2 aimVector2D, float power) {
		// Runs locally first, so m_CurrentPowerFactor is current for the indicator check below.
		AimRPC(aimVector2D, power);
		
		if(gameObject == Tools.GetPlayer()) 
		{
			if(m_CurrentPowerFactor < m_MinPowerFactor) 
			{
				m_PlayerUI.ShowIndicator();
			} 
			else {
				m_PlayerUI.HideIndicator();
			}
		}
		
		if(Tools.IsMultiplayerEnabled()) 
		{
			// The Vector2 is widened to a Vector3 with z = 0 for sending.
			photonView.RPC("AimRPC",PhotonTargets.Others, (Vector3)aimVector2D, power);
		}
	}
	
	[RPC]
	public void AimRPC(Vector3 aimVector2D, float power) {
		if(!m_ActiveAbility) {
			return;
		}
		
		// Maps 2D input to local space: x becomes forward (z), y stays up, and local x is zero.
		// For example, (1, 0) becomes local (0, 0, 1), then TransformDirection turns it into world
		// space.
		aimVector2D = new Vector3(0.0f, aimVector2D.y, aimVector2D.x);
		
		m_CurrentAimVector = transform.TransformDirection(aimVector2D);
		m_CurrentAimVector.Normalize();
		
		m_CurrentPowerFactor = power;
		// Power is still stored below the minimum, and ActionRPC fires with it later.
		if(m_CurrentPowerFactor < m_MinPowerFactor) 
		{
			m_ActiveAbility.DisableTrajectory();
			return;
		}
		
		m_ActiveAbility.Aim(m_CurrentAimVector, m_CurrentPowerFactor);
	}
	
	public void LookLeft(){
		 if (m_Mesh != null){
				// Flips the mesh yaw to 180; the 90-degree test stops it rotating when it already
				// faces that way.
				if (m_Mesh.transform.localEulerAngles.y < 90){
						m_Mesh.transform.localRotation = Quaternion.Euler(m_Mesh.transform.localEulerAngles.x, 180, m_Mesh.transform.localEulerAngles.z);
				}
			}
    }
   
	public void LookRight()
    {
         if (m_Mesh != null){
				// Flips the mesh yaw back to 0 only when it currently faces the other way.
				if (m_Mesh.transform.localEulerAngles.y > 90){
	                	m_Mesh.transform.localRotation = Quaternion.Euler(m_Mesh.transform.localEulerAngles.x, 0, m_Mesh.transform.localEulerAngles.z);
				}
			}
    }
	
	public void Action() {
		// In turn-based play, acting with any ability except jump or walk sets the turn timer to
		// zero on every client, which ends the turn.
		if (Tools.GetGameOptions().m_EnableTurnBasedGameplay == true){
			if (m_IsMyTurn == false){
				return;
			}
			else{
				// Not incrementing turn in this case, because walking and jumping is free
				if (m_ActiveAbility != null && m_ActiveAbility.GetAbilityType() != AbilityType.eJump && m_ActiveAbility.GetAbilityType() != AbilityType.eWalk){	
					
					MultiplayerCloud multiplayerCloud = (GameObject.Find("MultiplayerManager").GetComponent("MultiplayerCloud")) as MultiplayerCloud;
					multiplayerCloud.GetComponent<PhotonView>().RPC("SetTurnTimer",PhotonTargets.All, 0.0f, false);
				}
			}
		}
		
		// Fires locally first, and only this local result decides the cooldowns.
		bool hasTakenAction = ActionRPC();
		if(Tools.IsMultiplayerEnabled()) 
		{
			photonView.RPC("ActionRPC", PhotonTargets.Others);
		}
		
		if(hasTakenAction) 
		{
			ApplyCooldowns();
		}
		
		
		
		
		// After acting, the local player is deselected and the camera returns to overview.
		if(gameObject == Tools.GetPlayer()) 
		{
			SelectAbility(-1);
			(Camera.main.GetComponent("CameraControl") as CameraControl).EnableOverview();
		}
		
		
	}
	
	[RPC]
	public bool ActionRPC() {
		
		if(m_ActiveAbility == null) {
			return false;
		}

		
		
		m_ActiveAbility.DisableTrajectory();

		// The third argument is false on remote copies (disabled in Start) and true on the enabled
		// one.
		if (enabled == false){
			return m_ActiveAbility.TakeAction(m_CurrentAimVector, m_CurrentPowerFactor, false);}
		else{
			return m_ActiveAbility.TakeAction(m_CurrentAimVector, m_CurrentPowerFactor, true);}
	}
	
	private void ApplyCooldowns() {
		// Needs m_ActiveAbility set. Action calls this only when ActionRPC returned true, which
		// requires it. The fired ability gets its self cooldown and every other ability gets its
		// other cooldown.
		for(int i = 0; i < m_AbilityInstances.Length; i++){
			if(m_ActiveAbility == m_AbilityInstances[i]){
				m_AbilityInstances[i].SetCooldown(m_ActiveAbility.m_SelfCooldown, false);
			}
			else {
				m_AbilityInstances[i].SetCooldown(m_ActiveAbility.m_OtherCooldown, false);			
			} 
		}
	}
	
	// MARK: Methods regarding abilities
	public virtual void SelectAbility(int index) {
		SelectAbilityRPC(index);
		
		if(Tools.IsMultiplayerEnabled()) 
		{
			photonView.RPC("SelectAbilityRPC", PhotonTargets.Others, index);
		}
	}
	
	[RPC]
	public virtual void SelectAbilityRPC(int index) {
		
		if(index < 0) { // -1 index means no ability selected
			m_ActiveAbility = null;
			if(gameObject == Tools.GetPlayer()) 
			{
				m_PlayerUI.SelectButton(index);
			}
			return;
		}
		
		// An out-of-range index, or a call before any abilities exist, is ignored.
		if(m_AbilityInstances == null || index >= m_AbilityInstances.Length) {
			return;
		}
		
		// Selecting the active ability again toggles it off.
		if(m_AbilityInstances[index] == m_ActiveAbility) {
			m_ActiveAbility = null; // Deselect ability, which means to start camera overview
			if(gameObject == Tools.GetPlayer()) 
			{
				(Camera.main.GetComponent("CameraControl") as CameraControl).EnableOverview();
			}
			return;
		} 
		
		if(gameObject == Tools.GetPlayer()) 
		{
			(Camera.main.GetComponent("CameraControl") as CameraControl).DisableOverview();
		}
		
		m_ActiveAbility = m_AbilityInstances[index];	
		
		
		if(gameObject == Tools.GetPlayer()) 
		{
			m_PlayerUI.SetIndicator(m_ActiveAbility.GetIndicator());
		}
		
		if(m_ActiveParticles) 
		{
			Destroy(m_ActiveParticles);
		}
		
		// Runs last so the ability sees itself as active.
		m_ActiveAbility.OnSelectAbility();
	}
	
	public void TakeDamage(int amount) {
		TakeDamageRPC(amount);
		if(Tools.IsMultiplayerEnabled()) 
		{
			// OthersBuffered replays the damage to clients that join later.
			photonView.RPC("TakeDamageRPC", PhotonTargets.OthersBuffered, amount);
		}
	}
	
	[RPC]
	public virtual void TakeDamageRPC(int amount) {
		// Positive amount indicates damage, negative indicates heals
		if(amount > 0) {
			// This is damage, limit to current health
			amount = Mathf.Clamp(amount, 0, m_CurrentHealth);
		} else {
			// This is health, limit to recoverable health
			amount = Mathf.Clamp(amount, m_CurrentHealth - m_MaxHealth, 0);
		}
		
		// Damage is clamped to the current health, and healing to the missing health. With health
		// 20, damage 50 becomes 20 and leaves 0. With health 90 of 100, a heal of -30 becomes -10
		// and reaches 100.
		m_CurrentHealth -= amount;
		// Requires InitializeStatus to have created the status bar.
		m_MyStatusUI.SetFillAmount(GetNormalizedHealth());

		// Kill off character if this hit takes health to zero
		bool isPlayer = gameObject == Tools.GetPlayer();
		// Only a positive hit that reaches zero is reported as a kill, so a zero amount at zero
		// health kills nothing.
		if(m_CurrentHealth == 0 && amount > 0) {
			GameManager.GetInstance.ReportCharacterDamage(m_TeamID, amount, true, isPlayer);
			KillCharacter();
		} else {
			GameManager.GetInstance.ReportCharacterDamage(m_TeamID, amount, false, isPlayer);
		}
	}
	
	public void TakeStunDamage(float duration) {
		// Disable all abilities for the duration
		for(int i = 0; i < m_AbilityInstances.Length; i++){
			// Stuns by putting every ability on a cooldown equal to the duration. This runs
			// locally only, with no RPC.
			m_AbilityInstances[i].SetCooldown(duration, false);
		}
		
		// Add a particle system while stunned
		
		GameObject particleInstance = 
			Instantiate(m_StunParticleSystem) as GameObject;
		// The particles are parented at the character's origin so they follow it.
		particleInstance.transform.parent = transform;	
		particleInstance.transform.localPosition = Vector3.zero;
	}
	
	public void StartKnockback(Vector3 forceVector, float slideDuration) {
		if (Tools.IsMultiplayerEnabled() == false)
		{
			StartKnockbackRPC(forceVector, slideDuration);
		}
		else{
			// In multiplayer, sending to All means the sender applies the knockback through Photon
			// too.
			photonView.RPC("StartKnockbackRPC",PhotonTargets.All,forceVector,slideDuration);
		}
	} 
	
	[RPC]
	public void StartKnockbackRPC(Vector3 forceVector, float slideDuration) {

		// Taking the maximum means a shorter knockback never cuts an ongoing one short.
		m_KnockbackDuration = Mathf.Max(m_KnockbackDuration, slideDuration);
		PhysicMaterial myPhysics = this.GetComponent<CapsuleCollider>().material;
		if(myPhysics != m_KnockbackPhysicMaterial) {
			GetComponent<CapsuleCollider>().material = m_KnockbackPhysicMaterial;
		}
		// VelocityChange applies the vector directly as velocity, ignoring mass.
		rigidbody.AddForce(forceVector, ForceMode.VelocityChange);
	}
	
	public void EndKnockback() {
		if(!Tools.IsMultiplayerEnabled())
		{
			EndKnockbackRPC();
		}
		else if(photonView.isMine)
		{
			// Only the owner broadcasts the end, which keeps all clients in step.
			photonView.RPC("EndKnockbackRPC", PhotonTargets.All);
		}
	}
	
	[RPC]
	public void EndKnockbackRPC() {
		m_KnockbackDuration = 0;
		// Restores the material captured in Start.
		GetComponent<CapsuleCollider>().material = m_InitialPhysicMaterial;
	}
	
	// MARK: User Interface elements
	public void InitializeStatus(Color myColor) {

		// Needs Resources/Prefabs/PlayerStatusUI and a "MainCanvas/DrawBelow" object; SetParent
		// with false keeps the prefab's local layout.
		GameObject statusUI = Instantiate(Resources.Load("Prefabs/PlayerStatusUI", typeof(GameObject))) as GameObject;
		statusUI.transform.SetParent(GameObject.Find("MainCanvas/DrawBelow").transform,false);
		
		m_MyStatusUI = statusUI.GetComponent("StatusBarUI") as StatusBarUI;
		SetStatusTarget(transform);
		
		Color textColor;
		if(gameObject == Tools.GetPlayer()) 
		{
			textColor = Color.green;
		} 
		else {
			textColor = Color.white;
		}
		
		m_MyStatusUI.Initialize(m_PlayerName, myColor, textColor, GetPlayerTeam());
		m_MyStatusUI.SetFillAmount(GetNormalizedHealth());
	}
	
	public void KillCharacter() {
		if(gameObject == Tools.GetPlayer()) 
		{
			(Camera.main.GetComponent("CameraControl") as CameraControl).EnableOverview();
		}
		
		if(!Tools.IsMultiplayerEnabled()) 
		{
			Destroy (gameObject);
		} 
		else if(photonView.isMine) 
		{
			// PhotonNetwork.Destroy removes the character on every client, so only the owner calls
			// it.
			PhotonNetwork.Destroy(gameObject);
		}
	}
	
	//falling objects
	void FixedUpdate(){
		if (m_Vaulting == false && m_KnockbackDuration <= 0){
			// Checks for ledges only when the character is neither vaulting nor knocked back and
			// the helper returns a non-zero direction.
			Vector3 direction = Tools.VectorToDirection(rigidbody.velocity,0.0f);
			if (direction != Vector3.zero){
				FindLedge(direction);
			}
		}
	}
	
	public void FindLedge(Vector3 direction){
		
		float height = 0f;
		// The probe starts 1.5 radii ahead, one capsule height above the transform, and casts down
		// that same height onto the World layer.
		Vector3 directionOffset = direction * ((CapsuleCollider)collider).radius * 1.5f;
		float playerHeight = ((CapsuleCollider)collider).height;
		Vector3 startPoint = transform.position + directionOffset + new Vector3(0, playerHeight, 0);
		
		RaycastHit hit;

		if(Physics.Raycast(startPoint, Vector3.down, out hit, playerHeight, m_VaultMask)) {
			// Height of the obstacle top above the feet. With capsule height 2 and a hit at
			// distance 1.4, the height is 0.6; with radius 0.5 that is enough to vault.
			height = playerHeight - hit.distance;
		}
		
		if (height >= ((CapsuleCollider)collider).radius){
			StartCoroutine(Vault(height, direction));
			
			Debug.DrawLine(startPoint, hit.point, Color.green, 1.0f);
		}		
	}		
	
	public IEnumerator Vault(float height, Vector3 direction){
	
		m_Vaulting = true;

		float gravity = -1.0f * Physics.gravity.y;  
		// The launch speed gives an apex of twice the ledge height, from v = sqrt(2·g·2h).
		// timeToFall is the drop of h from that apex back to ledge height. For g 9.81 and h 0.6: v
		// ≈ 4.85, apex ≈ 0.49 s, fall ≈ 0.35 s, total ≈ 0.85 s.
		float initialVelocity = Mathf.Sqrt(2.0f * gravity * height * 2.0f); 
		float timeToApex = initialVelocity / gravity;
		float timeToFall = Mathf.Sqrt(2.0f * height / gravity);
		float totalTime = timeToApex + timeToFall; 
		
		rigidbody.velocity = new Vector3(0, initialVelocity, 0);

		while(totalTime > 0){
			totalTime -= Time.deltaTime;
			// A small forward push on each physics step carries the character onto the ledge.
			rigidbody.AddForce(direction * 4f); 
			yield return new WaitForFixedUpdate();
		}	
		
		m_Vaulting = false;
	}
	
	[RPC]
	public void EnableAI(bool bShouldActivate) {
		AIBase myAI = transform.GetComponent<AIBase>();
		if(myAI != null) {
			myAI.enabled = bShouldActivate;
		}
	}
	
	// MARK: Tidying up
	protected void OnDestroy() {
		if(m_MyStatusUI != null) {
			// The status bar sits under the canvas, not this object, so it must be removed
			// separately.
			Destroy(m_MyStatusUI.gameObject);
		}
	}
	
	// MARK: Getters and Setters
	public Ability GetAbility(int index) {
		// Throws for an index outside the instance array.
		return m_AbilityInstances[index];
	}
	
	public Ability GetActiveAbility() {
		return m_ActiveAbility;
	}
	
	public GameObject GetStatusUI() {
		return m_MyStatusUI.gameObject;
	}

	public Animator GetAnimator() {
		return m_Animator;
	}
	
	public string GetPlayerName() {
		return m_PlayerName;
	}
	
	[RPC]
	public void SetPlayerName(string playerName) {
		m_PlayerName = playerName;
	}
	
	public int GetPlayerTeam() {
		return m_TeamID;
	}
	
	[RPC]
	public void SetPlayerTeam(int teamID) {
		m_TeamID = teamID;
	}
	
	public float GetMinPower(){
		return m_MinPowerFactor;
	}
	
	public float GetNormalizedHealth() {
		// A zero maximum gives NaN or infinity rather than an exception.
		return (float) m_CurrentHealth / (float) m_MaxHealth;
	}
	
	public void ToggleStatus(bool visible) {
		m_MyStatusUI.ToggleVisibility(visible);
	}
	
	public void SetStatusTarget(Transform target) {
		m_MyStatusUI.SetTarget(target);
	}
	
	public bool GetMyTurn(){
		return m_IsMyTurn;
	}
	
	public void SetMyTurn(bool bIsMyTurn){
		m_IsMyTurn = bIsMyTurn;
	}
}
