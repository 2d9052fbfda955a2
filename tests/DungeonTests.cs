/*
 * Starts the dungeon scene through a Session and reaches the game through the static player, its
 * terrain, its path finder and its stage manager. The tests then issue clicks and button presses
 * and check the effects on health, items, rooms, stages and the save file. Put and PutNear set the
 * player's transform and its path node together, and the other helpers count doors, items and
 * enemies across all rooms. Stage number, random state and the save under DataDir are shared, so
 * the continuation tests save, reset StageManager.currentStage and call Start again, expecting the
 * save to be read.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The dungeon scene "TestGeneratorScene" driven by typed commands. Set-ups move the player
// (as a finished walk leaves it) or hand it items; the jobs themselves run through the commands.
public class DungeonTests : TestBase
{
    /// <summary>
    /// P is looked up on every use, so after a second Start it refers to the new session's player.
    /// </summary>
    static Player P => SessionManager.playerCharacter;
    static DungeonTerrain Terrain => P.dungeonTerrain;
    /// <summary>
    /// This is the save file that the game writes and deletes; the tests only check whether it
    /// exists and what it starts with.
    /// </summary>
    string SavePath => Path.Combine(DataDir, "savegame.gd");

    // Stands the player on node cell (x, z), as a finished walk leaves it.
    static void Put(float x, float z)
    {
        // Builds a node at height 1 with no links; both the transform and currentNode are set so
        // that the drawn position and the cell the path code starts from agree.
        Node node = new Node(x, 1, z, null, null, 0);
        P.transform.position = node.GetTargetPosition();
        P.pathAI.currentNode = node;
    }

    // Stands the player on a free walkable cell about d cells away from pos, in the same room.
    static void PutNear(Vector3 pos, int d)
    {
        AbstractRoom room = RoomOf(pos);
        // Scans the square ring at distance d around pos, with dx as the outer loop; for d = 1
        // this tries the 8 neighbours, starting at (-1, -1) and moving up each column, and the
        // first cell that qualifies wins.
        for (int dx = -d; dx <= d; dx++)
            for (int dz = -d; dz <= d; dz++)
            {
                int x = Mathf.FloorToInt(pos.x) + dx, z = Mathf.FloorToInt(pos.z) + dz;
                // The cell must lie in pos's room, be walkable, be free of units and not be a tile
                // that any of the room's enemies stands on, compared as "x z" text.
                if (Mathf.Max(Mathf.Abs(dx), Mathf.Abs(dz)) == d && RoomOf(new Vector3(x, 1, z)) == room
                    && P.pathfinding.IsBlockWalkable(x, 1, z) && P.pathfinding.IsNodeFree(new Node(x, 1, z, null, null, 0), P)
                    && room.enemies.All(e => Tile(e) != x + " " + z))
                {
                    Put(x, z);
                    return;
                }
            }
        // Fails the test when no cell on the ring qualifies.
        Assert.Fail("no free cell near " + pos);
    }

    /// <summary>
    /// Floors both coordinates, so a point at (12.7, 1, 4.2) becomes the command "click 12 4".
    /// </summary>
    static string Click(Session s, Vector3 at) => s.Run("click " + Mathf.FloorToInt(at.x) + " " + Mathf.FloorToInt(at.z));

    /// <summary>
    /// Enemies gathered from every room, including dead ones; the callers filter them further.
    /// </summary>
    static System.Collections.Generic.IEnumerable<Enemy> Enemies() => Terrain.abstractRooms.SelectMany(r => r.enemies).OfType<Enemy>();

    static Enemy AnEnemy() => Enemies().First(e => !e.isDead);

    // Whether C stands on a cell beside the player's.
    static bool Beside(GameCharacter c) => Vector3.Distance(c.getCharacterNode().GetTargetPosition(), P.getCharacterNode().GetTargetPosition()) < 1.5f;

    /// <summary>
    /// Looks up the room one unit further along +z than pos; for example, (4, 1, 7) asks for (4, 1,
    /// 8).
    /// </summary>
    static AbstractRoom RoomOf(Vector3 pos) => P.dungeonGenerator.getRoomForPosition(new Vector3(pos.x, pos.y, pos.z + 1));

    /// <summary>
    /// Counts each door instance that exists on any of the four sides of every room.
    /// </summary>
    static int Doors() => Terrain.abstractRooms.Sum(r => new[] { r.doorLeftInstance, r.doorRightInstance, r.doorTopInstance, r.doorBottomInstance }.Count(d => d != null));

    /// <summary>
    /// Sums the stack counts of every inventory slot whose item has this name, so a potion held in
    /// two slots counts twice.
    /// </summary>
    static int Count(string itemName) => P.inventory.Where(i => i != null && i.itemName == itemName).Sum(i => i.stackCount);

    [Fact]
    public void NewGameBuildsStageZeroWithThePlayerInTheStartRoom()
    {
        Session s = Start();
        Assert.Contains("StageTitle: Stage 0", s.StartOutput);
        Assert.Equal(0, StageManager.currentStage);
        // Room type 10 is the start room checked throughout these tests.
        Assert.Equal(10, RoomOf(P.transform.position).roomType);
        Assert.True(P.pathfinding.IsBlockWalkable(P.pathAI.currentNode.x_pos, 1, P.pathAI.currentNode.z_pos));
        // A new player starts with at least one item, either carried or worn.
        Assert.True(P.inventory.Any(i => i != null) || P.equippedWeapon != null || P.equippedArmor != null || P.equippedHelmet != null || P.equippedFeet != null || P.equippedHands != null);
        Assert.NotEmpty(Terrain.abstractRooms.SelectMany(r => r.enemies));
        Assert.NotEmpty(Terrain.abstractRooms.SelectMany(r => r.loot));
        Assert.NotEmpty(Terrain.abstractRooms.SelectMany(r => r.chests));
        Assert.True(Doors() > 0);
        Assert.NotNull(Terrain.upStairs.model);
        Assert.NotNull(Terrain.downStairs.model);
        // Starting a new game writes the save file at once.
        Assert.True(File.Exists(SavePath));
    }

    [Fact]
    public void ALayoutBuiltOnARetryStillHasTheSpecialRooms()
    {
        UnityEngine.Random.InitState(39);   // this seed's first layout is rejected, so the generator clears and retries
        Start();
        Assert.Contains(16, Terrain.abstractRooms.Select(r => r.roomType));   // special loot room
        Assert.Contains(14, Terrain.abstractRooms.Select(r => r.roomType));   // small boss room
    }

    [Fact]
    public void EnemiesNoticeComeAndAttackAndPoisonHurts()
    {
        Session s = Start();
        Enemy enemy = AnEnemy();
        float health = enemy.health;
        // After one skipped turn, the enemy's health is down by exactly 1.
        enemy.Poison(3, 1);
        s.Run("press SkipButton");
        Assert.Equal(health - 1, enemy.health);
        // Standing three cells away, the player skips up to 20 turns until the enemy has noticed
        // him, come over and hurt him.
        PutNear(enemy.transform.position, 3);
        for (int i = 0; i < 20 && P.health == 100; i++)
            s.Run("press SkipButton");
        Assert.Contains(enemy, P.enemies);
        Assert.True(P.health < 100);
        Assert.True(Vector3.Distance(enemy.transform.position, P.transform.position) < 2);
    }

    [Fact]
    public void ClickingTheFloorWalksAndAWallOrNothingDoesNot()
    {
        Session s = Start();
        Vector3 start = P.transform.position;
        // Clicks two cells along +x, and the walk ends with the player's node on exactly that
        // cell.
        s.Run("click " + ((int)start.x + 2) + " " + (int)start.z);
        Vector3 cell = new Vector3((int)start.x + 2, 1, (int)start.z), at = P.transform.position;
        Assert.Equal(cell, P.pathAI.currentNode.GetNodePosition());
        // Neither click may move the player: (20, 5) is taken as a wall and (-5, -5) as a point
        // outside the floor.
        s.Run("click 20 5");
        s.Run("click -5 -5");
        Assert.Equal(at, P.transform.position);
    }

    [Fact]
    public void MeleeKillDropsLootGivesExpAndLevelsUp()
    {
        Session s = Start();
        Enemy enemy = AnEnemy();
        // The armour gives the enemy something to drop, so the kill adds exactly one loot entry.
        enemy.equippedArmor = ItemFactory.GetBasicTorso(1);
        PutNear(enemy.transform.position, 1);
        // Half a point short of the next level, so a kill worth at least 0.5 experience raises the
        // player to level 2.
        P.exp = P.maxExp - 0.5f;
        int loot = Terrain.abstractRooms.Sum(r => r.loot.Count);
        Click(s, enemy.transform.position);
        Assert.Equal(1, P.sessionManager.statistics.meleeAttacks);   // the click attacked
        for (int i = 0; i < 10 && P.enemies.Count == 0; i++)   // the enemy notices: the fight shows the attack button
            s.Run("press SkipButton");
        // Up to 40 attack presses are allowed for the kill; misses can occur.
        for (int i = 0; i < 40 && !enemy.isDead; i++)
            s.Run("press AttackButton");
        Assert.True(P.sessionManager.statistics.meleeAttacks > 1);
        Assert.True(enemy.isDead);
        Assert.Equal(2, P.level);
        Assert.Equal(loot + 1, Terrain.abstractRooms.Sum(r => r.loot.Count));
    }

    [Fact] // the rogue set's "30% chance for a critical hit": a roll of exactly 30 crits, as the evade and tank rolls do
    public void RogueSetCritsOnARollEqualToTheChance()
    {
        Start();
        P.targetCharacter = AnEnemy();
        // With all four set parts worn, the set's crit chance applies.
        P.rougeSetParts = 4;
        // Picks the first seed in 0..999 for which one float draw followed by Random.Range(1,
        // 101), an integer from 1 to 100 because the upper bound is exclusive, lands exactly on
        // the crit chance.
        int seed = Enumerable.Range(0, 1000).First(i => { Random.InitState(i); Random.Range(0f, 1f); return Random.Range(1, 101) == Balancing.GetRougeCritChance(); });
        Random.InitState(seed);
        // The attack coroutine is stepped by hand with MoveNext, so no frames or waits are needed.
        System.Collections.IEnumerator attack = new AttackAction(P).delayedAttack(0, true);
        attack.MoveNext();   // the damage and crit rolls
        attack.MoveNext();   // the blow lands
        // The crit shows as a damage popup whose text starts with CRIT.
        Assert.Contains(EngineHost.AllGameObjects, o => o.GetComponent<DamagePopup>() is DamagePopup d && d.damageText.text.StartsWith("CRIT"));
    }

    [Fact]
    public void CrossbowShootsAnEnemy()
    {
        Session s = Start();
        Enemy enemy = AnEnemy();
        P.equippedWeapon = ItemFactory.GetRandomCrossbow(1);
        // The weapon mode is copied from the crossbow so that a click shoots instead of striking.
        P.weaponMode = P.equippedWeapon.weaponMode;
        P.AddToInventory(ItemFactory.GetCrossbowArrow(5));
        // Ammunition is counted over all AMMO stacks in the inventory.
        int arrows = P.inventory.Where(i => i != null && i.itemType == Item.AMMO).Sum(i => i.stackCount);
        PutNear(enemy.transform.position, 1);
        Click(s, enemy.transform.position);
        // One shot uses up exactly one arrow.
        Assert.Equal(arrows - 1, P.inventory.Where(i => i != null && i.itemType == Item.AMMO).Sum(i => i.stackCount));
    }

    [Fact] // an enemy's wand casts and hits count as the enemies' magic, not the player's
    public void EnemyWandCastsCountAsEnemyMagic()
    {
        Session s = Start();
        Statistics stats = P.sessionManager.statistics;
        Enemy enemy = AnEnemy();
        PutNear(enemy.transform.position, 3);
        foreach (Item wand in new[] { ItemFactory.GetFreezingWand(), ItemFactory.GetFireballWand(), ItemFactory.GetLightningWand() })
        {
            long casts = stats.enemyMagicAttacks;
            // Emptying the inventory leaves the wand as the enemy's only item.
            System.Array.Clear(enemy.inventory);
            enemy.AddToInventory(wand);
            // Skips up to 20 turns until the enemies' magic count rises by one.
            for (int i = 0; i < 20 && stats.enemyMagicAttacks == casts; i++)
                s.Run("press SkipButton");
            Assert.Equal(casts + 1, stats.enemyMagicAttacks);
            if (wand.specialType != Item.LIGHTNING)   // a chain hops on to enemies, which count as the player's hits
                Assert.Equal(0, stats.magicHits);
        }
        // The player never cast a spell himself, and at least one enemy spell hit.
        Assert.Equal(0, stats.magicAttacks);
        Assert.True(stats.enemyMagicHits > 0);
    }

    [Fact]
    public void PickingUpLootByClickAndButtonStacks()
    {
        Session s = Start();
        // One potion is already held, so picking up the drops stacks the count to 2 and then 3.
        P.AddToInventory(ItemFactory.GetSmallHealthPotion());
        Item first = ItemFactory.GetSmallHealthPotion(), second = ItemFactory.GetSmallHealthPotion();
        P.DropLoot(first);
        // Gives the drop a second of game time before it is picked up.
        s.Run("wait 1");
        Click(s, first.position);
        Assert.Equal(2, Count(first.itemName));
        P.DropLoot(second);
        s.Run("wait 1");
        // The second drop is picked up with LootButton, without clicking it.
        s.Run("press LootButton");
        Assert.Equal(3, Count(first.itemName));
    }

    [Fact]
    public void ALockedChestOpensOnlyWithItsKeyAndDropsItsItems()
    {
        Session s = Start();
        AbstractRoom room = Terrain.abstractRooms.First(r => r.chests.Count > 0);
        Chest chest = room.chests[0];
        // Forces the lock so that the first click below meets a locked chest.
        chest.locked = true;
        PutNear(chest.position, 1);
        int loot = Terrain.abstractRooms.Sum(r => r.loot.Count);
        // Without the key, a click leaves the chest closed.
        Click(s, chest.position);
        Assert.False(chest.open);
        // The key is tied to the current stage and to this chest's unique id.
        P.AddToInventory(ItemFactory.GetChestKey(StageManager.currentStage, chest.uniqueId));
        Click(s, chest.position);
        Assert.True(chest.open);
        // An opened chest leaves the room's chest list, and its items are added to the loot.
        Assert.DoesNotContain(chest, room.chests);
        Assert.True(Terrain.abstractRooms.Sum(r => r.loot.Count) > loot);
        Assert.Equal(3, chest.content.Select(i => (i.position.x, i.position.z)).Distinct().Count());   // each item on a tile of its own
    }

    [Fact]
    public void ALockedDoorOpensOnlyWithItsKey()
    {
        Session s = Start();
        AbstractRoom room = Terrain.abstractRooms.First(r => r.doorLeftInstance != null);
        room.doorLeftLocked = true;
        Vector3 door = room.doorLeftInstance.transform.position;
        PutNear(door, 1);
        Click(s, door);
        Assert.False(room.doorLeftOpen);
        // A door key is tied to the stage and to the room's grid position.
        P.AddToInventory(ItemFactory.GetDoorKey(StageManager.currentStage, room.x, room.y));
        Click(s, door);
        Assert.True(room.doorLeftOpen);
    }

    [Fact]
    public void SteppingOnATrapHurts()
    {
        Session s = Start();
        Vector3 at = P.transform.position;
        // Places a bear trap one cell along +x from the player's cell; the one-second wait lets
        // PlaceTrap finish.
        P.StartCoroutine(P.sessionManager.PlaceTrap(new Vector3(Mathf.Floor(at.x) + 1, 1, Mathf.Floor(at.z)), ItemFactory.GetBearTrap(1, 1)));
        s.Run("wait 1");
        // The walk two cells along +x crosses the trap cell.
        s.Run("click " + ((int)at.x + 2) + " " + (int)at.z);
        Assert.True(P.health < 100);
    }

    [Fact]
    public void TheHatchBuildsStageOneAndSavesAndTheLadderGoesBack()
    {
        Session s = Start();
        Vector3 hatch = Terrain.downStairs.position;
        // Stands one cell south of the hatch, so the click on the hatch reaches it.
        Put(hatch.x, hatch.z - 1);
        // The click's output shows the new stage's title.
        Assert.Contains("Stage 1", Click(s, hatch));
        Assert.Equal(1, StageManager.currentStage);
        // The save file's first line holds the stage number.
        Assert.StartsWith("1\n", File.ReadAllText(SavePath));
        Assert.Equal(10, RoomOf(P.transform.position).roomType);
        // The new stage keeps the scene's special rooms, and the enemy lists hold only its enemies.
        Assert.Contains(Terrain.abstractRooms, r => r.roomType == 16);
        // Every tank enemy the generator lists is present and belongs to a room that has a chunk.
        Assert.All(P.dungeonGenerator.interiourGenerator.tanks, e => Assert.True(e != null && e.parent.chunk != null));
        // The up stairs lead back to stage 0.
        Assert.Contains("Stage 0", Click(s, Terrain.upStairs.position));
        Assert.Equal(0, StageManager.currentStage);
    }

    [Fact]
    public void ASecondRunContinuesTheSavedStagePlayerAndLevel()
    {
        Session s = Start();
        Vector3 hatch = Terrain.downStairs.position;
        Put(hatch.x, hatch.z - 1);
        Click(s, hatch);
        // One step along +x, so the saved position differs from where a new stage places the
        // player.
        s.Run("click " + ((int)P.transform.position.x + 1) + " " + (int)P.transform.position.z);
        P.AddToInventory(ItemFactory.GetLevelupPotion());
        AbstractRoom room = Terrain.abstractRooms.First(r => r.doorLeftInstance != null);
        room.doorLeftLocked = true;
        // Saves explicitly, so the potion and the locked door are written to the save.
        P.sessionManager.dungeonGenerator.interiourGenerator.saveGameManager.saveGame();
        Vector3 position = P.transform.position;
        int rooms = Terrain.abstractRooms.Count, doors = Doors(), items = P.inventory.Count(i => i != null);
        // Resets the static stage, so the next Start can only reach stage 1 by reading the save.
        StageManager.currentStage = 0;

        // After this call, P and Terrain refer to the second session's player and dungeon.
        Session second = Start();
        Assert.Equal(1, StageManager.currentStage);
        Assert.Equal(position, P.transform.position);
        Assert.Equal(items, P.inventory.Count(i => i != null));
        Assert.Equal(1, Count("Levelup-Potion"));
        Assert.Equal(rooms, Terrain.abstractRooms.Count);
        Assert.Equal(doors, Doors());
        // a locked door stays locked, and its key (already in the saved level) is not handed out again
        AbstractRoom loaded = Terrain.abstractRooms.Single(r => r.x == room.x && r.y == room.y);
        Assert.True(loaded.doorLeftLocked && loaded.doorLeftInstance != null);
        Assert.Empty(P.sessionManager.dungeonGenerator.interiourGenerator.keys);
        // loaded loot lies in its room and stays hidden with an unexplored one
        Assert.All(Terrain.abstractRooms.SelectMany(r => r.loot), l => Assert.Equal(l.room.chunk.gameObject.activeSelf, l.itemModel.activeInHierarchy));
        // an enemy from the save (a melee one, its room shown as opening its door leaves it) walks to the player and attacks him
        Enemy enemy = Enemies().First(e => !e.isDead && e.weaponMode == 0
            && e.inventory.All(i => i == null || i.itemType != Item.WAND && i.itemType != Item.THROWABLE));
        enemy.parent.chunk.gameObject.SetActive(true);
        PutNear(enemy.transform.position, 3);
        string fight = "";
        // Keeps skipping for up to 20 turns until the enemy is both hurting the player and
        // standing beside him.
        for (int i = 0; i < 20 && (P.health == P.maxHealth || !Beside(enemy)); i++)
            fight += second.Run("press SkipButton");
        // None of the fight turns may print an exception.
        Assert.DoesNotContain("Exception", fight);
        Assert.True(Beside(enemy));
        Assert.True(P.health < P.maxHealth);
    }

    [Fact] // a continued enemy wears its gear again (a mage its wand), and with a crossbow shoots from range
    public void AContinuedEnemyWearsItsGearAndShootsItsCrossbowFromRange()
    {
        Start();
        Enemy enemy = AnEnemy();
        // The inventory is cleared so that only the worn crossbow and torso decide how this enemy
        // looks and fights.
        System.Array.Clear(enemy.inventory);
        enemy.equippedWeapon = ItemFactory.GetRandomCrossbow(1);
        enemy.equippedArmor = ItemFactory.GetLeatherTorso(1);
        // The mage is taken from another room than the crossbow enemy.
        Enemy mage = Enemies().First(e => !e.isDead && e.parent != enemy.parent);
        System.Array.Clear(mage.inventory);
        mage.equippedWeapon = null;
        mage.AddToInventory(ItemFactory.GetFireballWand());
        // After reloading, the enemies are new objects, so the two are found again by the tiles
        // they stood on.
        string tile = Tile(enemy), mageTile = Tile(mage);
        P.sessionManager.dungeonGenerator.interiourGenerator.saveGameManager.saveGame();

        Session second = Start();
        // Single requires that exactly one loaded enemy stands on each of the two tiles.
        Enemy loaded = Enemies().Single(e => Tile(e) == tile), loadedMage = Enemies().Single(e => Tile(e) == mageTile);
        loaded.parent.chunk.gameObject.SetActive(true);
        loadedMage.parent.chunk.gameObject.SetActive(true);
        Assert.Contains("hand_r/weapon_crossbow", Worn(second, loaded));
        Assert.Contains("m_leather_torso", Worn(second, loaded));
        Assert.Contains("hand_r/artifact_wand_fire", Worn(second, loadedMage));
        // Hides the mage's room again, so that the player's damage below is taken to come from the
        // crossbow enemy.
        loadedMage.parent.chunk.gameObject.SetActive(false);
        PutNear(loaded.transform.position, 3);
        bool beside = false;
        for (int i = 0; i < 20 && P.health == P.maxHealth; i++)
        {
            second.Run("press SkipButton");
            beside |= Beside(loaded);
        }
        // The player was hurt without the enemy ever standing beside him, so the damage came from
        // a ranged shot.
        Assert.False(beside);
        Assert.True(P.health < P.maxHealth);
    }

    [Fact]
    public void StageKindTwoHoldsARingAmongItsLoot()
    {
        Session s = Start();
        // Sets the stage to 2 before GenerateButton, so the build uses stage 2's rules.
        StageManager.currentStage = 2;
        s.Run("press GenerateButton");
        Assert.Contains(Terrain.abstractRooms.SelectMany(r => r.loot), i => i.specialType == Item.RING);
    }

    [Fact]
    public void DeathDeletesTheSaveAndShowsGameOver()
    {
        Session s = Start();
        Assert.True(File.Exists(SavePath));
        // With only 1 health left, any hit is fatal.
        P.health = 1;
        PutNear(AnEnemy().transform.position, 1);
        string output = "";
        for (int i = 0; i < 30 && !P.isDead; i++)
            output += s.Run("press SkipButton");
        Assert.True(P.isDead);
        // Dying deletes the save file.
        Assert.False(File.Exists(SavePath));
        Assert.Contains("GameOverText: Game Over", output);
    }

    [Fact]
    public void WhileTheMapShowsWorldClicksAreIgnored()
    {
        Session s = Start();
        Vector3 start = P.transform.position;
        // While the map is shown, a world click leaves the player in place; a second press hides
        // the map, and clicks move the player again.
        s.Run("press MapButton");
        s.Run("click " + ((int)start.x + 2) + " " + (int)start.z);
        Assert.Equal(start, P.transform.position);
        s.Run("press MapButton");
        s.Run("click " + ((int)start.x + 2) + " " + (int)start.z);
        Assert.NotEqual(start, P.transform.position);
    }

    [Fact]
    public void RegenerateBuildsTheStageAnewWithoutSavingAndEndsTheFight()
    {
        Session s = Start();
        PutNear(AnEnemy().transform.position, 1);
        for (int i = 0; i < 10 && P.enemies.Count == 0; i++)
            s.Run("press SkipButton");
        Assert.NotEmpty(P.enemies);
        // The save is deleted first, so the check below shows that Generate writes none.
        File.Delete(SavePath);
        GameObject oldLadder = Terrain.upStairs.model;
        s.Run("press GenerateButton");
        // Compared with == so that a destroyed object counts as null, as UnityEngine.Object's
        // equality does.
        Assert.True(oldLadder == null);
        Assert.NotNull(Terrain.upStairs.model);
        Assert.Equal(10, RoomOf(P.transform.position).roomType);
        Assert.False(File.Exists(SavePath));
        // Generating a new stage ends the fight, so the enemy list is empty and the attack button
        // is hidden.
        Assert.Empty(P.enemies);
        Assert.False(Session.Find("AttackButton").activeSelf);
    }

    [Fact] // a path that stops short of its target, asked for on the unit's own cell, is refused without an exception
    public void AStopShortPathToTheUnitsOwnCellIsRefused()
    {
        Start();
        Node at = P.pathAI.currentNode;
        AIPath path = P.pathAI.organizer.FindPath(new AstarPathfinding.PathRequest(new Vector3(at.x_pos, at.y_pos, at.z_pos), P.pathAI, null, true));
        Assert.False(P.pathAI.SetPath(path));
    }

    [Fact] // a key is placed outside its own room; with only that room's loot points left it is not placed, and the build ends
    public void AKeyWithOnlyItsOwnRoomsLootPointsLeftIsNotPlaced()
    {
        Start();
        AbstractRoom room = RoomOf(P.transform.position);
        // Clears every loot point and adds one at (25, 1, 5) in the player's start room, which is
        // also the key's own room.
        foreach (AbstractRoom r in Terrain.abstractRooms) r.lootPoints.Clear();
        room.lootPoints.Add(new LootPoint { parent = room, position = new Vector3(25, 1, 5) });
        InteriourGenerator interiour = P.dungeonGenerator.interiourGenerator;
        // The door key for the start room, which may not be placed inside that room.
        Item key = ItemFactory.GetDoorKey(StageManager.currentStage, room.x, room.y);
        interiour.keys.Add(key);
        // generateLoot runs on a task with a 5-second limit, so a placement loop that never ends
        // fails the test instead of hanging it.
        Assert.True(System.Threading.Tasks.Task.Run(interiour.generateLoot).Wait(5000));
        Assert.DoesNotContain(key, Terrain.abstractRooms.SelectMany(r => r.loot));
    }

    [Fact] // a bomb hurts no one more than its centre damage, and bomb and voodoo doll stop at an orc in the way
    public void ABombAndADollStopAtAnOrcInTheWay()
    {
        Session s = Start();
        // Walks to (25, 2), so both orcs below stand in a line along +z, with the blocker at z 4
        // closer than the target at z 7.
        s.Run("click 25 2");
        Enemy blocker = Orc(25, 4), target = Orc(25, 7);
        blocker.Freeze(10, null); target.Freeze(10, null);
        s.Run("press SkipButton");   // the orcs join the turns
        Use(s, Give(ItemFactory.GetBomb(1, 1)));
        // The bomb is thrown at the target's tile but stops at the blocker, which leaves the
        // target at full health.
        s.Run("click " + Tile(target));
        Assert.Equal(100, target.health);
        Assert.InRange(blocker.health, 95, 99);   // the bomb's centre damage is 5

        // Give returns the item's slot index, which the check at the end of the test uses to read
        // the doll's stack.
        int doll = Give(ItemFactory.GetPoisonDoll(1));
        Use(s, doll);
        // The doll's use on the blocked target is refused with "Not possible", no poison effect is
        // attached and the doll is not used up.
        Assert.Contains("Not possible", s.Run("click " + Tile(target)));
        Assert.DoesNotContain(target.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("PoisonedEffect"));
        Assert.Equal(1, P.inventory[doll].stackCount);
    }

    [Fact] // a hammer hit that chains costs one attack, paid when the chain ends
    public void AChainedHammerHitCostsOneAttack()
    {
        Session s = Start();
        Enemy orc = Orc(23, 4);
        orc.Freeze(10, null);   // a frozen target is always hit
        Item hammer = ItemFactory.getLightningHammer(1);
        hammer.legendaryEffectChance = 101;   // the chain always follows the hit
        P.equippedWeapon = hammer;
        // Melee mode with plenty of energy, so the cost can be read directly from the energy that
        // is left.
        P.weaponMode = GameCharacter.MELEE_MODE;
        P.energyLevel = 1000;
        s.Run("click " + Tile(orc));
        Assert.True(orc.health < 100);
        // One mCost plus the hammer's drain, paid a single time even though the chain hits again.
        Assert.Equal(1000 - Action.mCost - hammer.energyDrain, P.energyLevel);
    }

    [Fact]
    public void GoingUpFromStageZeroStaysAtStageZero()
    {
        Session s = Start();
        // Taking the up stairs on stage 0 shows stage 0 again.
        Assert.Contains("Stage 0", Click(s, Terrain.upStairs.position));
        Assert.Equal(0, StageManager.currentStage);
    }
}
