/*
 * Builds the dungeon test scene in code. It creates the prefab templates, one GameManager object
 * holding every manager component, two cameras, the player, the HUD and a loading screen, then
 * links them all by assigning fields. The managers reach each other only through those fields, so
 * each component is created before any line that assigns it. BuildHud and BuildPlayerMenu fill the
 * canvas and hand the player and session the UI objects they use. Enemy gives every enemy prefab
 * the same Character setup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Prefabs;

/// <summary>
/// The scene "TestGeneratorScene" as the Unity scene held it: managers, cameras, the player, its HUD and
/// the prefabs the code instantiates or loads from Resources, every field wired as the inspector did.
/// </summary>
public static class DungeonScene
{
    public static void Build()
    {
        // ---- prefabs (project assets) ----
        Material atlas = (Material)Resources.Load("tilemap", typeof(Material));
        Chunk chunkFab = Chunk(Prefab("Chunk"), atlas);
        // One popup template is shared: it goes to Character for the player and for each of the
        // seven enemy prefabs.
        DamagePopup popup = DamagePopup();

        // ---- managers ----
        GameObject m = Obj("GameManager");
        // All managers are components of the single object m, and they are tied together by the
        // field assignments in the wiring section.
        SessionManager session = m.AddComponent<SessionManager>();
        StageManager stage = m.AddComponent<StageManager>();
        SavegameManager save = m.AddComponent<SavegameManager>();
        DungeonGeneratorV2 generator = m.AddComponent<DungeonGeneratorV2>();
        DungeonTerrain terrain = m.AddComponent<DungeonTerrain>();
        InteriourGenerator interiour = m.AddComponent<InteriourGenerator>();
        AstarPathfinding pathfinding = m.AddComponent<AstarPathfinding>();
        PoolingSystem pool = m.AddComponent<PoolingSystem>();
        ParticleEffects effects = m.AddComponent<ParticleEffects>();
        Sound sound = m.AddComponent<Sound>();
        ItemFactory itemFactory = m.AddComponent<ItemFactory>();
        Balancing balancing = m.AddComponent<Balancing>();
        EnemyFactory enemyFactory = m.AddComponent<EnemyFactory>();
        NpcFactory npcFactory = m.AddComponent<NpcFactory>();
        RewardGenerator rewards = m.AddComponent<RewardGenerator>();
        GeneratorToggle toggle = m.AddComponent<GeneratorToggle>();
        m.AddComponent<AudioSource>();

        // ---- cameras: the game camera first, so that it is Camera.main ----
        GameObject cam = Obj("GameCam", null, new Vector3(0f, 30f, 0f));
        Camera gameCam = cam.AddComponent<Camera>();
        cam.AddComponent<RtsCamera>();
        CameraSwitcher switcher = cam.AddComponent<CameraSwitcher>();
        Camera mapCam = Obj("MapCam", null, new Vector3(0f, 100f, 0f)).AddComponent<Camera>();
        // The map camera starts disabled, so only the game camera renders until
        // switcher.SwitchCamera (the MapButton handler in BuildHud) changes that.
        mapCam.enabled = false;
        switcher.gameCam = gameCam;
        switcher.mapCam = mapCam;

        // ---- the player ----
        GameObject playerObj = Obj("Player");
        Player player = Character<Player>(playerObj, popup);
        // Character must have already filled player.pathAI, because its organizer is assigned
        // straight away.
        player.pathAI.organizer = pathfinding;
        // The chained assignment starts the player at full health: both values are 100.
        player.health = player.maxHealth = 100;
        player.maxExp = 12;
        player.level = 1;
        player.hasHair = true;
        player.speed = 100;
        player.sessionManager = session;
        player.dungeonTerrain = terrain;
        player.dungeonGenerator = generator;
        player.stageManager = stage;
        player.pathfinding = pathfinding;
        player.pool = pool;
        player.playerControlCam = gameCam;

        // ---- UI ----
        Obj("EventSystem").AddComponent<EventSystem>();
        Canvas canvas = Canvas("Canvas");
        Transform ui = canvas.transform;
        BuildHud(ui, session, player, switcher, stage, toggle);
        // The loading screen and its bar and text are built here but disabled; they are given to
        // the generator further down.
        GameObject loading = Obj("LoadingCanvas", ui);
        Image progress = Image("ProgressBar", loading.transform);
        Text loadingText = Text("LoadingText", loading.transform);
        loading.SetActive(false);
        // The image that PlayerMenu.Build returns becomes the session's inventorySprite; being
        // active means the menu is open.
        session.inventorySprite = BuildPlayerMenu(ui, session, player);

        // ---- wiring ----
        session.playerCh = player;
        session.pathFinding = pathfinding;
        session.gameCam = gameCam;
        session.dungeonTerrain = terrain;
        session.stageManager = stage;
        session.itemFactory = itemFactory;
        session.balancing = balancing;
        session.uiCanvas = canvas;
        session.cameraSwitcher = switcher;
        session.pool = pool;
        session.dungeonGenerator = generator;
        session.enemyFactory = enemyFactory;
        session.npcFactory = npcFactory;
        session.statistics = GameStatistics;

        terrain.chunkFab = chunkFab;
        // The preview object gets the IgnoreRaycast layer before its Chunk is attached, as the
        // editor's previews do.
        GameObject preview = Obj("DestinationPreview");
        preview.layer = IgnoreRaycast;
        terrain.destinationPreviewChunk = Chunk(preview, atlas);
        terrain.interiourGenerator = interiour;
        terrain.dungeonGenerator = generator;
        terrain.pathfinding = pathfinding;
        terrain.sessionManager = session;

        generator.dungeonTerrain = terrain;
        generator.interiourGenerator = interiour;
        generator.sessionManager = session;
        generator.loadingScreenCanvas = loading;
        generator.loadingScreenText = loadingText;
        generator.progressBar = progress;
        generator.gridSize = 5;
        generator.roomNumber = 8;
        generator.MAZE_CHANCE = 50;
        // Of the three special rooms, the special loot room and the small boss room are requested
        // and the NPC room is not, even though npcFactory is wired.
        generator.needsSpecialLootRoom = true;
        generator.needsSmallBossRoom = true;
        generator.needsNpcRoom = false;
        generator.fakeCulling = true;
        generator.player = playerObj.transform;

        interiour.dungeonTerrain = terrain;
        interiour.sessionManager = session;
        interiour.stageManager = stage;
        interiour.saveGameManager = save;
        interiour.pathfinding = pathfinding;
        interiour.chunkFab = chunkFab;

        pathfinding.terrain = terrain;
        pathfinding.dungeonGenerator = generator;
        pathfinding.sessionManager = session;

        pool.sessionManager = session;
        pool.dungeonGenerator = generator;
        pool.particleEffects = effects;
        pool.sound = sound;
        pool.crossbowAmmo = Prefab("bolt");
        pool.shurikenAmmo = Prefab("shuriken");
        pool.bombAmmo = Prefab("bomb");
        pool.bearTrapAmmo = Prefab("bear_trap");
        pool.magicTrapAmmo = Prefab("magic_trap");
        // Both trap prefabs get a MeshRenderer and an Animator. This loop must run before the next
        // line, whose GetComponent<Animator> would otherwise return null for the magic trap.
        foreach (GameObject trap in new[] { pool.bearTrapAmmo, pool.magicTrapAmmo }) { trap.AddComponent<MeshRenderer>(); trap.AddComponent<Animator>(); }
        pool.magicTrapAmmo.AddComponent<MagicTrap>().animator = pool.magicTrapAmmo.GetComponent<Animator>();

        effects.bombExplosion = Prefab("BombExplosion");
        effects.teleportEffect = Prefab("TeleportEffect");
        effects.fireball = Prefab("Fireball");
        effects.fireExplosion = Prefab("FireExplosion");
        effects.lightningBall = Prefab("LightningBall");
        effects.lightningExplosion = Prefab("LightningExplosion");
        effects.iceBall = Prefab("IceBall");
        effects.iceExplosion = Prefab("IceExplosion");
        effects.iceBlock = Prefab("IceBlock");
        // The ice block is the only effect prefab given a component of its own, a legacy
        // Animation.
        effects.iceBlock.AddComponent<Animation>();
        effects.poisonEffect = Prefab("PoisonEffect");
        effects.weaknessEffect = Prefab("WeaknessEffect");
        effects.poisonedEffect = Prefab("PoisonedEffect");
        effects.weakenedEffect = Prefab("WeakenedEffect");
        effects.levelUpEffect = Prefab("LevelUpEffect");
        effects.bloodEffect = Prefab("BloodEffect");
        effects.absorbedEffect = Prefab("AbsorbedEffect");
        effects.deathEffect = Prefab("DeathEffect");
        effects.specialLootEffect = Prefab("SpecialLootEffect");

        enemyFactory.sessionManager = session;
        // Each enemy prefab is named after its model, and Enemy copies that name into enemyName.
        enemyFactory.orcEnemyPrefab = Enemy("orc", popup);
        enemyFactory.orcBossPrefab = Enemy("orc_boss", popup);
        enemyFactory.skeletonEnemyPrefab = Enemy("skeleton", popup);
        enemyFactory.skeletonBossPrefab = Enemy("skeleton_boss", popup);
        enemyFactory.beastEnemyPrefab = Enemy("beast", popup);
        enemyFactory.vampireEnemyPrefab = Enemy("vampire", popup);
        enemyFactory.mageEnemyPrefab = Enemy("mage", popup);

        GameObject trader = Prefab("trader", "trader");
        npcFactory.traderFab = trader.AddComponent<Trader>();
        BoxCollider traderBox = trader.AddComponent<BoxCollider>();
        // The box is centred one unit up with a height of 2, so it spans from y 0 to y 2, and 0.4
        // to each side horizontally.
        traderBox.center = new Vector3(0f, 1f, 0f);
        traderBox.size = new Vector3(0.8f, 2f, 0.8f);
        // The trader gets the default male body rig. The returned controller is not kept, since
        // the trader reaches it as a component.
        EquipmentRig.Add(trader);

        toggle.stageManager = stage;
        stage.sessionManager = session;
        stage.rewardGenerator = rewards;
        save.sessionManager = session;

        // Models the code loads by name and clicks: doors (collider on the root, locks as children),
        // chests (collider on a child), stairs (collider on the root).
        Vector3 doorCenter = new Vector3(0f, 1f, 0f), doorSize = new Vector3(4.2f, 3f, 1.2f);
        // Every door uses the same box: centre y 1 and height 3 give a span from y −0.5 to y 2.5,
        // which is 4.2 wide and 1.2 deep.
        Model("door_normal", doorCenter, doorSize);
        foreach (string door in new[] { "door_locked", "door_orc_boss", "door_skeleton_boss" })
        {
            GameObject d = Model(door, doorCenter, doorSize);
            // Only the three locked door kinds get the lock_f and lock_b children. door_normal has
            // none.
            Obj("lock_f", d.transform);
            Obj("lock_b", d.transform);
        }
        // The chest alone passes true, matching the note above that its collider sits on a child.
        Model("chest", new Vector3(0f, 0.5f, 0f), Vector3.one, true);
        // The hatch box runs from y 0 to y 0.5, and the ladder box below runs from y 0 to y 2.
        Model("hatch", new Vector3(0f, 0.25f, 0f), new Vector3(1f, 0.5f, 1f));
        Model("ladder", new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 1f));

        // Activate comes after every field of the scene has been assigned.
        Activate();
    }

    static Enemy Enemy(string name, DamagePopup popup)
    {
        // Every enemy shares an awareDistance of 10. Only the prefab name differs between them.
        Enemy enemy = Character<Enemy>(Prefab(name, name), popup);
        enemy.enemyName = name;
        enemy.awareDistance = 10f;
        return enemy;
    }

    /// <summary>The HUD: bars, the fight button with the enemy count, loot pickup, skip turn, map, stage
    /// title and the game-over canvas; buttons call what the inspector named.</summary>
    static void BuildHud(Transform ui, SessionManager session, Player player, CameraSwitcher switcher, StageManager stage, GeneratorToggle toggle)
    {
        // The HUD object is a child of the canvas. The player keeps it and each bar, label and
        // button placed on it.
        GameObject hud = Obj("HUD", ui);
        player.HUD = hud;
        player.healthBar = Image("HealthBar", hud.transform);
        player.expBar = Image("ExpBar", hud.transform);
        player.enemyCountSprite = Image("EnemyCount", hud.transform);
        // The count label is parented to the enemy-count image rather than to the HUD, and the
        // loot icon and count below are likewise parented to the loot button.
        player.enemyCountLabel = Text("EnemyCountLabel", player.enemyCountSprite.transform);
        player.attackEnemyButton = Button("AttackButton", hud.transform, player.AttackFirstEnemy);
        player.lootPickupButton = Button("LootButton", hud.transform, player.PickUpNearbyLoot);
        player.lootIconSprite = Image("LootIcon", player.lootPickupButton.transform);
        player.lootPickupCount = Text("LootCount", player.lootPickupButton.transform);
        // The loot button starts hidden, so it is not shown when the scene opens.
        player.lootPickupButton.gameObject.SetActive(false);
        Button("SkipButton", hud.transform, player.WaitOneTurn);
        Button("MapButton", hud.transform, switcher.SwitchCamera);
        // The generate and editor buttons are placed on the canvas itself, outside the HUD object.
        Button("GenerateButton", ui, toggle.ToggleGeneration);
        Button("EditorButton", ui, toggle.StartEditor);
        stage.stageTitle = Text("StageTitle", ui);
        // The stage title starts hidden, and StageManager holds the reference.
        stage.stageTitle.gameObject.SetActive(false);

        GameObject gameOver = Obj("GameOverCanvas", ui);
        Text("GameOverText", gameOver.transform, "Game Over");
        // The game-over canvas starts inactive, and the player keeps it in gameOverCanvas.
        gameOver.SetActive(false);
        player.gameOverCanvas = gameOver;
    }

    /// <summary>Hook for the player menu (inventory, equipment, attributes, trader): returns the
    /// Image whose being active means "menu open" (SessionManager.inventorySprite).</summary>
    static Image BuildPlayerMenu(Transform ui, SessionManager session, Player player)
    {
        // Building the menu is left entirely to PlayerMenu.Build, whose returned image is passed
        // straight back.
        return PlayerMenu.Build(ui, session, player);
    }
}
