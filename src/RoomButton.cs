/*
 * Passes clicks on a room-list entry to RoomIO, which selects the room, adds a room of this type
 * or deletes the selected room.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomButton : MonoBehaviour
{

	public string roomName;
	public RoomIO saveIO;
	public Image image;

	public void selectRoom()
	{
		saveIO.SelectSaveGame (roomName);
		saveIO.selectedRoomButton = image;
		// The loaded room's button keeps its highlight instead of turning gray.
		if(!object.ReferenceEquals(image, saveIO.loadedRoomButton)) {
			image.color = Color.gray;
		}
	}

	public void addRoom() {
		if (saveIO.loadedRoomButton != null) {
			saveIO.loadedRoomButton.color = Color.white;
		}
		saveIO.AddRoom (roomName, image);
	}

	public void DeleteRoom()
	{
		saveIO.DeleteRoom ();
	}
}
