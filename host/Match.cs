// The "ImageTerrain" scene: the match's managers, canvas, camera, bot brain and terrain, in the x-y plane at z = 0 with
// the camera looking along +z.
using System.Collections;
using UnityEngine;

public static class Match
{
	public static void Build()
	{
		GameObject overmind = Scenes.Make("AIOvermind", null, typeof(AIOvermind));
		overmind.SetActive(false);

		GameObject manager = Scenes.Make("MultiplayerManager", null, typeof(PhotonView));
		MultiplayerCloud cloud = manager.AddComponent<MultiplayerCloud>();
		cloud.m_MultiplayerGameUI = Scenes.Make("MultiplayerGameUI", null);
		cloud.m_Overmind = overmind;
		cloud.m_CurrentTurnTime = cloud.m_SecondsPerTurn;

		Scenes.Make("GameManager", null, typeof(GameManager));
		foreach (string ending in new[] { "VictoryAnimation", "DefeatAnimation", "DrawAnimation" })
			Scenes.Make(ending, null, typeof(Animator), typeof(EndGameAnimationCallback), typeof(EndGameAnimationClip));

		Scenes.Make("NetworkSimulationUIManager", null, typeof(NetworkSimulationUIManager));

		GameObject canvas = Scenes.Make("MainCanvas", null, typeof(PopupManager), typeof(GUIManager));
		Scenes.Make("DrawAbove", canvas.transform);
		Scenes.MakePopup("EndOfGamePopup", canvas.transform);
		Scenes.MakePopup("QuitGamePopup", canvas.transform);
		GameObject button = EngineHost.NewPrefab("AbilityButton");
		button.AddComponent<UnityEngine.UI.Image>();
		button.AddComponent<UnityEngine.UI.Button>();
		canvas.AddComponent<PlayerUI>().m_Button = button;
		Scenes.Make("InputManager", null, typeof(TouchControl)).GetComponent<TouchControl>().m_FingerCursorUI = Scenes.Make("FingerCursor", canvas.transform);

		GameObject camera = Scenes.Make("MainCamera", null, typeof(Camera), typeof(LineRenderer), typeof(CameraControl));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -40f);
		camera.GetComponent<CameraControl>().m_CameraPosition = new Vector3(0f, 3f, -25f);

		// The terrain image: solid ground in the lower half, clear sky above.
		Texture2D image = new Texture2D(64, 64);
		for (int y = 0; y < 64; y++)
			for (int x = 0; x < 64; x++)
				image.SetPixel(x, y, y < 28 ? Color.white : Color.clear);
		GameObject quad = Scenes.Make("ImageTerrainQuad", null);
		quad.layer = LayerMask.NameToLayer("Ignore Raycast");
		quad.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0f);
		quad.transform.localScale = new Vector3(100f, 100f, 1f);
		ImageTerrainController terrain = quad.AddComponent<ImageTerrainController>();
		terrain.m_ReferenceImageSinglePlayer = terrain.m_ReferenceImageMultiplayer = image;
		terrain.m_PatchResolution = 16;
	}
}

// The end-game animation clip's event, which the engine would send: AnimationComplete once the two-second clip has played.
public class EndGameAnimationClip : MonoBehaviour
{
	IEnumerator OnEnable()
	{
		yield return new WaitForSeconds(2f);
		SendMessage("AnimationComplete");
	}
}
