/*
 * Makes this object the camera target on every client through a Photon RPC.
 */
using UnityEngine;

public class CameraTarget : MonoBehaviour {
	protected NetworkItem m_NetworkItem;
	protected CameraControl m_CameraControl;
	
	void Awake(){
		m_NetworkItem = GetComponent<NetworkItem>();
		m_CameraControl = Camera.main.GetComponent<CameraControl>();
	}
	
	public void SetAsTarget(OverviewTrigger trigger, float delay){
		// The trigger enum is sent as an int and cast back in SetAsTargetRPC.
		m_NetworkItem.photonView.RPC("SetAsTargetRPC", PhotonTargets.All, (int)trigger, delay);
	}
	
	[RPC]
	void SetAsTargetRPC(int trigger, float delay){
		m_CameraControl.SetTarget(this.gameObject, (OverviewTrigger)trigger, delay, false);
	}
}
