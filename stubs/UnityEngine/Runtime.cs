// Stands in for the Unity engine (4.6 API): application, clock, input, screen, logging, prefs, resources, WWW,
// yield instructions, attributes, and the Android device classes (which fail as off a device).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Mouse0 = 323, Mouse1 = 324 }

	public static class Application
	{
		internal static int s_LoadedLevel = -1;
		internal static string s_LoadedLevelName = "";

		public static string persistentDataPath { get { Directory.CreateDirectory(EngineHost.s_DataFolder); return EngineHost.s_DataFolder; } }
		public static int loadedLevel { get { return s_LoadedLevel; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static bool runInBackground { get; set; }
		public static bool isQuitting { get; private set; }

		public static void LoadLevel(string name) { EngineHost.LoadScene(name); }
		public static void LoadLevel(int index) { EngineHost.LoadScene(index); }
		/// <summary>
		/// Only logs, sets the flag and saves prefs; Unity's Quit closes the running player.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			isQuitting = true;
			PlayerPrefs.Save();
		}
	}

	public static class Time
	{
		public static float time { get { return EngineHost.s_Time; } }
		/// <summary>
		/// Always the fixed step in this stub, whereas Unity's deltaTime is the measured length of
		/// the last frame.
		/// </summary>
		public static float deltaTime { get { return EngineHost.FixedStep; } }
		public static float fixedDeltaTime { get { return EngineHost.FixedStep; } }
		/// <summary>
		/// Same as game time here; Unity's realtimeSinceStartup is wall-clock time.
		/// </summary>
		public static float realtimeSinceStartup { get { return EngineHost.s_Time; } }
	}

	public static class Input
	{
		static readonly bool[] s_Buttons = new bool[3];
		static readonly bool[] s_Down = new bool[3];
		static readonly bool[] s_Up = new bool[3];
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }

		public static bool GetMouseButton(int button) { return s_Buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return s_Down[button]; }
		public static bool GetMouseButtonUp(int button) { return s_Up[button]; }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

		/// <summary>The host's side: a press or release this frame.</summary>
		public static void SetMouseButton(int button, bool pressed)
		{
			if (s_Buttons[button] == pressed) return;
			s_Buttons[button] = pressed;
			if (pressed) s_Down[button] = true; else s_Up[button] = true;
		}
		public static void PressKey(KeyCode key) { s_KeysDown.Add(key); }

		internal static void EndFrame()
		{
			Array.Clear(s_Down, 0, 3);
			Array.Clear(s_Up, 0, 3);
			s_KeysDown.Clear();
		}
		internal static void Reset() { EndFrame(); Array.Clear(s_Buttons, 0, 3); mousePosition = Vector3.zero; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
		public static void DrawLine(Vector3 a, Vector3 b, Color c, float duration) { }
		public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Values = new Dictionary<string, string>();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		// One "key<TAB>value" line each, backslash escapes for tabs and newlines.
		internal static void Load()
		{
			s_Values = new Dictionary<string, string>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('\t');
				if (parts.Length == 2) s_Values[Unescape(parts[0])] = Unescape(parts[1]);
			}
		}

		public static void Save()
		{
			File.WriteAllLines(FilePath, s_Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s) { return s.Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

		public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
		public static void DeleteAll() { s_Values.Clear(); }
		public static void SetString(string key, string value) { s_Values[key] = value; }
		public static void SetInt(string key, int value) { s_Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { s_Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return s_Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v; int i;
			return s_Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v; float f;
			return s_Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defaultValue;
		}
	}

	public static class Resources
	{
		public static Object Load(string path) { return EngineHost.LoadResource(path, null); }
		public static Object Load(string path, Type type) { return EngineHost.LoadResource(path, type); }
		public static T Load<T>(string path) where T : Object { return (T)EngineHost.LoadResource(path, typeof(T)); }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Built from the machine name, unlike Unity, which takes the identifier from the device.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Environment.MachineName.ToLowerInvariant() + "-device"; } }
		public static string deviceName { get { return Environment.MachineName; } }
	}

	public static class Handheld
	{
		/// <summary>
		/// Does nothing here; Unity vibrates a handheld device.
		/// </summary>
		public static void Vibrate() { }
	}

	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			throw new Exception("AndroidJavaObject " + className + ": not running on an Android device");
		}
		public T CallStatic<T>(string methodName, params object[] args) { throw new NotSupportedException(); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// A real HTTP GET; a setting (EngineHost.MapHost or GAME_HOSTS) maps the game's host names to this machine.
	public class WWW
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		string m_Text = "";
		string m_Error;

		public WWW(string url)
		{
			this.url = url;
			Uri uri;
			string mapped = Uri.TryCreate(url, UriKind.Absolute, out uri) ? EngineHost.MappedHost(uri.Host) : null;
			if (mapped == null)
			{
				m_Error = "Could not resolve host: " + (uri != null ? uri.Host : url);
				return;
			}
			Uri target = new Uri(uri.Scheme + "://" + mapped + uri.PathAndQuery);
			// Made now, so the answer is there by the next frame whatever the frame rate.
			try
			{
				// The request completes inside the constructor, so isDone is always true below;
				// Unity's WWW downloads asynchronously and isDone starts out false.
				HttpResponseMessage response = s_Client.Send(new HttpRequestMessage(HttpMethod.Get, target));
				m_Text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public string error { get { return m_Error; } }
		public string text { get { return m_Text; } }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName, int order) { }
	}
}
