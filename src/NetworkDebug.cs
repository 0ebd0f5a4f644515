/*
 * Writes a debug line locally with a LOCAL prefix and, in multiplayer, sends it to every other
 * client, which logs it with a REMOTE prefix.
 */
using UnityEngine;

public class NetworkDebug : Photon.MonoBehaviour
{
    public void DebugLog(string log)
    {
        Debug.Log("LOCAL:" + log);

        if( Tools.IsMultiplayerEnabled() )
        {
            photonView.RPC("DebugLogRPC", PhotonTargets.Others, log);
        }
    }

    [RPC]
    public void DebugLogRPC(string log)
    {
        Debug.Log("REMOTE:" + log);
    }
}
