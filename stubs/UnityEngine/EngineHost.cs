// Stands in for the Unity engine's player loop (not Unity API): the host drives frames on a simulated clock,
// registers scene builders and assets, and maps the game's server host names to this machine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> s_Roots = new List<GameObject>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
		static readonly Dictionary<string, string> s_Hosts = new Dictionary<string, string>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static string s_PendingScene;

		/// <summary>
		/// Each Frame runs FixedUpdate exactly once and moves the clock on by this step, so one
		/// frame is always FixedStep of game time; Unity instead runs FixedUpdate zero or more
		/// times per frame to keep pace with real time.
		/// </summary>
		public static float FixedStep = 0.02f;
		public static int FrameCount { get; private set; }
		internal static float s_Time;
		internal static string s_DataFolder;

		static EngineHost()
		{
			string hosts = Environment.GetEnvironmentVariable("GAME_HOSTS");
			if (!string.IsNullOrEmpty(hosts))
				foreach (string pair in hosts.Split(','))
				{
					string[] kv = pair.Split('=');
					if (kv.Length == 2) s_Hosts[kv[0].Trim()] = kv[1].Trim();
				}
			s_DataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			if (string.IsNullOrEmpty(s_DataFolder)) s_DataFolder = Path.Combine(Directory.GetCurrentDirectory(), "gamedata");
		}

		/// <summary>A clean world: no objects, scenes, assets or host mappings; the clock at 0; data in dataFolder.</summary>
		public static void Reset(string dataFolder)
		{
			foreach (GameObject go in s_Roots.ToList()) DestroyNow(go);
			s_Roots.Clear();
			s_Scenes.Clear();
			s_Resources.Clear();
			s_Hosts.Clear();
			s_PendingDestroys.Clear();
			s_Coroutines.Clear();
			s_PendingScene = null;
			s_Time = 0f;
			FrameCount = 0;
			Application.s_LoadedLevel = -1;
			Application.s_LoadedLevelName = "";
			Input.Reset();
			s_DataFolder = dataFolder;
			PlayerPrefs.Load();
			Camera.s_Main = null;
			if (WorldReset != null) WorldReset();
		}

		/// <summary>Raised by Reset, for the other stand-ins' own state.</summary>
		public static event Action WorldReset;

		public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

		public static void RegisterResource(string path, Object asset)
		{
			GameObject go = asset as GameObject ?? (asset is Component ? ((Component)asset).gameObject : null);
			if (go != null) MarkAsset(go.transform.root.gameObject);
			s_Resources[path] = asset;
		}

		/// <summary>A prefab: a GameObject kept out of the scene, whose components get no Awake until copied.</summary>
		public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

		public static void MapHost(string host, string hostAndPort) { s_Hosts[host] = hostAndPort; }
		internal static string MappedHost(string host) { string a; return s_Hosts.TryGetValue(host, out a) ? a : null; }

		internal static Object LoadResource(string path, Type type)
		{
			Object found;
			if (s_Resources.TryGetValue(path, out found))
			{
				if (type == null || type.IsInstanceOfType(found)) return found;
				GameObject go = found as GameObject;
				if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			}
			// A path that was never registered still gives a named placeholder GameObject when a
			// GameObject or plain Object is asked for, and a blank instance further down for a
			// constructible type, where Unity's Resources.Load gives null for an asset it cannot
			// find.
			if (type == null || type == typeof(Object) || type == typeof(GameObject)) return GameObject.Placeholder(path.Split('/').Last(), true);
			if (typeof(Component).IsAssignableFrom(type)) return GameObject.Placeholder(path.Split('/').Last(), true).GetComponent(type);
			if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
			{
				Object blank = (Object)Activator.CreateInstance(type);
				blank.name = path.Split('/').Last();
				return blank;
			}
			return null;
		}

		// ---- the scene -------------------------------------------------------------------------------

		internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }

		internal static void MarkAsset(GameObject go)
		{
			s_Roots.Remove(go);
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.m_IsAsset = true;
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject root in s_Roots.ToList()) Collect(root.transform, all);
			return all;
		}
		static void Collect(Transform t, List<GameObject> all)
		{
			if (t.gameObject.m_Destroyed) return;
			all.Add(t.gameObject);
			foreach (Transform c in t.m_Children) Collect(c, all);
		}

		internal static GameObject FindByPath(string path)
		{
			string trimmed = path.TrimStart('/');
			if (trimmed.Contains("/"))
			{
				string first = trimmed.Split('/')[0];
				foreach (GameObject root in s_Roots.Where(r => r.name == first && r.activeInHierarchy))
				{
					Transform t = root.transform.FindExisting(trimmed.Substring(first.Length + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return SceneObjects().FirstOrDefault(g => g.name == trimmed && g.activeInHierarchy);
		}

		internal static GameObject MakePlaceholderAt(string path)
		{
			string[] parts = path.TrimStart('/').Split('/');
			GameObject root = s_Roots.FirstOrDefault(r => r.name == parts[0]) ?? GameObject.Placeholder(parts[0], false);
			if (parts.Length == 1) return root;
			return root.transform.Find(string.Join("/", parts.Skip(1))).gameObject;
		}

		internal static Transform MakePlaceholderUnder(Transform parent, string path)
		{
			Transform t = parent;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.FindExisting(part);
				if (next == null)
				{
					GameObject go = GameObject.Placeholder(part, t.gameObject.m_IsAsset);
					go.transform.SetParent(t, false);
					next = go.transform;
				}
				t = next;
			}
			return t;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
				if (t != null) return t;
			}
			return null;
		}

		// ---- lifecycle -------------------------------------------------------------------------------

		internal static void FillSerialisedLists(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !c.gameObject.m_IsAsset && c.gameObject.activeInHierarchy) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_EnabledCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.m_EnabledCalled = true;
				Call(mb, "OnEnable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (go.m_IsAsset) return;
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true).ToList())
			{
				if (mb.m_Destroyed) continue;
				if (nowActive) { if (mb.gameObject.activeInHierarchy) Wake(mb); }
				else if (mb.m_EnabledCalled)
				{
					mb.m_EnabledCalled = false;
					Call(mb, "OnDisable");
					StopCoroutines(mb, c => true);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.gameObject.m_IsAsset || !mb.gameObject.activeInHierarchy) return;
			if (mb.m_Enabled) Wake(mb);
			else if (mb.m_EnabledCalled)
			{
				mb.m_EnabledCalled = false;
				Call(mb, "OnDisable");
			}
		}

		internal static void ScheduleDestroy(Object o, float at) { s_PendingDestroys.Add(new KeyValuePair<Object, float>(o, at)); }

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			Component c = o as Component;
			if (c != null)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				Retire(c);
				c.gameObject.m_Components.Remove(c);
				return;
			}
			GameObject go = o as GameObject;
			if (go == null) { o.m_Destroyed = true; return; }
			foreach (Transform child in go.transform.m_Children.ToList()) DestroyNow(child.gameObject);
			foreach (Component comp in go.m_Components.ToList()) Retire(comp);
			if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
			s_Roots.Remove(go);
			go.m_Destroyed = true;
		}

		static void Retire(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_EnabledCalled) { mb.m_EnabledCalled = false; Call(mb, "OnDisable"); }
				if (mb.m_Awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb, x => true);
			}
			c.m_Destroyed = true;
		}

		// ---- frames ----------------------------------------------------------------------------------

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static void Frame()
		{
			if (s_PendingScene != null) BuildScene();
			List<MonoBehaviour> live = Live();
			foreach (MonoBehaviour mb in live)
				if (!mb.m_Started && Runs(mb)) { mb.m_Started = true; Call(mb, "Start"); }
			s_Time += FixedStep;
			foreach (MonoBehaviour mb in live) if (Runs(mb)) Call(mb, "FixedUpdate");
			Physics.Step(FixedStep);
			ResumeCoroutines(typeof(WaitForFixedUpdate));
			foreach (MonoBehaviour mb in live) if (Runs(mb) && mb.m_Started) Call(mb, "Update");
			ResumeCoroutines(null);
			foreach (MonoBehaviour mb in live) if (Runs(mb) && mb.m_Started) Call(mb, "LateUpdate");
			foreach (KeyValuePair<Object, float> d in s_PendingDestroys.Where(p => p.Value <= s_Time).ToList())
			{
				s_PendingDestroys.Remove(d);
				DestroyNow(d.Key);
			}
			Input.EndFrame();
			FrameCount++;
		}

		static bool Runs(MonoBehaviour mb) { return !mb.m_Destroyed && mb.m_Enabled && mb.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Live()
		{
			return SceneObjects().SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).ToList();
		}

		// ---- scenes ----------------------------------------------------------------------------------

		internal static void LoadScene(string name)
		{
			if (!s_Scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			s_PendingScene = name;
		}

		internal static void LoadScene(int index) { LoadScene(index >= 0 && index < s_Scenes.Count ? s_Scenes.Keys.ElementAt(index) : "#" + index); }

		static void BuildScene()
		{
			string name = s_PendingScene;
			s_PendingScene = null;
			foreach (GameObject root in s_Roots.ToList())
				if (!root.m_DontDestroyOnLoad) DestroyNow(root);
			Camera.s_Main = null;
			Application.s_LoadedLevelName = name;
			Application.s_LoadedLevel = s_Scenes.Keys.ToList().IndexOf(name);
			s_Scenes[name]();
			foreach (GameObject root in s_Roots.Where(r => r.m_DontDestroyOnLoad).ToList())
				Send(root, "OnLevelWasLoaded", Application.s_LoadedLevel);
		}

		// ---- messages --------------------------------------------------------------------------------

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo[] found;
			if (!s_Methods.TryGetValue(key, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
				found = list.ToArray();
				s_Methods[key] = found;
			}
			return found;
		}

		static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null) return;
			Invoke(mb, m, null);
		}

		static void Invoke(Component c, MethodInfo m, object[] args)
		{
			try
			{
				object result = m.Invoke(c, args);
				if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		/// <summary>Calls the named method on every component of go; true when one had it.</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.m_Components.ToList())
			{
				if (c.m_Destroyed || (c is Behaviour && !(c is MonoBehaviour))) continue;
				foreach (MethodInfo m in Methods(c.GetType(), name))
				{
					ParameterInfo[] ps = m.GetParameters();
					received = true;
					if (ps.Length == 0) { Invoke(c, m, null); break; }
					Type pt = ps[0].ParameterType;
					if (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value)) { Invoke(c, m, new[] { value }); break; }
					Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + "\nCalling function " + name + " with no parameters but the function requires 1.");
					break;
				}
			}
			return received;
		}

		// ---- coroutines and invokes ------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { m_Owner = owner };
			c.m_Stack.Push(routine);
			Step(c);
			if (!c.m_Done) s_Coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in s_Coroutines.Where(c => c.m_Owner == owner && which(c)).ToList())
			{
				c.m_Done = true;
				s_Coroutines.Remove(c);
			}
		}

		static void ResumeCoroutines(Type waitType)
		{
			foreach (Coroutine c in s_Coroutines.ToList())
			{
				if (c.m_Done || !Ready(c, waitType)) continue;
				if (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy) { c.m_Done = true; s_Coroutines.Remove(c); continue; }
				Step(c);
				if (c.m_Done) s_Coroutines.Remove(c);
			}
		}

		static bool Ready(Coroutine c, Type waitType)
		{
			object w = c.m_Waiting;
			if (waitType == typeof(WaitForFixedUpdate)) return w is WaitForFixedUpdate;
			if (w is WaitForFixedUpdate) return false;
			if (w is WaitForSeconds) return s_Time >= c.m_ResumeAt;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			return true;
		}

		static void Step(Coroutine c)
		{
			while (c.m_Stack.Count > 0)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.m_Done = true; return; }
				if (!more) { c.m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { c.m_Stack.Push((IEnumerator)y); continue; }
				c.m_Waiting = y;
				if (y is WaitForSeconds) c.m_ResumeAt = s_Time + ((WaitForSeconds)y).m_Seconds;
				return;
			}
			c.m_Done = true;
		}

		// ---- copies ----------------------------------------------------------------------------------

		internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return (Object)CopyFields(original, (Object)Activator.CreateInstance(original.GetType(), true), null);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyHierarchy(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			AddRoot(copy);
			if (copy.activeInHierarchy)
				foreach (MonoBehaviour mb in copy.GetComponentsInChildren<MonoBehaviour>())
					if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
			return original is Component ? map[original] : copy;
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.m_IsAsset = false;
			copy.m_IsPlaceholder = source.m_IsPlaceholder;
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.layer = source.layer;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			Transform t = copy.transform;
			t.m_LocalPosition = source.transform.m_LocalPosition;
			t.m_LocalRotation = source.transform.m_LocalRotation;
			t.m_LocalScale = source.transform.m_LocalScale;
			if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
			foreach (Component c in source.m_Components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_GameObject = copy;
				if (c is Behaviour) ((Behaviour)cc).m_Enabled = ((Behaviour)c).m_Enabled;
				copy.m_Components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.m_Children) CopyHierarchy(child.gameObject, t, map);
			return copy;
		}

		static object CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					f.SetValue(to, Remap(f.GetValue(from), map));
			return to;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (map == null || value == null) return value;
			Object o = value as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : value; }
			// A copy gets its own events: listeners added at run time stay with the original.
			if (value is Events.UnityEvent) return Activator.CreateInstance(value.GetType());
			Array a = value as Array;
			if (a != null)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
