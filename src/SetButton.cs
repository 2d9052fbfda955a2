/*
 * Passes clicks on a set-list row to SetIO, which selects that set's file or shows the empty
 * create form.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetButton : MonoBehaviour {

	public string setName;
	public SetIO saveIO;
	public Image image;

	public void selectSet() {
		saveIO.SelectSet (setName);
		saveIO.selectedSetRow = image;
		if (!object.ReferenceEquals (image, saveIO.loadedSetRow)) {
			image.color = Color.gray;
		}
	}

	public void showAddSetMask() {
		saveIO.ShowAddSetMask ();
	}
}
