using UnityEngine;

/// <summary>
/// Each frame, turns this object to match the main camera's rotation, so it faces the view plane.
/// </summary>
public class CameraFacingBillboard : MonoBehaviour {
	
	// Update is called once per frame
	void  Update () {
		
		transform.LookAt (transform.position + 
		                  Camera.main.transform.rotation*Vector3.forward,
		                  Camera.main.transform.rotation*Vector3.up);
				
	}
}
