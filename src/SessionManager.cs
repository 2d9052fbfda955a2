/*
 * Runs an energy-based turn order and hosts scene-wide helpers for loot, chests, traps, area
 * damage, teleporting and the UI cursor. When a player exists, Start begins GameLoop on a fixed
 * repeat. Each tick either lets the first character with enough energy plan or carry out one
 * action, or, when nobody can act, tops up everyone's energy. Characters staged in newCharacters
 * join the turn list only once no one can act. The static playerCharacter, set in Awake, is read
 * by the turn logic and by Clear, which rebuilds the list around the player.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class SessionManager : MonoBehaviour {

    /// <summary>
    /// Signature of the completion callback that OpenChest invokes after the chest has been emptied
    /// and removed.
    /// </summary>
    public delegate void Callback();

    /// <summary>
    /// Characters that take turns, in priority order: the scan starts at the front, so earlier
    /// entries act first when several have energy. Null entries are skipped throughout.
    /// </summary>
    public List<GameCharacter> characters = new List<GameCharacter>();
    /// <summary>
    /// Staging list merged into characters only after a scan finds no one to act, so characters is
    /// not changed while it is being iterated.
    /// </summary>
    public List<GameCharacter> newCharacters = new List<GameCharacter>();
    public Enemy enemyFab;
    public AstarPathfinding pathFinding;
    public Player playerCh;
    /// <summary>
    /// Being static, it is shared by every SessionManager and readable without an instance. Awake
    /// fills it, and that runs before any Start.
    /// </summary>
    public static Player playerCharacter;

    public Camera gameCam;

    public Inventory inventory;
    public float maxTargetSelectionDistance = 1f;
	public Image inventorySprite;
	public DescriptionDialog descriptionDialog;
	public bool isMapShowing;
	public bool targetSelectionMode;
	public DungeonTerrain dungeonTerrain;
    private Sprite[] equipmentAtlas;
    private Sprite[] potionAtlas;
    public StageManager stageManager;
    public ItemFactory itemFactory;
    public Balancing balancing;
    public bool stepByStep = true;

    public Image cursor;
    public Sprite cursorSprite;
    public Canvas uiCanvas;

    public CameraSwitcher cameraSwitcher;

    public PoolingSystem pool;

    public DungeonGeneratorV2 dungeonGenerator;

    public EnemyFactory enemyFactory;

    public NpcFactory npcFactory;

    public Statistics statistics;

    /// <summary>
    /// Holds the character the last successful scan returned; it is not cleared when none is found.
    /// </summary>
    private GameCharacter currentCharacter;

    /// <summary>
    /// One pending action, shared by whichever character is being processed. It survives across
    /// GameLoop ticks, so an action planned in one tick may run in a later one once the gates in
    /// ProcessCharacterTurn allow it.
    /// </summary>
    private Action mActionCache = null;

    void Awake()
    {
        playerCharacter = playerCh;
    }

    void Start()
    {
        equipmentAtlas = Resources.LoadAll<Sprite>("equipmentAtlas");
        potionAtlas = Resources.LoadAll<Sprite>("potionAtlas");

        if (playerCharacter != null)
        { 
            characters.Add(playerCharacter);
            playerCharacter.isIdle = true;
            // Repeats every 0.01 s. The method is named by string, so renaming GameLoop stops the
            // loop without an error, and without a player at Start no loop runs at all.
            InvokeRepeating("GameLoop", 0f, 0.01f);
        }         
    }

    public void GameLoop()
    {
        // One tick does one step: if someone can act, only that character is processed; otherwise
        // energy is handed out and nobody acts this tick.
        GameCharacter activeCharacter = FindNextActiveCharacter();

        if (activeCharacter != null)
        {
            ProcessCharacterTurn(activeCharacter);
        }
        else
        {
            GiveEnergyToCharacters();
        }
    }

    public void StopWalkAnimations()
    {
        foreach (GameCharacter character in characters)
        {
            if ((character != null) && character.gameObject.activeInHierarchy)
            {
                if (character.animator != null)
                { 
                    character.animator.SetFloat("Speed", 0);
                }
            }
        }
    }

    public GameCharacter FindNextActiveCharacter()
    {
        GameCharacter activeCharacter = null;

        foreach (GameCharacter character in characters)
        {
            // The first match wins. cantDoTurn keeps a character that failed to act from being
            // picked again until GiveEnergyToCharacters clears it.
            if ((character != null) 
                && (character.energyLevel >= Action.mCost) 
                && (!character.SkipsTurn()) 
                && character.gameObject.activeInHierarchy
                && !character.cantDoTurn
                )
            {
                currentCharacter = character;
                return character;
            }
        }

        if (activeCharacter == null)
        {
            // Reached only when nobody qualifies, so new characters join between rounds and take
            // part from the next scan.
            if (newCharacters.Count > 0)
            {
                characters.AddRange(newCharacters);
                newCharacters.Clear();
            }
        }

        return null;
    }

    public void ProcessCharacterTurn(GameCharacter curChar)
    {

        // With stepByStep on, a character still busy with its last move holds up the loop while
        // the player has active enemies, so fights advance one finished move at a time.
        if (stepByStep && !curChar.isIdle && playerCharacter.HasActiveEnemies())
        {
            return;
        }

        // An action is planned only when none is pending. A planning failure marks the character
        // cantDoTurn so the scan moves past it.
        if ((mActionCache == null) && (Action.mCost <= curChar.energyLevel))
        {
            if (curChar.PlanNextAction())
            { 
                mActionCache = curChar.GetAction();
            }
            else
            {
                curChar.cantDoTurn = true;
            }
        }

		if (mActionCache == null)
		{
			// The player with energy but no action is not marked cantDoTurn, so every tick returns
			// here until PlanNextAction yields one, and walk animations are stopped while the
			// player is idle. Any other character without an action gives up the round.
			if ((curChar == playerCharacter) && (playerCharacter.energyLevel >= Action.mCost)) {

				// Usually there is an action cache, but if this player cannot act at all
				// we would like to wait until the map is closed to make the next movement

				if (curChar.isIdle) {
					StopWalkAnimations ();
				}
			}
			else
			{
				curChar.cantDoTurn = true;
			}
		}
		else if (curChar.isIdle)
        {
            // By short-circuit, CheckIfEnemiesCanSeePlayer runs only when the player has no active
            // enemies, and it aggroes each enemy that newly notices the player. If one did, the
            // pending action is held this tick and stays cached.
            if (playerCharacter.HasActiveEnemies() || !CheckIfEnemiesCanSeePlayer())
            {
                if (curChar.forgetPath)
                {
                    // forgetPath discards the pending action instead of running it and idles the
                    // path AI. The flag is reset, so this happens once per request.
                    mActionCache = null;
                    curChar.pathAI.SetIdle(true);
                    curChar.forgetPath = false;
                }
                else
                {
                    mActionCache.Execute();
                    mActionCache = null;
                }                
            }
        }
    }

    void GiveEnergyToCharacters()
    {
        foreach (GameCharacter character in characters)
        {
            // A character for which ApplyStatusEffects returns true gets neither energy nor a
            // cleared cantDoTurn this round. ApplyStatusEffects runs for every non-null entry,
            // inactive ones included.
            if (character != null && !character.ApplyStatusEffects())
            {
                character.cantDoTurn = false;
                character.GiveEnergy();
            }
        }
    }

    public bool CheckIfEnemiesCanSeePlayer()
    {
        bool enemyCanSeePlayer = false;
        foreach (GameCharacter character in characters)
        {
            if (character != null)
            {
                if (character is Enemy)
                {
                    Enemy enemy = (Enemy)character;
                    // Only enemies that have not seen the player yet but are now aware of it
                    // count. Each gets one SendAggroMessage, and the result is true if at least
                    // one did.
                    if (!enemy.sawPlayer && enemy.AwareOfPlayer())
                    {
                        enemy.SendAggroMessage(playerCharacter);
                        enemyCanSeePlayer = true;
                    }
                }
            }            
        }
        return enemyCanSeePlayer;
    }

    public GameCharacter FindGameCharacter(GameObject gameObject)
    {
        // Matching the parent as well resolves a direct child object to its character; deeper
        // descendants are not matched.
        Transform parent = gameObject.transform.parent;

        // Room enemies are searched before the turn list, so a character that appears in both is
        // found through its room.
        foreach (AbstractRoom room in dungeonTerrain.abstractRooms)
        { 
            // is this an enemy
            foreach (GameCharacter enemy in room.enemies)
            {
                if ((enemy.gameObject == gameObject) || (enemy.gameObject.transform == parent))
                {
                    return enemy;
                }
            }
        }

        // other game characters
        foreach (GameCharacter character in characters)
        {
            if (character != null)
            {
                if (character.gameObject == gameObject || character.gameObject.transform == parent)
                {
                    return character;
                }
            }
        }

        return null;
    }

    public void Clear()
    {
        foreach (GameCharacter go in characters)
        {
            // Every non-player character's GameObject is destroyed, and the player is put back as
            // the only entry.
            if ((go != null) && go != playerCharacter)
            {
                Destroy(go.gameObject);
            }
        }

        characters.Clear();

        if (playerCharacter != null)
        {
            characters.Add(playerCharacter);
            // newCharacters is emptied only when a player exists; without one, any staged
            // characters remain.
            newCharacters.Clear();

            // make sure the player will never try to use its old path after resurrecting
            // and a potential map changed
            playerCharacter.pathAI.currentNode = null;
        }
    }

	public bool IsMenuShowing(){
		bool inv = inventorySprite.IsActive();
		bool book = cameraSwitcher.camState == CameraSwitcher.MAP;
		return inv || book;
	}
    		
    public Sprite[] GetIconAtlas(string iconAtlas){
        // Only the exact string "equip" selects the equipment sprites; null or any other name
        // falls back to the potion atlas. Both atlases stay null until Start has loaded them.
        if (iconAtlas != null && iconAtlas.Equals("equip")) {
            return equipmentAtlas;
        } else {
            return potionAtlas;
        }
    }

    public void DestroyDelayed(GameObject target, float waitTime)
    {
        StartCoroutine(DestroyTarget(target, 1f));
    }

    public IEnumerator DestroyTarget(GameObject target, float waitTime)
    {
        // ReferenceEquals bypasses Unity's overloaded ==, so only a reference that is truly null
        // skips the wait; an already destroyed object still waits and is passed to Destroy.
        if (!ReferenceEquals(target, null))
        {
            yield return new WaitForSeconds(waitTime);
            Destroy(target);
        }
    }

    public void Update()
    {
        // Every frame the cursor image takes cursorSprite and follows the mouse. The screen point
        // is mapped into the canvas's local space through its world camera, then back to world
        // space for the image position.
        if (cursor != null)
        {
            cursor.sprite = this.cursorSprite;

            Vector2 pos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(uiCanvas.transform as RectTransform, Input.mousePosition, uiCanvas.worldCamera, out pos);
            Vector3 worldPoint = uiCanvas.transform.TransformPoint(pos);
            cursor.rectTransform.position = new Vector3(worldPoint.x, worldPoint.y, worldPoint.z);
        }
    }

    public IEnumerator OpenChest(Chest targetChest, GameCharacter requestor, Callback callback)
    {
        // The open flag is set before the first yield, so a second call during the animation does
        // nothing and never invokes its callback.
        if (!targetChest.open)
        {
            targetChest.open = true;
            Animator[] animators = targetChest.model.GetComponentsInChildren<Animator>();
            foreach (Animator animator in animators)
            {
                animator.CrossFade("open", 0);
            }

            yield return new WaitForSeconds(0.8f);

            var targetRoom = dungeonGenerator.getRoomForPosition(targetChest.model.transform.position);

            // The int overload of Random.Range excludes its maximum, so this always adds 3 items
            // to whatever the chest already held.
            int randomCount = UnityEngine.Random.Range(3, 4);
            for (int j = 0; j < randomCount; j++)
            {
                // The level is read for each item from the stage that is current at the moment it
                // is drawn.
                int level = Balancing.GetLevel(StageManager.currentStage);
                Item chestItem = ItemFactory.GetBonusEquip(level);
                targetChest.content.Add(chestItem);

            }

            var chestPos = targetChest.model.transform.position;
            var chestNodePosition = new Vector3(Mathf.FloorToInt(chestPos.x), Mathf.FloorToInt(chestPos.y), Mathf.FloorToInt(chestPos.z));
            // Drops are placed one block above the current room set's walkable height, centred on
            // the chest's x and z.
            var basePos = new Vector3(chestPos.x, stageManager.currentRoomSet.walkableHeight + 1, chestPos.z);

            foreach (var item in targetChest.content)
            { 
                bool foundPosition = false;
                
                // Each item tries the 9 offsets from GetDropOffset in order and lands on the first
                // one whose floor is walkable and holds no loot. foundPosition stops further drops
                // of the same item, but the remaining offsets are still checked. An item with no
                // free offset stays only in targetChest.content.
                for (int i = 0; i < 9; i++)
                {
                    var dropOffset = pool.GetDropOffset(i);
                    // The walkability check below subtracts 0.5 and truncates with an int cast,
                    // e.g. x = 4.3 gives (int)3.8 = 3.
                    var searchPos = basePos + dropOffset;

					// check if ground is walkable
					if (requestor.pathfinding.IsBlockWalkable((int)(searchPos.x - 0.5f), stageManager.currentRoomSet.walkableHeight + 1, (int)(searchPos.z - 0.5f)))
                    {
                        // search for loot
                        var lootObject = dungeonTerrain.FindLoot(searchPos);

                        if (lootObject.Count == 0 && !foundPosition)
                        {
                            foundPosition = true;
                      
                            StartCoroutine(pool.dropContentFromChest(item, chestPos, searchPos));
                        
                            // The 0.2 s wait staggers the drops; each drop coroutine runs on its
                            // own.
                            yield return new WaitForSeconds(0.2f);
                        }
                    }
                }             
            }

            // Cleanup runs after every item has been tried: the model is destroyed, the chest
            // leaves its room, the requestor rescans for loot, and only then is callback invoked.
            Destroy(targetChest.model);
            targetRoom.chests.Remove(targetChest);
            requestor.scanForLoot = true;
            callback();
        }
    }

    public void DropLoot(Vector3 spawnPosition, Item item, AudioSource audioSource)
    {
        bool addedAsStack = false;
        
        var lootObject = dungeonTerrain.FindLoot(spawnPosition);
        
        // If loot with the same itemName already lies on that spot, the item merges by adding 1 to
        // that loot's stackCount and no model is made. This path plays the sound through this
        // object's own AudioSource rather than the audioSource argument.
        if (lootObject.Count > 0)
        {
            foreach (var loot in lootObject)
            {
                if (loot.itemName == item.itemName)
                {
                    loot.stackCount += 1;
                    pool.sound.PlaySound(GetComponent<AudioSource>(), pool.sound.dropLootSound);
                    addedAsStack = true;
                    break;
                }
            }
        }

        if (!addedAsStack)
        {
            // Otherwise a new loot model is spawned at unit scale with a 1 x 0.5 x 1 box collider
            // lifted 0.1 above its origin, and the item records the model and its position.
            var itemModel = (GameObject)Instantiate(item.GetLootModel(), spawnPosition, Quaternion.identity);
            itemModel.transform.localScale = Vector3.one;
			BoxCollider collider = itemModel.AddComponent<BoxCollider> ();
            collider.center = new Vector3(0f, 0.1f, 0f);
            collider.size = new Vector3(1f, 0.5f, 1f);

            item.position = itemModel.transform.position;
            item.itemModel = itemModel;

            AbstractRoom targetRoom = dungeonGenerator.getRoomForPosition(itemModel.transform.position);

            // If no room contains the position, the item is still placed and shown but is absent
            // from every room's loot list.
            if (targetRoom != null)
            {
                targetRoom.loot.Add(item);
                item.room = targetRoom;
            }

            itemModel.AddComponent<LootRotation>();

            if (item.hasSpecialEffect)
            {
                item.specialEffect = pool.ShowSpecialLootEffect(itemModel.transform.position);
            }

            pool.sound.PlaySound(audioSource, pool.sound.dropLootSound);
        }
    }

    public float DamageNearbyEnemies(Vector3 center, float radius, float centerDamage)
    {
        // Targets and their damage go into two lists kept in step by index, and the damage is
        // applied in a second pass.
        var _tmpTargets = new List<GameCharacter>();

        var _tmpDmg = new List<float>();

        // Every non-null character in range is hit, the player included; inactive ones are not
        // filtered out.
        foreach (GameCharacter character in characters)
        {
            if (character != null)
            { 
                float distance = Vector3.Distance(character.gameObject.transform.position, center);
                if (distance <= radius)
                {
                    _tmpTargets.Add(character);
                    // Example with radius 2.6 and centerDamage 10: at 1.2 away the distance rounds
                    // to 1, giving 26, capped to 10; at 2.55 away it rounds to 3, giving about
                    // 8.67. Damage drops below the cap only when the rounded distance exceeds
                    // radius, and a distance rounding to 0 counts as 1.
                    var tmpDist = Mathf.RoundToInt(distance);
                    tmpDist = tmpDist > 0 ? tmpDist : 1;
                    var tmpDmg = (radius / tmpDist) * centerDamage;
                    tmpDmg = tmpDmg > centerDamage ? centerDamage : tmpDmg;
                    
                    // Damage grows as distance shrinks, up to centerDamage.
                    _tmpDmg.Add(tmpDmg);
                }
            }
        }

        var totalDmg = 0f;
        for (int i = 0; i < _tmpTargets.Count; i++)
        {
            var _curTarget = _tmpTargets[i];
            var curDamage = _tmpDmg[i];

            if (_curTarget is Enemy)
            {
                Enemy tmpTargetAsEnemy = (Enemy)_curTarget;
                tmpTargetAsEnemy.PullAggro();
            }

            // The int cast truncates, so 8.67 deals 8. Only positive results add to the returned
            // total.
            var dmgResult = _curTarget.GetAttacked(Action.RANGED_ATTACK, null, (int) curDamage, false, false, false);

            if (dmgResult > 0)
            {
                totalDmg += dmgResult;
            }
        }

        return totalDmg;
    }

    public IEnumerator PlaceTrap(Vector3 targetPosition, Item trapItem){
        yield return new WaitForSeconds(0.2f);

        // Adding 0.5 to x and z centres the model on the target block. The stored trap position
        // instead keeps x and y and moves z forward by 1.
        var spawnPosition = new Vector3(targetPosition.x + 0.5f, targetPosition.y, targetPosition.z + 0.5f);

        var trapModel = (GameObject)Instantiate(pool.GetAmmoModel(trapItem.itemName), spawnPosition, Quaternion.identity);

        trapModel.transform.localScale = Vector3.one * 5;

        trapItem.itemModel = trapModel;
        trapItem.position = new Vector3(targetPosition.x, targetPosition.y, targetPosition.z + 1);
        // The room is looked up from the model's spawn point, not from trapItem.position. With no
        // room found, the trap is placed but not registered in any room's traps.
        AbstractRoom targetRoom = dungeonGenerator.getRoomForPosition(trapItem.itemModel.transform.position);

        if (targetRoom != null)
        {
            targetRoom.traps.Add(trapItem);
            trapItem.room = targetRoom;
        }
    }

    public IEnumerator Teleport(Vector3 startPosition, Vector3 targetPosition, GameCharacter requestor)
    {
        // Timeline: start effect at 0 s, target effect at 0.2 s, requestor moved instantly at 0.6
        // s, scanForLoot set and the start effect removed at 1.4 s, target effect removed at 1.6
        // s.
        var effect = pool.ShowTeleportEffect(startPosition);

        yield return new WaitForSeconds(0.2f);

        var secondEffect = pool.ShowTeleportEffect(targetPosition);

        yield return new WaitForSeconds(0.4f);

        var requestorRenderer  = requestor.gameObject.GetComponent<Renderer>();

        requestor.gameObject.transform.position = targetPosition;

        yield return new WaitForSeconds(0.4f);

        yield return new WaitForSeconds(0.4f);

        requestor.scanForLoot = true;

        Destroy(effect.gameObject);
        yield return new WaitForSeconds(0.2f);

        Destroy(secondEffect.gameObject);
    }

}
