using UnityEngine;

/// <summary>
/// Aligns the inventory player model horizontally with the centre object.
/// </summary>
public class GuiPlayermodel : MonoBehaviour {

	public Transform centerObject;
	
	
	// Use this for initialization
	void Start () {
		// Only x is copied; y and z keep their scene values.
		Vector3 facePosition = centerObject.transform.position;
		//adjust playermodel to face position in x axis, has to stand above depthbug display
		transform.position = new Vector3(facePosition.x, transform.position.y, transform.position.z);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
