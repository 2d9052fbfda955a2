/*
 * Sets this object's yaw from a slider: value 0.25 gives -90 degrees about the up axis.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotationHandler : MonoBehaviour {
	
	public Slider slider;

	public void Refresh () {
		float multiplier = slider.value;

		transform.localRotation = Quaternion.AngleAxis( -slider.value * 360, Vector3.up); 
	}
}
