using UnityEngine;

// An helper class to instance a given mesh in local/remote versions.
// The view object is created when calling SetObjectView() and destroyed at destruction time.
// 'view' shouldn't not be used elsewhere than in this class.
class MultiView : MonoBehaviour {

	//a little helper class that makes us sue the right modelfor the right player
	public enum ViewMode { Local, Remote }

	/// <summary>
	/// Prefab used for the owning player's view.
	/// </summary>
	public GameObject Local;
	public GameObject Remote;

	GameObject view = null;

	//toggle the correct view on and off
	public void SetObjectView( ViewMode mode ) {
		GameObject viewPrefab = (mode == ViewMode.Local) ? Local : Remote;

		// Instanciate masked version
		if( view == null ) {
			// Created only once, so later calls keep the first mode's view.
			view = Instantiate(viewPrefab, transform.position, transform.rotation) as GameObject;
            KiwiDebug.Trace(Verbosity.eAll, "Setting MV rot:", view.transform.localRotation, " from:", transform.localRotation);
			view.transform.parent = transform;
		}
	}
		
	// As for visibility, only currently supported through the object view.
	public void DisplayViewObject( bool bDisplayFlag ){
		if( view != null ) {
			view.renderer.enabled = bDisplayFlag;
		}
		else
		{
			KiwiDebug.ErrorMsg("Trying to set display flag for MultiView without calling SetObjectView:", gameObject.name);
		}
	}
	
	/// <summary>
	/// The view is owned by this component and is destroyed along with it.
	/// </summary>
	void OnDestroy() {
		Destroy( view );
	}
	
}
