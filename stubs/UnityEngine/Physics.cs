// Stands in for the Unity engine's physics (4.6 API), which is not rebuilt: each fixed step a body falls by gravity,
// moves by its velocity and stops just touching a collider with no body on it (losing its velocity); contacts and
// trigger overlaps send the OnCollision/OnTrigger messages. Casts and overlaps test collider bounds (a
// MeshCollider's triangles for rays); a cast does not see a collider it starts inside.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Physics.Step runs one fixed step. It snapshots the enabled colliders and steps each
	/// Rigidbody that is not destroyed through Move, and every pair that Meet reports goes into a
	/// fresh set. Pairs that were in the previous step's set but are missing from the new one get
	/// the Exit messages, and then the new set replaces the old. Pair orders the two colliders by
	/// instance id, so either argument order names the same pair. Only Move consults
	/// IgnoreCollision pairs; the casts do not.
	/// </summary>
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public class PhysicMaterial : Object
	{
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public float drag;
		public bool useGravity = true;
		public bool isKinematic;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		internal void Step(float dt, List<Collider> colliders, HashSet<KeyValuePair<Collider, Collider>> touching)
		{
			// A kinematic or inactive body gets no step, so it sends no collision or trigger
			// messages even when code moves it. Unity still sends trigger messages for a kinematic
			// body.
			if (isKinematic || !gameObject.activeInHierarchy) return;
			if (useGravity) velocity += Physics.gravity * dt;
			if (drag > 0f) velocity *= Mathf.Clamp01(1f - drag * dt);
			Physics.Move(this, velocity * dt, colliders, touching);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;
		public PhysicMaterial sharedMaterial;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal virtual bool Raycast(Ray ray, float maxDistance, float inflate, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Bounds b = bounds;
			b.extents += Vector3.one * inflate;
			float d;
			if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > maxDistance) return false;
			hit.point = ray.GetPoint(d);
			hit.normal = FaceNormal(b, hit.point);
			hit.distance = d;
			hit.m_Collider = this;
			return true;
		}

		internal static Vector3 FaceNormal(Bounds b, Vector3 p)
		{
			Vector3 local = p - b.center;
			Vector3 n = Vector3.zero;
			float best = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float gap = b.extents[i] - Mathf.Abs(local[i]);
				if (gap < best) { best = gap; n = Vector3.zero; n[i] = Mathf.Sign(local[i]); }
			}
			return n;
		}

		public Vector3 ClosestPointOnBounds(Vector3 p)
		{
			Bounds b = bounds;
			Vector3 lo = b.min, hi = b.max;
			return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
		}

		protected Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Vector3 s = transform.lossyScale;
			Vector3 world = transform.TransformPoint(center);
			Vector3 half = Vector3.Scale(new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)), size) * 0.5f;
			Quaternion r = transform.rotation;
			Vector3 ax = r * new Vector3(half.x, 0f, 0f), ay = r * new Vector3(0f, half.y, 0f), az = r * new Vector3(0f, 0f, half.z);
			Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
			return new Bounds(world, ext * 2f);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return WorldBox(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		/// <summary>
		/// The radius is scaled per axis, so a non-uniform scale stretches the box. Unity scales a
		/// sphere's radius by the largest absolute scale component.
		/// </summary>
		public override Bounds bounds { get { return WorldBox(center, Vector3.one * radius * 2f); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		public override Bounds bounds
		{
			get
			{
				Vector3 size = Vector3.one * radius * 2f;
				size[direction] = Mathf.Max(height, radius * 2f);
				return WorldBox(center, size);
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		// The mesh in world space, kept until the mesh or the transform changes.
		Mesh m_CachedMesh;
		Vector3[] m_CachedVertices;
		Vector3[] m_World = new Vector3[0];
		Vector3 m_Position;
		Quaternion m_Rotation;
		Vector3 m_Scale;
		Bounds m_Bounds;

		Vector3[] World()
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			Quaternion r = transform.rotation;
			if (m_CachedMesh == sharedMesh && (sharedMesh == null || m_CachedVertices == sharedMesh.vertices) && p == m_Position && r == m_Rotation && s == m_Scale) return m_World;
			m_CachedMesh = sharedMesh;
			m_CachedVertices = sharedMesh != null ? sharedMesh.vertices : null;
			m_Position = p;
			m_Rotation = r;
			m_Scale = s;
			m_World = m_CachedVertices == null ? new Vector3[0] : Array.ConvertAll(m_CachedVertices, v => transform.TransformPoint(v));
			m_Bounds = new Bounds(m_World.Length > 0 ? m_World[0] : p, Vector3.zero);
			foreach (Vector3 v in m_World) m_Bounds.Encapsulate(v);
			return m_World;
		}

		public override Bounds bounds { get { World(); return m_Bounds; } }

		internal override bool Raycast(Ray ray, float maxDistance, float inflate, out RaycastHit hit)
		{
			hit = new RaycastHit();
			if (sharedMesh == null) return false;
			RaycastHit boxHit;
			if (!base.Raycast(ray, maxDistance, inflate, out boxHit) && !bounds.Contains(ray.origin)) return false;
			Vector3[] v = World();
			int[] tris = sharedMesh.triangles;
			float best = maxDistance;
			bool found = false;
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 a = v[tris[i]], b = v[tris[i + 1]], c = v[tris[i + 2]];
				float t;
				if (RayTriangle(ray, a, b, c, out t) && t - inflate <= best)
				{
					best = Mathf.Max(0f, t - inflate);
					Vector3 n = Vector3.Cross(b - a, c - a).normalized;
					hit.normal = Vector3.Dot(n, ray.direction) > 0f ? -n : n;
					found = true;
				}
			}
			if (!found) return false;
			hit.distance = best;
			hit.point = ray.GetPoint(best);
			hit.m_Collider = this;
			return true;
		}

		static bool RayTriangle(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float t)
		{
			t = 0f;
			Vector3 e1 = b - a, e2 = c - a;
			Vector3 p = Vector3.Cross(ray.direction, e2);
			float det = Vector3.Dot(e1, p);
			// Taking the absolute value lets a triangle be hit from either side. Unity's raycasts
			// against a MeshCollider skip triangles seen from the back.
			if (Mathf.Abs(det) < 1E-08f) return false;
			float inv = 1f / det;
			Vector3 s = ray.origin - a;
			float u = Vector3.Dot(s, p) * inv;
			if (u < 0f || u > 1f) return false;
			Vector3 q = Vector3.Cross(s, e1);
			float w = Vector3.Dot(ray.direction, q) * inv;
			if (w < 0f || u + w > 1f) return false;
			t = Vector3.Dot(e2, q) * inv;
			return t >= 0f;
		}
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return m_Collider; } }
		/// <summary>
		/// This gives the collider's own Transform. Unity gives the Transform of the attached
		/// Rigidbody when there is one.
		/// </summary>
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider thisCollider { get; set; }
		public Collider otherCollider { get; set; }
	}

	/// <summary>What whoever plays the engine's part hands to OnCollisionEnter.</summary>
	public class Collision
	{
		public Collider collider { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public Vector3 relativeVelocity { get; set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		public const int AllLayers = -1;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		const float Skin = 0.001f;
		static readonly HashSet<KeyValuePair<Collider, Collider>> s_Ignored = new HashSet<KeyValuePair<Collider, Collider>>();
		static HashSet<KeyValuePair<Collider, Collider>> s_Touching = new HashSet<KeyValuePair<Collider, Collider>>();

		static KeyValuePair<Collider, Collider> Pair(Collider a, Collider b)
		{
			return a.GetInstanceID() < b.GetInstanceID() ? new KeyValuePair<Collider, Collider>(a, b) : new KeyValuePair<Collider, Collider>(b, a);
		}

		internal static void Step(float dt)
		{
			HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
			List<Collider> colliders = Colliders(AllLayers).ToList();
			foreach (Rigidbody rb in EngineHost.SceneObjects().SelectMany(g => g.m_Components.OfType<Rigidbody>()).ToList())
				if (!rb.m_Destroyed) rb.Step(dt, colliders, touching);
			foreach (KeyValuePair<Collider, Collider> gone in s_Touching.Where(p => !touching.Contains(p) && p.Key != null && p.Value != null))
			{
				bool trigger = gone.Key.isTrigger || gone.Value.isTrigger;
				Report(gone.Key, gone.Value, trigger ? "OnTriggerExit" : "OnCollisionExit", Vector3.zero, Vector3.zero, Vector3.zero);
			}
			s_Touching = touching;
			s_Ignored.RemoveWhere(p => p.Key == null || p.Value == null);
		}

		// One fixed step of a body: the path up to the first solid collider with no body on it (then the rest of the
		// step along its surface, and the velocity is lost), and the contacts and trigger overlaps on the way.
		internal static void Move(Rigidbody body, Vector3 move, List<Collider> colliders, HashSet<KeyValuePair<Collider, Collider>> touching)
		{
			Collider own = body.collider;
			if (own == null || !own.enabled) { body.transform.position += move; return; }
			List<Collider> others = colliders.Where(c => !c.m_Destroyed && !c.transform.IsChildOf(body.transform) && !s_Ignored.Contains(Pair(own, c))).ToList();
			HashSet<Collider> solid = new HashSet<Collider>(others.Where(c => !c.isTrigger && !HasBody(c)));
			Bounds path = own.bounds;
			RaycastHit stop;
			if (!own.isTrigger && Sweep(own, solid, move, out stop))
			{
				body.transform.position += move.normalized * stop.distance + stop.normal * Skin;
				Meet(own, stop.collider, stop.point, stop.normal, body.velocity, touching);
				Vector3 rest = move - move.normalized * stop.distance;
				rest -= Vector3.Dot(rest, stop.normal) * stop.normal;
				RaycastHit wall;
				body.transform.position += Sweep(own, solid, rest, out wall) ? rest.normalized * wall.distance + wall.normal * Skin : rest;
				body.velocity = Vector3.zero;
			}
			else body.transform.position += move;
			path.Encapsulate(own.bounds.min);
			path.Encapsulate(own.bounds.max);
			foreach (Collider c in others)
				if (!(c is MeshCollider) && (own.isTrigger || !solid.Contains(c)) && c.bounds.Intersects(path))
					Meet(own, c, c.ClosestPointOnBounds(path.center), Vector3.zero, body.velocity, touching);
		}

		// The first of the solid colliders with no body on them that the collider meets along move, as a sweep of its
		// bounds (sample rays for a MeshCollider); a collider it starts inside is not met.
		static bool Sweep(Collider own, HashSet<Collider> solid, Vector3 move, out RaycastHit first)
		{
			first = new RaycastHit { distance = float.MaxValue };
			float length = move.magnitude;
			if (length < 1E-06f) return false;
			Bounds b = own.bounds;
			foreach (Collider c in solid)
			{
				RaycastHit h;
				if (c is MeshCollider)
				{
					for (int i = -1; i <= 1; i++)
						for (int j = -1; j <= 1; j++)
						{
							Vector3 from = b.center + new Vector3(i * b.extents.x, j * b.extents.y, 0f);
							if (c.Raycast(new Ray(from, move), length, 0f, out h) && h.distance < first.distance) first = h;
						}
					continue;
				}
				Bounds grown = c.bounds;
				grown.extents += b.extents;
				float d;
				if (grown.Contains(b.center) || !grown.IntersectRay(new Ray(b.center, move), out d) || d > length || d >= first.distance) continue;
				first = new RaycastHit { distance = d, m_Collider = c };
				first.point = c.ClosestPointOnBounds(b.center + move.normalized * d);
				first.normal = Collider.FaceNormal(grown, b.center + move.normalized * d);
			}
			return first.collider != null;
		}

		static bool HasBody(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t.GetComponent<Rigidbody>() != null) return true;
			return false;
		}

		// A contact or trigger overlap of the pair this step: Enter the first time, Stay for triggers after that.
		static void Meet(Collider own, Collider other, Vector3 point, Vector3 normal, Vector3 velocity, HashSet<KeyValuePair<Collider, Collider>> touching)
		{
			KeyValuePair<Collider, Collider> pair = Pair(own, other);
			if (!touching.Add(pair)) return;
			bool trigger = own.isTrigger || other.isTrigger;
			// No OnCollisionStay is sent: a solid pair that was already touching last step reports
			// nothing. Unity sends OnCollisionStay on each step of the contact.
			if (!s_Touching.Contains(pair)) Report(own, other, trigger ? "OnTriggerEnter" : "OnCollisionEnter", point, normal, velocity);
			else if (trigger) Report(own, other, "OnTriggerStay", point, normal, velocity);
		}

		static void Report(Collider own, Collider other, string message, Vector3 point, Vector3 normal, Vector3 velocity)
		{
			if (message.StartsWith("OnTrigger"))
			{
				own.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
				if (other != null && !other.m_Destroyed) other.SendMessage(message, own, SendMessageOptions.DontRequireReceiver);
				return;
			}
			ContactPoint contact = new ContactPoint { point = point, normal = normal, thisCollider = own, otherCollider = other };
			// Each Collision carries a single contact. Its relativeVelocity is only the moving
			// body's own velocity, without subtracting the other body's motion as Unity does.
			own.SendMessage(message, new Collision { collider = other, contacts = new[] { contact }, relativeVelocity = velocity }, SendMessageOptions.DontRequireReceiver);
			contact = new ContactPoint { point = point, normal = -normal, thisCollider = other, otherCollider = own };
			if (other != null && !other.m_Destroyed) other.SendMessage(message, new Collision { collider = own, contacts = new[] { contact }, relativeVelocity = -velocity }, SendMessageOptions.DontRequireReceiver);
		}

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			return EngineHost.SceneObjects()
				.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
				.SelectMany(g => g.m_Components.OfType<Collider>())
				.Where(c => c.enabled);
		}

		static RaycastHit[] Cast(Ray ray, float maxDistance, float inflate, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask).ToList())
			{
				RaycastHit h;
				if (c.Raycast(ray, maxDistance, inflate, out h)) hits.Add(h);
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = Cast(ray, maxDistance, 0f, layerMask);
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, float maxDistance) { return Raycast(ray, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { return Raycast(new Ray(origin, direction), out hit, maxDistance); }
		/// <summary>
		/// Hits come sorted nearest first here; Unity's RaycastAll promises no order.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return Cast(ray, maxDistance, 0f, layerMask); }

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask) { return Raycast(new Ray(start, end - start), out hit, (end - start).magnitude, layerMask); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit) { return Linecast(start, end, out hit, DefaultRaycastLayers); }
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask) { RaycastHit h; return Linecast(start, end, out h, layerMask); }
		public static bool Linecast(Vector3 start, Vector3 end) { return Linecast(start, end, DefaultRaycastLayers); }

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = Cast(new Ray(origin, direction), maxDistance, radius, layerMask);
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			RaycastHit a, b;
			bool ha = SphereCast(point1, radius, direction, out a, maxDistance, layerMask);
			bool hb = SphereCast(point2, radius, direction, out b, maxDistance, layerMask);
			// Only the two end spheres are cast, so a collider that would meet just the middle of
			// the capsule is missed. Unity sweeps the whole capsule.
			hit = ha && (!hb || a.distance <= b.distance) ? a : b;
			return ha || hb;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Colliders(layerMask).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
		{
			Bounds b = new Bounds((start + end) * 0.5f, Vector3.zero);
			b.Encapsulate(start);
			b.Encapsulate(end);
			b.extents += Vector3.one * radius;
			return Colliders(layerMask).Any(c => c.bounds.Intersects(b));
		}

		public static void IgnoreCollision(Collider a, Collider b) { s_Ignored.Add(Pair(a, b)); }
	}
}
