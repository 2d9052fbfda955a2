using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The room being edited in the room editor: its blocks, its object points, its non-walkable cells
/// and its models. The chunks stay at the origin so their text holds integer positions.
/// </summary>
public class WorldTerrain : MonoBehaviour {

	public Chunk chunk;//the room's blocks
	public Chunk objectChunk;//ObjectPlacementMode codes, read back by DungeonTerrain.addObjectChunk
	public Chunk walkAreaChunk;//WalkAreaMode marks, the room's noWalkArea in the dungeon
	public int chunkSize = 20;
	public int corridorWidth = 4;

	public List<ModelReference> models = new List<ModelReference>();
	public List<GameObject> instantiatedModels = new List<GameObject>();

	void Start () {
		// The chunk maps are not part of the scene, so the editor starts with empty ones.
		ClearChunks ();
	}

	/// <summary>
	/// Builds a room of chunkSize with walls, floor and the door openings asked for, and empty
	/// object and walk-area chunks of the same width.
	/// </summary>
	public void CreateEmptyTerrain(bool top, bool bottom, bool left, bool right, bool maze, RoomSet set) {
		chunk.width = chunkSize;
		chunk.initializeRoom (corridorWidth, top, bottom, left, right, maze, set);
		objectChunk.width = chunkSize;
		objectChunk.InitializeTerrain (false);
		walkAreaChunk.width = chunkSize;
		walkAreaChunk.InitializeTerrain (false);
	}

	/// <summary>
	/// Reads the form ToString writes, as DungeonTerrain.addChunk does; later parts are optional.
	/// </summary>
	public void LoadRoom(string roomString) {
		ClearChunks ();
		string[] parts = roomString.Split ('#');
		chunk.CreateFromString (parts [0]);
		if (parts.Length > 1) {
			objectChunk.CreateFromString (parts [1]);
		}
		if (parts.Length > 2) {
			walkAreaChunk.CreateFromString (parts [2]);
		}
		if (parts.Length > 3) {
			foreach (string modelString in parts[3].Split('|')) {
				// Entries of 10 characters or fewer are skipped, as addChunk skips them.
				if (modelString.Length > 10) {
					ModelReference modelRef = new ModelReference ();
					modelRef.CreateFromString (modelString);
					models.Add (modelRef);
					GenerateModel (modelRef);
				}
			}
		}
	}

	/// <summary>
	/// Empties the three chunks at their current width and removes every model.
	/// </summary>
	public void ClearChunks() {
		foreach (GameObject go in instantiatedModels) {
			Destroy (go);
		}
		instantiatedModels.Clear ();
		models.Clear ();
		chunk.InitializeTerrain (false);
		objectChunk.InitializeTerrain (false);
		walkAreaChunk.InitializeTerrain (false);
	}

	/// <summary>
	/// The walk-area marks are shown only while the walk-area tool is open.
	/// </summary>
	public void ToggleWalkAreaChunks(bool visible) {
		walkAreaChunk.gameObject.SetActive (visible);
	}

	/// <summary>
	/// Places the model where the editor preview stood: posRelToRoom is relative to the terrain.
	/// </summary>
	public void GenerateModel(ModelReference modelRef) {
		GameObject model = (GameObject)Resources.Load (modelRef.modelName, typeof(GameObject));
		if (model != null) {
			GameObject modelInstance = (GameObject)Instantiate (model, transform.position + modelRef.posRelToRoom, modelRef.rotation);
			modelInstance.transform.localScale = modelRef.scale;
			modelRef.instantiatedModel = modelInstance;
			instantiatedModels.Add (modelInstance);
		}
	}

	/// <summary>
	/// The room in the form DungeonTerrain.addChunk reads: terrain#objects#nowalk#model|model|...
	/// </summary>
	public override string ToString() {
		StringBuilder sb = new StringBuilder ();
		sb.Append (chunk.ToString ()).Append ("#").Append (objectChunk.ToString ()).Append ("#").Append (walkAreaChunk.ToString ()).Append ("#");
		foreach (ModelReference modelRef in models) {
			sb.Append (modelRef.ToString ()).Append ("|");
		}
		return sb.ToString ();
	}
}
