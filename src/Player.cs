using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using System;
using System.Linq;


/**
 * Player
 * 
 * represents a Player Character
 */
[RequireComponent (typeof (AudioSource))]
[RequireComponent (typeof (PathfindingAI))]
public class Player : GameCharacter{
	//timer that counts time with finger on touchscreen
	private float fingerStartTime = 0.0f;
	//Vector2 holding initial finger position on touchscreen
	private Vector2 fingerStartPos = Vector2.zero; 
	//max distance the finger moved before a tap is declined (=cancled-> path continues if a path is set)
	private float maxTapDistance = 1.5f;
	//max duration a finger needs to be pressed down on the finger - else no tap
	private float maxTapTime = 0.15f;

	public InventorySlot useItemSlot;
	public GameQuickLaunchSlot useItemQuickSlot;

	/**
	 * checks if an action needs to get planned
	 */
	void Update () {
		//player input is handled based on platform
		if(sessionManager != null && !sessionManager.IsMenuShowing() && !isDead && !ignoreClick){
		if(platform == RuntimePlatform.Android){ //touchscreen
			if (Input.touchCount > 0){		
				//interate through all touches						
				foreach(Touch t in Input.touches){
					switch(t.phase){
						//finger down
						case TouchPhase.Began:
							fingerStartTime = Time.time; //store current time						
			       			fingerStartPos = t.position; //store touch position	
							break;
						//finger up
						case TouchPhase.Ended:
							float gestureTime = Time.time - fingerStartTime; //calculate time of press down
								
							float gestureDist = (t.position - fingerStartPos).magnitude; //calculate distance(current pos to press down pos)							
								
							//check for tap => quick press down or short distance = tap
							if( gestureTime < maxTapTime || gestureDist < maxTapDistance ){
								Ray ray = Camera.main.ScreenPointToRay(t.position); //create ray from 2d touch position
								// The sphere cast uses a 0.3 radius, so a tap slightly beside a
								// thin object still hits it. Without a hit, nothing is queued for
								// this touch.
								if(Physics.SphereCast(ray, 0.3f,out hit, Mathf.Infinity)){
									//calculate position (see mouse input below)
									Vector3 targetPos = hit.point + hit.normal/2.0f;
									// Snap to the centre of the grid cell: x and z are floored and
									// moved by 0.5, y is only floored. For example, a target point
									// (3.7, 1.2, 5.1) becomes (3.5, 1, 5.5).
									targetNodePosition = new Vector3(Mathf.FloorToInt(targetPos.x)+0.5f, Mathf.FloorToInt(targetPos.y), Mathf.FloorToInt(targetPos.z)+0.5f);				
									inputFound = true;
								}
							}						
							break;
					}			
				}		
			}
		}
		//mouse input
		else if(platform == RuntimePlatform.WindowsEditor
			|| platform == RuntimePlatform.WindowsPlayer 
			|| platform == RuntimePlatform.OSXEditor 
			|| platform == RuntimePlatform.OSXPlayer) { //other platforms (mouse)
			// Only the right mouse button (index 1) selects a target. Nothing here reads the left
			// button.
			if (Input.GetMouseButtonDown (1) && !sessionManager.IsMenuShowing()) {
				//raycast using mouse position
				Ray ray = playerControlCam.ScreenPointToRay(Input.mousePosition);
				if(Physics.SphereCast(ray,0.3f,out hit, Mathf.Infinity)){
					//walk from where the ray should have hit the ground (hitpoint on cube mesh + half block (0.5))
					Vector3 targetPos = hit.point + hit.normal/2.0f;
					targetNodePosition = new Vector3(Mathf.FloorToInt(targetPos.x)+0.5f, Mathf.FloorToInt(targetPos.y), Mathf.FloorToInt(targetPos.z)+0.5f);	
					inputFound = true;
				}
			}	
		}
		} else if(isDead && !gameEnded){
			HUD.SetActive(false);
			gameEnded = true;
			GameOver(1.0f);
		}

		// The flag is reset before scanning, so each request scans exactly once. The pickup button
		// always shows only the first nearby loot entry.
		if(scanForLoot) {
			scanForLoot = false;
			ScanForNearbyLoot();
			if( nearbyLoot.Count > 0){
				lootPickupButton.gameObject.SetActive(true);
				lootIconSprite.sprite = sessionManager.GetIconAtlas( nearbyLoot[0].spriteAtlas)[nearbyLoot[0].spriteIndex];
				// A stack count is shown only when stackable equals 1. Otherwise the label is
				// cleared.
				lootPickupCount.text = (nearbyLoot[0].stackable == 1 ? nearbyLoot[0].stackCount.ToString() : string.Empty);
			} else {
				lootPickupButton.gameObject.SetActive(false);
			}
		}
	}

	public GameObject gameOverCanvas;
	public GameObject HUD;
	private bool gameEnded;

	private void GameOver(float time){
		StartCoroutine(ShowGameOverScreen(time));
	}

	private IEnumerator ShowGameOverScreen(float time){
		// The save game is deleted right away, before the delay. Quitting during the wait
		// therefore still loses the save.
		sessionManager.dungeonGenerator.interiourGenerator.saveGameManager.deleteSaveGame();
		yield return new WaitForSeconds(time);
		gameOverCanvas.SetActive(true);

	}
	
	private bool breakPath = false;
	private bool inputFound;
	//helper var to react on changes made to node 
	Vector3 mLastTargetCharacterPos;

	/// <summary>
	/// Plans the next action based on keyboard/mouse input
	/// </summary>
	/// <returns><c>true</c>, if next action was planned, <c>false</c> otherwise.</returns>
	public override bool PlanNextAction(){	
		// An action that is already queued wins over any new input until it has been consumed.
		if(mNextAction != null) return true;
        // Every target field is overwritten on each click, so a target left over from an earlier
        // click cannot decide which handler runs.
        if (inputFound && hit.collider != null && !sessionManager.IsMenuShowing() && !sessionManager.isMapShowing) {
            this.targetDoor = dungeonGenerator.FindDoor (hit.collider.transform.root);				
            this.targetLoot = dungeonTerrain.FindLoot (hit.collider.gameObject);
			this.targetTrap = dungeonTerrain.FindTrap(hit.collider.gameObject);
			this.targetStairs = dungeonTerrain.FindStairs(hit.collider.gameObject);
			this.targetChest = dungeonTerrain.FindChest(hit.collider.gameObject);
            this.targetCharacter = sessionManager.FindGameCharacter (hit.collider.gameObject);
			this.targetTrader = dungeonTerrain.FindTrader(hit.collider.gameObject);
            // targetEnemyIndex is updated only when the clicked character is in enemies. Otherwise
            // it keeps its earlier value, and AttackFirstEnemy still reads that value.
            if (!object.ReferenceEquals(this.targetCharacter, null) && this.targetCharacter is Enemy && enemies.Count > 0 && enemies.Contains((Enemy)this.targetCharacter)) {
                this.targetEnemyIndex = enemies.IndexOf((Enemy)this.targetCharacter);
            }
            HandleClick ();

		} else if(this.targetCharacter != null && isIdle) {
            GameCharacter targetEnemyCharacter = targetCharacter;
            ClearTargets();
            targetCharacter = targetEnemyCharacter;
            HandleClick();
			
		} else if(!pathAI.IsIdle() && isIdle){	//continiue walking on path if set
				SetNextAction(new WalkAction(this));
		}
		// The input is consumed whether or not it led to an action, so one tap can plan at most
		// one action.
		inputFound = false;
		return true;
	}
	
	/// <summary>
	/// Marks the current attack / throw range (based on selected weapon etc ).
	/// </summary>
	private void MarkCurrentRange(){
        float range = 0;

        if (sessionManager.targetSelectionMode) {
            range = useItemSlot.observedItem.maxTargetSelectionDistance;
        } else {
            if (equippedWeapon != null) {
                range = equippedWeapon.maxTargetSelectionDistance;
            } else {
                // With no weapon, the marked range is how many actions the current energy pays
                // for. For example, energyLevel 250 with an mCost of 100 marks a range of 2.
                range = energyLevel / Action.mCost;
            }
        }
        int displayRange = Mathf.FloorToInt(range);
        dungeonTerrain.MarkRange(transform.position, displayRange);
	}
	
	/// <summary>
	/// Gives the character energy based on speed (bonus).
	/// </summary>
	public override void GiveEnergy() {
		//increase energyLevel by speed (per turn)
		energyLevel += speed + speedBonus + rageSpeedBonus;
	}

	/// <summary>
	/// Handles the click.
	/// </summary>
	public void HandleClick() {
		// In target-selection mode every click goes to the selected item. Otherwise the checks run
		// in a fixed priority: door, other character, loot, trap, stairs, chest, trader, then
		// floor.
		if(!sessionManager.targetSelectionMode) {
            if (targetDoor != null) { // Door clicked
				HandleClickOnDoor();
            } else if(targetCharacter != null && !object.ReferenceEquals(targetCharacter,SessionManager.playerCharacter)) { // Enemy clicked
				HandleClickOnCharacter();
			} else if(targetLoot != null) { // Loot clicked
				HandleClickOnLoot();
			} else if(targetTrap != null) { // Trap clicked
				HandleClickOnTrap(hit);
			} else if(targetStairs != null) { // Stairs clicked
				HandleClickOnStairs();
			} else if(targetChest != null) { // Chest clicked
				HandleClickOnChest();
			} else if (targetTrader != null){ //Trader clicked
			  HandleClickOnTrader();
			}else {
                dungeonTerrain.BlinkTargetPosition(hit);
                HandleClickOnFloor(hit);
            }
        } else {
            UseSelectedItem(hit);

        }

    }
	
	/// <summary>
	/// Handles the click on floor.
	/// </summary>
	/// <param name="hit">Hit.</param>
	public void HandleClickOnFloor(RaycastHit hit) {
		//calculate position
		Vector3 targetPos = hit.point - hit.normal/2.0f;
		//walk only on walkable nodes for player (1)
		if(Mathf.FloorToInt(targetPos.y) == stageManager.currentRoomSet.walkableHeight){
			targetNodePosition = new Vector3(Mathf.FloorToInt(targetPos.x), Mathf.FloorToInt(targetPos.y)+1, Mathf.FloorToInt(targetPos.z));
			// No new path is searched when the player already stands on the target node.
			if(pathAI.currentNode == null || pathAI.currentNode.GetNodePosition() != targetNodePosition){
				ClearTargets();
				AIPath path = pathAI.organizer.FindPath(new AstarPathfinding.PathRequest(targetNodePosition, pathAI, pathAI.localAvoidNodes));
				if(path !=null){
					pathAI.SetPath(path); //position is set by adopted pathAI.currentNode
					SetNextAction(new WalkAction(this));
				}
			}
		}
	}
	
	/// <summary>
	/// Handles the click on character (based on equipped weapon)
	/// </summary>
	public void HandleClickOnCharacter() {
        if (weaponMode == MELEE_MODE) {
            if (targetCharacter && !object.ReferenceEquals(targetCharacter, null)) {
                // Enemy is in attack range (based on equipped weapon)
                if (IsCharacterInRange(targetCharacter.getCharacterNode())) {
                    if (!object.ReferenceEquals(targetCharacter, this)) { 
                        SetNextAction(new AttackAction(this));
                    }
                } else { //Enemy is not within range -> walk to target
                    // The target's node is remembered at the moment of the click. If the target
                    // moves later, the path does not follow it.
                    mLastTargetCharacterPos = targetCharacter.pathAI.currentNode.GetNodePosition();
                    AIPath path = pathAI.organizer.FindPath(new AstarPathfinding.PathRequest(mLastTargetCharacterPos, pathAI));
                    if (path != null && pathAI.SetPath(path)) {
                        SetNextAction(new WalkAction(this));
                    }
                }
            }
        } else if (weaponMode == CROSSBOW_MODE) { // cant't shoot at yourself
            // Ranged mode never shoots at the player itself. Weapon modes other than 0 and 1 do
            // nothing.
            if(targetCharacter != this){ 
                SetNextAction(new ShootCrossbowAction(this));
            }
		}
	}
	
	/// <summary>
	/// Handles the click on trap. (if trap can't be aimed at directly, player walks to related grid block)
	/// </summary>
	/// <param name="hit">Trap hit info</param>
	public void HandleClickOnTrap(RaycastHit hit){
		Vector3 targetPos = hit.point + hit.normal/2.0f;
		// The target node is one level below the cell in front of the trap face, which is the grid
		// block the trap belongs to.
		targetNodePosition = new Vector3(Mathf.FloorToInt(targetPos.x), Mathf.FloorToInt(targetPos.y)-1, Mathf.FloorToInt(targetPos.z));
		if(pathAI.currentNode == null || pathAI.currentNode.GetNodePosition() != targetNodePosition){
			ClearTargets();
			AIPath path = pathAI.organizer.FindPath(new AstarPathfinding.PathRequest(targetNodePosition, pathAI, pathAI.localAvoidNodes));
			if(path !=null && pathAI.SetPath(path)){ //position is set by adopted pathAI.currentNode
				SetNextAction(new WalkAction(this)); //continiue walking					
			}
		}		
	}
	
	/// <summary>
	/// Handles the click on door.
	/// </summary>
	public void HandleClickOnDoor(){
		BoxCollider boxCol = targetDoor.GetComponentInParent<BoxCollider>();
		Vector3 currentPos = pathAI.currentNode.GetTargetPosition();

		Vector3 closestDoorPoint = boxCol.ClosestPointOnBounds(currentPos);
		float distanceOpenable = Vector3.Distance(closestDoorPoint, currentPos);
		//floor , because door box collider bounds are a little from to big (+1) -> face vector is only correct, if doorpos is below the collider bounds
		Vector3 doorPos = new Vector3(Mathf.Floor(targetDoor.position.x), closestDoorPoint.y, Mathf.Floor(targetDoor.position.z));
		//player should always face the pot. door
		transform.LookAt(doorPos);
        //if inside clickable door collider, then open dor (eg. clicking on corner of down , but down is not handled here, door(corner) collier size is world)
		if(distanceOpenable <= openDoorDistance){
            SetNextAction(new OpenDoorAction(this, targetDoor, dungeonGenerator));
		} else { //otherwise walk to door (same as floor for now)
            // proof if corner of door
            Vector3 targetNode = doorPos;
            // if door block is not walkable (end of door plane...corner), then shift the path target to the next walkable door node (left or right)
            if (!pathfinding.IsBlockWalkable(Mathf.FloorToInt(targetNode.x), Mathf.FloorToInt(targetNode.y), Mathf.FloorToInt(targetNode.z))) {
                // check left and right of the door
                for (int i = -1; i <= 1; i++) {
                    if (pathfinding.IsBlockWalkable(
                            Mathf.FloorToInt(targetNode.x),
                            Mathf.FloorToInt(targetNode.y),
                            Mathf.FloorToInt(targetNode.z + i)
                            )) {
                        targetNode = new Vector3(Mathf.FloorToInt(targetNode.x), Mathf.FloorToInt(targetNode.y), Mathf.FloorToInt(targetNode.z + i));
                        break;
                    }
                }
            }
            // The two extra true flags are passed only for doors. What they do is defined by
            // PathRequest.
            AIPath path = pathAI.organizer.FindPath(new AstarPathfinding.PathRequest(targetNode, pathAI, pathAI.localAvoidNodes, true, true));
            if (path != null && pathAI.SetPath(path)) {
                SetNextAction(new WalkAction(this)); 
            }
		}
	}
	
	/// <summary>
	/// Handles click on loot from ground (walks to loot if not in pickup range)
	/// </summary>
	public void HandleClickOnLoot(){
		//calculate loot position
		Vector3 targetLootPos = new Vector3(Mathf.Floor(targetLoot.position.x), transform.position.y, Mathf.Floor(targetLoot.position.z));
		//always let player face loot
		transform.LookAt(targetLootPos);
		//pickup distance check
		if(Vector3.Distance(transform.position, targetLoot.position) <= pickDistance){
			SetNextAction(new PickUpAction(this, targetLoot));
		} else { //otherwise walk to loot
			Vector3 targetPos = targetLoot.position;
			targetNodePosition = new Vector3(Mathf.FloorToInt(targetPos.x), Mathf.FloorToInt(targetPos.y), Mathf.FloorToInt(targetPos.z));
			// The extra flag is shared with the chest request and not with the floor request.
			AIPath path = pathAI.organizer.FindPath(new AstarPathfinding.PathRequest(targetNodePosition, pathAI, pathAI.localAvoidNodes, true));
			if(path != null && pathAI.SetPath(path)){           
				SetNextAction(new WalkAction(this));
			}
		}	
	}
	
	/// <summary>
	/// Handles the click on stairs.
	/// </summary>
	public void HandleClickOnStairs(){
		//calculate position
		Vector3 targetPos = new Vector3(Mathf.Floor(targetStairs.position.x)+0.5f, transform.position.y, Mathf.Floor(targetStairs.position.z)-0.5f);
		//always face stairs
		transform.LookAt(targetPos);
		if(Vector3.Distance(pathAI.currentNode.GetTargetPosition(), targetPos) <= pickDistance){
            SetNextAction(new StairsAction(this, targetStairs, stageManager));
		}else{
			//walk only to walkable block
			Vector3 targetStairsPos = targetStairs.position;
			// The walk target is one cell in -z from the stairs block, matching the -0.5 approach
			// offset above.
			targetNodePosition = new Vector3(Mathf.FloorToInt(targetStairsPos.x), Mathf.FloorToInt(targetStairsPos.y), Mathf.FloorToInt(targetStairsPos.z)-1);
			AIPath path = pathAI.organizer.FindPath(new AstarPathfinding.PathRequest(targetNodePosition, pathAI, pathAI.localAvoidNodes));
			if(path != null && pathAI.SetPath(path)){           
				SetNextAction(new WalkAction(this));
			}
		}
	}
	
	/// <summary>
	/// Handles the click on chest.
	/// </summary>
	public void HandleClickOnChest(){
		if(Vector3.Distance(transform.position, targetChest.model.transform.position) <= pickDistance){
            SetNextAction(new OpenChestAction(this, targetChest, sessionManager));
		} else {
			Vector3 targetPos = targetChest.model.transform.position;
			targetNodePosition = new Vector3(Mathf.FloorToInt(targetPos.x), Mathf.FloorToInt(targetPos.y), Mathf.FloorToInt(targetPos.z));
			AIPath path = pathAI.organizer.FindPath(new AstarPathfinding.PathRequest(targetNodePosition, pathAI, pathAI.localAvoidNodes, true));
			if(path != null && pathAI.SetPath(path)){           
				SetNextAction(new WalkAction(this));
			}
		}
	}
	
	/// <summary>
	/// Handles the click on trader - if inside dungeon
	/// </summary>
	public void HandleClickOnTrader(){
		if(!object.ReferenceEquals(targetTrader, null)){
			if(IsCharacterInRange(targetTrader.currentNode)){
				//execute action
				PushPopup("Lets trade!",DamagePopup.PopupType.message);
				sessionManager.inventory.ShowTradingScreen(targetTrader);
			} else { //walk to attackable node
				mLastTargetCharacterPos = targetTrader.currentNode.GetNodePosition();
				AIPath path = pathAI.organizer.FindPath(new AstarPathfinding.PathRequest(mLastTargetCharacterPos, pathAI));
				if(path != null && pathAI.SetPath(path)){
					SetNextAction(new WalkAction(this));
				}
			}
		}
	}
	
	/// <summary>
	/// Attacks or walks to first Enemy not sleeping, or (if targetEnemyIndex is set in targetSelectionMode) attacks or walks to enemy selected by IngameInput (inventory button primary & secondary
	/// </summary>
	public void AttackFirstEnemy() {		
		if(!isDead && !sessionManager.IsMenuShowing() && !sessionManager.isMapShowing) {
			if(enemies.Count > 0) {
				// A stored index wins only while it is still inside enemies. Otherwise the nearest
				// enemy by node distance is chosen, and ties keep the earlier entry.
				if(targetEnemyIndex >= 0 && enemies.Count > targetEnemyIndex) {
					targetCharacter = enemies[targetEnemyIndex];
				} else {    
					targetCharacter = enemies[0];              
					foreach(Enemy e in enemies) { 
						if(Vector3.Distance(e.pathAI.currentNode.GetTargetPosition(), pathAI.currentNode.GetTargetPosition()) <  Vector3.Distance(targetCharacter.pathAI.currentNode.GetTargetPosition(), pathAI.currentNode.GetTargetPosition())){
							targetCharacter = e;
						}
					}					
				}
                // HandleClick uses the current targetSelectionMode. In that mode it uses the item
                // against the last hit rather than attacking.
                HandleClick();                
			}
		}
	}

    /// <summary>
    /// Uses the potion, throw weapon, trap or projectile spell.
    /// </summary>
    /// <param name="hit">Hit.</param>
    protected void UseSelectedItem(RaycastHit hit) {//called the second time the item button is clicked
		// observedItem is read without a null check, so the slot must hold an item whenever
		// selection mode is active.
		if(useItemSlot != null){
			Item useItem = useItemSlot.observedItem;
	        // The item type and special-type codes choose the action. A code not listed here
	        // queues nothing.
	        if (useItem.itemType == Item.THROWABLE) {
				if(useItem.specialType == Item.EXPLODE){
	            	SetNextAction(new ThrowBombAction(this, hit, useItem));
				} else {
	            	SetNextAction(new ThrowWeaponAction(this, hit, useItem));
				}
	        } else if (useItem.itemType == Item.TRAP) {
	            SetNextAction(new PlaceTrapAction(this, hit, GetAmmoIndex(useItem.itemName)));
	        } else if (useItem.itemType == Item.WAND) {
                if (useItem.specialType == Item.TELEPORT) {
                    SetNextAction(new TeleportAction(this, useItem, hit));
                } else if (useItem.specialType == Item.FIREBALL) {
                    SetNextAction(new MagicProjectileAction(this, hit, useItem));
                } else if (useItem.specialType == Item.LIGHTNING) {
                    SetNextAction(new ChainingProjectileAction(this, hit, useItem));
                } else if (useItem.specialType == Item.FREEZE) {
                    SetNextAction(new FreezeShotAction(this, hit, useItem));
                }
            } else if (useItem.itemType == Item.VOODOO) {
                SetNextAction(new VoodooAction(this, useItem));
            }
		}	
    }
		
	public bool HasActiveEnemies(){
		foreach(GameCharacter e in enemies){
			// Enemies that skip their turn do not count. An empty list returns false.
			if(!e.SkipsTurn()){
				return true;
			}
		}
		return false;
	}
	
	#region SkillPointButtons Methods
	/// <summary>
	/// Increases the health skill by a skill point, if any available.
	/// </summary>
	public void increaseHealthSkill(){
		// A point is spent only while the skill is below Balancing.GetSkillMaximum(). The
		// attributes are refreshed even when nothing changed.
		if(skillPoints > 0 && healthIncreaseSkill < Balancing.GetSkillMaximum()){		
			healthIncreaseSkill++;		
			skillPoints--;		
		} 
		RefreshAttributes();
	}
	
	/// <summary>
	/// Increases the melee dmg skill by a skill point, if any available.
	/// </summary>
	public void increaseMeleeDmgSkill(){
		if(skillPoints > 0 && meleeDamageSkill < Balancing.GetSkillMaximum()){		
			meleeDamageSkill++;		
			skillPoints--;		
		} 
		RefreshAttributes();
	}
	
	/// <summary>
	/// Increases the melee hit cHance skill by a skill point, if any available.
	/// </summary>
	public void increaseMeleeHitCHanceSkill(){
		if(skillPoints > 0 && meleeHitChanceSkill < Balancing.GetSkillMaximum()){		
			meleeHitChanceSkill++;		
			skillPoints--;		
		} 
		RefreshAttributes();
	}
	
	/// <summary>
	/// Increases the ranged dmg skill by a skill point, if any available.
	/// </summary>
	public void increaseRangedDmgSkill(){
		if(skillPoints > 0 && rangedDamageSkill < Balancing.GetSkillMaximum()){		
			rangedDamageSkill++;		
			skillPoints--;		
		} 
		RefreshAttributes();
	}
	
	/// <summary>
	/// Increases the ranged hit cHance skill by a skill point, if any available.
	/// </summary>
	public void increaseRangedHitChanceSkill(){
		if(skillPoints > 0 && rangedHitCHanceSkill < Balancing.GetSkillMaximum()){		
			rangedHitCHanceSkill++;		
			skillPoints--;		
		} 
		RefreshAttributes();
	}
	
	/// <summary>
	/// Increases the magic dmg skill by a skill point, if any available.
	/// </summary>
	public void increaseMagicDmgSkill(){
		if(skillPoints > 0 && magicDamageSkill < Balancing.GetSkillMaximum()){		
			magicDamageSkill++;		
			skillPoints--;		
		} 
		RefreshAttributes();
	}
	
	/// <summary>
	/// Increases the magic find skill by a skill point, if any available.
	/// </summary>
	public void increaseMagicFindSkill(){
		if(skillPoints > 0 && magicFindSkill < Balancing.GetSkillMaximum()){		
			magicFindSkill++;		
			skillPoints--;		
		} 
		RefreshAttributes();
	}
	
	/// <summary>
	/// Increases the gold find skill by a skill point, if any available.
	/// </summary>
	public void increaseGoldFindSkill(){
		if(skillPoints > 0 && goldFindSkill < Balancing.GetSkillMaximum()){		
			goldFindSkill++;		
			skillPoints--;		
		} 
		RefreshAttributes();
	}
	
	/// <summary>
	/// Increases the armor efficiency skill by a skill point, if any available.
	/// </summary>
	public void increaseArmorEfficiencySkill(){
		if(skillPoints > 0 &&  armorEfficiencySkill < Balancing.GetSkillMaximum()){		
			armorEfficiencySkill++;		
			skillPoints--;		
		} 
		RefreshAttributes();
    }
    #endregion
}
