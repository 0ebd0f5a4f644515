// Stands in for the Unity engine's rendering, camera, animation, audio and particles (4.6 API): each holds what the
// game sets and does nothing more; nothing is drawn or played. Camera projection uses Screen.width/height.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Any name yields a new Shader in this stub; Unity returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public void SetTextureScale(string name, Vector2 scale) { mainTextureScale = scale; }
		public void SetTextureOffset(string name, Vector2 offset) { mainTextureOffset = offset; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D(int width, int height) { Resize(width, height); }

		public void Resize(int w, int h) { width = w; height = h; m_Pixels = new Color[w * h]; }
		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
		public Color[] GetPixels(int miplevel) { return GetPixels(); }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = c; }
	}

	public class Sprite : Object
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		/// <summary>
		/// Both recalculations do nothing here, while Unity computes the normals and bounds from
		/// the vertices.
		/// </summary>
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];

		public bool enabled { get; set; } = true;
		/// <summary>
		/// Returns the stored material itself; Unity's renderer.material gives this renderer its
		/// own copy of the material on first access.
		/// </summary>
		public Material material { get { return m_Materials.FirstOrDefault(); } set { m_Materials = new[] { value }; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];

		public Color startColor { get; private set; }
		public Color endColor { get; private set; }
		public float startWidth { get; private set; }
		public float endWidth { get; private set; }

		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) { Array.Resize(ref m_Positions, count); }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
	}

	public class Camera : Behaviour
	{
		internal static Camera s_Main;

		public static Camera main
		{
			get
			{
				// The first camera found is kept until s_Main is cleared, whereas Unity's
				// Camera.main gives the enabled camera tagged MainCamera at the time of the call.
				if (s_Main == null) s_Main = EngineHost.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
				return s_Main;
			}
		}

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The half height of the view at distance d in front of the camera.
		float HalfHeight(float d) { return orthographic ? orthographicSize : d * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformPoint(p);
			float hh = HalfHeight(local.z);
			if (hh == 0f) return new Vector3(Screen.width / 2f, Screen.height / 2f, local.z);
			return new Vector3(Screen.width / 2f + local.x / (hh * aspect) * Screen.width / 2f, Screen.height / 2f + local.y / hh * Screen.height / 2f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float hh = HalfHeight(s.z);
			Vector3 local = new Vector3((s.x - Screen.width / 2f) / (Screen.width / 2f) * hh * aspect, (s.y - Screen.height / 2f) / (Screen.height / 2f) * hh, s.z);
			return transform.TransformPoint(local);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			if (orthographic)
			{
				Vector3 origin = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
				return new Ray(origin, transform.forward);
			}
			Vector3 far = ScreenToWorldPoint(new Vector3(s.x, s.y, 1f));
			return new Ray(transform.position, far - transform.position);
		}
	}

	// The animator controller asset, reduced to what the scenes' controllers do: a bool parameter's value picks a state.
	public class RuntimeAnimatorController : Object
	{
		internal readonly List<KeyValuePair<KeyValuePair<string, bool>, string>> m_States = new List<KeyValuePair<KeyValuePair<string, bool>, string>>();

		public void AddState(string boolParameter, bool value, string state)
		{
			m_States.Add(new KeyValuePair<KeyValuePair<string, bool>, string>(new KeyValuePair<string, bool>(boolParameter, value), state));
		}
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		public float normalizedTime { get; internal set; }
		public bool IsName(string name) { return m_Name == name || (m_Name != null && m_Name.EndsWith("." + name)); }
	}

	// Keeps its parameters and the state last played.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
		string m_State;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void SetTrigger(string name) { m_Parameters[name] = true; }
		public void SetBool(string name, bool value) { m_Parameters[name] = value; }
		public void SetFloat(string name, float value) { m_Parameters[name] = value; }
		public void SetInteger(string name, int value) { m_Parameters[name] = value; }
		public bool GetBool(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { m_State = stateName; }
		public void Play(int stateNameHash, int layer, float normalizedTime) { m_State = "#" + stateNameHash; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			string state = m_State;
			if (runtimeAnimatorController != null)
				foreach (KeyValuePair<KeyValuePair<string, bool>, string> rule in runtimeAnimatorController.m_States)
					if (GetBool(rule.Key.Key) == rule.Key.Value) { state = rule.Value; break; }
			// normalizedTime is always 1 here, as if every state had finished, where Unity's
			// advances as the state plays; triggers set above also stay true, unlike Unity's,
			// which are consumed.
			return new AnimatorStateInfo { m_Name = state, normalizedTime = 1f };
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Once true, isPlaying stays true until Stop, even for a clip that does not loop; Unity
		/// clears it when the clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public bool loop { get; set; }
		public bool enableEmission { get; set; } = true;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startRotation { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float duration { get; set; } = 5f;
		public int particleCount { get; private set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class LightmapData { }

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}

	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect r) { }
		public static void EndArea() { }
		public static void Label(string text) { }
		/// <summary>
		/// Never reports a click here, unlike Unity's, which returns true on the frame the button
		/// is clicked.
		/// </summary>
		public static bool Button(string text) { return false; }
	}
}
