/*
 * Drives enemy behaviour on energy-based turns. Each call to PlanNextAction queues at most one
 * action: it tries a shuriken throw, then a charged wand, then a melee attack or crossbow shot,
 * and otherwise a path toward the player. Awareness is shared state: sawPlayer widens the
 * detection radius and skips the line-of-sight raycast, it is set by SendAggroMessage or
 * PullAggro, and AwareOfPlayer clears it once the player leaves the doubled radius. GiveEnergy
 * charges only aware enemies. CreateEnemyFromString rebuilds an enemy from the name*character text
 * that ToString writes, wiring scene services before Unity's deferred Start reads the pathfinding
 * reference.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(PathfindingAI))]
public class Enemy : GameCharacter {
    /// <summary>
    /// Set by SendAggroMessage and PullAggro and cleared only in AwareOfPlayer. While it is true,
    /// awareness skips the sight test and uses twice awareDistance.
    /// </summary>
    public bool sawPlayer;
    public string enemyName;
    public static string TAG = "ENEMY";
    /// <summary>
    /// Detection radius in world units; it doubles once sawPlayer is set, so the default 10 becomes
    /// 20.
    /// </summary>
    public float awareDistance = 10f;

    /// <summary>
    /// Unity runs Start after Instantiate returns, so CreateEnemyFromString has already set
    /// pathfinding by the time organizer is assigned here.
    /// </summary>
    private void Start() {
        pathAI = (PathfindingAI)GetComponent("PathfindingAI");
        pathAI.organizer = pathfinding;

        // Overwrites level and maxHealth from the current stage. At stage 7 the level is 2, and
        // health is 4 to 7 plus 2, so 6 to 9.
        level = Balancing.GetEnemyLevel(StageManager.currentStage);
        maxHealth = Balancing.GetEnemyHealth(level);

        refreshBody();
    }

    /// <summary>
    /// Returns true only after SetNextAction has queued an action, and earlier options win, so a
    /// usable shuriken is thrown before any wand. It returns false when the enemy is unaware, the
    /// player is dead, cantDoTurn is set, the weapon mode is neither melee nor crossbow, or no
    /// usable path exists.
    /// </summary>
    public override bool PlanNextAction() {
        if (AwareOfPlayer() && !SessionManager.playerCharacter.isDead) {
            if (!cantDoTurn) {
                //Try to throw a shuriken
                int ammoIndex = GetAmmoIndex(ItemFactory.GetShuriken(1, 1).itemName);
                if (ammoIndex != -1) {
                    targetCharacter = SessionManager.playerCharacter;
                    // targetCharacter is already set at this point, so it stays on the player even
                    // when the range or sight check skips the throw.
                    if (Vector3.Distance(transform.position, targetCharacter.transform.position) <= inventory[ammoIndex].maxTargetSelectionDistance) {
                        if (isPlayerInSight()) {
                            SetNextAction(new ThrowWeaponAction(this, new RaycastHit(), inventory[ammoIndex]));
                            return true;
                        }
                    }
                }
                //Try to use magic wand
                Item wand = GetRandomInventoryWand();
                if (wand != null) {
                    float currentEnergy = wand.energy;
                    float maxEnergy = wand.maxEnergy;
                    int maxCharges = wand.maxCharges;
                    int plus = 0;
                    if (mageSetParts >= 3) {
                        plus = 1;
                    }
                    // A wand is usable only when its energy exceeds one charge's share, using
                    // float division. With 100 energy and 3 charges the threshold is 33.3,
                    // dropping to 25 once three mage set parts add a charge. With a positive
                    // maxEnergy and a zero divisor the threshold is infinite, so the wand is
                    // skipped.
                    if (currentEnergy > (maxEnergy) / (maxCharges + plus)) {
                        if (Vector3.Distance(transform.position, SessionManager.playerCharacter.transform.position) <= wand.maxTargetSelectionDistance) {
                            if (isPlayerInSight()) {
                                targetCharacter = SessionManager.playerCharacter;
                                // GetRandomInventoryWand returns only these three special types,
                                // so one case always matches and returns.
                                switch (wand.specialType) {
                                    case Item.FIREBALL:
                                        SetNextAction(new MagicProjectileAction(this, new RaycastHit(), wand));
                                        return true;
                                    case Item.FREEZE:
                                        SetNextAction(new FreezeShotAction(this, new RaycastHit(), wand));
                                        return true;
                                    case Item.LIGHTNING:
                                        SetNextAction(new ChainingProjectileAction(this, new RaycastHit(), wand));
                                        return true;
                                }
                            }
                        }
                    }
                }

                //Try to move next to or attack the player
                if (weaponMode == MELEE_MODE) {
                    if (IsCharacterInRange(SessionManager.playerCharacter.getCharacterNode())) {
                        targetCharacter = SessionManager.playerCharacter;
                        SetNextAction(new AttackAction(this));
                        return true;
                    } else {
                        return GoToPlayer();
                    }
                } else if (weaponMode == CROSSBOW_MODE) {
                    targetCharacter = SessionManager.playerCharacter;
                    // Shoots only within 70 percent of the weapon's selection distance, so a
                    // distance of 10 means 7 or closer; otherwise the enemy walks toward the
                    // player. equippedWeapon must be non-null in this mode, and one arrow is added
                    // right before each shot.
                    if (Vector3.Distance(transform.position, targetCharacter.transform.position) <= equippedWeapon.maxTargetSelectionDistance*0.7f) {
                        if (isPlayerInSight()) {
                            AddToInventory(ItemFactory.GetCrossbowArrow(1));
                            SetNextAction(new ShootCrossbowAction(this));
                            return true;
                        }
                    }
                    return GoToPlayer();
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Collects non-null WAND items whose special type is FIREBALL, FREEZE or LIGHTNING and picks
    /// one uniformly; Range's excluded top keeps the index valid. Returns null when none qualifies.
    /// </summary>
    private Item GetRandomInventoryWand() {
        List<Item> wands = new List<Item>();
        foreach (Item item in inventory) {
            if (item != null && item.itemType == Item.WAND) {
                if (item.specialType == Item.FIREBALL || item.specialType == Item.FREEZE || item.specialType == Item.LIGHTNING) {
                    wands.Add(item);
                }
            }
        }
        if (wands.Count > 0) {
            int randomWand = UnityEngine.Random.Range(0, wands.Count);
            return wands[randomWand];
        } else {
            return null;
        }
    }

    /// <summary>
    /// Aims at the node the player is moving to when it is free for this enemy, and otherwise at
    /// the player's current node. Returns false when no path is found, when the path ends on the
    /// enemy's own node (a walk of zero steps), or when SetPath rejects the path.
    /// </summary>
    private bool GoToPlayer() {
        Vector3 targetNodePosition;
        if (SessionManager.playerCharacter.pathAI.currentTargetNode != null) {
            if (pathfinding.IsNodeFree(SessionManager.playerCharacter.pathAI.currentTargetNode, this)) {
                targetNodePosition = SessionManager.playerCharacter.pathAI.currentTargetNode.GetNodePosition();
            } else {
                targetNodePosition = SessionManager.playerCharacter.pathAI.currentNode.GetNodePosition();
            }
        } else {
            targetNodePosition = SessionManager.playerCharacter.pathAI.currentNode.GetNodePosition();
        }
        AIPath path = pathAI.organizer.FindPath(new AstarPathfinding.PathRequest(targetNodePosition, pathAI, null, false, false));
        if (path != null) {
            if (pathAI.currentNode.GetNodePosition() != path.GetTargetNode().GetNodePosition()) {
                if (pathAI.SetPath(path)) {
                    SetNextAction(new WalkAction(this));
                    return true;
                }
            }
        }
        return false;
    }

    public override void GiveEnergy() {
        if (AwareOfPlayer()) {
            // Unaware enemies skip this, so they build up no energy while idle.
            energyLevel += speed + speedBonus + rageSpeedBonus;
        }
    }

    public bool isPlayerInSight() {
        RaycastHit hit;
        Vector3 playerPosition = SessionManager.playerCharacter.transform.position;

        // Both ends are raised one unit on y, and the ray has no length limit. It counts as sight
        // only when the first hit's transform is the player's own transform.
        Vector3 enemyPosition = new Vector3(this.transform.position.x, this.transform.position.y + 1, this.transform.position.z);
        Vector3 playerPositionTemp = new Vector3(playerPosition.x, playerPosition.y + 1, playerPosition.z);

        Vector3 resultVector = playerPositionTemp - enemyPosition;

        if (Physics.Raycast(enemyPosition, resultVector, out hit)) {
            if (hit.transform == SessionManager.playerCharacter.transform) {
                Debug.DrawLine(enemyPosition, hit.point, Color.green, 3);
                return true;
            } else {
                Debug.DrawLine(enemyPosition, hit.point, Color.yellow, 3);
                return false;
            }
        }
        return false;
    }

    public void SendAggroMessage(GameCharacter character) {
        sawPlayer = true;
        // Resets every character in the session, including this one if it is listed. A pending
        // target node is flagged to be forgotten, and each character is made idle, set to scan for
        // loot and has its targets cleared.
        foreach (GameCharacter target in sessionManager.characters) {
            if (target.pathAI.currentTargetNode != null) {
                target.forgetPath = true;
            }
            target.isIdle = true;
            target.scanForLoot = true;
            target.ClearTargets();
        }
        Vector3 characterPosition = character.transform.position;
        // Faces the centre of the character's grid cell at this enemy's own height, so it turns
        // without tilting. A character at x 3.7, z -1.2 gives 3.5, -1.5, because Floor rounds
        // down.
        Vector3 targetNodePosition = new Vector3(Mathf.Floor(characterPosition.x) + 0.5f, transform.position.y, Mathf.Floor(characterPosition.z) + 0.5f);
        transform.LookAt(targetNodePosition);
        SessionManager.playerCharacter.RegisterEnemy(this);
        if (warningSound != null) {
            GetComponent<AudioSource>().volume = 1.0f;
            GetComponent<AudioSource>().clip = warningSound;
            GetComponent<AudioSource>().Play();
        }
        // Adds one Action.mCost of energy on top of the normal gains from GiveEnergy.
        energyLevel += Action.mCost;
    }

    /// <summary>
    /// Acts only on the first call. SendAggroMessage also adds Action.mCost, so a first pull grants
    /// two mCost in total.
    /// </summary>
    public void PullAggro() {
        if (!sawPlayer) {
            sawPlayer = true;
            SendAggroMessage(SessionManager.playerCharacter);
            energyLevel += Action.mCost;
        }
    }

    public bool AwareOfPlayer() {
        // Requires a living, active enemy and an existing player. Within range, an earlier
        // sighting or a clear line of sight makes the enemy aware, but this method never sets
        // sawPlayer itself. Out of range, an earlier sighting is dropped and the enemy is removed
        // from the player's list.
        if (!isDead && gameObject.activeInHierarchy && SessionManager.playerCharacter != null) {
            float distance = Vector3.Distance(SessionManager.playerCharacter.transform.position, transform.position);
            if (distance <= (sawPlayer ? awareDistance * 2f : awareDistance)) {
                if (sawPlayer || isPlayerInSight()) {
                    return true;
                }
            } else {
                if (sawPlayer) { //Was I aware the player was before?
                    SessionManager.playerCharacter.RemoveEnemy(this);
                    sawPlayer = false;
                }
            }
        }
        return false;

    }

    /// <summary>
    /// CreateEnemyFromString reads only the first two pieces of a split on '*', so a '*' inside the
    /// name or the character text would cut it short on reload.
    /// </summary>
    public override string ToString() {
        var sb = new StringBuilder();
        sb.Append(enemyName);
        sb.Append('*');
        sb.Append(GameCharacterToString());
        return sb.ToString();
    }

    public static Enemy CreateEnemyFromString(string enemyString, AstarPathfinding pathfinding, SessionManager sessionManager, DungeonTerrain dungeonTerrain, AbstractRoom parent) {

        // Returns null when the text has no '*', and the name is used as the Resources path of the
        // prefab.
        string[] attributes = enemyString.Split('*');
        if (attributes.Length > 1) {
            string enemyName = attributes[0];
            GameObject characterOGO = (GameObject)Resources.Load(enemyName, typeof(GameObject));
            Vector3 spawnPosition = new Vector3(0f, 0f, 0f);

            GameObject characterInstance = (GameObject)Instantiate(characterOGO, spawnPosition, Quaternion.identity);
            characterInstance.transform.localScale = Vector3.one * 1.3f;

            Enemy enemy = (Enemy)characterInstance.GetComponent("Enemy");
            enemy.sessionManager = sessionManager;
            enemy.stageManager = sessionManager.stageManager;
            enemy.dungeonGenerator = sessionManager.dungeonGenerator;
            enemy.dungeonTerrain = sessionManager.dungeonTerrain;
            enemy.pathfinding = sessionManager.pathFinding;
            enemy.pool = sessionManager.pool;

            // These assignments replace the session's pathfinding and terrain with the ones passed
            // in, so the arguments take precedence.
            enemy.pathfinding = pathfinding;
            enemy.dungeonTerrain = dungeonTerrain;

            enemy.GameCharacterFromString(attributes[1], true);

            // Built after GameCharacterFromString, so it uses whatever position that load leaves;
            // dead enemies skip the node setup and call Die instead.
            Node currentPathNode = new Node(enemy.transform.position.x, enemy.transform.position.y, enemy.transform.position.z, null, null, 0f);
            if (enemy.isDead) {
                enemy.Die();
            } else {
                enemy.pathAI.currentNode = currentPathNode;
                enemy.pathAI.selfCharacter = enemy;
                enemy.ShowEquipment();
                // With no weapon, the wand EnemyFactory gave a mage is held in the right hand.
                Item wand = Array.Find(enemy.inventory, i => i != null && i.itemType == Item.WAND);
                if (enemy.equippedWeapon == null && wand != null) {
                    enemy.equipmentController.equipRightHand(ResourceUtils.LoadModel(wand.attachObjectRightModel), 5);
                }
            }
            enemy.enemyName = enemyName;
            enemy.parent = parent;
            // parent and its chunk must be non-null; name, parent and the new transform parent are
            // set for dead and living enemies alike.
            enemy.transform.parent = parent.chunk.transform;
            enemy.refreshBody();
            return enemy;
        }
        return null;

    }

}
