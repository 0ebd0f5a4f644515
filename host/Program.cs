// The start: plays the engine's part. Registers the scenes, starts the server stand-ins, loads "MainMenu" and runs
// frames; typed lines on standard input stand for the person's taps (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		int frameLimit = args.Length > 0 ? int.Parse(args[0]) : 30000;
		string dataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? System.IO.Path.Combine(Environment.CurrentDirectory, "gamedata");
		EngineHost.Reset(dataFolder);
		Scenes.Register();
		Servers.GameServers.StartAll(dataFolder);
		Console.WriteLine("Server stand-ins: leaderboards at " + Servers.GameServers.Leaderboards.HostAndPort + ", analytics at " + Servers.GameServers.Analytics.HostAndPort);
		Application.LoadLevel("MainMenu");
		Step();

		string line;
		while (!Application.isQuitting && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			try { Run(line.Trim()); }
			catch (Exception e) { Console.WriteLine("command failed: " + (e.InnerException ?? e).Message); }
		}
		for (int i = 0; i < frameLimit && !Application.isQuitting && !Scenes.MatchOver(); i++) Step();
		for (int i = 0; i < 150; i++) Step();
		if (Scenes.MatchOver())
			Console.WriteLine("Match over: " + GameManager.GetInstance.GetEndConditionType() + "; results screen: " + GameObject.Find("Results").GetComponent<UnityEngine.UI.Text>().text.Replace("\n", " "));
		Console.WriteLine("Stopped after " + EngineHost.FrameCount + " frames (" + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s); scene " + Application.loadedLevelName);
		PlayerPrefs.Save();
		return 0;
	}

	static bool? s_MyTurn;
	static readonly Dictionary<NetworkCharacterView, int> s_Health = new Dictionary<NetworkCharacterView, int>();

	// One frame, then a line when the turn passes and when a character's health changes.
	static void Step()
	{
		EngineHost.Frame();
		MultiplayerCloud cloud = MultiplayerCloud.GetInstance;
		if (cloud == null || GameManager.GetInstance == null) return;
		string now = "[" + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s] ";
		if (GameManager.GetInstance.GetGameState() == GameManager.GameState.Active)
		{
			if (s_MyTurn != cloud.m_IsMyTurn)
				Console.WriteLine(now + (cloud.m_IsMyTurn ? "your turn" : "the other side's turn") + ", game clock " + cloud.GetGameTime().ToString("F0", CultureInfo.InvariantCulture) + " s");
			s_MyTurn = cloud.m_IsMyTurn;
		}
		foreach (NetworkCharacterView c in UnityEngine.Object.FindObjectsOfType<NetworkCharacterView>())
			if (!s_Health.ContainsKey(c)) s_Health[c] = c.m_CurrentHealth;
		foreach (NetworkCharacterView c in s_Health.Keys.ToList())
		{
			int last = s_Health[c];
			if (last != c.m_CurrentHealth)
				Console.WriteLine(now + c.GetClassName() + " of team " + c.GetPlayerTeam() + (last > c.m_CurrentHealth ? " takes " + (last - c.m_CurrentHealth) + " damage" : " heals " + (c.m_CurrentHealth - last))
					+ ", health " + c.m_CurrentHealth + (c.m_CurrentHealth == 0 ? ": killed" : ""));
			if (c == null) s_Health.Remove(c);
			else s_Health[c] = c.m_CurrentHealth;
		}
	}

	// call <object path> <Method> [argument] | click <object path> | key <KeyCode> | mouse down|up <x> <y> | frames <n> |
	// show <object path>
	static void Run(string line)
	{
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		switch (w[0])
		{
			case "call":
				Call(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
				Step();
				break;
			case "mouse":
				Input.mousePosition = new Vector3(float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture), 0f);
				Input.SetMouseButton(0, w[1] == "down");
				Step();
				break;
			case "frames":
				for (int i = int.Parse(w[1]); i > 0; i--) Step();
				break;
			case "click":
				Button b = GameObject.Find(w[1]).GetComponent<Button>();
				if (b.interactable) b.onClick.Invoke();
				else Console.WriteLine(w[1] + " is not interactable");
				Step();
				break;
			case "show":
				Show(string.Join(" ", w.Skip(1)));
				break;
			default:
				Console.WriteLine("unknown command: " + w[0]);
				break;
		}
	}

	/// <summary>Presses a scene button: the public method of a component on the named object, as the button would.</summary>
	public static void Call(string path, string method, string argument)
	{
		GameObject go = GameObject.Find(path);
		foreach (Component c in go.GetComponents<Component>())
		{
			MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (argument == null ? 0 : 1));
			if (m == null) continue;
			object[] a = argument == null ? null : new[] { Convert(argument, m.GetParameters()[0].ParameterType, go.transform) };
			m.Invoke(c, a);
			return;
		}
		Console.WriteLine("no " + method + " on " + path);
	}

	// A component argument: that component of the object named, looked for in the called object's hierarchy, inactive
	// popups too.
	static object Convert(string s, Type t, Transform scope)
	{
		if (t == typeof(GameObject)) return GameObject.Find(s);
		if (typeof(Component).IsAssignableFrom(t))
			return scope.root.gameObject.GetComponentsInChildren<Component>(true).FirstOrDefault(c => c.name == s && t.IsInstanceOfType(c)) ?? GameObject.Find(s).GetComponent(t);
		if (t.IsEnum) return Enum.Parse(t, s);
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	/// <summary>Prints the active texts under the named object, as the screen would show them.</summary>
	static void Show(string path)
	{
		foreach (Component c in GameObject.Find(path).GetComponentsInChildren<Component>())
		{
			string shown = c is Text x ? x.text : c is InputField f ? f.text : c is Toggle g ? (g.isOn ? "on" : "off")
				: c is Slider l ? l.value.ToString(CultureInfo.InvariantCulture) : null;
			if (shown != null) Console.WriteLine("  " + c.name + ": " + shown.Replace("\n", " "));
		}
	}
}
