/*
 * Static helpers shared across the game. They look up scene objects by name or tag (the local
 * player, the characters, the game options and the multiplayer manager) and answer multiplayer
 * status queries. They also draw a debug line, parse hex colors, do small direction and
 * signed-angle math, and route velocity and gravity changes through NetworkObject when one is
 * present. Most lookups search the scene on every call. Only m_Cloud and the debug material are
 * cached. GetGameOptions creates an options object from a prefab when none exists.
 */
using UnityEngine;

public static class Tools
{
	/// <summary>
	/// Filled on the first GetPlayer call. Unity's null check also treats a destroyed manager as
	/// null, so it is looked up again after that.
	/// </summary>
	public static MultiplayerCloud m_Cloud;
	
	
	public static bool IsInLayerMask(GameObject obj, LayerMask mask)
    {
        // Turns the layer index into its bit. For example, layer 8 becomes 256, which is then
        // tested against the mask bits.
        int _objLayerMask = (1 << obj.layer);
        if((mask.value & _objLayerMask) > 0)
        {
            return true;
        }
        else // no matches
        {
            return false;
        }
    }
	
	// returns the local player spawned in the network
	public static GameObject GetPlayer()
	{
		GameObject player = null;
		if(m_Cloud == null)
		{
			m_Cloud = GameObject.Find("MultiplayerManager").GetComponent<MultiplayerCloud>();
		}
		
		if(m_Cloud != null)
		{
			player = m_Cloud.GetSpawnedPlayer();
		}
		
		return player;
	}
	
	// Get the list of characters in the existing game
	public static GameObject[] GetCharacters()
	{
		GameObject[] friendlyChars = GameObject.FindGameObjectsWithTag("Player");
		GameObject[] enemyChars = GameObject.FindGameObjectsWithTag("Enemy");
		
		// Friendly characters come first, then enemies. For example, 3 players and 2 enemies give
		// length 5, with the enemies at indices 3 and 4.
		GameObject[] allChars = new GameObject[friendlyChars.Length+enemyChars.Length];
		friendlyChars.CopyTo(allChars, 0);
		enemyChars.CopyTo(allChars, friendlyChars.Length);
		
		return allChars;
	}
	
	public static GameObject[] GetPlayers()
	{
		return GameObject.FindGameObjectsWithTag("Player");
	}
	
	public static GameObject[] GetEnemies()
	{
		return GameObject.FindGameObjectsWithTag("Enemy");
	}
	
	public static bool IsMultiplayerEnabled()
	{
		GameOptions gameOptions = GetGameOptions();
		if(gameOptions)
		{
			return gameOptions.m_EnableMultiplayer;
		}
		return false;
	}
	
	public static bool HasMultiplayerStarted()
	{
		GameOptions gameOptions = GetGameOptions();
		if(gameOptions)
		{
			bool started = gameOptions.HasMultiplayerStarted();
			// True only when the multiplayer option is on and the options report that the session
			// has started.
			return (IsMultiplayerEnabled() && started);
		}
		return false;
	}
	
	public static bool IsMultiplayerDisconnected()
	{
		return PhotonNetwork.connectionState == ConnectionState.Disconnected;
	}
	
	public static bool IsMultiplayerServer()
	{
		return false;
	}
	
	public static int GetNumConnectedPlayers()
	{
		return GameObject.Find("MultiplayerManager").GetComponent<MultiplayerCloud>().GetNumConnectedPlayers();
	}
	
	public static GameOptions GetGameOptions()
	{
		GameObject optionsObj = GameObject.Find("Options");
		
		if(optionsObj == null)
		{
			// Falls back to the name Unity gives a prefab clone, which is the name the instantiate
			// branch below produces.
			optionsObj = GameObject.Find("Options(Clone)");
		}
		
		if(optionsObj != null)
		{
			GameOptions options = optionsObj.GetComponent<GameOptions>();
			if(options != null)
			{
				return options;
			}
		}
		else
		{
			// Reached only when no object has either name. If an object is found but has no
			// GameOptions component, the method returns null at the end.
			Debug.Log("Can't locate game options! Creating one with default values...");
			
			GameObject option_obj = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Options")) as GameObject;
			return option_obj.GetComponent<GameOptions>();
		}
		
		return null;
	}
	
	public static string GetBuildNumber()
	{
		GameOptions options = GetGameOptions();
		return options.GetBuildNumber();
	}
	
	public static string GetBuildDate()
	{
		GameOptions options = GetGameOptions();
		return options.m_BuildDate;
	}
	
	public static int GetNetworkErrorCode()
	{
		MultiplayerCloud mc = GameObject.Find("MultiplayerManager").GetComponent<MultiplayerCloud>();
		return mc.m_NetworkErrorCode;
	}
	
	public static float GetFPS()
	{
		GameOptions options = GetGameOptions();
		return options.m_FPS;
	}
	
	public static void SetRenderers(ref MeshRenderer[] renderers, bool isEnabled)
	{
		foreach(MeshRenderer renderer in renderers)
		{
			renderer.enabled = isEnabled;
		}
	}
	
	public static void NetworkDebugLog(GameObject source, string component, int line, string log)
	{
		NetworkDebug debugTextManager = source.GetComponent<NetworkDebug>();
		if(debugTextManager != null)
		{
			// Logged as "component:line: log". Sources without a NetworkDebug component log
			// nothing.
			debugTextManager.DebugLog(component + ":" + line + ": " + log);
		}
	}
	
	public static void VibratePhone()
	{
		Handheld.Vibrate();
	}
	
	#region DEBUG TOOLS
	
	static Material m_DebugLineMaterial;

	// helper method for drawing a vector at runtime without gizmos and with a color
	public static void DebugDrawLine(Vector3 src, Vector3 dst)
	{
		// One LineRenderer on MainCamera is reused, so each call replaces the previous line. The
		// material is created once and kept in m_DebugLineMaterial.
		LineRenderer lineRenderer = GameObject.Find("MainCamera").GetComponent<LineRenderer>();
		if(lineRenderer == null)
		{
			lineRenderer = GameObject.Find("MainCamera").AddComponent<LineRenderer>();
		}
		
		lineRenderer.enabled = true;
		lineRenderer.SetVertexCount(2);
		lineRenderer.SetColors(Color.red, Color.red);
		if(m_DebugLineMaterial == null)
		{
			m_DebugLineMaterial = new Material(Shader.Find("Particles/Additive"));
		}
		lineRenderer.material = m_DebugLineMaterial;
		lineRenderer.SetWidth(0.2f, 0.2f);
		lineRenderer.SetPosition(0, src);
		lineRenderer.SetPosition(1, dst);
	}
	
	// utility method for converting hex strings to color value
	public static Color HexToColor(string hex)
	{
	    // Expects at least eight hex digits in RRGGBBAA order, with no leading '#'. For example,
	    // "FF000080" gives red at alpha 128. A shorter string makes Substring throw.
	    byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
	    byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
	    byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
	    byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
	    return new Color32(r, g, b, a);
	}
	
	#endregion
	
	
	#region GEOMETRY TOOLS
	public static Vector3 VectorToDirection(Vector3 vector, float threshold=0.0f)
    {
        // Only x is considered. With threshold 0.5, x 0.3 gives zero and x 0.6 gives right.
        if(vector.x > threshold)
        {
            return Vector3.right;
        }
        else if(vector.x < -threshold)
        {
            return Vector3.left;
        }
        else
        {
            return Vector3.zero;
        }
    }
	
	public static float VectorAngle(Vector3 from, Vector3 to, Vector3 plane)
	{
	    // angle in [0,180]
	    float angle = Vector3.Angle(from,to);
	    // The sign comes from which side of the plane normal the cross product falls. For example,
	    // from right to up with plane forward, the cross is forward and the dot is 1, so the
	    // result is +90.
	    float sign = Mathf.Sign(Vector3.Dot(plane,Vector3.Cross(from,to)));
		
		// angle in [-179,180]
	    return angle * sign;
	}
	#endregion
	
	#region PHYSICS TOOLS
	
	public static void SetInvokerVelocity(Transform invoker, Vector3 velocity)
	{
		NetworkObject networkObject = invoker.gameObject.GetComponent<NetworkObject>();
		// Networked objects get the value through NetworkObject fields. Others have their
		// rigidbody set directly, which assumes a rigidbody is present.
		if(networkObject)
		{
			// loose velocity
			networkObject.m_Velocity = velocity;
		}
		else
		{
			// work around for server-less multiplayer
			invoker.rigidbody.velocity = velocity;
		}
	}
	
	public static void SetInvokerGravity(Transform invoker, bool useGravity)
	{
		NetworkObject networkObject = invoker.gameObject.GetComponent<NetworkObject>();
		if(networkObject)
		{
			networkObject.m_UseGravity = useGravity;
		}
		else
		{
			// work around for server-less multiplayer
			invoker.rigidbody.useGravity = useGravity;
		}
	}
	#endregion
	
}
