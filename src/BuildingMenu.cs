/*
 * Switches the level editor between its tool windows. Each show method first hides every window,
 * then shows its own and turns walk-area chunk display on or off. For the four tool windows it
 * also disables the other editing modes, enables its own and refreshes that mode's preview. The
 * block, spawn and model windows turn model colliders on, and the walk-area window turns them off.
 * The load/save windows change only what is visible and leave the modes as they were.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingMenu : MonoBehaviour {

	public Image loadSaveSetsWindow;
	public Image loadSaveRoomsWindow;
	public Image blocksWindow;
	public Image spawnsWindow;
	public Image objectsWindow;
	public Image walkAreaWindow;
	public RoomIO roomIO;
	public ObjectPlacementMode objectPlacementMode;
	public BuildMode buildMode;
	public ModelPlacementMode modelMode;
    public WalkAreaMode walkAreaMode;
	public WorldTerrain terrain;

	/// <summary>
	/// Hides all six windows; every show method calls this first so that only its own window ends
	/// up visible.
	/// </summary>
	public void hideWindows()
	{
        walkAreaWindow.gameObject.SetActive(false);
		loadSaveSetsWindow.gameObject.SetActive (false);
		loadSaveRoomsWindow.gameObject.SetActive (false);
		blocksWindow.gameObject.SetActive (false);
		spawnsWindow.gameObject.SetActive (false);
		objectsWindow.gameObject.SetActive (false);

	}

	public void showLoadSaveSetsWindow()
	{

		hideWindows ();
		loadSaveSetsWindow.gameObject.SetActive (true);
	}


	public void showLoadSaveRoomsWindow()
	{
		hideWindows ();
		loadSaveRoomsWindow.gameObject.SetActive (true);
		// Calls roomIO.DisplaySaveGames each time this window opens, not only the first time.
		roomIO.DisplaySaveGames ();
	}

	public void showBlocksWindow()
	{
		hideWindows ();
		blocksWindow.gameObject.SetActive (true);
        terrain.ToggleWalkAreaChunks(false);

        modelMode.DisableModelPreview();
		modelMode.enabled = false;
		walkAreaMode.enabled=false;
		buildMode.enabled = true;
		objectPlacementMode.enabled = false;

		buildMode.RefreshPreviewChunk();
		modelMode.ToggleModelColliders (true);

	}

	public void showSpawnsWindow()
	{
		hideWindows ();
		spawnsWindow.gameObject.SetActive (true);
        terrain.ToggleWalkAreaChunks(false);

        modelMode.DisableModelPreview();
		modelMode.enabled = false;
		walkAreaMode.enabled=false;
		buildMode.enabled = false;
		objectPlacementMode.enabled = true;
		// Spawn points reuse the object placement mode, and setting its type here picks what it
		// places.
		objectPlacementMode.currentObjectType = ObjectPlacementMode.SPAWN_POINT ;

		objectPlacementMode.RefreshPreviewChunk();
		modelMode.ToggleModelColliders (true);

	}

	public void showModelWindow()
	{
		hideWindows ();
		objectsWindow.gameObject.SetActive (true);
        terrain.ToggleWalkAreaChunks(false);
		walkAreaMode.enabled=false;
		buildMode.enabled = false;
		objectPlacementMode.enabled = false;
		modelMode.enabled = true;

		modelMode.EnableModelPreview ();
		modelMode.ToggleModelColliders (true);
	}

    public void showWalkAreaWindow()
    {
        hideWindows();
        walkAreaWindow.gameObject.SetActive(true);
        terrain.ToggleWalkAreaChunks(true);

        modelMode.DisableModelPreview();
        modelMode.enabled = false;
        buildMode.enabled = false;
        objectPlacementMode.enabled = false;
        walkAreaMode.enabled = true;
        // Each opening resets the walk-area type to NON_WALKABLE, whatever was chosen before.
        walkAreaMode.currentObjectType = WalkAreaMode.NON_WALKABLE;

        walkAreaMode.RefreshPreviewChunk();
        modelMode.ToggleModelColliders(false);

    }
}
