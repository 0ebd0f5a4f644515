/*
 * Stores a target position and moves the transform to it only when UpdatePosition is later called.
 */
using UnityEngine;

public class EventDrivenPosition : MonoBehaviour 
{
	private Vector3 m_TargetPosition;
	
	public void UpdateTargetPosition(Vector3 newPosition)
	{
		m_TargetPosition = newPosition;
	}
	
	public void UpdatePosition()
	{
		transform.position = m_TargetPosition;
	}
}
