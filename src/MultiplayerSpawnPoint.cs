/*
 * Component with no behaviour that only stores two public integers, settable per scene object.
 */
using UnityEngine;

public class MultiplayerSpawnPoint : MonoBehaviour 
{
	public int m_SpawnPointTeamID;
	public int m_SpawnOrder;
}
