// Stands in for Photon PUN classic's views and components: Photon.MonoBehaviour, PhotonView, PhotonStream, PhotonMessageInfo, PunTeams, SupportLogging, PhotonLagSimulationGui.
using System.Collections.Generic;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public class PhotonView : Photon.MonoBehaviour
{
	int m_ViewId;
	int m_OwnerId;

	// As PUN: the owner is the actor number in the id's thousands.
	public int viewID
	{
		get { return m_ViewId; }
		set
		{
			PhotonNetwork.RegisterView(this, m_ViewId, value);
			m_ViewId = value;
			m_OwnerId = value / PhotonNetwork.MAX_VIEW_IDS;
		}
	}

	// A view of the scene (owner 0) belongs to the master client.
	public bool isMine
	{
		get { return m_OwnerId == PhotonNetwork.player.ID || (m_OwnerId == 0 && PhotonNetwork.isMasterClient); }
	}

	public static PhotonView Find(int viewID)
	{
		return PhotonNetwork.FindView(viewID);
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, targetPlayer, parameters);
	}

	void OnDestroy()
	{
		PhotonNetwork.RegisterView(this, m_ViewId, 0);
	}
}

// Only made for remote peers, of which there are none here.
public class PhotonStream
{
	readonly bool m_Write;
	readonly List<object> m_Data = new List<object>();
	int m_Index;

	internal PhotonStream(bool write)
	{
		m_Write = write;
	}

	public bool isWriting { get { return m_Write; } }

	public void SendNext(object obj)
	{
		m_Data.Add(obj);
	}

	public object ReceiveNext()
	{
		return m_Data[m_Index++];
	}
}

public class PhotonMessageInfo
{
}

public class PunTeams : MonoBehaviour
{
	public enum Team : byte { none, red, blue }
}

// PUN's connection logger: there is no connection traffic to log here.
public class SupportLogging : MonoBehaviour
{
	public bool LogTrafficStats;
}

// PUN's window for simulated lag: there is no network to delay here.
public class PhotonLagSimulationGui : MonoBehaviour
{
}
