/*
 * Spawns a decoy prefab through the invoker's NetworkCharacterView whenever the ability is taken.
 * It has no aim or preview, and the AI aim queries only log errors.
 */
using UnityEngine;

public class SpawnDecoy : Ability
{
	public GameObject m_Decoy;
	public float m_Duration;

	// Instance of decoy spawned
	private GameObject m_SpawnedDecoy;

	// Degrade timer
	private float m_TimeLeft;
	
	private void Start()
	{
		base.Start();

		if(!m_Decoy)
		{
			// Spawn reads m_Decoy.name, so a decoy must be assigned.
			KiwiDebug.ErrorMsg("No decoy has been set!");
		}
	}

	public override void Aim( Vector3 aimVector, float drawbackPower )
	{
	}
	
	public override void DrawTrajectory()
	{
	}

	public override void DisableTrajectory()
	{
	}
	
	public override bool TakeAction( Vector3 aimVector, float drawbackPower, bool onNetworkOriginator )
	{
		// The decoy spawns regardless of onNetworkOriginator, and m_SpawnedDecoy keeps only the
		// latest one.
		Spawn ();

		return true;
	}

	private void Spawn()
	{
		KiwiDebug.Trace (Verbosity.eAll, "In spawn decoy");

		// Instantiate a decoy character according to invoker's player mesh rotation

		NetworkCharacterView invokerView = m_Invoker.GetComponent<NetworkCharacterView>();
		
		// The rotation combines the invoker's rotation with the mesh's local rotation, so the
		// decoy faces the way the visible mesh does.
		m_SpawnedDecoy = invokerView.InstancePrefab ( m_Decoy.name, m_Invoker.position,
		                                              m_Invoker.transform.rotation * invokerView.m_Mesh.transform.localRotation, m_Invoker, true );

		KiwiDebug.Trace (Verbosity.eVerbose, "Spawning decoy : " + m_SpawnedDecoy.name);
	}
	
	public override void CalculatePerfectAimAndPower( Vector3 targetPos, float arcPredictionSecs, ref Vector3 outAimVector, ref float outDrawbackPower )
	{
		Debug.Log ("ERROR: Cannot calculate aim/power for " + name);
	}
	
	public override bool TestFire( GameObject target, float arcPredictionSecs, Vector3 aimVector, float drawbackPower )
	{
		Debug.Log ("ERROR: Cannot test fire for " + name);
		
		return false;
	}

	public override bool OnEvent( EventID id, object payload )
	{
		switch( id )
		{
		case EventID.OnAnyPlayerTurnEnded:
			if(Tools.GetGameOptions().m_EnableTurnBasedGameplay)
			{
				// With turn-based play, each turn end adds the per-turn cooldown seconds to
				// m_TimeLeft; every event is then passed to the base.
				m_TimeLeft += MultiplayerCloud.GetInstance.SecondsCooldownPerTurn;
			}

			break;
		}

		return base.OnEvent (id, payload);
	}
}
