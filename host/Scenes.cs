// What the scenes and prefabs would hold, reduced to the root objects, game scripts and public field values the
// game's code cannot run without; everything else is the engine stand-in's blank placeholders.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("MainMenu", BuildMainMenu);
		EngineHost.RegisterScene("ImageTerrain", BuildMatch);
		Assets.Register();
	}

	public static bool MatchOver()
	{
		return Application.loadedLevelName == "ImageTerrain" && GameManager.GetInstance != null && GameManager.GetInstance.GetGameState() == GameManager.GameState.Finished;
	}

	internal static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// A popup as the scene holds it: animated open and closed by its "IsOpen" bool.
	internal static GameObject MakePopup(string name, Transform canvas)
	{
		GameObject popup = Make(name, canvas, typeof(RectTransform), typeof(CanvasGroup), typeof(Animator));
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		controller.AddState("IsOpen", true, "Open");
		controller.AddState("IsOpen", false, "Closed");
		popup.GetComponent<Animator>().runtimeAnimatorController = controller;
		popup.AddComponent(name == "QuitGamePopup" ? typeof(EscapePopup) : typeof(Popup));
		return popup;
	}

	static void BuildMainMenu()
	{
		if (UnityEngine.Object.FindObjectOfType<GameOptions>() == null) Make("Options", null, typeof(GameOptions));
		Make("Analytics", null, typeof(Analytics));
		Make("LeaderboardManager", null, typeof(LeaderboardManager));
		Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";

		Transform canvas = Make("MenuCanvas", null, typeof(PopupManager), typeof(MainMenuScript)).transform;
		foreach (string popup in new[] { "SetNamePopup", "ChatSettingsPopup", "CharacterSelectPopup", "HowToPlayPopup", "TutorialPopup",
			"FirstWinPopup", "AlertPopup", "QuitGamePopup", "LeaderboardPopup" })
			MakePopup(popup, canvas);
		foreach (string hidden in new[] { "OptionsMenu", "BackButton", "CreditsText", "RoomList" })
			Make(hidden, canvas).SetActive(false);

		// The first-run name field and its warning, hidden until a name fails; the bot level slider runs 0 to 10.
		Transform namePanel = Make("Panel", canvas.Find("SetNamePopup")).transform;
		Make("PlayerNameText", namePanel, typeof(InputField));
		Make("Warning", namePanel).SetActive(false);
		// The how-to-play movie pages: their animators play "MoviePlay" while "isPlaying" is set.
		Transform howToPlay = Make("Panel", canvas.Find("HowToPlayPopup")).transform;
		RuntimeAnimatorController movie = new RuntimeAnimatorController();
		movie.AddState("isPlaying", true, "MoviePlay");
		foreach (string page in new[] { "WalkPage", "JumpPage", "ShootPage" })
			Make(page, howToPlay, typeof(Animator)).GetComponent<Animator>().runtimeAnimatorController = movie;
		Make("LeaderboardScrollRectContent", canvas.Find("LeaderboardPopup"), typeof(RectTransform));
		Transform aiControl = Make("AIControl", Make("GameplayOptions", canvas.Find("OptionsMenu")).transform).transform;
		Make("AISlider", aiControl, typeof(Slider)).GetComponent<Slider>().maxValue = 10f;
	}

	static void BuildMatch()
	{
		Match.Build();
	}
}
