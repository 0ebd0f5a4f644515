// The few assets the match cannot start without, as the project's prefabs would hold them: the level with its
// spawn points, the character prefabs with their abilities, the projectiles they fire, and the damage number.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Assets
{
	public static void Register()
	{
		EngineHost.RegisterResource("Levels/DM21", Level("DM21"));
		GameObject arrow = Projectile("Arrow", 10);
		GameObject bomb = Projectile("Bomb", 15);
		GameObject hitBox = EngineHost.NewPrefab("HitBox");
		// The hit box reaches ahead of the character, along the aim that turns it.
		BoxCollider reach = hitBox.AddComponent<BoxCollider>();
		reach.size = new Vector3(2f, 2f, 2f);
		reach.center = new Vector3(0f, 0f, 1.5f);
		hitBox.AddComponent<MeshRenderer>();
		hitBox.AddComponent<ColliderQuery>();

		Character("Archer", typeof(AIRanged), Ability<Shoot>("Shoot", a => a.m_Item = arrow), Ability<Throw>("Throw", a => a.m_Item = bomb));
		Character("Wizard", typeof(AIRanged), Ability<Throw>("Fireball", a => a.m_Item = bomb), Ability<Shoot>("Bolt", a => a.m_Item = arrow));
		Character("Shadow", typeof(AIMelee), Ability<Melee>("Slash", a => { a.m_HitBox = hitBox; a.m_Damage = 20; a.m_Knockback = 5f; a.m_ValidTargetReticule = EngineHost.NewPrefab("ValidReticule"); a.m_InvalidTargetReticule = EngineHost.NewPrefab("InvalidReticule"); a.m_ContactParticles = EngineHost.NewPrefab("SlashParticles"); }), Ability<Shoot>("Dagger", a => a.m_Item = arrow));
		Character("Jester", typeof(AIJester), Ability<Shoot>("Pie", a => a.m_Item = arrow), Ability<Throw>("Bomb", a => a.m_Item = bomb));
		Character("Angel", typeof(AIRanged), Ability<Shoot>("Light", a => a.m_Item = arrow), Ability<Throw>("Nova", a => a.m_Item = bomb));
		Powers(arrow, bomb);

		// The number or message shown over a character that is hit, on the HUD until its clip ends.
		GameObject damage = EngineHost.NewPrefab("DamageOffset");
		damage.AddComponent<FollowTarget2D>().m_Anchor = FollowTarget2D.Anchor.top;
		damage.AddComponent<Animator>();
		damage.AddComponent<RemoveFromCanvas>();
		ClipEvent.Add(damage, "SelfDestruct", "bShowDamage", "bShowMessage");
		Scenes.Make("DamageNumber", damage.transform, typeof(Text));
		Scenes.Make("DamageMessage", damage.transform, typeof(Text));
		EngineHost.RegisterResource("Prefabs/DamageOffset", damage);
	}

	// The level: the local player's marker, the enemy set, and three spawn points a team on either side.
	static GameObject Level(string name)
	{
		GameObject level = EngineHost.NewPrefab(name);
		// Characters face along local z, so a marker turned a quarter about y faces them along x, the plane's axis.
		Transform player = Scenes.Make("Player", level.transform).transform;
		player.localPosition = new Vector3(-20f, -6f, 0f);
		player.localRotation = Quaternion.Euler(0f, 90f, 0f);
		Scenes.Make("EnemySet", level.transform);
		for (int i = 0; i < 6; i++)
		{
			GameObject spawn = Scenes.Make("Spawn" + i, level.transform, typeof(MultiplayerSpawnPoint));
			spawn.tag = "MultiplayerSpawn";
			spawn.GetComponent<MultiplayerSpawnPoint>().m_SpawnPointTeamID = i % 2;
			spawn.GetComponent<MultiplayerSpawnPoint>().m_SpawnOrder = i / 2;
			spawn.transform.localPosition = new Vector3((i % 2 == 0 ? -24f : 4f) + (i / 2) * 8f, -6f, 0f);
			spawn.transform.localRotation = player.localRotation;
		}
		Objectives(level.transform);
		return level;
	}

	// A shot or thrown item that explodes where it meets something.
	static GameObject Projectile(string name, int damage)
	{
		GameObject item = Item(name, true, typeof(ContactTrigger), typeof(Explosive));
		Explosive explosive = item.GetComponent<Explosive>();
		explosive.m_DamageAtCenter = damage;
		explosive.m_DamageTerrainRadius = 4f;
		return item;
	}

	static GameObject Ability<T>(string name, Action<T> setUp) where T : Ability
	{
		GameObject ability = EngineHost.NewPrefab(name);
		T a = ability.AddComponent<T>();
		a.m_AbilityInfoName = name;
		a.m_Indicator = EngineHost.NewPrefab(name + "Indicator");
		// Walking and jumping leave the turn running; every other ability ends it, and the camera follows what it moves.
		a.m_EndsTurn = !(a is Walk || a is Jump);
		a.m_MaxCooldown = 3f;
		a.m_OverviewTrigger = a.m_EndsTurn ? OverviewTrigger.GoesNull : OverviewTrigger.StopsMoving;
		a.m_OverviewDelay = 1f;
		if (setUp != null) setUp(a);
		return ability;
	}

	// A character: ability 0 walks, 1 jumps, then its class's own.
	static void Character(string className, Type ai, params GameObject[] abilities)
	{
		GameObject c = EngineHost.NewPrefab("NC_" + className);
		c.tag = "Player";
		c.layer = LayerMask.NameToLayer("Player");
		Scenes.Make("Mesh", c.transform);
		c.AddComponent<PhotonView>();
		c.AddComponent<Rigidbody>();
		c.AddComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
		NetworkCharacterView view = c.AddComponent<NetworkCharacterView>();
		view.m_CharacterType = (CharacterType)Enum.Parse(typeof(CharacterType), className);
		view.m_CurrentHealth = view.m_MaxHealth = 100;
		view.m_Abilities = new GameObject[abilities.Length + 3];
		view.m_Abilities[0] = Ability<Walk>("Walk", a => a.m_WalkSpeed = 3f);
		view.m_Abilities[1] = Ability<Jump>("Jump", null);
		abilities.CopyTo(view.m_Abilities, 2);
		view.m_Abilities[abilities.Length + 2] = Ability<Throw>("Ultimate", a => { a.m_Item = Projectile("Ultimate" + className, 30); a.m_InitialCooldown = a.m_SelfCooldown = 3f; });
		((Behaviour)c.AddComponent(ai)).enabled = false;
		EngineHost.RegisterResource("Prefabs/NC_" + className, c);
	}
}
