// Stands in for the Unity engine's physics (4.6 API), which is not rebuilt: bodies move by their velocity each
// fixed step (no gravity pull, no contacts, no OnCollision/OnTrigger messages); casts and overlaps test collider
// bounds (a MeshCollider's triangles for rays).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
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

		internal void Step(float dt)
		{
			if (isKinematic || !gameObject.activeInHierarchy) return;
			if (drag > 0f) velocity *= Mathf.Clamp01(1f - drag * dt);
			transform.position += velocity * dt;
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
			if (!b.IntersectRay(ray, out d) || d > maxDistance) return false;
			hit.point = ray.GetPoint(d);
			hit.normal = FaceNormal(b, hit.point);
			hit.distance = d;
			hit.m_Collider = this;
			return true;
		}

		static Vector3 FaceNormal(Bounds b, Vector3 p)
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

		internal static void Step(float dt)
		{
			foreach (GameObject go in EngineHost.SceneObjects())
				foreach (Rigidbody rb in go.m_Components.OfType<Rigidbody>().ToList()) rb.Step(dt);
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

		public static void IgnoreCollision(Collider a, Collider b) { }
	}
}
