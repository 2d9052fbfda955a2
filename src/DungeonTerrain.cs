/*
 * Holds the rooms of the current dungeon level as AbstractRoom entries and rebuilds their chunk
 * geometry, placed objects and decorative models from strings. A room's chunk string is split on
 * "#" into a voxel map, an object layer, a no-walk layer and a "|"-separated model list; addChunk
 * hands these to Chunk, addObjectChunk/addObject and GenerateModel. A saved level is the
 * "%"-joined room strings from ToString, and CreateFromString rebuilds it, then instantiates
 * doors, models, chests and stairs in that order. The abstractRooms list and the
 * upStairs/downStairs fields are shared state that Clear destroys and empties; the Find and Get
 * methods search them by linear scan.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.Advertisements;

public class DungeonTerrain : MonoBehaviour
{
	/// <summary>
	/// Prefab cloned by addChunk for every room chunk and for every no-walk area.
	/// </summary>
	public Chunk chunkFab;
	/// <summary>
	/// One-voxel marker that BlinkTargetPosition moves onto a target block; it is parked at y =
	/// 200, out of view, whenever it is hidden.
	/// </summary>
	public Chunk destinationPreviewChunk;
	public Chunk rangePreviewChunk;
  public InteriourGenerator interiourGenerator;
  public DungeonGeneratorV2 dungeonGenerator;
  public Enemy enemyFab;
  public AstarPathfinding pathfinding;
  
  public SessionManager sessionManager;
  /// <summary>
  /// Side length in world units of one room cell: addChunk multiplies grid offsets by it, and
  /// GetChunk, GetNonWalkableChunk and GenerateModel use it as the room's extent.
  /// </summary>
  public int chunkSize = 20;

  /// <summary>
  /// Both stairs fields are overwritten by addObject and by CreateFromString, so if several rooms
  /// hold stairs, the last one processed is the one kept here.
  /// </summary>
  public Stairs downStairs;
  public Stairs upStairs;

  public List<AbstractRoom> abstractRooms = new List<AbstractRoom>();

  /// <summary>
  /// The door count feeds only the log line. Every room string is followed by "%", so the result
  /// ends with a separator; CreateFromString skips the empty last piece.
  /// </summary>
  public override String ToString()
  {
    StringBuilder sb = new StringBuilder();
    int debugDoorCounter = 0;
    foreach (AbstractRoom room in abstractRooms) {
      if (room.doorTopOpen && room.doorTopInstance)
        debugDoorCounter++;
      if (room.doorBottomOpen && room.doorBottomInstance)
        debugDoorCounter++;
      if (room.doorLeftOpen && room.doorLeftInstance)
        debugDoorCounter++;
      if (room.doorRightOpen && room.doorRightInstance)
        debugDoorCounter++;     
      sb.Append(room.ToString()).Append("%");
    }
    Debug.Log("Storing "+abstractRooms.Count+" rooms into string, alltogether there are "+debugDoorCounter+" open doors");
    return sb.ToString();
  }

  /// <summary>
  /// Appends to abstractRooms without clearing it, so Clear must run before loading another level.
  /// Pieces of one character or less are skipped, which drops the empty piece after the trailing
  /// "%".
  /// </summary>
  public void CreateFromString(String createString, RoomSet set)
  {
    int debugDoorCounter = 0;
    int debugInstantaitedDoors = 0;
    String[] chunkString = createString.Split("%"[0]);
    foreach (String aChunkString in chunkString){
      if (aChunkString.Length > 1)
      {
        AbstractRoom abstractRoom = new AbstractRoom();
        abstractRoom.CreateFromString(aChunkString, chunkFab, interiourGenerator, pathfinding, sessionManager, this);
        abstractRooms.Add(abstractRoom);
      }
    }
    // Doors are instantiated once every room exists, in the generator's grid order, so each door
    // goes to the room that built it; the door counts below reflect the instances just created.
    foreach (AbstractRoom abstractRoom in abstractRooms.OrderBy(r => r.x).ThenBy(r => r.y))
    {
        dungeonGenerator.InstantiateDoors(abstractRoom, abstractRoom.chunk.gameObject, abstractRoom.rotation);
        if (abstractRoom.doorTopOpen && abstractRoom.doorTopInstance)
          debugDoorCounter++;
        if (abstractRoom.doorBottomOpen && abstractRoom.doorBottomInstance)
          debugDoorCounter++;
        if (abstractRoom.doorLeftOpen && abstractRoom.doorLeftInstance)
          debugDoorCounter++;
        if (abstractRoom.doorRightOpen && abstractRoom.doorRightInstance)
          debugDoorCounter++;  
    }
    Debug.Log("Loaded "+abstractRooms.Count+" rooms from string, alltogether there are "+debugInstantaitedDoors+" open doors before and "+debugDoorCounter+" after generation");
    // Models and chests are rebuilt under each room's chunk transform; this needs room.chunk,
    // which AbstractRoom.CreateFromString must already have set.
    foreach (AbstractRoom room in abstractRooms)
    {
      foreach (ModelReference modelRef in room.models){
        GenerateModel(modelRef, room.chunk.transform, room.rotation);
      }
      foreach (Chest chest in room.chests){
        sessionManager.dungeonGenerator.interiourGenerator.GenerateChest(chest, room.chunk.transform);
      }
    }
    // The model is parented to its room's chunk so it sits in that room's hierarchy; the field
    // keeps the stairs of the last room in list order that has them.
    foreach (AbstractRoom room in abstractRooms)
    {
      if (room.upStairs != null)
      {
        upStairs = room.upStairs;
        upStairs.model.transform.parent = room.chunk.transform;
      }

      if (room.downStairs != null)
      {
        downStairs = room.downStairs;
        downStairs.model.transform.parent = room.chunk.transform;
      }
    }
  }

  /// <summary>
  /// Destroys every instance the rooms own and empties their lists, then drops the stairs and the
  /// room list, leaving the terrain ready for CreateFromString or addChunk. Unity's Destroy takes
  /// effect at the end of the frame, not immediately.
  /// </summary>
  public void Clear()
  {
    foreach (AbstractRoom room in abstractRooms)
    {
      if (room.doorLeftInstance)
        Destroy(room.doorLeftInstance);
      if (room.doorRightInstance)
        Destroy(room.doorRightInstance);
      if (room.doorTopInstance)
        Destroy(room.doorTopInstance);
      if (room.doorBottomInstance)
        Destroy(room.doorBottomInstance);
      Destroy(room.chunk.gameObject);
      // A no-walk area exists only when the room's chunk string had a third "#" section.
      if (room.noWalkArea)
        Destroy(room.noWalkArea.gameObject);
      foreach (Item item in room.loot)
      {
        Destroy(item.itemModel);
        if (item.specialEffect != null)
          Destroy(item.specialEffect);
        
      }
      foreach (Chest chest in room.chests)
      {
        Destroy(chest.model);
      }
      foreach (Item trap in room.traps)
      {
        Destroy(trap.itemModel);
      }
      room.traps.Clear();
      room.chests.Clear();
      room.loot.Clear();
      room.lootPoints.Clear();
      foreach (ModelReference modelRef in room.models)
      {
        Destroy(modelRef.instantiatedModel);
      }
      room.models.Clear();
    }
    if (upStairs != null)
      Destroy(upStairs.model.gameObject);
    if (downStairs != null)
      Destroy(downStairs.model.gameObject);
    upStairs = null;
    downStairs = null;
    abstractRooms.Clear();

  }

	// Use this for initialization
	void Start ()
	{
		// The preview starts as a 1×1×1 map holding a single voxel and is regenerated once, so
		// later blinks only move its transform.
		destinationPreviewChunk.transform.position = new Vector3 (0, 200, 0);
		destinationPreviewChunk.width = 1;
		destinationPreviewChunk.map = new byte[1, 1, 1];
		destinationPreviewChunk.map [0, 0, 0] = (byte)50;
		destinationPreviewChunk.Regenerate ();
	}

  /// <summary>
  /// Builds one room from its "#"-separated string at grid cell (xOffset, zOffset). With chunkSize
  /// 20, offsets (2, 3) place the chunk's origin at world (40, 0, 60). Later sections are optional
  /// and are read only if present.
  /// </summary>
  public Chunk addChunk(String chunkString, int xOffset, int zOffset, MatrixUtils.rotation rotation, AbstractRoom room)
  {
    Chunk chunk = Instantiate (chunkFab);
    String[] csplit = chunkString.Split ("#"[0]);
    chunk.CreateFromString (csplit [0], xOffset*chunkSize, 0, zOffset*chunkSize, rotation, true);
    room.chunk = chunk;
    if (csplit.Length > 1) {
      addObjectChunk (csplit[1], xOffset*chunkSize, 0, zOffset*chunkSize, rotation, room);
    }
    if (csplit.Length > 2) {
      Chunk noWalkArea = Instantiate (chunkFab);
      noWalkArea.CreateFromString (csplit [2], xOffset * chunkSize, 0, zOffset * chunkSize, rotation,false);
      room.noWalkArea = noWalkArea;
    }
    if (csplit.Length > 3) {
      // Model entries of 10 characters or fewer are skipped, which drops empty pieces left by a
      // trailing "|"; ModelReference.CreateFromString still needs exactly 11 fields.
      String[] modelSplit = csplit [3].Split ("|" [0]);
      for (int i = 0; i < modelSplit.Length; i++) {

        if (modelSplit [i].Length > 10) {
          ModelReference modelRef = new ModelReference ();
          modelRef.CreateFromString (modelSplit [i]);
          room.models.Add (modelRef);
          GenerateModel(modelRef, chunk.gameObject.transform, rotation);
        }
      }
    }
    return chunk;
  }

	/// <summary>
	/// Expects "x;y;z;count;v;v;…". The first three values plus the offsets give the base position,
	/// which also moves this component's own transform. The fourth value sets the cube side. The
	/// rest fill the map with z varying fastest: with count 2, the 5th value goes to [0,0,0], the
	/// 6th to [0,0,1], the 7th to [0,1,0] and the 9th to [1,0,0]. Entries that are not bytes are
	/// skipped without advancing, and more than count³ values would run past the array.
	/// </summary>
	public void addObjectChunk (String createString, int xOffset, int yOffset, int zOffset, MatrixUtils.rotation rotation, AbstractRoom room)
	{
		int xcounter = 0;
		int ycounter = 0;
		int zcounter = 0;
    Vector3 pos = Vector3.zero;
    // The default side of 1 leaves a valid 1×1×1 map when the size field is missing.
    int count = 1;
    byte[,,] map = new byte[count,count,count];
    String[] mapSplit = createString.Split (";" [0]);
    for (int i = 0; i < mapSplit.Length; i++) {
      if (mapSplit [i].Length > 0) {
        if (i == 0) {
          pos.x = int.Parse(mapSplit [i]) + xOffset;
        } else if (i == 1) {
          pos.y = int.Parse(mapSplit [i]) + yOffset;
        } else if (i == 2) {
          pos.z = int.Parse(mapSplit [i]) + zOffset;
          transform.position = pos;
        } else if (i == 3) {
          count = int.Parse (mapSplit [i]);
          map = new byte[count, count, count];
        } else {
          byte b = 0;
          if (byte.TryParse (mapSplit [i], out b)) {
            map [xcounter, ycounter, zcounter] = b;
            zcounter += 1;
            if (zcounter >= count) {
              zcounter = 0;
              ycounter += 1;
              if (ycounter >= count) {
                ycounter = 0;
                xcounter += 1;
              }
            }
          }
        }
      }
    }
    // Turns the object layer the same way the room is rotated; a two-step rotation is two quarter
    // turns, 180°.
    if (rotation == MatrixUtils.rotation.RIGHT_ONE) {
      map = MatrixUtils.rotateMatrixRight( map);
    } else if (rotation == MatrixUtils.rotation.RIGHT_TWO) {
      map = MatrixUtils.rotateMatrixRight( map);
      map = MatrixUtils.rotateMatrixRight( map);
    } else if (rotation == MatrixUtils.rotation.LEFT_ONE) {
      map = MatrixUtils.rotateMatrixLeft( map);
    } else if (rotation == MatrixUtils.rotation.LEFT_TWO) {
      map = MatrixUtils.rotateMatrixLeft( map);
      map = MatrixUtils.rotateMatrixLeft( map);
    }
    for (int x = 0; x < count; x++) {
      for (int y = 0; y < count; y++) {
        for (int z = 0; z < count; z++) {
          if (map[x, y, z] != (byte)0){
            // Every non-zero cell becomes an object at the base position plus its cell indices,
            // with z one unit lower; the same one-unit z shift appears in BlinkTargetPosition,
            // MarkRange and GenerateModel.
            addObject (map [x,y,z],new Vector3(pos.x + x,pos.y + y, pos.z + z - 1), room);
          }
        }
      }
    }
	}
  

  /// <summary>
  /// Maps an object-layer code to a placement record on the room; codes matching no branch are
  /// ignored. Spawn, loot, chest and special-loot points build up in lists, while the boss, trader
  /// and NPC slots hold one point each, so a later cell overwrites an earlier one.
  /// </summary>
  public void addObject(byte b, Vector3 position, AbstractRoom room){
    if (b == ObjectPlacementMode.UPSTAIRS) {
      Stairs stairs = new Stairs ();
      stairs.position = position;
      room.upStairs = stairs;
      upStairs = stairs;
    } else if (b == ObjectPlacementMode.DOWNSTAIRS) {
      Stairs stairs = new Stairs ();
      stairs.parent = room.chunk.gameObject.transform;
      stairs.position = position;
      room.downStairs = stairs;
      downStairs = stairs;
    } else if (b == ObjectPlacementMode.SPAWN_POINT) {
      Spawnpoint sp = new Spawnpoint ();
      sp.position = position;
      sp.parent = room;
      room.spawnPoints.Add (sp);
    } else if (b == ObjectPlacementMode.LOOT_POINT) {
      LootPoint lp = new LootPoint ();
      lp.position = position;
      lp.parent = room;
      room.lootPoints.Add (lp);
    } else if (b == ObjectPlacementMode.CHEST) {
      ChestPoint cp = new ChestPoint ();
      cp.parent = room;
      cp.position = position;
      room.chestPoints.Add (cp);
    } else if (b == ObjectPlacementMode.END_BOSS) {
      Spawnpoint bosssp = new Spawnpoint ();
      bosssp.parent = room;
      bosssp.position = position;
      room.endBossSpawnPoint = bosssp;
    } else if (b == ObjectPlacementMode.SMALL_BOSS) {
      Spawnpoint bosssp = new Spawnpoint ();
      bosssp.parent = room;
      bosssp.position = position;
      room.smallBossSpawnPoint = bosssp;
    }else if (b == ObjectPlacementMode.TRADER) {
      Spawnpoint sp = new Spawnpoint ();
      sp.parent = room;
      sp.position = position;
      room.traderSpawnPoint = sp;
    }else if (b == ObjectPlacementMode.NPC) {
      Spawnpoint sp = new Spawnpoint ();
      sp.parent = room;
      sp.position = position;
      room.npcSpawnPoint = sp;
    } else if (b == ObjectPlacementMode.SPECIAL_LOOT)
    {
      LootPoint lp = new LootPoint();
      lp.position = position;
      lp.parent = room;
      room.specialLootPoints.Add(lp);
    }
  }

  /// <summary>
  /// Returns the first room whose chunk covers x in [pos.x, pos.x + chunkSize) and z in [pos.z,
  /// pos.z + chunkSize); y is ignored. With a chunk at (40, 0, 60) and chunkSize 20, x = 59 matches
  /// but x = 60 does not.
  /// </summary>
  public Chunk GetChunk(int x, int y, int z)
  {
    foreach (AbstractRoom room in abstractRooms)
    {
      if (x >= room.chunk.transform.position.x && z >= room.chunk.transform.position.z && x < room.chunk.transform.position.x + chunkSize && z < room.chunk.transform.position.z + chunkSize)
      {
        return room.chunk;
      }
    }
    return null;
  }

  /// <summary>
  /// Uses the same square test on each room's noWalkArea, so it relies on every room having been
  /// built with a no-walk section.
  /// </summary>
  public Chunk GetNonWalkableChunk(int x, int y, int z)
  {
    foreach (AbstractRoom room in abstractRooms)
    {
      if (x >= room.noWalkArea.transform.position.x && z >= room.noWalkArea.transform.position.z && x < room.noWalkArea.transform.position.x + chunkSize && z < room.noWalkArea.transform.position.z + chunkSize)
      {
        return room.noWalkArea;
      }
    }
    return null;
  }

  /// <summary>
  /// Matches by object reference against each item's spawned model.
  /// </summary>
  public Item FindLoot(GameObject go){
    foreach (AbstractRoom room in abstractRooms)
    {
      foreach (Item item in room.loot)
      {
        if (item.itemModel == go)
        {
          return item;
        }
      }
    }
    return null;
  }

  /// <summary>
  /// Unity's Vector3 == compares within a small tolerance, so only loot sitting at practically the
  /// same point is returned.
  /// </summary>
  public List<Item> FindLoot(Vector3 position)
  {
    List<Item> lootList = new List<Item>();
    foreach (AbstractRoom room in abstractRooms){
      foreach (Item item in room.loot){
        if (item.itemModel.transform.position == position){
          lootList.Add(item);
        }
      }
    }
    return lootList;
  }

  /// <summary>
  /// Compares the chests with the parent of the hit object, because a chest's colliders sit on
  /// child objects of its model (see GenerateChest). An object with no parent never matches.
  /// </summary>
  public Chest FindChest(GameObject gameObject)
  {
    GameObject parent = gameObject.transform.parent != null ? gameObject.transform.parent.gameObject : null;
    foreach (AbstractRoom room in abstractRooms){
      foreach (Chest chest in room.chests){
        if (chest.model != null && chest.model == parent)
        {
          return chest;
        }
      }
    }
    return null;
  }

  public Item FindTrap(GameObject gameObject)
  {
    foreach (AbstractRoom room in abstractRooms)
    {
      foreach (Item trap in room.traps)
      {
        if (trap.position == gameObject.transform.position)
          return trap;
      }
    }
    return null;
  }

  public Trader FindTrader(GameObject gameObject)
  {
    foreach (AbstractRoom room in abstractRooms)
    {
      if (room.trader != null && room.trader.gameObject == gameObject)
      {
        return room.trader;
      }
    }
    return null;
  }

  /// <summary>
  /// Down stairs are checked first, so if both share a position the down stairs are returned.
  /// </summary>
  public Stairs FindStairs (GameObject gameObject)
  {
    if (downStairs != null && downStairs.position == gameObject.transform.position)
    {
      return downStairs;
    }
    if (upStairs != null && upStairs.position == gameObject.transform.position)
    {
      return upStairs;
    }
    return null;
  }

  public Stairs FindStairs(Vector3 position)
  {
    if (downStairs.position == position)
    {
      return downStairs;
    }
    if (upStairs.position == position)
    {
      return upStairs;
    }
    return null;
  }

  /// <summary>
  /// Stepping half a normal back from the hit point moves into the hit block, and flooring gives
  /// its corner. For a hit at (3.0, 1.5, 7.4) with normal (1, 0, 0), newPos is (2.5, 1.5, 7.4) and
  /// the marker goes to (2, 1, 8); it is hidden again after 0.3 s.
  /// </summary>
  public void BlinkTargetPosition (RaycastHit hit)
	{
    Vector3 newPos = hit.point - (hit.normal / 2); // newPos is now the exact position of the target block.
    Vector3 blinkPos = new Vector3 (Mathf.FloorToInt (newPos.x), Mathf.FloorToInt (newPos.y), Mathf.FloorToInt (newPos.z) + 1);
		destinationPreviewChunk.transform.position = blinkPos;
		StopBlink (0.3f);
	}

	/// <summary>
	/// Parameterless overload that Invoke finds by name from StopBlink(float); renaming it breaks
	/// the delayed hide without an error.
	/// </summary>
	private void StopBlink ()
	{
		destinationPreviewChunk.transform.position = new Vector3 (0, 200, 0);
	}

  /// <summary>
  /// Places the range overlay so it starts range cells before the centre's floored cell. For center
  /// (5.7, 0, 3.2) and range 2, the offset is (3, 0.1, 2).
  /// </summary>
  public void MarkRange(Vector3 center, int range){
    rangePreviewChunk.InitializeRange(range);
    float offsetCorrection = 0.1f; // makes sure the graphic level will not intersect with the floor
    Vector3 offset = new Vector3(Mathf.FloorToInt(center.x) - range, offsetCorrection, Mathf.FloorToInt(center.z) + 1 -range);
    rangePreviewChunk.transform.position = offset;
  }

	public void StopBlink (float waitTime)
	{
		Invoke ("StopBlink", waitTime);
	}

  /// <summary>
  /// Loads the prefab named by the reference from Resources; if none is found, nothing is created
  /// and instantiatedModel keeps its old value. The instance is static, scaled and has its mesh
  /// collider disabled, and it is registered on the reference so Clear can destroy it.
  /// </summary>
  public void GenerateModel(ModelReference modelRef, Transform parent, MatrixUtils.rotation rotation = MatrixUtils.rotation.IDENTITY){
    GameObject model = (GameObject)Resources.Load(modelRef.modelName, typeof(GameObject));
    
    if (model != null)
    {
      // The editor saved the position already centred in its grid cell.
      GameObject modelInstance = (GameObject)GameObject.Instantiate(model, parent.transform.position + modelRef.posRelToRoom, modelRef.rotation);
      modelInstance.isStatic = true;
      modelInstance.transform.localScale = modelRef.scale;
      MeshCollider mesh = (MeshCollider)modelInstance.GetComponent("MeshCollider");
      if (mesh != null)
      {
        mesh.enabled = false;
      }
      modelRef.instantiatedModel = modelInstance;

      if (rotation != MatrixUtils.rotation.IDENTITY)
      {
        // Pivot is the room's centre. For a parent at (40, 0, 60) and chunkSize 20, it is (50, y,
        // 69). chunkSize / 2 is integer division, so an odd size rounds down.
        Vector3 shiftedCenter = new Vector3(parent.position.x + chunkSize / 2, modelInstance.transform.position.y, parent.position.z + chunkSize / 2 - 1);

        modelInstance.transform.RotateAround(shiftedCenter, Vector3.up, GetRotationDegrees(rotation));
        modelInstance.transform.SetParent(parent);
      }
    }
  }

  /// <summary>
  /// Places the chest model at chest.position under chest.parent, enables every BoxCollider in its
  /// children so FindChest can hit them, and gives the chest a fresh empty content list.
  /// </summary>
  public void GenerateChest(Chest chest, Vector3 roomPosition){    
    GameObject model = (GameObject)Resources.Load(chest.modelName, typeof(GameObject));
    if (model != null)
    {
      Vector3 position = chest.position;
      GameObject chestModel = (GameObject)GameObject.Instantiate(model, position, Quaternion.identity);
      chestModel.transform.parent = chest.parent; // place it into the dungeon
      BoxCollider[] boxcolliders = chestModel.GetComponentsInChildren<BoxCollider>(); // we need to activate all of the colliders hidden in numerous subobjects
      if (boxcolliders != null && boxcolliders.Length > 0) {
        foreach (BoxCollider boxCollider in boxcolliders)
          boxCollider.enabled = true;
      }
      chest.model = chestModel;
      chest.position = position;
      chest.content = new List<Item>();

    }
  }

  /// <summary>
  /// Degrees about Vector3.up matching MatrixUtils turns: each step is 90°, with left turns
  /// negative and IDENTITY or any other value 0.
  /// </summary>
  private float GetRotationDegrees(MatrixUtils.rotation rotation)
  {
    switch (rotation)
    {
      case MatrixUtils.rotation.LEFT_ONE:
        return -90;
      case MatrixUtils.rotation.LEFT_TWO:
        return -180;
      case MatrixUtils.rotation.RIGHT_ONE:
        return 90;
      case MatrixUtils.rotation.RIGHT_TWO:
        return 180;
      default:
        return 0;
    }
  }

  public int GetSpawnPointCount ()
	{
		int count = 0;
		foreach (AbstractRoom room in abstractRooms) {
			count += room.spawnPoints.Count;
		}
		return count;
	}

	/// <summary>
	/// The first room in list order with an end-boss point wins; returns null when there is none.
	/// The other single-slot getters below work the same way.
	/// </summary>
	public Spawnpoint GetEndBossSpawn(){
		Spawnpoint sp = null;
		foreach (AbstractRoom room in abstractRooms) {
			if (room.endBossSpawnPoint != null){
				sp = room.endBossSpawnPoint;
				break;
			}
		}
		return sp;
	}

	public AbstractRoom GetEndBossRoom(){
		AbstractRoom ar = null;
		foreach (AbstractRoom room in abstractRooms) {
			if (room.endBossSpawnPoint != null){
				ar = room;
				break;
			}
		}
		return ar;
	}
  
  public Spawnpoint GetSmallBossSpawn()
  {
    Spawnpoint sp = null;
    foreach (AbstractRoom room in abstractRooms)
    {
      if (room.smallBossSpawnPoint != null)
      {
        sp = room.smallBossSpawnPoint;
        break;
      }
    }
    return sp;
  }

  public AbstractRoom GetSmallBossRoom()
  {
    AbstractRoom ar = null;
    foreach (AbstractRoom room in abstractRooms)
    {
      if (room.smallBossSpawnPoint != null)
      {
        ar = room;
        break;
      }
    }
    return ar;
  }

  public Spawnpoint GetNpcSpawn()
  {
    Spawnpoint sp = null;
    foreach (AbstractRoom room in abstractRooms)
    {
      if (room.npcSpawnPoint != null)
      {
        sp = room.npcSpawnPoint;
        break;
      }
    }
    return sp;
  }

  public AbstractRoom GetNpcRoom()
  {
    AbstractRoom ar = null;
    foreach (AbstractRoom room in abstractRooms)
    {
      if (room.npcSpawnPoint != null)
      {
        ar = room;
        break;
      }
    }
    return ar;
  }

  public Spawnpoint GetTraderSpawn()
  {
    Spawnpoint sp = null;
    foreach (AbstractRoom room in abstractRooms)
    {
      if (room.traderSpawnPoint != null)
      {
        sp = room.traderSpawnPoint;
        break;
      }
    }
    return sp;
  }

  public AbstractRoom GetTraderRoom()
  {
    AbstractRoom ar = null;
    foreach (AbstractRoom room in abstractRooms)
    {
      if (room.traderSpawnPoint != null)
      {
        ar = room;
        break;
      }
    }
    return ar;
  }

	public int GetLootPointCount ()
	{
		int count = 0;
		foreach (AbstractRoom room in abstractRooms) {
			count += room.lootPoints.Count;
		}
		return count;
	}

	public int GetChestPointCount ()
	{
		int count = 0;
		foreach (AbstractRoom room in abstractRooms) {
			count += room.chestPoints.Count;
		}
		return count;
	}

  public int GetTrapCount ()
  {
    int count = 0;
    foreach (AbstractRoom room in abstractRooms)
    {
      count += room.traps.Count;
    }
    return count;
  }

  /// <summary>
  /// Returns a new list on each call, so adding to or removing from it leaves the rooms' own lists
  /// unchanged.
  /// </summary>
  public List<LootPoint> GetSpecialLootPoints()
  {
    List<LootPoint> lootPoints = new List<LootPoint>();
    foreach (AbstractRoom room in abstractRooms)
    {
      lootPoints.AddRange(room.specialLootPoints);
    }
    return lootPoints;
  }
	
}
