/*
 * Base class for networked items. An item records the character that used it and that character's
 * team, and runs delegated code only on its owning copy. Start sets the MultiView mode from
 * IsClone. AcquireStatusBarOnClone and SetInvokerOnClones send the invoker's Photon view ID to
 * other clients, whose RPC handlers look the character up again. On clones that borrowed the
 * invoker's status bar, OnDestroy points it back at its owner.
 */
using UnityEngine;

public class NetworkItem : NetworkObject {

	public delegate void ExecuteNetworkDelegate();

	/// <summary>
	/// The team stays -1 until SetInvoker runs.
	/// </summary>
	protected int m_TeamID = -1;
	protected Transform m_Invoker;
	bool statusBarIsOnThisObject=false;
	GameObject statusBarOwnerGO=null;

	protected void SetInvoker(Transform invoker) {
		m_Invoker = invoker;
		// The invoker must carry a NetworkCharacterView, because the team is read from it.
		m_TeamID = invoker.GetComponent<NetworkCharacterView> ().GetPlayerTeam ();
	}

	// Use this for initialization
	protected virtual void Start() {
		Init ();

		MultiView multiView = GetComponent<MultiView>();
		if(multiView) {
			if(IsClone) {
				multiView.SetObjectView(MultiView.ViewMode.Remote);
			} else {
				multiView.SetObjectView(MultiView.ViewMode.Local);
			}
		}
	}

	public void Execute(ExecuteNetworkDelegate theDelegate) {
		//if the caller is not a clone (remote client side) execute the procedure
		if( !IsClone ){
			theDelegate();
		}
	}
	public void AcquireStatusBarOnClone(){
		// This requires m_Invoker to be set already.
		int viewID=m_Invoker.GetComponent<NetworkCharacterView>().punComponent.viewID;
		photonView.RPC ("AcquireBar", PhotonTargets.Others, viewID);
	}
	//start by creating the clone, than call this RPC
	[RPC]
	void AcquireBar(int viewID){
		// On clones, the invoker's status bar now follows this item, and the owner is remembered
		// so that OnDestroy can give the bar back.
		if (IsClone) {
			KiwiDebug.Trace (Verbosity.eAll, "calling code for clone");
			PhotonView invokerView = PhotonView.Find (viewID);
			if (invokerView) {
				statusBarOwnerGO = invokerView.gameObject;
				statusBarOwnerGO.GetComponent<NetworkCharacterView> ().SetStatusTarget (this.gameObject.transform);
				statusBarIsOnThisObject = true;
				KiwiDebug.Trace (Verbosity.eAll, "<color=#ffff00ff>NetworkItem AcquireBar</color>", " viewID=", viewID, " isClone=", IsClone, " SBO:", statusBarOwnerGO);
			}
		}
	}


	public void SetInvokerOnClones(){
		if (m_Invoker) {
			int viewID = m_Invoker.GetComponent<NetworkCharacterView>().punComponent.viewID;
			photonView.RPC("SetInvokerOnCloneRPC", PhotonTargets.Others, viewID);
		}
	}

	[RPC]
	public void SetInvokerOnCloneRPC(int viewID){
		PhotonView invokerView = PhotonView.Find(viewID);
		if(invokerView){
			// SendMessage reaches any component on this object that defines SetInvoker, including
			// the protected one here. DontRequireReceiver means nothing fails if none does.
			gameObject.SendMessage("SetInvoker", invokerView.gameObject.transform,SendMessageOptions.DontRequireReceiver);
		}
	}

	public override void OnDestroy(){
		base.OnDestroy ();
		// The bar is returned only when this copy borrowed it and its owner still exists.
		if (statusBarIsOnThisObject && statusBarOwnerGO != null) {
			KiwiDebug.Trace (Verbosity.eAll, "<color=#ffff00ff>Resetting Bar to owner</color> Name:" + statusBarOwnerGO.name);
			statusBarOwnerGO.GetComponent<NetworkCharacterView> ().SetStatusTarget (statusBarOwnerGO.transform);
		}
		KiwiDebug.Trace (Verbosity.eAll, "<color=#ffff00ff>NetworkITEM DESTROYED</color>:" + this.gameObject.name);

	}
}
