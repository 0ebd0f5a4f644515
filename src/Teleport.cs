/*
 * Moves the invoker instantly to a destination picked by aiming, then leaves an explosive package
 * there. Aim places a ghost copy at the invoker's position plus the aim vector times
 * m_MaxTeleportDistance times drawback power. It then tests that spot against invalid layers, the
 * boundary layer and the image terrain, and tints the ghost and a two-point line to show the
 * result or a pending cooldown. TakeAction uses the ghost position and m_ValidDestination left by
 * the most recent Aim call, so Aim must run first. CalculatePerfectAimAndPower tries spots beside,
 * beyond and above a target, checking each by running Aim.
 */
using UnityEngine;

public class Teleport : Ability {

	/// <summary>
	/// Sides tried by CalculatePerfectTeleport: eClose and eFar shift the destination 1.5 units
	/// along x, toward or past the target, and eOverhead raises it 2.5 units.
	/// </summary>
	protected enum TeleportSide {eClose, eFar, eOverhead};

	public string m_ExplosivePackage;
	public GameObject m_Ghost;
	/// <summary>
	/// Instance spawned in Start; its position is the pending destination that TakeAction moves the
	/// invoker to.
	/// </summary>
	private GameObject m_MyGhost;
	private MeshRenderer[] m_MyGhostRenderers;
	private Material m_MyGhostMaterial;
	private LineRenderer m_StraightLine;
	/// <summary>
	/// Reach at full drawback power with a unit aim vector; with 10, a power of 0.5 puts the ghost
	/// 5 units away.
	/// </summary>
	public int m_MaxTeleportDistance = 10;
	private CapsuleCollider m_InvokerCollider;
	public UnityEngine.Color m_ValidColor;
	public UnityEngine.Color m_InvalidColor;
	/// <summary>
	/// Result of the latest Aim; TakeAction and TestFire both read it instead of re-checking.
	/// </summary>
	private bool m_ValidDestination;
	public LayerMask m_InvalidLayers;
	private LayerMask m_BoundaryMask;
	private ImageTerrain m_Terrain;
	public GameObject m_SourceParticles;
	public GameObject m_DestinationParticles;
	
	// Unity events

	public override void Start ()
	{
		base.Start();
		m_Type = AbilityType.eTeleport;

		m_MyGhost = Instantiate(m_Ghost) as GameObject;
		m_MyGhostRenderers = m_MyGhost.GetComponentsInChildren<MeshRenderer>();
		// Only the first renderer's material is recoloured, through this ghost's own copy of it.
		m_MyGhostMaterial = m_MyGhostRenderers[0].material;
		// Two points, from the invoker's collider centre to the destination centre, set on every
		// Aim.
		m_StraightLine = CreateArcLine(2, 1.0f);
		m_InvokerCollider = m_Invoker.GetComponent<CapsuleCollider>();
		// Shifting 1 by the layer index gives a mask holding only the "Boundary" layer, for the
		// Linecast in Aim.
		m_BoundaryMask = 1 << LayerMask.NameToLayer("Boundary");
		m_Terrain = GameObject.Find("ImageTerrainQuad").GetComponent<ImageTerrainController>().GetTerrain();
		// Ghost stays hidden until DrawTrajectory shows it.
		Tools.SetRenderers(ref m_MyGhostRenderers, false);
	}
	
	// PlayableCharacter functions
	
	public override void Aim (Vector3 aimVector, float drawbackPower)
	{
		base.Aim(aimVector, drawbackPower);
		
		// Determine arc path
		m_MyGhost.transform.position = m_Invoker.position + (aimVector * m_MaxTeleportDistance * drawbackPower);

		// 0. Perform a check to see if the destination is valid
		Vector3 startCapsule = m_MyGhost.transform.position + new Vector3(0, m_InvokerCollider.radius, 0);
		// The ends sit radius and height minus radius above the ghost position, so the capsule
		// matches the invoker's collider standing on that spot.
		Vector3 endCapsule = m_MyGhost.transform.position + new Vector3(0, m_InvokerCollider.height - m_InvokerCollider.radius, 0);
		// Middle of the invoker's height at the destination; used for the boundary linecast, the
		// terrain test and the line's end.
		Vector3 linecastDestination = m_MyGhost.transform.position + new Vector3(0, m_InvokerCollider.height / 2, 0);
		
		// Any one of three cases makes the spot invalid: overlap with m_InvalidLayers, a boundary
		// collider between the current and new centres, or the new centre inside the image
		// terrain.
		if (Physics.CheckCapsule(startCapsule, endCapsule, m_InvokerCollider.radius, m_InvalidLayers)
		    || Physics.Linecast(m_InvokerCollider.bounds.center, linecastDestination, m_BoundaryMask) 
		    || m_Terrain.IsLocationInTerrain(linecastDestination)) 
		{
			m_ValidDestination = false;
			m_MyGhostMaterial.color = m_InvalidColor;
		} else {
			m_ValidDestination = true;
			m_MyGhostMaterial.color = m_ValidColor;
		}

		m_StraightLine.SetPosition(0, m_InvokerCollider.bounds.center);
		m_StraightLine.SetPosition(1, linecastDestination);
		
		// Cooldown overrides the tints with grey and translucent black, but m_ValidDestination
		// keeps the value just computed.
		if (m_CurrentCooldown > 0) {
			m_StraightLine.SetColors(Color.gray, new Color(0.5f, 0.5f, 0.5f, 0.0f));
			m_MyGhostMaterial.color = new Color(0.0f, 0.0f, 0.0f, 0.2f);
		} else if (m_ValidDestination) {
			m_StraightLine.SetColors(m_ValidColor, new Color(m_ValidColor.r, m_ValidColor.g, m_ValidColor.b, 0.0f));
		} else {
			m_StraightLine.SetColors(m_InvalidColor, new Color(m_InvalidColor.r, m_InvalidColor.g, m_InvalidColor.b, 0.0f));
		}
		
		// Turn invoker
		TurnInvoker(aimVector, false);
		
		// Only the local player sees the ghost, line and camera zoom; for other invokers validity
		// is still recomputed.
		if (m_Invoker.gameObject == Tools.GetPlayer())
		{
			DrawTrajectory();
			
			// Adjust camera zoom
			if (!Tools.GetGameOptions().m_StaticCamera)
			{
				// With m_MinZoom 5, m_MaxZoom 15 and power 0.5, the camera fits a point 10 units
				// along the aim.
				Vector3 aimLocation = m_Invoker.transform.position + aimVector * (m_MinZoom + (m_MaxZoom - m_MinZoom) * drawbackPower);
				m_CameraControl.ZoomFitPoints(m_Invoker.transform.position, aimLocation);
			}
		}
	}

	public override void DrawTrajectory ()
	{
		Tools.SetRenderers(ref m_MyGhostRenderers, true);
		m_StraightLine.enabled = true;
	}

	public override void DisableTrajectory ()
	{
		base.DisableTrajectory();
		Tools.SetRenderers(ref m_MyGhostRenderers, false);
		m_StraightLine.enabled = false;
	}

	public override bool TakeAction (Vector3 aimVector, float drawbackPower, bool onNetworkOriginator)
	{
		// An invalid destination does nothing and returns false, so the caller can tell the
		// teleport did not happen.
		if (m_ValidDestination)
		{
			base.TakeAction (aimVector, drawbackPower, onNetworkOriginator);
			
			NetworkCharacterView networkView = m_Invoker.GetComponent<NetworkCharacterView>();
			
			Instantiate(m_SourceParticles, m_Invoker.transform.position, Quaternion.identity);
			// Arrival particles are skipped while the invoker is invisible on remote clients;
			// departure particles always spawn.
			if (!networkView.IsInvisibleOnRemoteClients()) {
				Instantiate(m_DestinationParticles, m_MyGhost.transform.position, Quaternion.identity);
			}
			// The move uses the ghost position from the last Aim, not the aimVector passed here.
			m_Invoker.transform.position = m_MyGhost.transform.position;
			
			// Spawn the explosive package
			networkView.InstancePrefab(m_ExplosivePackage, m_MyGhost.transform.position, Quaternion.identity, m_Invoker, false);
			
			// Set camera target to follow player
			m_CameraControl.SetTarget(m_InvokerCharacter.gameObject, m_OverviewTrigger, m_OverviewDelay, false);
		}
		
		return m_ValidDestination;
	}

	/// <summary>
	/// The first side that succeeds wins; each attempt runs Aim, so the ghost and validity reflect
	/// the last side tried. If all three fail, close is computed again so the outputs hold the
	/// close-side values.
	/// </summary>
	public override void CalculatePerfectAimAndPower(Vector3 targetPos, float arcPredictionSecs, 
	                                                 ref Vector3 outAimVector, ref float outDrawbackPower)
	{
		// Close side or far side or overhead
		if (CalculatePerfectTeleport(targetPos, ref outAimVector, ref outDrawbackPower, TeleportSide.eClose))
		{
			// Success
		} else if (CalculatePerfectTeleport(targetPos, ref outAimVector, ref outDrawbackPower, TeleportSide.eFar))
		{
			// Success
		} else if (CalculatePerfectTeleport(targetPos, ref outAimVector, ref outDrawbackPower, TeleportSide.eOverhead))
		{
			// Success
		} else {
			// Failed to teleport, use close
			CalculatePerfectTeleport(targetPos, ref outAimVector, ref outDrawbackPower, TeleportSide.eClose);
		}
	}
	
	/// <summary>
	/// Target and arcPredictionSecs are ignored; the answer is only whether Aim finds the
	/// destination valid.
	/// </summary>
	public override bool TestFire (GameObject target, float arcPredictionSecs, Vector3 aimVector, float drawbackPower)
	{
		Aim(aimVector.normalized, drawbackPower);
		return m_ValidDestination;
	}
	
	public override void OnSelectAbility ()
	{
		base.OnSelectAbility ();
		
		if (m_InvokerAnimator != null) {
			m_InvokerAnimator.SetBool("isTeleporting", true);
		}
	}
	
	public override void OnDeselectAbility ()
	{
		base.OnDeselectAbility();
		
		if (m_InvokerAnimator != null) {
			m_InvokerAnimator.SetBool("isTeleporting", false);
		}
	}

	// Private functions
	
	protected bool CalculatePerfectTeleport(Vector3 targetPos, ref Vector3 outAimVector, ref float outDrawbackPower, TeleportSide side)
	{
		bool success = true;
		Vector3 sideOffset = new Vector3(1.5f, 0, 0);
		Vector3 overheadOffset = new Vector3(0, 2.5f, 0);
		// The aim starts as the offset to the target; with the target 6 units to the right, eClose
		// gives (4.5,0,0) and power 0.45, eFar (7.5,0,0) and 0.75, for a reach of 10.
		outAimVector = targetPos - m_Invoker.transform.position;
		
		if (side == TeleportSide.eFar) {
			sideOffset *= -1.0f;
		}
		
		if (side != TeleportSide.eOverhead) {
			if (outAimVector.x > 0) {
				outAimVector -= sideOffset;
			} else {
				outAimVector += sideOffset;
			}
		} else {
			outAimVector += overheadOffset;
		}
		
		// A length over the reach is clamped to power 1 but reported as failure.
		outDrawbackPower = outAimVector.magnitude / m_MaxTeleportDistance;
		
		if (outDrawbackPower > 1.0f)
		{
			outDrawbackPower = 1.0f;
			success = false;
		}
		
		// Power below the character's minimum aiming power also fails.
		if (outDrawbackPower < m_Invoker.GetComponent<NetworkCharacterView>().m_MinAimingPower)
		{
			success = false;
		}
		
		if (success)
		{
			// Only a reachable spot is checked by Aim, which also moves the ghost there.
			Aim(outAimVector.normalized, outDrawbackPower);
			success = m_ValidDestination;
		}
		
		return success;
	}
}
