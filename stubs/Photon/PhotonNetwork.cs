// Stands in for Photon PUN classic's PhotonNetwork: PUN's rules in this process (offline room, in-process rooms, local RPCs); no server, no remote players.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using Object = UnityEngine.Object;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public enum PeerState { PeerCreated, ConnectingToMasterserver, ConnectedToMaster, JoinedLobby, Joined, Disconnected }

/// <summary>
/// PhotonNetwork.connectionState. src holds PUN's ConnectionState enum and this assembly cannot name it, so the value
/// compares with it by number (Disconnected 0, Connecting 1, Connected 2).
/// </summary>
public struct PhotonConnectionState
{
	internal int m_Value;

	public static bool operator ==(PhotonConnectionState a, Enum b) { return a.m_Value == Convert.ToInt32(b); }
	public static bool operator !=(PhotonConnectionState a, Enum b) { return !(a == b); }
}

public class NetworkingPeer
{
	// The server is this process: its clock is this machine's.
	public int ServerTimeInMilliSeconds { get { return Environment.TickCount; } }
}

// The hidden object PUN keeps across scenes; here it only runs the lobby coroutine.
internal class PhotonHandler : MonoBehaviour
{
}

public static class PhotonNetwork
{
	internal const int MAX_VIEW_IDS = 1000;

	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

	static bool s_OfflineMode;
	static PeerState s_State;
	static Room s_Room;
	static readonly List<Room> s_Rooms = new List<Room>();
	static PhotonPlayer s_Player;
	static int s_LastViewId;
	static readonly Dictionary<int, PhotonView> s_Views = new Dictionary<int, PhotonView>();
	static readonly List<GameObject> s_Instantiated = new List<GameObject>();
	static PhotonHandler s_Handler;

	static PhotonNetwork()
	{
		EngineHost.WorldReset += ResetState;
		ResetState();
	}

	// A clean start whenever the engine stand-in is reset (its objects are gone with it).
	static void ResetState()
	{
		s_OfflineMode = false;
		s_State = PeerState.PeerCreated;
		s_Room = null;
		s_Rooms.Clear();
		s_Player = new PhotonPlayer();
		s_LastViewId = 0;
		s_Views.Clear();
		s_Instantiated.Clear();
		s_Handler = null;
	}

	public static bool offlineMode
	{
		get { return s_OfflineMode; }
		set
		{
			if (value == s_OfflineMode) return;
			if (value && connected)
			{
				Debug.LogError("Can't start OFFLINE mode while connected!");
				return;
			}
			if (!value) LeaveRoom();
			// Turning offline mode on sends no OnConnectedToMaster here, while PUN sends it at
			// once.
			s_OfflineMode = value;
		}
	}

	public static bool connected
	{
		get { return s_OfflineMode || s_State == PeerState.JoinedLobby || s_State == PeerState.Joined; }
	}

	public static bool connectedAndReady { get { return connected; } }

	public static PhotonConnectionState connectionState
	{
		get
		{
			PhotonConnectionState state = new PhotonConnectionState();
			if (connected) state.m_Value = 2;
			else if (s_State == PeerState.ConnectingToMasterserver) state.m_Value = 1;
			return state;
		}
	}

	public static PeerState connectionStateDetailed
	{
		get
		{
			if (s_OfflineMode) return (s_Room != null) ? PeerState.Joined : PeerState.ConnectedToMaster;
			return s_State;
		}
	}

	public static Room room { get { return s_Room; } }

	public static PhotonPlayer player { get { return s_Player; } }

	/// <summary>
	/// Only the local player is listed here, while PUN lists every player in the room.
	/// </summary>
	public static PhotonPlayer[] playerList { get { return new PhotonPlayer[] { s_Player }; } }

	public static bool isMasterClient { get { return s_OfflineMode || s_Room != null; } }

	// The local player's actor number: 1 in a room (it is alone in every room) or offline, else -1.
	internal static int LocalPlayerId { get { return (s_OfflineMode || s_Room != null) ? 1 : -1; } }

	public static int countOfRooms { get { return s_Rooms.Count; } }

	public static int countOfPlayersInRooms { get { return s_Rooms.Sum(r => r.m_PlayerCount); } }

	public static int countOfPlayers
	{
		get { return countOfPlayersInRooms + ((!s_OfflineMode && s_State == PeerState.JoinedLobby) ? 1 : 0); }
	}

	public static RoomInfo[] GetRoomList()
	{
		return s_Rooms.Where(r => r.m_Visible).ToArray();
	}

	public static int GetPing()
	{
		// Always 0 in this stub, while PUN returns the measured round-trip time to the server.
		return 0;
	}

	/// <summary>
	/// Empty in this stub, while PUN asks the server for its timestamp.
	/// </summary>
	public static void FetchServerTimestamp()
	{
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (s_State != PeerState.PeerCreated && s_State != PeerState.Disconnected)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + s_State);
			return false;
		}
		s_State = PeerState.ConnectingToMasterserver;
		if (s_Handler == null)
		{
			GameObject go = new GameObject("PhotonMono");
			go.hideFlags = HideFlags.HideAndDontSave;
			Object.DontDestroyOnLoad(go);
			s_Handler = go.AddComponent<PhotonHandler>();
		}
		s_Handler.StartCoroutine(JoinLobbyNextFrame());
		return true;
	}

	static System.Collections.IEnumerator JoinLobbyNextFrame()
	{
		yield return null;
		if (s_State != PeerState.ConnectingToMasterserver) yield break;
		s_State = PeerState.JoinedLobby;
		// Only OnJoinedLobby is sent here, while PUN first sends OnConnectedToPhoton and
		// OnConnectedToMaster.
		SendMonoMessage("OnJoinedLobby", null);
	}

	public static void Disconnect()
	{
		if (s_OfflineMode)
		{
			LeaveRoom();
			s_OfflineMode = false;
		}
		else
		{
			if (s_State == PeerState.PeerCreated || s_State == PeerState.Disconnected) return;
			LeaveRoom();
			s_State = PeerState.Disconnected;
		}
		SendMonoMessage("OnDisconnectedFromPhoton", null);
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (s_OfflineMode)
		{
			EnterRoom(new Room("offline room", null), true);
			return true;
		}
		foreach (Room r in s_Rooms)
		{
			if (!r.m_Open || !r.m_Visible || (r.m_MaxPlayers > 0 && r.m_PlayerCount >= r.m_MaxPlayers)) continue;
			if (expectedMaxPlayers > 0 && r.m_MaxPlayers != expectedMaxPlayers) continue;
			if (expectedCustomRoomProperties != null && !expectedCustomRoomProperties.All(p => r.m_PropsListedInLobby.Contains(p.Key) && Equals(r.customProperties[p.Key], p.Value))) continue;
			EnterRoom(r, false);
			return true;
		}
		SendMonoMessage("OnPhotonRandomJoinFailed", null);
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		// This stub ignores typedLobby and never fails on a taken name or a wrong state, while PUN
		// reports OnPhotonCreateRoomFailed.
		EnterRoom(new Room(roomName ?? Guid.NewGuid().ToString(), roomOptions), true);
		return true;
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		Room existing = s_OfflineMode ? null : s_Rooms.FirstOrDefault(r => r.name == roomName);
		if (existing != null) EnterRoom(existing, false);
		else EnterRoom(new Room(roomName, roomOptions), true);
		return true;
	}

	static void EnterRoom(Room r, bool created)
	{
		r.m_PlayerCount++;
		s_Room = r;
		if (!s_OfflineMode)
		{
			if (!s_Rooms.Contains(r)) s_Rooms.Add(r);
			s_State = PeerState.Joined;
		}
		if (created) SendMonoMessage("OnCreatedRoom", null);
		SendMonoMessage("OnJoinedRoom", null);
	}

	// Leaving a room: an empty room closes, and what was instantiated in it goes (PUN's autoCleanUpPlayerObjects).
	static void LeaveRoom()
	{
		if (s_Room == null) return;
		s_Room.m_PlayerCount--;
		if (s_Room.m_PlayerCount == 0) s_Rooms.Remove(s_Room);
		s_Room = null;
		if (!s_OfflineMode) s_State = PeerState.JoinedLobby;
		foreach (GameObject go in s_Instantiated) Object.Destroy(go);
		s_Instantiated.Clear();
	}

	/// <summary>
	/// This stub ignores group and does not check for a room, while PUN logs an error and returns
	/// null outside a room.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		GameObject prefab = (GameObject)Resources.Load(prefabName, typeof(GameObject));
		bool wasActive = prefab.activeSelf;
		// Copied inactive, so the views have their ids and owner before the copy's Awake.
		prefab.SetActive(false);
		GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
		prefab.SetActive(wasActive);
		go.GetComponent<PhotonView>();
		foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
		{
			view.viewID = LocalPlayerId * MAX_VIEW_IDS + ++s_LastViewId;
		}
		s_Instantiated.Add(go);
		go.SetActive(wasActive);
		return go;
	}

	public static void Destroy(GameObject targetGo)
	{
		s_Instantiated.Remove(targetGo);
		// Destroys with no ownership check, while PUN refuses unless the client owns the object or
		// is master client.
		Object.Destroy(targetGo);
	}

	internal static void RegisterView(PhotonView view, int oldId, int newId)
	{
		PhotonView registered;
		if (s_Views.TryGetValue(oldId, out registered) && (object)registered == view) s_Views.Remove(oldId);
		if (newId != 0) s_Views[newId] = view;
	}

	internal static PhotonView FindView(int viewID)
	{
		PhotonView view;
		s_Views.TryGetValue(viewID, out view);
		return view;
	}

	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (!s_OfflineMode && s_Room == null)
		{
			Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped.");
			return;
		}
		if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && isMasterClient))
		{
			ExecuteRPC(view, methodName, parameters);
		}
	}

	internal static void RPC(PhotonView view, string methodName, PhotonPlayer targetPlayer, object[] parameters)
	{
		if (!s_OfflineMode && s_Room == null)
		{
			Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped.");
			return;
		}
		if (s_Player.Equals(targetPlayer))
		{
			ExecuteRPC(view, methodName, parameters);
		}
	}

	// Runs the [RPC] method of that name that takes the arguments, on every component of the view's object.
	static void ExecuteRPC(PhotonView view, string methodName, object[] parameters)
	{
		object[] args = parameters ?? new object[0];
		bool received = false;
		foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
		{
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			{
				if (m.Name != methodName || !m.IsDefined(typeof(RPC), true) || !Takes(m.GetParameters(), args)) continue;
				received = true;
				m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
				break;
			}
		}
		if (!received)
		{
			Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [RPC] property that takes " + args.Length + " argument(s)");
		}
	}

	static bool Takes(ParameterInfo[] ps, object[] args)
	{
		if (ps.Length != args.Length) return false;
		for (int i = 0; i < ps.Length; i++)
		{
			if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
		}
		return true;
	}

	static void SendMonoMessage(string methodName, object value)
	{
		foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
		{
			if (go != null) go.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}
