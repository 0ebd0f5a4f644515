/*
 * Destroys the GameObject it is attached to whenever SelfDestruct is invoked.
 */
using UnityEngine;

public class RemoveFromCanvas : MonoBehaviour 
{
	private void	SelfDestruct()
	{
		Destroy(gameObject);
	}
}
