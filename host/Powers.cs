// The abilities each character prefab holds after its first five, with the items they spawn, and the level's gameplay
// objectives, as the project's prefabs and level would hold them.
using System;
using UnityEngine;

public static partial class Assets
{
	static void Powers(GameObject arrow, GameObject bomb)
	{
		GameObject stun = EngineHost.NewPrefab("StunParticles");

		// Archer: a volley of an arrow and a bomb at once; a grappling arrow whose hook, left where it lands, pulls the archer.
		GameObject hook = Item("GrappleHook", false, typeof(PullInvoker));
		hook.GetComponent<PullInvoker>().m_PullPower = 10f;
		GameObject grapple = Item("GrappleArrow", true, typeof(ContactTrigger), typeof(SpawnItem));
		grapple.GetComponent<SpawnItem>().m_Item = hook;
		Add("Archer", stun, Ability<Multitask>("Volley", a => a.m_Abilities = new[] { Ability<Shoot>("VolleyArrow", s => s.m_Item = arrow), Ability<Throw>("VolleyBomb", t => t.m_Item = bomb) }),
			Ability<Shoot>("Grapple", a => a.m_Item = grapple));

		// Wizard: a warp that leaves a field hurting the other side each turn; a frost bolt that stuns where it hits or where its
		// range ends.
		GameObject field = Item("WarpField", false, typeof(TakeActionOverTime), typeof(AreaOfEffect));
		field.GetComponent<AreaOfEffect>().m_Radius = 3f;
		field.GetComponent<AreaOfEffect>().m_Damage = 10f;
		GameObject ghost = EngineHost.NewPrefab("WarpGhost");
		ghost.AddComponent<MeshRenderer>().material = new Material();
		GameObject frost = Item("FrostBolt", true, typeof(ContactTrigger), typeof(Stun), typeof(DistanceTrigger));
		frost.GetComponent<ContactTrigger>().TakeActionOnTrigger = false;
		frost.GetComponent<ObjectDestroyer>().ExecuteActionOnThisBeforeDeath = frost.GetComponent<Stun>();
		frost.GetComponent<Stun>().m_StunDuration = 2f;
		frost.GetComponent<DistanceTrigger>().m_DistanceToLive = 10f;
		Add("Wizard", stun, Ability<Teleport>("Warp", a => { a.m_ExplosivePackage = field.name; a.m_Ghost = ghost; a.m_InvalidLayers = 1 << LayerMask.NameToLayer("Player");
			a.m_ValidColor = Color.green; a.m_InvalidColor = Color.red; a.m_SourceParticles = a.m_DestinationParticles = EngineHost.NewPrefab("WarpParticles"); }),
			Ability<Shoot>("Frost", a => a.m_Item = frost));

		// Shadow: vanishing for two turns (TurnInvisible's own duration); a planned sneak along the ground, which walks to
		// the target it leaves.
		GameObject target = Item("SneakTarget", false, typeof(WalkInvoker));
		GameObject sneak = Ability<PlannedWalk>("Sneak", a => { a.m_WalkTarget = target; a.m_MaxWalkDistance = 8; a.m_CollisionLayers = 1 << LayerMask.NameToLayer("World") | 1 << LayerMask.NameToLayer("Player");
			a.m_EndsTurn = false; a.m_OverviewTrigger = OverviewTrigger.StopsMoving; });
		Add("Shadow", stun, Ability<TurnInvisible>("Vanish", null), sneak);

		// Jester: a decoy that blows up when hurt or after three turns; a mine, armed after a second, that blinks and blows up
		// near a character; a tumble that jumps when aimed up and sneaks when aimed along the ground.
		GameObject decoy = Item("JesterDecoy", false, typeof(Rigidbody), typeof(CapsuleCollider), typeof(DamageTrigger), typeof(TimeTrigger), typeof(Explosive));
		decoy.GetComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
		decoy.GetComponent<DamageTrigger>().m_Health = 10;
		decoy.GetComponent<DamageTrigger>().TakeActionOnTrigger = decoy.GetComponent<TimeTrigger>().TakeActionOnTrigger = true;
		decoy.GetComponent<TimeTrigger>().m_TimeToLive = 3f;
		decoy.GetComponent<Explosive>().m_DamageAtCenter = 20;
		GameObject mine = Item("JesterMine", true, typeof(SphereCollider), typeof(ProximityTrigger), typeof(MeshRenderer), typeof(Blink), typeof(Explosive));
		mine.layer = LayerMask.NameToLayer("Ignore Raycast");
		mine.GetComponents<SphereCollider>()[1].isTrigger = true;
		mine.GetComponents<SphereCollider>()[1].radius = 2f;
		mine.GetComponent<ProximityTrigger>().m_LayerMask = 1 << LayerMask.NameToLayer("Player");
		mine.GetComponent<ProximityTrigger>().m_StartupTime = 1f;
		mine.GetComponent<ProximityTrigger>().m_TriggerTime = 0.5f;
		mine.GetComponent<ProximityTrigger>().TakeActionOnTrigger = true;
		mine.GetComponent<MeshRenderer>().material = new Material();
		mine.GetComponent<Blink>().m_OnColor = Color.red;
		mine.GetComponent<Blink>().m_OffColor = Color.gray;
		mine.GetComponent<Explosive>().m_DamageAtCenter = 20;
		Add("Jester", stun, Ability<SpawnDecoy>("Decoy", a => a.m_Decoy = decoy), Ability<Throw>("Mine", a => a.m_Item = mine),
			Ability<Multiaim>("Tumble", a => { a.m_Abilities = new[] { Ability<Jump>("TumbleJump", null), sneak }; a.m_EndsTurn = false; a.m_OverviewTrigger = OverviewTrigger.StopsMoving; }));

		// Angel: wings; a halo of invincibility for two turns that bursts on the other side around the angel as it fades.
		GameObject burst = Item("HaloBurst", false, typeof(TimeTrigger), typeof(AreaOfEffect));
		burst.GetComponent<TimeTrigger>().TakeActionOnTrigger = true;
		burst.GetComponent<AreaOfEffect>().m_Radius = 4f;
		burst.GetComponent<AreaOfEffect>().m_Damage = 15f;
		GameObject glow = EngineHost.NewPrefab("HaloGlow");
		glow.AddComponent<ParticleSystem>();
		Add("Angel", stun, Ability<Fly>("Wings", a => a.m_WalkSpeed = 1f),
			Ability<TurnInvincible>("Halo", a => { a.m_Duration = 2f; a.m_InvincibleEffect = glow.GetComponent<ParticleSystem>(); a.m_ExplosivePackage = burst; }));
	}

	// Appends abilities to a character prefab, after its first five (which the bots pick by index).
	static void Add(string className, GameObject stun, params GameObject[] abilities)
	{
		NetworkCharacterView view = Resources.Load<GameObject>("Prefabs/NC_" + className).GetComponent<NetworkCharacterView>();
		GameObject[] all = new GameObject[view.m_Abilities.Length + abilities.Length];
		view.m_Abilities.CopyTo(all, 0);
		abilities.CopyTo(all, view.m_Abilities.Length);
		view.m_Abilities = all;
		view.m_StunParticleSystem = stun;
	}

	// A networked item an ability or another item spawns; one that flies has a body, a small sphere and a camera target,
	// and ignores what it starts in. A contact trigger acts on the layers a cast sees.
	static GameObject Item(string name, bool flies, params Type[] components)
	{
		GameObject item = EngineHost.NewPrefab(name);
		item.AddComponent<PhotonView>();
		if (flies)
		{
			item.AddComponent<Rigidbody>();
			item.AddComponent<SphereCollider>().radius = 0.25f;
			item.AddComponent<CameraTarget>();
			item.AddComponent<TelefragPrevention>();
		}
		item.AddComponent<NetworkItem>();
		item.AddComponent<ObjectDestroyer>();
		foreach (Type t in components) item.AddComponent(t);
		if (item.GetComponent<ContactTrigger>() != null)
		{
			item.GetComponent<ContactTrigger>().m_CollisonLayerMask = Physics.DefaultRaycastLayers;
			item.GetComponent<ContactTrigger>().TakeActionOnTrigger = true;
		}
		EngineHost.RegisterResource(name, item);
		return item;
	}

	// The level's objectives, under GameplayObjectives: a crystal for each side behind its spawns, a capture point between
	// the sides and a killzone at the right edge, on the ground.
	static void Objectives(Transform level)
	{
		Transform objectives = Scenes.Make("GameplayObjectives", level).transform;
		Crystal("LargeCrystal_L", objectives, -36f, 0);
		Crystal("LargeCrystal_R", objectives, 36f, 1);
		GameObject capture = Volume("CapturePoint", objectives, -2f, 3f, typeof(CaptureObjective));
		capture.tag = "ControlObjective";
		Scenes.Make("Platform_01", capture.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>().material = new Material();
		Volume("Killzone", objectives, 45f, 10f, typeof(Killzone)).GetComponent<Killzone>().m_DamageAmount = 10;
	}

	static void Crystal(string name, Transform parent, float x, int team)
	{
		GameObject crystal = Scenes.Make(name, parent, typeof(PhotonView), typeof(Animator));
		ClipEvent.Add(crystal, "Cleanup", "doDestroy");
		crystal.tag = "DestructibleObjective";
		crystal.layer = LayerMask.NameToLayer("Dynamic");
		crystal.transform.localPosition = new Vector3(x, -6.25f, 0f);
		BoxCollider box = crystal.AddComponent<BoxCollider>();
		box.size = new Vector3(2f, 3f, 2f);
		box.center = new Vector3(0f, 1.5f, 0f);
		crystal.AddComponent<DestructibleObjective>().m_TeamID = team;
	}

	// A trigger volume standing on the ground, on the layer casts and contact triggers pass through.
	static GameObject Volume(string name, Transform parent, float x, float width, Type objective)
	{
		GameObject volume = Scenes.Make(name, parent, objective);
		volume.layer = LayerMask.NameToLayer("Ignore Raycast");
		volume.transform.localPosition = new Vector3(x, -5f, 0f);
		BoxCollider box = volume.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(width, 3f, 2f);
		return volume;
	}
}

// A clip's event, which the engine would send: m_Event once a clip that one of m_Parameters starts has played a second
// (the crystal's destruction clip sends Cleanup, the damage number's SelfDestruct).
public class ClipEvent : MonoBehaviour
{
	public string[] m_Parameters;
	public string m_Event;
	float m_Played;

	public static void Add(GameObject go, string clipEvent, params string[] parameters)
	{
		ClipEvent clip = go.AddComponent<ClipEvent>();
		clip.m_Event = clipEvent;
		clip.m_Parameters = parameters;
	}

	void Update()
	{
		if (Array.Exists(m_Parameters, GetComponent<Animator>().GetBool) && (m_Played += Time.deltaTime) >= 1f) SendMessage(m_Event);
	}
}
