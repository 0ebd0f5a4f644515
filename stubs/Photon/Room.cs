// Stands in for Photon PUN classic's players, rooms and their options, ExitGames' Hashtable and PUN's Merge extension.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon
{
	// As Photon's: a missing key reads as null.
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get
			{
				object value;
				TryGetValue(key, out value);
				return value;
			}
			set { base[key] = value; }
		}
	}
}

// There are no remote peers: the only player is the local one.
public class PhotonPlayer
{
	readonly Hashtable m_CustomProperties = new Hashtable();

	internal int ID { get { return PhotonNetwork.LocalPlayerId; } }

	/// <summary>
	/// Always empty in this stub, while PUN returns the player's set name.
	/// </summary>
	public string name { get { return ""; } }

	public Hashtable customProperties { get { return m_CustomProperties; } }

	/// <summary>
	/// Stored only in this process here, while PUN also sends the properties to the room's other
	/// players.
	/// </summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		foreach (KeyValuePair<object, object> pair in propertiesToSet)
		{
			m_CustomProperties[pair.Key] = pair.Value;
		}
	}

	public override bool Equals(object p)
	{
		PhotonPlayer other = p as PhotonPlayer;
		return other != null && other.ID == ID;
	}

	public override int GetHashCode()
	{
		return ID;
	}
}

public class RoomInfo
{
	internal readonly string m_Name;
	internal int m_PlayerCount;
	internal readonly int m_MaxPlayers;
	internal bool m_Open;
	internal readonly bool m_Visible;
	internal readonly string[] m_PropsListedInLobby;
	readonly Hashtable m_CustomProperties = new Hashtable();

	internal RoomInfo(string roomName, RoomOptions options)
	{
		if (options == null) options = new RoomOptions();
		m_Name = roomName;
		m_MaxPlayers = options.maxPlayers;
		m_Open = options.isOpen;
		m_Visible = options.isVisible;
		m_PropsListedInLobby = options.customRoomPropertiesForLobby ?? new string[0];
		if (options.customRoomProperties != null)
		{
			foreach (KeyValuePair<object, object> pair in options.customRoomProperties) m_CustomProperties[pair.Key] = pair.Value;
		}
	}

	public string name { get { return m_Name; } }
	public int playerCount { get { return m_PlayerCount; } }
	public int maxPlayers { get { return m_MaxPlayers; } }
	public bool open { get { return m_Open; } }
	public Hashtable customProperties { get { return m_CustomProperties; } }
}

public class Room : RoomInfo
{
	internal Room(string roomName, RoomOptions options) : base(roomName, options)
	{
	}

	public new bool open
	{
		get { return m_Open; }
		set { m_Open = value; }
	}
}

public class RoomOptions
{
	public int maxPlayers;
	public bool isOpen = true;
	public bool isVisible = true;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class TypedLobby
{
}

public static class Extensions
{
	// As PUN's: the pairs of addHash are written into target, replacing same keys.
	public static void Merge(this System.Collections.IDictionary target, System.Collections.IDictionary addHash)
	{
		if (addHash == null || target.Equals(addHash)) return;
		foreach (object key in addHash.Keys)
		{
			target[key] = addHash[key];
		}
	}
}
