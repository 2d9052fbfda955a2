/*
 * Fills a generated dungeon with chests, enemies, bosses, a trader, loot and stairs, as a
 * coroutine that pauses briefly between phases and can save at the end. The phases share state
 * through fields: GenerateChests queues keys for locked chests in keys, and generateEnemies sorts
 * new enemies into four role lists. generateLoot then places those keys and dresses enemies from
 * those lists, so chests and enemies must be generated before loot. Enemy and loot points are
 * removed from their rooms as they are used. Spawned models are parented under their room's chunk
 * transform and recorded in that room's lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InteriourGenerator : MonoBehaviour {
	public SavegameManager saveGameManager;
	public DungeonTerrain dungeonTerrain;
	public SessionManager sessionManager;
	public StageManager stageManager;

	public AstarPathfinding pathfinding;
	public Chunk chunkFab;

	//materials for chests
	public Material RED;
	/// <summary>
	/// Together with RED, these are the colours GetPotionMaterial returns for potion colour
	/// indices, with YELLOW as the fallback.
	/// </summary>
	public Material AQUA;
	public Material BLACK;
	public Material BLUE;
	public Material DEEPBLUE;
	public Material DEEPGREEN;
	public Material GREEN;
	public Material MAGENTA;
	public Material ORANGE;
	public Material PEACH;
	public Material PINK;
	public Material PURPLE;
	public Material WHITE;
	public Material YELLOW;
	//Materials for silver
	public Material silverChestMat;
	/// <summary>
	/// Replaces materials named with "chest" or "key_basic" when SwitchToSilverChest or
	/// SwitchToSilverKey runs.
	/// </summary>
	public Material silverKeyMat;

	/// <summary>
	/// The order is required: generateLoot places the keys GenerateChests queued and equips gear on
	/// the enemies generateEnemies sorted. Saving comes last, after every phase has placed its
	/// objects.
	/// </summary>
	public IEnumerator generateInteriour(bool save = false) {
		GenerateChests ();
		yield return new WaitForSeconds (0.01f);

		generateEnemies ();
		yield return new WaitForSeconds (0.01f);

		GenerateEndBoss ();
		yield return new WaitForSeconds (0.01f);

		GenerateSmallBoss ();
		yield return new WaitForSeconds (0.01f);

		GenerateNPC ();
		yield return new WaitForSeconds (0.01f);

		GenerateTrader ();
		yield return new WaitForSeconds (0.01f);

		generateLoot ();
		yield return new WaitForSeconds (0.01f);

		generateStairs ();
		yield return new WaitForSeconds (0.01f);
        

		if (save) {
			saveGameManager.saveGame ();
		}
	}

	/// <summary>
	/// Keys for locked chests: filled by GenerateChests, then placed and cleared by generateLoot.
	/// </summary>
	public List<Item> keys = new List<Item> ();

	/// <summary>
	/// Filled by role as generateEnemies spawns enemies; generateLoot picks gear wearers from these
	/// lists.
	/// </summary>
	public List<Enemy> rouges = new List<Enemy>();
	public List<Enemy> mages = new List<Enemy>();
	public List<Enemy> berserks = new List<Enemy>();
	public List<Enemy> tanks = new List<Enemy>();

	public void generateEnemies(){
		int enemyCount = stageManager.GetEnemyCount ();

		for (int i = 0; i < enemyCount; i++) {
			// The loop ends as soon as the terrain reports no spawn points, so enemyCount is only
			// an upper bound.
			if (dungeonTerrain.GetSpawnPointCount () > 0) {
				
				AbstractRoom spawningRoom = null;
				int spawnpointCount = 0;
				// Random rooms are drawn until one still holds a spawn point; this loop ends only
				// if such a room exists.
				while(spawnpointCount<=0){
					int roomIndex = Random.Range (0, dungeonTerrain.abstractRooms.Count);
					spawningRoom = dungeonTerrain.abstractRooms [roomIndex];
					spawnpointCount = spawningRoom.spawnPoints.Count;
				}

				int spawnPointIndex = Random.Range (0, spawningRoom.spawnPoints.Count);
				Spawnpoint spawnPoint = spawningRoom.spawnPoints [spawnPointIndex];

				//init enemy
				Node startNode = new Node (spawnPoint.position.x, stageManager.currentRoomSet.walkableHeight + 1, spawnPoint.position.z, null, null, 0);
				Enemy enemy;
				int enemyLevel = Balancing.GetLevel(StageManager.currentStage);
				// The role comes from the index in blocks of four: i 0–3 gives tanks, 4–7 rouges,
				// 8–11 mages, 12–15 berserks, and 16 or more tanks again. Example: i = 9 gives 9/4
				// = 2, a mage.
				switch(Mathf.FloorToInt(i/4))
				{
				case 1:
					enemy = sessionManager.enemyFactory.GetRougeEnemy(startNode, enemyLevel);
					rouges.Add(enemy);
					break;
				case 2:
					enemy = sessionManager.enemyFactory.GetMageEnemy(startNode, enemyLevel);
					mages.Add(enemy);
					break;
				case 3:
					enemy = sessionManager.enemyFactory.GetBerserkEnemy(startNode, enemyLevel);
					berserks.Add(enemy);
					break;
				default:
					enemy = sessionManager.enemyFactory.GetTankEnemy(startNode, enemyLevel);
					tanks.Add(enemy);
					break;
				}
				// The enemy is put under the room's chunk, added to the enemies of the room that
				// owns the spawn point, and queued in sessionManager.newCharacters.
				enemy.gameObject.transform.parent = spawningRoom.chunk.transform;
				spawnPoint.parent.enemies.Add (enemy);
				enemy.parent = spawnPoint.parent;
				sessionManager.newCharacters.Add (enemy);

				// Removing the used point stops a later enemy from spawning on the same spot.
				spawningRoom.spawnPoints.Remove (spawnPoint);

			} else {
				break;
			}
		}
	}

	public void GenerateEndBoss(){
		Spawnpoint pos = dungeonTerrain.GetEndBossSpawn ();
		if (pos != null)
		{
			AbstractRoom spawningRoom = dungeonTerrain.GetEndBossRoom();

			Node startNode = new Node (pos.position.x, stageManager.currentRoomSet.walkableHeight + 1, pos.position.z, null, null, 0);
			Enemy enemy=null;
			int enemyLevel = Balancing.GetLevel(StageManager.currentStage);
			// The boss follows the balancing level: levels 1, 3 and 5 give the orc end boss, and 2
			// and 4 give the skeleton end boss.
			switch(enemyLevel)
			{
				case 1:
					enemy = sessionManager.enemyFactory.GetOrcEndBoss(startNode);
				break;
				case 2:
					enemy = sessionManager.enemyFactory.GetSkeletonEndBoss(startNode);
					break;
				case 3:
					enemy = sessionManager.enemyFactory.GetOrcEndBoss(startNode);
					break;
				case 4:
					enemy = sessionManager.enemyFactory.GetSkeletonEndBoss(startNode);
					break;
				case 5:
					enemy = sessionManager.enemyFactory.GetOrcEndBoss(startNode);
					break;
				default:
				break;
			}
		
			enemy.gameObject.transform.parent = spawningRoom.chunk.transform;
			pos.parent.enemies.Add (enemy);
			enemy.parent = pos.parent;
			sessionManager.newCharacters.Add (enemy);

			// Clearing the room's end boss point stops it from being used again; GenerateSmallBoss
			// does the same for its own point.
			spawningRoom.endBossSpawnPoint = null;
		}
	}

	public void GenerateSmallBoss(){
		Spawnpoint pos = dungeonTerrain.GetSmallBossSpawn ();
		if (pos != null) {
			Debug.Log ("Found SmallBossSpawn");
			AbstractRoom spawningRoom = dungeonTerrain.GetSmallBossRoom ();

			Node startNode = new Node (pos.position.x, stageManager.currentRoomSet.walkableHeight + 1, pos.position.z, null, null, 0);
			// The small boss is always the orc small boss, with no level input.
			Enemy enemy = sessionManager.enemyFactory.GetOrcSmallBoss (startNode);
			enemy.gameObject.transform.parent = spawningRoom.chunk.transform;

			pos.parent.enemies.Add (enemy);
			enemy.parent = pos.parent;
			sessionManager.newCharacters.Add (enemy);

			spawningRoom.smallBossSpawnPoint = null;
		}
	}

	public void GenerateNPC(){
		Spawnpoint pos = dungeonTerrain.GetNpcSpawn ();
		if (pos != null) {
			Debug.Log ("Found NPC Spawn");
			AbstractRoom spawningRoom = dungeonTerrain.GetNpcRoom ();

			Node startNode = new Node (pos.position.x, stageManager.currentRoomSet.walkableHeight + 1, pos.position.z, null, null, 0);
		}
	}

	public void GenerateTrader(){
		Spawnpoint pos = dungeonTerrain.GetTraderSpawn ();
		if (pos != null) {
			Debug.Log ("Found Trader Spawn");
			AbstractRoom spawningRoom = dungeonTerrain.GetTraderRoom ();

			Node startNode = new Node (pos.position.x, stageManager.currentRoomSet.walkableHeight + 1, pos.position.z, null, null, 0);
			// The trader gets its start node and is stored on the owning room's trader field.
			// Unlike enemies, it is not added to newCharacters.
			Trader trader = sessionManager.npcFactory.GetTrader (startNode);
			trader.currentNode = startNode;
			trader.gameObject.transform.parent = spawningRoom.chunk.transform;
			pos.parent.trader = trader;
		}
	}

	public void GenerateChests() {
		int chestCount = stageManager.GetChestCount();
		// Copies every room's chest points into a local list. Removing a used point from it below
		// leaves each room's chestPoints untouched.
		List<ChestPoint> allSpawnpoints = new List<ChestPoint>();
		for(int i = 0; i < dungeonTerrain.abstractRooms.Count; i++) {
			allSpawnpoints.AddRange(dungeonTerrain.abstractRooms[i].chestPoints);
		}
		for (int i = 0; i < chestCount; i++) {
			// Once the local list is empty, the remaining iterations do nothing, so chestCount is
			// an upper bound.
			if(allSpawnpoints.Count > 0) {
				int pointIndex = Random.Range (0, allSpawnpoints.Count);
				if (dungeonTerrain.GetChestPointCount() > 0) {
					ChestPoint spawnPoint = allSpawnpoints[pointIndex];
					Chest chest = new Chest();
					// The id mixes stage and index: stage 3 with i = 2 gives 3*32 + 2*64 = 224. A
					// locked chest's key is created with this id.
					chest.uniqueId = StageManager.currentStage*32+i*64;
					string chestModelName = "chest";
					// Integer Random.Range excludes its upper bound, so the draw is 0 to 100.
					// Values 61 to 100 lock the chest, which is 40 of 101 outcomes, about 40%.
					int locked = Random.Range(0,101);
					if(locked > 60) {
						chest.locked = true;
						keys.Add (ItemFactory.GetChestKey(StageManager.currentStage, chest.uniqueId));
					}
					chest.modelName = chestModelName;
					// The half-unit offset on x and z centres the chest in its cell.
					Vector3 chestPosition = spawnPoint.position + new Vector3 (0.5f, 0f, 0.5f);
					chest.position = chestPosition;
					Transform parent = spawnPoint.parent.chunk.transform;
					GenerateChest(chest, parent);
					// The chest is recorded on its room even when GenerateChest found no model.
					spawnPoint.parent.chests.Add (chest);
					allSpawnpoints.Remove(spawnPoint);
				}
			}
		}
	}

	public void GenerateChest(Chest chest, Transform parent) {
		// The prefab is loaded from Resources by chest.modelName. If it is missing, the chest gets
		// neither a model nor a content list.
		GameObject modelObj = (GameObject)Resources.Load(chest.modelName, typeof(GameObject));
		if(modelObj != null) {
			GameObject cloned;
			Quaternion rotation = new Quaternion(0f, 180f, 0f, 0f);
			cloned = (GameObject)Instantiate(modelObj,  chest.position, rotation);
			// Only unlocked chests get the silver look; locked chests keep the prefab's materials.
			if(!chest.locked) {
				SwitchToSilverChest(cloned);
			}
			cloned.transform.parent = parent;

			// Every box collider in the cloned hierarchy is enabled, whatever state the prefab
			// left it in.
			BoxCollider[] boxColliders = cloned.GetComponentsInChildren<BoxCollider>();
			if(boxColliders != null && boxColliders.Length > 0) {
				foreach(BoxCollider fragment in boxColliders) {
					fragment.enabled = true;
				}
			}
			chest.model = cloned;
			chest.content = new List<Item>();
		}
	}

	private void SwitchToSilverChest(GameObject chest) {
		foreach(MeshRenderer mr in chest.GetComponentsInChildren<MeshRenderer>()) {
			if(!ReferenceEquals(mr,null)) {
				// Renderer.materials hands back an array copy, so the edited array must be
				// assigned back below. Any material whose name contains "chest" is swapped.
				Material[] rendMats = mr.materials;
				for(int i = 0; i<rendMats.Length; i++) {
					if(rendMats[i].name.Contains("chest")) {
						rendMats[i] = silverChestMat;
						// This renames silverChestMat itself, keeping "chest" in its name so a
						// later pass still matches it.
						rendMats[i].name = "chest";
					}
				}
				mr.materials = rendMats;
			}
		}
	}

	public Item SpawnItem(Vector3 targetPosition, Item item) {
		GameObject modelObj = item.GetLootModel();
		GameObject cloned = (GameObject)Instantiate(modelObj, targetPosition, Quaternion.identity);
		// Potions are tinted through sharedMaterial, using their potionColor index; chest keys get
		// the silver key material instead.
		if(item.itemType == Item.CONSUMABLE && item.specialType == Item.POTION) {
			MeshRenderer mr = (MeshRenderer)cloned.GetComponent ("MeshRenderer");
			if(!ReferenceEquals(mr,null)) {
				mr.sharedMaterial = GetPotionMaterial(item.potionColor);
			}
		}else if(item.itemType == Item.KEY_CHEST) {
			SwitchToSilverKey(cloned);
		}
		// Every spawned loot model gets a 1 by 0.5 by 1 box collider raised 0.1 above its pivot,
		// plus a LootRotation component.
		BoxCollider boxCollider = cloned.AddComponent<BoxCollider>();
		boxCollider.center = new Vector3(0f,0.1f,0f);
		boxCollider.size = new Vector3(1f,0.5f,1f);
		cloned.AddComponent<LootRotation>();

		item.position = targetPosition;
		item.itemModel = cloned;


		// The effect comes from sessionManager.pool and is stored on the item.
		if (item.hasSpecialEffect) {
			item.specialEffect = sessionManager.pool.ShowSpecialLootEffect (cloned.transform.position);
		}
		return item;
	}

	private void SwitchToSilverKey(GameObject key) {
		// Unlike SwitchToSilverChest, this reads renderers on the key's root object only, not on
		// its children.
		foreach(MeshRenderer mr in key.GetComponents<MeshRenderer>()) {
			if(!ReferenceEquals(mr,null)) {
				Material[] rendMats = mr.materials;
				for(int i = 0; i<rendMats.Length; i++) {
					if(rendMats[i].name.Contains("key_basic")) {
						rendMats[i] = silverKeyMat;
						rendMats[i].name = "key_basic";
					}
				}
				mr.materials = rendMats;
			}
		}
	}


	public void generateLoot(){
		// Phase one: each queued key is placed at a loot point outside the room recorded on the
		// key.
		for(int p =0; p<keys.Count; p++) {
			if(dungeonTerrain.GetLootPointCount() > 0) {
				Item key = keys[p];
				bool validKeyPosition = false;
				LootPoint keyPosition = null;
				int lootIndex = 0;
				// Each draw removes its point from the room, so points tried in the key's own room
				// are used up too. A point counts as valid when its room's x differs from roomX or
				// its y differs from roomZ.
				while(!validKeyPosition && dungeonTerrain.GetLootPointCount() > 0) {
					AbstractRoom spawningRoom = null;
					int spawnpointCount = 0;
					while(spawnpointCount<=0){
						int roomIndex = Random.Range (0, dungeonTerrain.abstractRooms.Count);
						spawningRoom = dungeonTerrain.abstractRooms [roomIndex];
						spawnpointCount = spawningRoom.lootPoints.Count;
					}
					lootIndex = Random.Range (0, spawningRoom.lootPoints.Count);
					keyPosition = spawningRoom.lootPoints [lootIndex];
					spawningRoom.lootPoints.Remove(keyPosition);
					validKeyPosition = keyPosition.parent.x != key.roomX || keyPosition.parent.y != key.roomZ;
				}
				// With every remaining point in the key's own room, the key is not placed, as with no points at all.
				if(!validKeyPosition) continue;
				Vector3 item_pos = new Vector3(keyPosition.position.x+0.5f, keyPosition.position.y+0.2f, keyPosition.position.z+0.5f);
				key = SpawnItem(item_pos, key);
				key.itemModel.transform.parent = keyPosition.parent.chunk.transform;
				keyPosition.parent.loot.Add(key);
				key.room = keyPosition.parent;
			}
		}
		// Clearing keys here means the next run starts with no leftover keys.
		keys.Clear ();

		// The distribution is chosen by stage modulo 5; for example, stage 7 reads entry 2.
		List<Item> loot = stageManager.stageSet.stagesDistribution[StageManager.currentStage % 5];

		for(int l=0; l<loot.Count; l++) {
			// The loop stops at the first null entry or once no loot points remain.
			if(dungeonTerrain.GetLootPointCount() > 0 && loot[l] != null) {
				AbstractRoom spawningRoom = null;
				int spawnpointCount = 0;
				while(spawnpointCount<=0){
					int roomIndex = Random.Range (0, dungeonTerrain.abstractRooms.Count);
					spawningRoom = dungeonTerrain.abstractRooms [roomIndex];
					spawnpointCount = spawningRoom.lootPoints.Count;
				}
				int lootIndex = Random.Range (0, spawningRoom.lootPoints.Count);
				LootPoint lootPosition = spawningRoom.lootPoints [lootIndex];
				spawningRoom.lootPoints.Remove(lootPosition);

				Item tmpItem = loot[l];
				// Gear goes onto enemies instead of the floor, yet it still uses up the loot point
				// removed above. Enemies wear no rings, so a ring lies on the floor.
				if(tmpItem.itemType == Item.EQUIPABLE && tmpItem.specialType != Item.RING) {
					List<Enemy> allowedEnemies = null;
					if(tmpItem.itemType != Item.WAND) {
						switch(tmpItem.setType) {
						case Item.ROUGE_SET:
							allowedEnemies = rouges;
							break;
						case Item.MAGE_SET:
							allowedEnemies = mages;
							break;
						case Item.BERSERK_SET:
							allowedEnemies = berserks;
							break;
						case Item.TANK_SET:
						default:
							allowedEnemies = tanks;
							break;
						}
					} else {
						// The draw gives 0 to 3: 0 picks rouges, 1 mages, 3 berserks, and 2 falls
						// to tanks, a quarter each.
						int r = Random.Range(0,4);
						switch(r) {
						case 0:
							allowedEnemies = rouges;
							break;
						case 1:
							allowedEnemies = mages;
							break;
						case 3:
							allowedEnemies = berserks;
							break;
						default:
							allowedEnemies = tanks;
							break;
						}
					}
					// Up to 100 random wearers are tried. An empty list ends this at once because
					// GetRandomEnemy returns null, and a successful EquipItem ends it too. If
					// every try fails, the item is neither worn nor placed.
					for(int i=0; i<100 ;i++) {
						Enemy tmpEnemy = GetRandomEnemy(allowedEnemies);
						if(tmpEnemy == null) {
							break;
						}
						if(EquipItem(tmpEnemy, tmpItem)) {
							break;
						}
					}
				} else {
					// Floor items sit centred in the cell and 0.2 above the point's height.
					Vector3 item_pos = new Vector3(lootPosition.position.x+0.5f, lootPosition.position.y+0.2f, lootPosition.position.z+0.5f);
					tmpItem = SpawnItem(item_pos, tmpItem);
					tmpItem.itemModel.transform.parent = spawningRoom.chunk.transform;
					lootPosition.parent.loot.Add(tmpItem);
					// The item goes into the loot of the point's owning room, while item.room is
					// set to the drawn room.
					tmpItem.room = spawningRoom;
				}
			} else {
				break;
			}
		}
		// Phase three: every special loot point in every room gets a fresh item from ItemFactory
		// at the stage's balancing level. These points are neither counted nor removed.
		foreach (AbstractRoom room in dungeonTerrain.abstractRooms) {
			foreach (LootPoint splp in room.specialLootPoints) {
				Item specialLoot = ItemFactory.GetSpecialLoot (Balancing.GetLevel (StageManager.currentStage));
				Vector3 item_pos = new Vector3 (splp.position.x + 0.5f, splp.position.y + 0.2f, splp.position.z + 0.5f);
				specialLoot = SpawnItem (item_pos, specialLoot);
				specialLoot.itemModel.transform.parent = room.chunk.transform;
				splp.parent.loot.Add (specialLoot);
				specialLoot.room = room;
			}
		}
	}

	/// <summary>
	/// Returns null only for an empty list; otherwise it keeps drawing until it picks a non-null
	/// entry.
	/// </summary>
	private Enemy GetRandomEnemy(List<Enemy> targetEnemyList) {
		Enemy tmpEnemy = null;
		while (tmpEnemy == null) {
			if (targetEnemyList.Count > 0) {
				int id = Random.Range (0, targetEnemyList.Count);
				tmpEnemy = targetEnemyList [id];
			} else {
				break;
			}
		}
		return tmpEnemy;
	}

	/// <summary>
	/// Fills only an empty slot that matches specialType and then returns true. It returns false
	/// when that slot is taken, the character has no equipment controller, or the item is not
	/// EQUIPABLE. Attributes are refreshed only after a change.
	/// </summary>
	private bool EquipItem(GameCharacter character, Item item) {
		bool itemEquipped = false;
		if(character.equipmentController != null) {
			if(item.itemType == Item.EQUIPABLE) {
				if(item.specialType == Item.ARMOR && character.equippedArmor == null) {
					character.equippedArmor = item;
					character.equipmentController.equipTorso(ResourceUtils.LoadModel(item.torsoModel));
					itemEquipped = true;
				}
				if(item.specialType == Item.FEET && character.equippedFeet == null) {
					character.equippedFeet = item;
					character.equipmentController.equipFeet(ResourceUtils.LoadModel(item.feetModel));
					itemEquipped = true;
				}
				if(item.specialType == Item.HANDS && character.equippedHands == null) {
					character.equippedHands = item;
					character.equipmentController.equipHands(ResourceUtils.LoadModel(item.handsModel));
					itemEquipped = true;
				}
				if(item.specialType == Item.HEAD && character.equippedHelmet == null) {
					character.equippedHelmet = item;
					character.equipmentController.equipHair(ResourceUtils.LoadModel(item.hairModel));
					itemEquipped = true;
				}
				if(item.specialType == Item.WEAPON && character.equippedWeapon == null) {
					character.equippedWeapon = item;
					// A weapon also copies its weaponMode to the character and switches the
					// animator controller to match.
					character.equipmentController.equipRightHand(ResourceUtils.LoadModel(item.attachObjectRightModel), 5f);
					character.weaponMode = item.weaponMode;
					character.SetAnimatorController(character.weaponMode);
					itemEquipped = true;
				}
			}
			if(itemEquipped) {
				character.RefreshAttributes();
			}
		}
		return itemEquipped;
	}

	public void generateStairs() {

		// The down stairs use the "hatch" prefab and the up stairs the "ladder" prefab.
		GameObject fab_downstairs =  (GameObject)Resources.Load("hatch", typeof(GameObject));
		GameObject fab_upstairs =  (GameObject)Resources.Load("ladder", typeof(GameObject));

		Vector3 upadjust = new Vector3 (0.5f, 0f, 0.5f);
		Vector3 downadjust = new Vector3 (0.5f, 0f, 0.5f);

		if(dungeonTerrain.downStairs != null)
		{
			dungeonTerrain.downStairs.model = (GameObject) Instantiate(fab_downstairs, dungeonTerrain.downStairs.position+downadjust, Quaternion.identity);
			dungeonTerrain.downStairs.model.gameObject.isStatic = true;
			// The stored position is overwritten with the model's world position, which now
			// includes the half-cell offset.
			dungeonTerrain.downStairs.position = dungeonTerrain.downStairs.model.transform.position;
			dungeonTerrain.downStairs.type = Stairs.stairType.DOWN;
			// Only the down stairs model gets a parent here; the up stairs model is left
			// unparented.
			dungeonTerrain.downStairs.model.transform.parent = dungeonTerrain.downStairs.parent;
		}

		if(dungeonTerrain.upStairs != null)
		{
			dungeonTerrain.upStairs.model = (GameObject) Instantiate(fab_upstairs, dungeonTerrain.upStairs.position+upadjust, Quaternion.identity);
			dungeonTerrain.upStairs.model.gameObject.isStatic = true;
			dungeonTerrain.upStairs.position = dungeonTerrain.upStairs.model.transform.position;
			dungeonTerrain.upStairs.type = Stairs.stairType.UP;
		}
	}

	/// <summary>
	/// Indices 0 to 12 map in order from RED to WHITE; any other value, including a negative one,
	/// returns YELLOW.
	/// </summary>
	public Material GetPotionMaterial(int p) {
		switch(p) {
		case 0: return RED;
		case 1: return AQUA;
		case 2: return BLACK;
		case 3: return BLUE;
		case 4: return DEEPBLUE;
		case 5: return DEEPGREEN;
		case 6: return GREEN;
		case 7: return MAGENTA;
		case 8: return ORANGE;
		case 9: return PEACH;
		case 10: return PINK;
		case 11: return PURPLE;
		case 12: return WHITE;
		default: return YELLOW;
		}
	}
}
