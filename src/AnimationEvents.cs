/*
 * Plays the step clip at half volume on this object's AudioSource, and swaps the live model for
 * the die model.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour {	
	
	public AudioClip stepSound;

	void StepSoundEvent()
	{
		if (stepSound != null) {
			GetComponent<AudioSource>().volume = 0.5f;
			GetComponent<AudioSource>().clip = stepSound;
			GetComponent<AudioSource>().Play();
		}
	}
	
	public GameObject liveModel;
	public GameObject dieModel;
	
	void DeathSplit()
	{
		liveModel.SetActive(false);
		dieModel.SetActive(true);
	}
}
