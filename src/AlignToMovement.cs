/*
 * Points the object along its rigidbody's velocity after each frame's updates.
 */
using UnityEngine;

public class AlignToMovement : MonoBehaviour {

	void Start (){
		if(rigidbody == null){
			Debug.Log(name + " could not find an attached rigidbody and is now disabled.");
			enabled = false;
		}
	}

	void LateUpdate () {
		// A zero velocity gives no direction, so the rotation is kept.
		if(rigidbody.velocity != Vector3.zero)
			transform.rotation = Quaternion.LookRotation(rigidbody.velocity);
	}
}
