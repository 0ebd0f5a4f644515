/*
 * Throws a physics item along an arc. Aim computes the arc from the invoker's collider centre
 * through CalculateArcLine and colours the line grey while on cooldown, or in one of two colours
 * by drawback power. TakeAction spawns the item over the network only on the originating client,
 * gives it the invoker, makes it the camera target and sets its launch velocity. AI aiming and
 * test firing use the base class's arc routines.
 */
using UnityEngine;

public class Throw : Ability {

	public GameObject m_Item;
	public UnityEngine.Color m_StartColor;
	public UnityEngine.Color m_EndColor;
	/// <summary>
	/// Point count shared by CreateArcLine and CalculateArcLine, so the line has room for every
	/// computed point.
	/// </summary>
	private int m_ArcPoints = 20;
	private LineRenderer m_ArcLine;
	/// <summary>
	/// Returned by GetMaxArcDistance and used both to draw the arc and to size the launch velocity.
	/// </summary>
	public int m_MaxThrowDistance = 20;
	
	// Unity functions
	
	public override void Start ()
	{
		base.Start();
		m_Type = AbilityType.eArc;
		m_ArcLine = CreateArcLine(m_ArcPoints, 0.5f);
	}
	
	// Ability functions

	public override void Aim (Vector3 aimVector, float drawbackPower)
	{
		base.Aim(aimVector, drawbackPower);
		
		// Determine arc path
		Vector3 aimLocation = CalculateArcLine(m_Item.collider, m_Invoker.collider.bounds.center, aimVector, 
		                                       drawbackPower, m_MaxThrowDistance, ref m_ArcLine, m_ArcPoints);
		
		if (m_CurrentCooldown > 0) {
			m_ArcLine.SetColors(Color.gray, new Color(0.5f, 0.5f, 0.5f, 0.0f));
		} else {
			// Set the line to a different color at max power
			float DrawbackLinearityThreshold = 0.2f;
			// Power is rescaled past a 0.2 threshold: 0.96 becomes 0.76 / 0.8 = 0.95 and takes
			// m_EndColor, while 0.95 becomes about 0.94 and keeps m_StartColor.
			float adjustedDrawbackPower = (drawbackPower - DrawbackLinearityThreshold) / (1.0f - DrawbackLinearityThreshold);
			if (adjustedDrawbackPower < 0.95f) {
				m_ArcLine.SetColors(m_StartColor, m_StartColor);
			} else {
				m_ArcLine.SetColors(m_EndColor, m_EndColor);
			}
		}
		
		// Turn invoker
		TurnInvoker(aimVector, false);
		
		if (m_Invoker.gameObject == Tools.GetPlayer())
		{
			DrawTrajectory();
			
			// Adjust camera zoom
			if (!Tools.GetGameOptions().m_StaticCamera)
			{
				// Replaces the arc's landing point from CalculateArcLine; the value is used only
				// for the camera fit.
				aimLocation = m_Invoker.transform.position + aimVector * (m_MinZoom + (m_MaxZoom - m_MinZoom) * drawbackPower);
				m_CameraControl.ZoomFitPoints(m_Invoker.transform.position, aimLocation);
			}
		}
	}

	public override void DrawTrajectory ()
	{
		m_ArcLine.enabled = true;
	}

	public override void DisableTrajectory ()
	{
		base.DisableTrajectory();
		m_ArcLine.enabled = false;
		// Only the local player has the collision marker in its UI to hide.
		if (m_Invoker.gameObject == Tools.GetPlayer())
		{
			m_PlayerUI.HideCollision();
		}
	}

	public override bool TakeAction (Vector3 aimVector, float drawbackPower, bool onNetworkOriginator)
	{
		base.TakeAction(aimVector, drawbackPower, onNetworkOriginator);
		// PhotonNetwork.Instantiate creates the item on other clients too, so only the originator
		// spawns it.
		if (onNetworkOriginator) {
			GameObject item = PhotonNetwork.Instantiate(m_Item.name, m_Invoker.collider.bounds.center, Quaternion.identity, 0);
			// DontRequireReceiver lets items with no SetInvoker handler be thrown without an
			// error.
			item.SendMessage ("SetInvoker", m_Invoker, SendMessageOptions.DontRequireReceiver);
			item.GetComponent<CameraTarget>().SetAsTarget(m_OverviewTrigger, m_OverviewDelay);
			if (item.rigidbody != null) {
				// Launch velocity is the aim direction times the speed for this power and
				// distance; an item with no rigidbody gets no velocity, only a warning.
				Tools.SetInvokerVelocity(item.transform, aimVector * CalculateArcVelocity(m_MaxThrowDistance, drawbackPower));
			} else {
				Debug.LogWarning("Expecting a RIGIDBODY on thrown item " + item.name + ", but none found.");
			}
		}
		
		// Returns true even on clients that spawn nothing.
		return true;
	}

	public override float GetMaxArcDistance ()
	{
		return m_MaxThrowDistance;
	}

	public override void CalculatePerfectAimAndPower(Vector3 targetPos, float arcPredictionSecs, 
	                                                 ref Vector3 outAimVector, ref float outDrawbackPower)
	{
		CalculatePerfectArcLine(targetPos, arcPredictionSecs, ref outAimVector, ref outDrawbackPower);
	}
	
	public override bool TestFire (GameObject target, float arcPredictionSecs, Vector3 aimVector, float drawbackPower)
	{
		return TestFireArcLine(target, arcPredictionSecs, aimVector, drawbackPower);
	}
	
	public override void OnSelectAbility ()
	{
		base.OnSelectAbility();
		
		if (m_InvokerAnimator != null) {
			m_InvokerAnimator.SetBool("isThrowing", true);
		}
	}
	
	public override void OnDeselectAbility ()
	{
		base.OnDeselectAbility();
		
		if (m_InvokerAnimator != null) {
			m_InvokerAnimator.SetBool("isThrowing", false);
		}
	}
	
}
