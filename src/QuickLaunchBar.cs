/*
 * Toggles the quick-launch bar and swaps which of its two buttons is visible; Start toggles once,
 * so the bar starts inactive with the open button shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickLaunchBar : MonoBehaviour {
	public Inventory inventory;
	public Button openQuickLaunchButton;
	public Button closeQuickLaunchButton;
	bool hidden = true;
	
	
	void Start () {
		Toggle ();
	}
	
	public void Toggle (){
		if (hidden) {
			openQuickLaunchButton.gameObject.SetActive (true);
			closeQuickLaunchButton.gameObject.SetActive (false);
		} else {
			openQuickLaunchButton.gameObject.SetActive (false);
			closeQuickLaunchButton.gameObject.SetActive (true);
		}
		// The flag is read before it flips, so a true flag deactivates the bar.
		gameObject.SetActive (!hidden);
		hidden = !hidden;
	}
}
