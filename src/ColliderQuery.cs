using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on a hit box with a collider and reports, when asked, the game objects whose colliders overlap it
/// at that moment, the origin object (the hit box's owner) left out.
/// </summary>
public class ColliderQuery : MonoBehaviour
{
	public GameObject m_OriginObject;

	public int GetTouchCount()
	{
		return GetGameObjects().Length;
	}

	public GameObject[] GetGameObjects()
	{
		List<GameObject> touching = new List<GameObject>();
		Bounds hitBounds = collider.bounds;

		foreach( Collider other in FindObjectsOfType<Collider>() )
		{
			if( !other.enabled || other == collider || other.gameObject == m_OriginObject || touching.Contains( other.gameObject ) )
			{
				continue;
			}

			if( other.bounds.Intersects( hitBounds ) )
			{
				touching.Add( other.gameObject );
			}
		}

		return touching.ToArray();
	}
}
