/*
 * Places this object, each frame, at the screen-space point of a world target, using the main
 * camera. The point is the target collider's center, or a point above the target by the collider's
 * height. The target transform is used when there is no collider. Each frame also records that
 * point, so when the target is gone the object stays where the target was last seen. SetTarget
 * seeds the same point straight away.
 */
using UnityEngine;

public class FollowTarget2D : MonoBehaviour 
{
	public enum Anchor{center, top};
	public Anchor m_Anchor;
	
	private Transform m_Target;
	private Vector3 m_LastKnownPos;
	
    void Update () 
    {
		// Unity's null check is also true for a destroyed target, so the object stays where the
		// target was last seen.
		if(m_Target == null)
		{
			// move to last known position. Hint: play a death animation!
			transform.position = m_LastKnownPos;
		}
		else
		{
			if(m_Target.collider != null)
			{
				switch(m_Anchor)
				{
					case Anchor.center:
						transform.position = Camera.main.WorldToScreenPoint(m_Target.collider.bounds.center);
						break;
					case Anchor.top:
						// The top anchor adds the full collider height to the transform's y, not
						// to the bounds minimum. For example, y 1 and height 2 give a world point
						// at y 3.
						transform.position = Camera.main.WorldToScreenPoint(new Vector3(m_Target.position.x, m_Target.transform.position.y + m_Target.collider.bounds.size.y, m_Target.position.z));
						break;
				}
			}
			else
			{
				// no collider? use transform instead!
				transform.position = Camera.main.WorldToScreenPoint(m_Target.transform.position);
			}
			
			// Stored with the element's anchor, as placed above.
			if(m_Target.collider != null)
				m_LastKnownPos = Camera.main.WorldToScreenPoint(m_Anchor == Anchor.center ? m_Target.collider.bounds.center : new Vector3(m_Target.position.x, m_Target.transform.position.y + m_Target.collider.bounds.size.y, m_Target.position.z));
			else
				m_LastKnownPos = Camera.main.WorldToScreenPoint(m_Target.transform.position);
		}

    }
    
    public void SetTarget(Transform target)
    {
		m_Target = target;
		if(m_Target == null)
		{
			// Returning here leaves m_LastKnownPos unchanged, so Update keeps the object at its
			// previous point.
			KiwiDebug.WarningMsg("Follow2D target is NULL for:", gameObject.name);
			return;
		}	
		
		if(m_Target.collider != null)
		{
			switch(m_Anchor)
			{
				case Anchor.center:
					m_LastKnownPos = Camera.main.WorldToScreenPoint(m_Target.collider.bounds.center);
					break;
				case Anchor.top:
					m_LastKnownPos = Camera.main.WorldToScreenPoint(new Vector3(m_Target.position.x, m_Target.transform.position.y + m_Target.collider.bounds.size.y, m_Target.position.z));
					break;
			}
		}
		else
		{
			KiwiDebug.WarningMsg("Follow2D target COLLIDER is NULL for:", gameObject.name);
			// no collider? use transform instead!
			m_LastKnownPos = Camera.main.WorldToScreenPoint(m_Target.transform.position);
		}
    }
}
