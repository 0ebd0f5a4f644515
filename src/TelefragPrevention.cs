/*
 * At spawn, disables collisions between this object's collider and every other object's collider
 * within 0.4 units of its position.
 */
using UnityEngine;

public class TelefragPrevention : MonoBehaviour 
{
	void Start () 
	{
		Collider[] cols = Physics.OverlapSphere(transform.position, 0.4f);
		foreach (Collider col in cols)
		{
			if (col.gameObject != gameObject)
			{
				Physics.IgnoreCollision(col, collider);
			}
		}
	}
}
