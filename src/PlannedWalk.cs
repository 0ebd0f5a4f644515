using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Walks along x in steps of the capsule diameter, snapping each step to the ground, and stops at
/// walls, characters or drops.
/// </summary>
public class PlannedWalk : Ability
{
	// Optional game object to create on WalkTarget location
	public GameObject m_WalkTarget;

	public int m_MaxWalkDistance = 10; 

	public LayerMask m_CollisionLayers;
	public Color m_StartColor;
	public Color m_EndColor;

	private LineRenderer m_WalkPath;

	private Vector3 m_TargetPosition = Vector3.zero;
	
	public override void Start()
	{
		base.Start();

		m_WalkPath = CreateArcLine( 2, 0.5f );

		m_Type = AbilityType.eWalk;
	}
	
	public override void Aim( Vector3 aimVector, float drawbackPower )
	{
		base.Aim( aimVector, drawbackPower );
			
		float minDrawback = 0.1f;
		// Remaps drawback so 0.1 gives 0 and 1 gives 1; below 0.1 the power goes negative, leaving
		// no knots.
		float walkPower = (drawbackPower - minDrawback) / (1.0f - minDrawback);
		
		// Clamp our aimVector to the horizontal to ensure no one flys
		Vector3 clampAimVector = new Vector3(aimVector.x, 0.0f, 0.0f);

		TurnInvoker(aimVector, false);

		clampAimVector.Normalize();

		float maxDistance = m_MaxWalkDistance * walkPower;

		bool isInvokerMine = (m_Invoker.gameObject == Tools.GetPlayer());
		if(isInvokerMine == true)
		{
			List<Vector3> vertices = new List<Vector3>();

			CapsuleCollider invokerCapsule = m_Invoker.GetComponent<CapsuleCollider>();
			float collisionHeight = 0.2f;
			Vector3 heightVect = new Vector3(0.0f, invokerCapsule.height + collisionHeight, 0.0f);
			
			// Use the radius as the step size, to keep it quick
			float stepSize = invokerCapsule.radius * 2.0f;

			Vector3 currLinePosition = invokerCapsule.transform.position;

			vertices.Add(currLinePosition);
			m_TargetPosition = currLinePosition;

			// For example, distance 5 with step 2 gives 3 knots, the last covering the remaining
			// 1.
			int numKnots = Mathf.CeilToInt( maxDistance / stepSize );
			
			for(int i = 0; i < numKnots; i++)
			{
				float stepLength = stepSize;
				if( i == (numKnots - 1) )
				{
					stepLength = maxDistance - (stepSize * (numKnots - 1));
					
				}

				Vector3 offset = clampAimVector * stepLength;
				
				// Check wall collision
				RaycastHit hit;
				
				// The wall check runs at capsule height plus 0.2 above the feet so low ground
				// doesn't count as a wall.
				if( Physics.Linecast( currLinePosition + heightVect, currLinePosition + heightVect + offset, out hit, m_CollisionLayers ) )
				{
					break;
				}
				
				// Check ground collision
				float maxDescent = 50.0f;
				RaycastHit groundHit;
				
				if( Physics.Raycast( currLinePosition + heightVect + offset, Vector3.down, out groundHit, maxDescent, m_CollisionLayers ) )
				{	
					// If there is a character in the way, then break
					NetworkCharacter netChar = groundHit.transform.gameObject.GetComponent<NetworkCharacter>();
					if(netChar)
					{
						break;
					}
					
					currLinePosition = groundHit.point;
					
					vertices.Add(currLinePosition);
					
					// The target is only updated when the walk is aimed by the local player; for
					// other invokers it keeps its last value.
					m_TargetPosition = currLinePosition;
					
				}
				else
				{
					// No ground below, off cliff
					break;
				}
			}
			
			int numStraights = vertices.Count;
			
			m_WalkPath.SetVertexCount(numStraights);
			
			for(int i = 0; i < numStraights; i++)
			{
				m_WalkPath.SetPosition(i, vertices[i] + 0.5f * heightVect);
			}
			
			// The path switches to the end colour within 5% of full power.
			if(walkPower < (1.0f - 0.05f) )
			{
				m_WalkPath.SetColors( m_StartColor, m_StartColor );
			}
			else
			{
				m_WalkPath.SetColors( m_EndColor, m_EndColor );
			}

			DrawTrajectory();

			{
				Vector3 zoomVector = m_Invoker.transform.position + clampAimVector * (m_MinZoom + (m_MaxZoom - m_MinZoom) * drawbackPower);

				m_CameraControl.ZoomFitPoints(m_Invoker.transform.position, zoomVector);
			}
		}

	}

	public override bool TakeAction( Vector3 aimVector, float drawbackPower, bool onNetworkOriginator )
	{
		base.TakeAction(aimVector, drawbackPower, onNetworkOriginator);

		if(onNetworkOriginator == true && m_WalkTarget)
		{
			// The walk target prefab, when one is set, is instantiated by name at the last reached
			// ground point, only on the originator.
			GameObject go = m_InvokerCharacter.InstancePrefab( m_WalkTarget.name, m_TargetPosition, Quaternion.identity, m_Invoker, false );

			NetworkItem networkItem = go.GetComponent<NetworkItem>();

			if( networkItem )
			{
				networkItem.SetInvokerOnClones();
			}
		}

		m_CameraControl.SetTarget (m_InvokerCharacter.gameObject, m_OverviewTrigger, m_OverviewDelay, false);

		return true;
	}

	public override void CalculatePerfectAimAndPower( Vector3 targetPos, float arcPredictionSecs, ref Vector3 outAimVector, ref float outDrawbackPower )
	{
		// Not much use in here
	}
	
	public override bool TestFire( GameObject target, float arcPredictionSecs, Vector3 aimVector, float drawbackPower )
	{
		return false;
	}
	
	public override void DrawTrajectory()
	{
		m_WalkPath.enabled = true;
	}
	
	public override void DisableTrajectory()
	{
		base.DisableTrajectory();

		m_WalkPath.enabled = false;
	}
}
