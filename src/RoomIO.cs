/*
 * Builds the room list for the loaded RoomSet and handles loading, saving, adding and deleting its
 * rooms. DisplaySaveGames rebuilds the list with a header, an add button and one button per stored
 * room for each room type. RoomButton clicks call back into SelectSaveGame, AddRoom and
 * DeleteRoom. The loaded room name persists in PlayerPrefs under LOADED_ROOM_KEY. Each change is
 * written back to the set file named under SetIO.LOADED_SET_KEY. Button colours mark state: blue
 * for loaded, gray for selected, white otherwise.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class RoomIO : MonoBehaviour {

	public static string SAVEGAME_PREF = "savegames";
	public static string LOADED_ROOM_KEY = "loaded_room_key";

	public RoomSet set = null;

	private List<string> rooms = null;
	/// <summary>
	/// Name from the last SelectSaveGame; DeleteRoom does nothing while it is null.
	/// </summary>
	private string selectedRoom = null;
	
	public GridLayoutGroup roomList = null;
	public Image roomListElementPrefab = null;
	public Image setListElementPrefab = null;
	public Image addListElementPrefab = null;
	public Text selectedRoomText = null;
	public Text saveLoadButtonText = null;

	public Image selectedRoomButton = null;
	/// <summary>
	/// Button of the room currently loaded into the terrain; it stays blue while other buttons are
	/// selected.
	/// </summary>
	public Image loadedRoomButton = null;

	public WorldTerrain terrain = null;

	/// <summary>
	/// One button both saves and loads. If the selected room is the loaded one, the terrain's state
	/// replaces it in the set and the set file is rewritten. Otherwise the room's string is loaded
	/// into the terrain and recorded as loaded, and the blue highlight moves to its button.
	/// SelectSaveGame then relabels the button Save Room.
	/// </summary>
	public void LoadSaveGame()
	{
		if (selectedRoomText.text.Equals (PlayerPrefs.GetString(LOADED_ROOM_KEY))) {
			set.ReplaceRoom (selectedRoomText.text, terrain.ToString ());
			FileUtils.WriteStringToFile (set.ToString (), FileUtils.ROOM_SET_DIR+"/"+PlayerPrefs.GetString (SetIO.LOADED_SET_KEY));
		} else {
			terrain.LoadRoom (set.GetRoomString (selectedRoomText.text));
			PlayerPrefs.SetString (LOADED_ROOM_KEY, selectedRoomText.text);
			if(loadedRoomButton != null) {
				loadedRoomButton.color = Color.white;
			}
			loadedRoomButton = selectedRoomButton;
			if(loadedRoomButton != null) {
				loadedRoomButton.color = Color.blue;
			}
			SelectSaveGame (selectedRoomText.text);
		}
	}

	/// <summary>
	/// Clears the terrain and the loaded-room key, so no room of the new set counts as loaded until
	/// one is loaded.
	/// </summary>
	public void LoadSet(RoomSet set) {
		ClearCurrentRoom ();
		this.set = set;
		PlayerPrefs.SetString (LOADED_ROOM_KEY, string.Empty);
	}
	
	/// <summary>
	/// Appends one section to the list: a header with the type name, an ADD Room button whose
	/// roomName is the bare prefix, and a button for each stored room named prefix_index. Example:
	/// two stored rooms under prefix P give buttons P_0 and P_1. The button whose name equals the
	/// loaded-room key turns blue and is selected.
	/// </summary>
	public void CreateSectionForRoomType(int typeIndex)	{
		string prefix = RoomSet.roomNames [typeIndex];

		Image headerListElement = (Image)Instantiate (setListElementPrefab);
		Text headerListText = (Text)headerListElement.GetComponentInChildren (typeof(Text));
		headerListElement.transform.SetParent (roomList.transform);
		headerListText.text = prefix;

		Image addListElement = (Image)Instantiate (addListElementPrefab);
		Text addListText = (Text)addListElement.GetComponentInChildren (typeof(Text));
		addListElement.transform.SetParent (roomList.transform);
		RoomButton roomsButton = (RoomButton)addListElement.GetComponent ("RoomButton");
		roomsButton.roomName = prefix;
		roomsButton.saveIO = this;
		addListText.text = "ADD Room";

		List<string> roomsOfType = GetRoomListForIndex(typeIndex);
		if (roomsOfType != null && roomsOfType.Count > 0) {
			for (int i = 0; i < roomsOfType.Count; i++) {
				Image roomListElement = (Image)Instantiate (roomListElementPrefab);
				Text roomListText = (Text)roomListElement.GetComponentInChildren (typeof(Text));
				RoomButton roomButton = (RoomButton)roomListElement.GetComponent ("RoomButton");
				roomButton.roomName = prefix + "_" + i;
				roomButton.saveIO = this;
				roomListElement.transform.SetParent (roomList.transform);
				roomListText.text = prefix + "_" + i;
				if( roomListText.text.Equals(PlayerPrefs.GetString(LOADED_ROOM_KEY))) {
					if(loadedRoomButton != null) {
						loadedRoomButton.color = Color.white;
					}
					loadedRoomButton = roomListElement;
					loadedRoomButton.color = Color.blue;
					SelectSaveGame(PlayerPrefs.GetString(LOADED_ROOM_KEY));
				}
			}
		}
	}

	/// <summary>
	/// Maps a room-type index to its list in the set; the order must match RoomSet.roomNames,
	/// because CreateSectionForRoomType takes the prefix from there with the same index. Indices
	/// outside 0 to 16 give an empty list.
	/// </summary>
	private List<string> GetRoomListForIndex( int i ) {
		switch (i) {
		case 0:
			return set.START_ROOM;
		case 1:
			return set.END_ROOM;
		case 2:
			return set.ROOM_1L;
		case 3:
			return set.ROOM_2LR;
		case 4:
			return set.ROOM_2LB;
		case 5:
			return set.ROOM_3LBR;
		case 6:
			return set.ROOM_4TRBL;
		case 7:
			return set.MAZE_2LR;
		case 8:
			return set.MAZE_2LB;
		case 9:
			return set.MAZE_3LBR;
		case 10:
			return set.MAZE_4TRBL;
		case 11:
			return set.ENDBOSS_ROOM;
		case 12:
			return set.TRADER_ROOM;
		case 13:
			return set.SMALL_BOSS_ROOM;
		case 14:
			return set.NPC_ROOM;
		case 15:
			return set.SPECIAL_LOOT_ROOM;
		case 16:
			return set.EMPTY_ROOM;
		default:
			return new List<string> ();
		}
	}

	private string GetRoomName( int typeIndex, int i ) {
		string prefix = RoomSet.roomNames[typeIndex];
		// Example: i = 2 gives prefix_2, and i = -1 gives the bare prefix.
		return prefix + ((i != -1) ? "_"+i : string.Empty);
	}

	/// <summary>
	/// Rebuilds the whole list; with no set loaded it stays empty.
	/// </summary>
	public void DisplaySaveGames() {
		
		ClearRoomList ();
		if (set != null) {
			for (int i = 0; i < RoomSet.roomNames.Length; i++) {
				CreateSectionForRoomType (i);
			}
		}
	}

	/// <summary>
	/// Records the selection and turns the previous selected button white, unless it is the loaded
	/// one. RoomButton.selectRoom sets selectedRoomButton and grays it only after this call, so the
	/// reset reaches the old button. The action label reads Save Room when the selection is the
	/// loaded room.
	/// </summary>
	public void SelectSaveGame ( string roomName ) {
		selectedRoom = roomName;
		string loadedRoom = PlayerPrefs.GetString (LOADED_ROOM_KEY);
		selectedRoomText.text = roomName;
		if (!object.ReferenceEquals (selectedRoomButton, null) && !object.ReferenceEquals( selectedRoomButton, loadedRoomButton )) {
			selectedRoomButton.color = Color.white;
		}
		if (roomName.Equals (loadedRoom)) {
			saveLoadButtonText.text = "Save Room";
		} else {
			saveLoadButtonText.text = "Load Room";
		}
	}

	/// <summary>
	/// Removes the selected room from the set; if it was loaded, the terrain is cleared and the key
	/// emptied. The list is then rebuilt and the set file rewritten.
	/// </summary>
	public void DeleteRoom()
	{
		if(selectedRoom == null) {
			return;
		}
		Debug.Log (selectedRoom.ToString ());
		set.RemoveRoom (selectedRoom);
		if(selectedRoom.Equals(PlayerPrefs.GetString(LOADED_ROOM_KEY))) {
			ClearCurrentRoom ();
			PlayerPrefs.SetString (LOADED_ROOM_KEY, string.Empty);
		}
		DisplaySaveGames ();
		FileUtils.WriteStringToFile (set.ToString (), FileUtils.ROOM_SET_DIR+"/"+PlayerPrefs.GetString (SetIO.LOADED_SET_KEY));
	}

	/// <summary>
	/// Clears the terrain before the set adds a room of type rn from it, then saves the set file.
	/// The returned name is stored as loaded, so the rebuilt list highlights the new room's button.
	/// </summary>
	public void AddRoom( string rn, Image lb ) {
		ClearCurrentRoom ();
		string roomName = set.AddRoom (rn, terrain);
		Debug.Log ("Created " + roomName);
		FileUtils.WriteStringToFile (set.ToString (), FileUtils.ROOM_SET_DIR+"/"+PlayerPrefs.GetString (SetIO.LOADED_SET_KEY));
		PlayerPrefs.SetString (LOADED_ROOM_KEY, roomName );
		DisplaySaveGames ();
	}

	/// <summary>
	/// Forgets both highlighted buttons, then destroys the old entries; Destroy takes effect at the
	/// end of the frame, so childCount stays steady while the loop indexes children.
	/// </summary>
	public void ClearRoomList() {
		loadedRoomButton = null;
		selectedRoomButton = null;
		for (int i = 0; i < roomList.transform.childCount; i++) {
			Destroy (roomList.transform.GetChild (i).gameObject);		
		}
	}

	public void ClearCurrentRoom()
	{
		selectedRoomText.text = "No room selected";
		terrain.ClearChunks ();
	}

	private bool ContainsString( string[] arr, string testval) {
		List<string> roomList = new List<string>(arr);
		if (roomList.Contains (testval)) {
			return true;
		}
		return false;
	}

}
