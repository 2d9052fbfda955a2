using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Editor tool of the spawns window: a left click writes currentObjectType into the terrain's
/// object chunk at the previewed cell, a right click clears the marker under the cursor. The codes
/// are the ones DungeonTerrain.addObject reads; 0 is empty.
/// </summary>
public class ObjectPlacementMode : MonoBehaviour {

	public const byte UPSTAIRS = 1;//ladder
	public const byte DOWNSTAIRS = 2;//hatch
	public const byte SPAWN_POINT = 3;
	public const byte LOOT_POINT = 4;
	public const byte CHEST = 5;
	public const byte END_BOSS = 6;
	public const byte SMALL_BOSS = 7;
	public const byte TRADER = 8;
	public const byte NPC = 9;
	public const byte SPECIAL_LOOT = 10;

	public Camera birdCam;
	public WorldTerrain terrain;
	public Chunk previewChunk;//one marker under the cursor, on the Ignore Raycast layer
	public byte currentObjectType = SPAWN_POINT;
	EventSystem eventsystem;

	protected void Start () {
		eventsystem = EventSystem.current;
	}

	protected void Update () {
		// As in BuildMode, input over UI is ignored.
		if (!eventsystem.IsPointerOverGameObject ()) {
			MovePreview ();
			if (Input.GetMouseButtonDown (0)) {
				SetCells (previewChunk.transform.position, 0, currentObjectType);
			}
			if (Input.GetMouseButtonDown (1)) {
				Ray ray = birdCam.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;
				if (Physics.SphereCast (ray, 0.1f, out hit, 1000f)) {
					// Half the normal inward picks the hit cell itself, with the +1 on z of BuildMode.
					Vector3 cell = hit.point - (hit.normal / 2);
					SetCells (new Vector3 (Mathf.FloorToInt (cell.x), Mathf.FloorToInt (cell.y), Mathf.FloorToInt (cell.z) + 1), 1 - MarkHeight (), 0);
				}
			}
		}
	}

	/// <summary>
	/// Chooses the object to place; a button per object type calls it.
	/// </summary>
	public void SetObjectType (int type) {
		currentObjectType = (byte)type;
		RefreshPreviewChunk ();
	}

	/// <summary>
	/// The preview is a column of MarkHeight cells of the current type.
	/// </summary>
	public void RefreshPreviewChunk () {
		previewChunk.width = MarkHeight ();
		previewChunk.map = new byte[previewChunk.width, previewChunk.width, previewChunk.width];
		for (int y = 0; y < MarkHeight (); y++) {
			previewChunk.map [0, y, 0] = currentObjectType;
		}
		previewChunk.Regenerate ();
	}

	/// <summary>
	/// Snaps the preview to the empty cell beside the hit face, as BuildMode does; without a hit it
	/// is parked at y = 200.
	/// </summary>
	private void MovePreview () {
		Ray ray = birdCam.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		if (Physics.SphereCast (ray, 0.1f, out hit, 1000f)) {
			Vector3 cell = hit.point + (hit.normal / 2);
			previewChunk.transform.position = new Vector3 (Mathf.FloorToInt (cell.x), Mathf.FloorToInt (cell.y), Mathf.FloorToInt (cell.z) + 1);
		} else {
			previewChunk.transform.position = new Vector3 (0, 200, 0);
		}
	}

	/// <summary>
	/// Writes value into MarkHeight cells of the target chunk, from dy above the given world cell
	/// upward; cells outside the chunk are left out.
	/// </summary>
	private void SetCells (Vector3 position, int dy, byte value) {
		Chunk target = TargetChunk ();
		int x = Mathf.RoundToInt (position.x - target.transform.position.x);
		int z = Mathf.RoundToInt (position.z - target.transform.position.z);
		for (int i = 0; i < MarkHeight (); i++) {
			int y = Mathf.RoundToInt (position.y - target.transform.position.y) + dy + i;
			if (x >= 0 && y >= 0 && z >= 0 && x < target.width && y < target.width && z < target.width) {
				target.map [x, y, z] = value;
			}
		}
		target.Regenerate ();
	}

	protected virtual Chunk TargetChunk () {
		return terrain.objectChunk;
	}

	protected virtual int MarkHeight () {
		return 1;
	}
}
