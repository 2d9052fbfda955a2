/*
 * Lists room-set files and drives a form for creating, loading and deleting them. DisplayRoomSets
 * builds a row for each .txt file in the set directory, plus an add button. A row click calls
 * SelectSet, which fills the form from the file and labels the action button Load. ShowAddSetMask
 * instead empties the form and labels it Create, and LoadCreateSet acts on that label. LoadSet
 * parses the file into a RoomSet, hands it to RoomIO and stores the name under LOADED_SET_KEY,
 * which RoomIO uses as the file to write back to.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class SetIO : MonoBehaviour {
	
	public GridLayoutGroup setList = null;
	public Image setListElementPrefab = null;
	public Image addListElementPrefab = null;

	public InputField nameField = null;
	public InputField tileSizeField = null; 
	public InputField walkHeightField = null; 
	public InputField corridorWidthField = null;
	public InputField wallBlockField = null;
	public InputField cornerBlockField = null;
	public InputField floorBlockField = null;

	public Image selectedSetRow = null;
	public Image loadedSetRow = null;

	public GameObject addSetButtonPrefab = null;
	public Text saveLoadButtonText = null;

	public static string LOADED_SET_KEY = "loaded_set_key";

	private RoomSet selectedSet = null;

	public RoomIO roomIO;

	void Start() {
		DisplayRoomSets ();
	}

	/// <summary>
	/// The label last set by SelectSet or ShowAddSetMask decides the action.
	/// </summary>
	public void LoadCreateSet() {
		if (saveLoadButtonText.text.Equals ("Load")) {
			LoadSet ();
		} else {
			CreateSet ();
		}
	}

	/// <summary>
	/// Builds a set from the form; int.Parse throws on an empty or non-numeric field before
	/// anything is written. .txt is appended here, while names from selected rows already carry the
	/// extension.
	/// </summary>
	public void CreateSet () {
		RoomSet set = new RoomSet ();
		set.filename = nameField.text;
		set.corridorWidth = int.Parse(corridorWidthField.text);
		set.tileSize = int.Parse(tileSizeField.text);
		set.walkableHeight = int.Parse(walkHeightField.text);
		set.cornerBlockType = int.Parse(cornerBlockField.text);
		set.wallBlockType = int.Parse(wallBlockField.text);
		set.floorBlockType = int.Parse(floorBlockField.text); 
		set.InitializeRoomLists ();
		FileUtils.WriteStringToFile (set.ToString (), FileUtils.ROOM_SET_DIR + "/" + set.filename + ".txt");
		DisplayRoomSets ();
	}

	/// <summary>
	/// Deletes a file only when an existing set is shown (label Load); in create mode it just
	/// clears the form. The list is rebuilt either way.
	/// </summary>
	public void DeleteSet() {
		if (saveLoadButtonText.text.Equals ("Load")) {
			FileUtils.DeleteFile (FileUtils.ROOM_SET_DIR + "/" + nameField.text);
		}
		ShowAddSetMask ();
		DisplayRoomSets ();
	}

	/// <summary>
	/// Reads the file named in the form, which after a row selection is the full file name. A row
	/// must have been selected, since selectedSetRow's colour is set without a null check.
	/// </summary>
	public void LoadSet() {
		RoomSet set = new RoomSet ();
		set.CreateSetFromString (FileUtils.ReadStringFromFile (FileUtils.ROOM_SET_DIR + "/" + nameField.text));
		Debug.Log ("Set successfully created from String");
		roomIO.LoadSet (set);
		PlayerPrefs.SetString (LOADED_SET_KEY, nameField.text);
		if (!object.ReferenceEquals(loadedSetRow, null)) {
			loadedSetRow.color = Color.white;
		}
		loadedSetRow = selectedSetRow;
		loadedSetRow.color = Color.blue;
	}

	/// <summary>
	/// Splits the file on the first character of RoomSet.ROOM_LIST_OUTTER_SEPARATOR. Parsing and
	/// printing each value again normalises it, so "007" shows as 7.
	/// </summary>
	public void SelectSet( string setName ) {
		string setString = FileUtils.ReadStringFromFile (FileUtils.ROOM_SET_DIR + "/" + setName);
		string[] layoutParts = setString.Split (RoomSet.ROOM_LIST_OUTTER_SEPARATOR [0]);

		// The part index sets which field each value fills;
		// int.Parse throws if a part is not a number.
		string tileSize = layoutParts [17];
		tileSizeField.text = string.Empty+int.Parse( tileSize );
		// Tile size, walk height, corridor width and name are locked for an existing set, while
		// the three block types stay editable.
		tileSizeField.interactable = false;
		string walheight = layoutParts [18];
		walkHeightField.text = string.Empty+int.Parse( walheight );
		walkHeightField.interactable = false;
		string corridorWidth = layoutParts [19];
		corridorWidthField.text = string.Empty+int.Parse( corridorWidth );
		corridorWidthField.interactable = false;
		string wallBlock = layoutParts [20];
		wallBlockField.text = string.Empty+int.Parse( wallBlock );
		wallBlockField.interactable = true;
		string cornerBlock = layoutParts [21];
		cornerBlockField.text = string.Empty+int.Parse( cornerBlock );
		cornerBlockField.interactable = true;
		string floorBlock = layoutParts [22];
		floorBlockField.text = string.Empty+int.Parse( floorBlock );
		floorBlockField.interactable = true;
		nameField.text = setName;
		nameField.interactable = false;
		// Resets the previous selection's colour before SetButton.selectSet reassigns
		// selectedSetRow and grays the new row.
		if (!object.ReferenceEquals (selectedSetRow, null) && !object.ReferenceEquals (selectedSetRow, loadedSetRow)) {
			selectedSetRow.color = Color.white;
		}
		saveLoadButtonText.text = "Load";
	}

	/// <summary>
	/// Empties and unlocks every field for a new set.
	/// </summary>
	public void ShowAddSetMask() {
		tileSizeField.text = string.Empty;
		tileSizeField.interactable = true;
		walkHeightField.text = string.Empty;
		walkHeightField.interactable = true;
		corridorWidthField.text = string.Empty;
		corridorWidthField.interactable = true;
		nameField.text = string.Empty;
		nameField.interactable = true;
		wallBlockField.text = string.Empty;
		wallBlockField.interactable = true;
		cornerBlockField.text = string.Empty;
		cornerBlockField.interactable = true;
		floorBlockField.text = string.Empty;
		floorBlockField.interactable = true;
		if (!object.ReferenceEquals (selectedSetRow, null) && !object.ReferenceEquals (selectedSetRow, loadedSetRow)) {
			selectedSetRow.color = Color.white;
		}
		saveLoadButtonText.text = "Create";
	}

	/// <summary>
	/// Only names ending in txt get a row. The trailing add button gets this SetIO but no setName,
	/// because it only opens the create form.
	/// </summary>
	public void DisplayRoomSets() {
		ClearSetList ();
		List<string> fileList = FileUtils.ListFilesInDirectory (FileUtils.ROOM_SET_DIR);
		for (int i = 0; i < fileList.Count; i++) {
			if( fileList[i].EndsWith("txt") ) {
				string name = fileList [i];
				Image roomListElement = (Image)Instantiate (setListElementPrefab);
				Text roomListText = (Text)roomListElement.GetComponentInChildren (typeof(Text));
				SetButton setButton = (SetButton)roomListElement.GetComponent ("SetButton");
				setButton.setName = name;
				setButton.saveIO = this; 
				roomListElement.transform.SetParent (setList.transform);
				roomListText.text = name;
			}
		}
		GameObject addSetButton = (GameObject)Instantiate (addSetButtonPrefab);
		addSetButton.transform.SetParent (setList.transform);
		SetButton button = (SetButton)addSetButton.GetComponent ("SetButton");
		button.saveIO = this;
	}

	/// <summary>
	/// Forgets both highlighted rows; Destroy takes effect at the end of the frame, so childCount
	/// stays steady during the loop.
	/// </summary>
	public void ClearSetList() {
		loadedSetRow = null;
		selectedSetRow = null;
		for (int i = 0; i < setList.transform.childCount; i++) {
			Destroy (setList.transform.GetChild (i).gameObject);		
		}
	}
}
