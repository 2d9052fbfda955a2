/*
 * Converts a dungeon room to and from a text record and rebuilds its live objects on load. The
 * record has eleven '#'-separated sections in a fixed order: a comma-separated header, the chunk,
 * loot, the no-walk chunk, chests, models, enemies, down stairs, up stairs, traps and the trader.
 * Lists inside a section are '|'-separated. CreateFromString reads sections by index and ToString
 * writes them in the same order, so a section added or moved in one must be matched in the other.
 * ChestPoint only pairs a position with its owning room.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;


/// <summary>
/// Holds a room's grid coordinates, door flags, rotation and contents, filled either by
/// CreateFromString or by assigning the public fields directly.
/// </summary>
public class AbstractRoom  {
	public List<LootPoint> lootPoints = new List<LootPoint> ();
	public List<LootPoint> specialLootPoints = new List<LootPoint> ();
	public List<ChestPoint> chestPoints = new List<ChestPoint> ();
	public Vector3 chunkPosition;
	public GameObject doorLeftInstance;
	public GameObject doorRightInstance;
	public GameObject doorTopInstance;
	public GameObject doorBottomInstance;
	public bool isActive;
	public string matrix;
	public int roomType;
	public Vector3 position;
	public	MatrixUtils.rotation rotation;
  public List<Spawnpoint> spawnPoints = new List<Spawnpoint> ();
	public bool isDefinedFinal;
	public int x;
	public int y;
	public bool doorLeft;
	public bool doorRight;
	public bool doorTop;
	public bool doorBottom;
	public bool doorLeftOpen;
	public bool doorRightOpen;
	public bool doorTopOpen;
	public bool doorBottomOpen;
	public bool doorLeftLocked;
	public bool doorRightLocked;
	public bool doorTopLocked;
	public bool doorBottomLocked;

	public int doorCount;

	public bool hasTopNeighbor;
	public bool	hasBottomNeighbor;
	public bool hasLeftNeighbor;
	public bool hasRightNeighbor;

	public bool isInitialized;

	public Chunk chunk;
	public Stairs downStairs;
	public Stairs upStairs;
	public Chunk noWalkArea;
	public Spawnpoint endBossSpawnPoint;
	public Spawnpoint smallBossSpawnPoint;
	public Spawnpoint traderSpawnPoint;
	public Spawnpoint npcSpawnPoint;

	public List<Item> loot = new List<Item>();
	public List<Item> traps = new List<Item>();

	public Enemy smallBoss;
	public Enemy endBoss;

	public List<Chest> chests = new List<Chest>();

	public List<ModelReference> models = new List<ModelReference>();
	public List<GameCharacter> enemies = new List<GameCharacter> ();

	public Trader trader;


	public AbstractRoom(){

	}



	/// <summary>
	/// Needs at least eleven '#' sections and twenty header values, otherwise indexing throws. The
	/// chunk and no-walk area are each a fresh instance of chunkFab. Each parsed enemy goes into
	/// both this room's list and sessionManager.newCharacters.
	/// </summary>
	public void CreateFromString(string roomString, Chunk chunkFab, 
		InteriourGenerator interiourGenerator, AstarPathfinding pathfinding, SessionManager sessionManager, DungeonTerrain dungeonTerrain)
	{
		string[] mainParts = roomString.Split (new char[] { '#' });

		string roomData = mainParts [0];

		string[] roomparts = roomData.Split (new char[]{ ',' });

		// Header layout: 0 room type, 1-2 x and y, 3 rotation code, 4-7 door present (left, right,
		// top, bottom), 8-11 open, 12-15 locked, 16 active, 17-19 position.
		roomType = int.Parse (roomparts [0]);
		x = int.Parse (roomparts [1]);
		y = int.Parse (roomparts [2]);
		rotation = GetEnumRotValue (int.Parse (roomparts [3])); 
		doorLeft = bool.Parse (roomparts [4]);
		doorRight = bool.Parse (roomparts [5]);
		doorTop = bool.Parse (roomparts [6]);
		doorBottom = bool.Parse (roomparts [7]);

		doorLeftOpen = bool.Parse (roomparts [8]);
		doorRightOpen = bool.Parse (roomparts [9]);
		doorTopOpen = bool.Parse (roomparts [10]);
		doorBottomOpen = bool.Parse (roomparts [11]);

		doorLeftLocked = bool.Parse (roomparts [12]);
		doorRightLocked = bool.Parse (roomparts [13]);
		doorTopLocked = bool.Parse (roomparts [14]);
		doorBottomLocked = bool.Parse (roomparts [15]);

		isActive = bool.Parse (roomparts [16]);
		position = new Vector3 (float.Parse (roomparts [17]), float.Parse (roomparts [18]), float.Parse (roomparts [19]));

		string chunkString = mainParts [1];
		chunk = UnityEngine.Object.Instantiate (chunkFab);
		// The chunk is built with true and the no-walk area further down with false, both from the
		// same prefab.
		chunk.CreateFromString (chunkString, true);


		//load loot items
		string lootSting = mainParts [2];
		string[] lootItems = lootSting.Split (new char[]{ '|' });
		for (int i = 0; i < lootItems.Length; i++) {

			// ToString ends every loot entry with '|', so splitting leaves an empty last element.
			// The length test skips it, along with any entry of four characters or fewer.
			if (lootItems [i].Length > 4) {
				Item newItem = new Item ();
				newItem.CreateFromString (lootItems [i]);


				// The item is spawned in the world from its saved position, in the room's chunk (so it
				// stays hidden with an unexplored room), before it is added to this room's loot list.
				dungeonTerrain.interiourGenerator.SpawnItem (newItem.position, newItem);
				newItem.itemModel.transform.parent = chunk.transform;

				newItem.room = this;

				loot.Add (newItem);
			}
		}


		string noWalkstring = mainParts [3];
		noWalkArea = UnityEngine.Object.Instantiate (chunkFab);
		noWalkArea.CreateFromString (noWalkstring, false);


		// CHESTS
		string[] chestStrings = mainParts [4].Split (new char[]{ '|' });

		for (int i = 0; i < chestStrings.Length; i++) {
			// The same trailing-separator filter, here with a threshold above two characters. Each
			// section below uses its own minimum length: models over 10, enemies over 1, stairs
			// over 2, traps over 4, trader over 1.
			if (chestStrings [i].Length > 2) {
				Chest newChest = new Chest ();
				newChest.fromString (chestStrings [i]);
				chests.Add (newChest);

			}
		}


		string[] modelstrings = mainParts [5].Split (new char[]{ '|' });

		for (int i = 0; i < modelstrings.Length; i++) {

			if (modelstrings [i].Length > 10) {
				ModelReference modelRef = new ModelReference ();
				modelRef.CreateFromString (modelstrings [i]);


				models.Add (modelRef);
			}
		}

		string[] enemystrings = mainParts [6].Split (new char[]{ '|' });
		for (int i = 0; i < enemystrings.Length; i++) {
			if (enemystrings [i].Length > 1) {
				Enemy newEnemy = Enemy.CreateEnemyFromString (enemystrings [i], pathfinding, sessionManager, dungeonTerrain, this);

				enemies.Add (newEnemy);
				sessionManager.newCharacters.Add (newEnemy);
			}
		}


		// STAIRS
		string downStairstring = mainParts [7];
		// An empty stairs section means the room has no such stairs, and the field stays null.
		// ToString writes it back as an empty section.
		if (downStairstring.Length > 2) {
			downStairs = new Stairs ();
			downStairs.CreateFromString (downStairstring, chunkFab);
		}

		string upstairsString = mainParts [8];

		if (upstairsString.Length > 2) {
			upStairs = new Stairs ();
			upStairs.CreateFromString (upstairsString, chunkFab);
		}


		string[] trapStrings = mainParts [9].Split (new char[]{ '|' });
		for (int i = 0; i < trapStrings.Length; i++) {
			if (trapStrings [i].Length > 4) {
				Item newTrap = new Item ();
				newTrap.CreateFromString (trapStrings [i]);

				GameObject go = newTrap.GetLootModel ();
				// Traps are placed half a unit along +x and −z from their saved position. Their
				// model comes from the pool's ammo models by item name and is scaled five times.
				Vector3 pos = new Vector3(newTrap.position.x + 0.5f, newTrap.position.y, newTrap.position.z-0.5f);

				// Unlike loot, the trap instance is not parented to the room's chunk.
				GameObject newTrapInstance = (GameObject)GameObject.Instantiate (sessionManager.pool.GetAmmoModel(newTrap.itemName), pos, Quaternion.identity);
				
				newTrapInstance.transform.localScale = Vector3.one * 5;
				newTrap.itemModel = newTrapInstance;

				traps.Add (newTrap);

			}
		}

		string traderString = mainParts[10];
		if (traderString.Length > 1) {

			trader = Trader.CreateFromString (traderString);
		}




	}

	/// <summary>
	/// Before writing, any door whose instance is null has its open flag cleared on this object, so
	/// a missing door is both saved and kept in memory as closed. Floats are written with default
	/// formatting, and CreateFromString reads them back with float.Parse.
	/// </summary>
	public override string ToString ()
	{
		if (doorTopInstance == null)
			doorTopOpen = false;
		
		
		if (doorBottomInstance == null)
			doorBottomOpen = false;
		
		
		if (doorLeftInstance == null)
			doorLeftOpen = false;
		
		
		if (doorRightInstance == null)
			doorRightOpen = false;		

		StringBuilder roomString = new StringBuilder ();

		roomString.Append (roomType).Append (",");
		roomString.Append (x).Append (",").Append (y).Append (",");

		int intVal = GetIntValue (rotation);

		roomString.Append (intVal).Append (",");
		roomString.Append (doorLeft).Append (",").Append (doorRight).Append (",")
			.Append (doorTop).Append (",").Append (doorBottom).Append (",");

		roomString.Append (doorLeftOpen).Append (",").Append (doorRightOpen).Append (",")
			.Append (doorTopOpen).Append (",").Append (doorBottomOpen).Append (",");

		roomString.Append (doorLeftLocked).Append (",").Append (doorRightLocked).Append (",")
			.Append (doorTopLocked).Append (",").Append (doorBottomLocked).Append (",");

		roomString.Append (isActive).Append (",")
			.Append (position.x).Append (",").Append (position.y)
			.Append (",").Append (position.z);


		roomString.Append ("#");
		// chunk and noWalkArea are dereferenced without a check, so ToString needs both to be set,
		// as CreateFromString sets them.
		roomString.Append (chunk.ToString ());

		roomString.Append ("#");

		foreach (Item l in loot) {
			roomString.Append (l.ToString ());
			roomString.Append ("|");
		}

		roomString.Append ("#");

		roomString.Append (noWalkArea.ToString ());

		roomString.Append ("#");

		foreach (Chest c in chests) {
			roomString.Append (c.toString ());
			roomString.Append ("|");
		}
		roomString.Append ("#");

		foreach (ModelReference m in models) {
			roomString.Append (m.ToString());
			roomString.Append ("|");
		}

		roomString.Append ("#");
		foreach (Enemy enemy in enemies) {
			// Dead enemies are left out of the string, so a reloaded room contains only those
			// still alive.
			if (!enemy.isDead) {

				roomString.Append (enemy.ToString ());
				roomString.Append ("|");
			}
		}

		roomString.Append ("#");
		if (downStairs != null)
			roomString.Append (downStairs.ToString ());

		roomString.Append ("#");
		if (upStairs != null) {

			roomString.Append (upStairs.ToString ());
		}

		roomString.Append ("#");

		foreach (Item t in traps) {

			roomString.Append (t.ToString());
			roomString.Append ("|");
		}
		// The trader is the last section and has no closing '#', matching index 10 as the final
		// part read on load.
		roomString.Append ("#");

		if (trader != null) {
			roomString.Append (trader.ToString ());
		}


		return roomString.ToString ();
	}


	/// <summary>
	/// Stores rotation as 1-4, with every other value, IDENTITY included, written as 5.
	/// GetEnumRotValue reverses this, so IDENTITY gives 5 on save and IDENTITY again on load.
	/// </summary>
	private  int GetIntValue (MatrixUtils.rotation rotation)
	{
		
		switch (rotation) {
		case MatrixUtils.rotation.LEFT_ONE:
			return 1;

		case  MatrixUtils.rotation.LEFT_TWO:
			return 2;

		case MatrixUtils.rotation.RIGHT_ONE:
			return 3;

		case MatrixUtils.rotation.RIGHT_TWO:
			return 4;

		default:
			return 5;
			
		}
		
		
	}
	
	/// <summary>
	/// Any code outside 1-4, such as 0 or 5, loads as IDENTITY.
	/// </summary>
	private  MatrixUtils.rotation GetEnumRotValue (int rotationInt)
	{
		switch (rotationInt) {
		case 1:
			return MatrixUtils.rotation.LEFT_ONE;

		case 2:
			return MatrixUtils.rotation.LEFT_TWO;

		case 3:
			return MatrixUtils.rotation.RIGHT_ONE;

		case 4:
			return MatrixUtils.rotation.RIGHT_TWO;

		default:
			return MatrixUtils.rotation.IDENTITY;
		}
		
	}

}



/// <summary>
/// Pairs a position with the room it belongs to.
/// </summary>
public class ChestPoint
{
	public AbstractRoom parent;
	public Vector3 position;

	public ChestPoint ()
	{
	}

}
