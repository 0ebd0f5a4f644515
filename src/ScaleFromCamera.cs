using UnityEngine;

public class ScaleFromCamera : MonoBehaviour {
	
	public float m_NearScale;
	public float m_FarScale;
	public float m_NearDistance;
	public float m_FarDistance;
	public bool m_Debug;
	
	private CameraControl m_CameraControl;
	
	// Use this for initialization
	void Start () {
		
		// Camera.main must exist and carry a CameraControl when this starts, because Update uses
		// it every frame without a null check.
		m_CameraControl = Camera.main.GetComponent<CameraControl>();
	}
	
	// Update is called once per frame
	void Update () {
		
		// set camera controller the distance amount and let the camera control apply how the distance should effect this object's scale.
		transform.localScale = m_CameraControl.CameraDistanceScale(m_NearScale, m_FarScale, m_NearDistance, m_FarDistance);
		
		if (m_Debug)
			Debug.Log("Camera Distance: " + m_CameraControl.CameraDistance());
	}
}
