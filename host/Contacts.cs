// The engine's contact reports, which the engine stand-in leaves to whoever plays the engine's part: a moving body
// whose sweep since the last frame meets another collider gets OnCollisionEnter once, and the other side too.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Contacts
{
	static readonly Dictionary<Rigidbody, Vector3> s_Last = new Dictionary<Rigidbody, Vector3>();

	public static void Deliver()
	{
		foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
		{
			Collider own = body.collider;
			Vector3 now = own != null ? own.bounds.center : body.position;
			Vector3 last;
			bool moved = s_Last.TryGetValue(body, out last) && last != now;
			s_Last[body] = now;
			if (!moved || own == null || body.isKinematic) continue;
			float radius = Mathf.Min(own.bounds.extents.x, own.bounds.extents.y);
			RaycastHit hit = Physics.RaycastAll(new Ray(last, now - last), (now - last).magnitude + radius, Physics.AllLayers)
				.FirstOrDefault(h => !h.collider.transform.IsChildOf(body.transform) && !body.transform.IsChildOf(h.collider.transform));
			if (hit.collider == null) continue;
			ContactPoint point = new ContactPoint { point = hit.point, normal = hit.normal, thisCollider = own, otherCollider = hit.collider };
			body.SendMessage("OnCollisionEnter", new Collision { collider = hit.collider, contacts = new[] { point }, relativeVelocity = body.velocity }, SendMessageOptions.DontRequireReceiver);
			hit.collider.SendMessage("OnCollisionEnter", new Collision { collider = own, contacts = new[] { point }, relativeVelocity = -body.velocity }, SendMessageOptions.DontRequireReceiver);
		}
		foreach (Rigidbody gone in s_Last.Keys.Where(b => b == null).ToList()) s_Last.Remove(gone);
	}
}
