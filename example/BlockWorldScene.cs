using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Prefabs;

/// <summary>
/// The room editor scene "BlockWorld" as the Unity scene held it: the top-down camera, the terrain
/// being edited, the four tools with their previews, and the tool menu with its six windows, every
/// field and button wired as the inspector did.
/// </summary>
public static class BlockWorldScene
{
    public static void Build()
    {
        // ---- prefabs (project assets) ----
        Material atlas = (Material)Resources.Load("tilemap", typeof(Material));
        Chunk chunkFab = Chunk(Prefab("Chunk"), atlas);
        foreach (string model in new[] { "barrel", "table", "torch" }) BlockModel(model);

        // ---- camera and event system: the bird's-eye camera is Camera.main ----
        Camera birdCam = Obj("BirdCam", null, new Vector3(10f, 40f, 10f)).AddComponent<Camera>();
        Obj("EventSystem").AddComponent<EventSystem>();

        // ---- the room being edited; its chunks stay at the origin ----
        WorldTerrain terrain = Obj("WorldTerrain").AddComponent<WorldTerrain>();
        terrain.chunk = Chunk(Obj("RoomChunk", terrain.transform), atlas);
        terrain.objectChunk = Chunk(Obj("ObjectChunk", terrain.transform), atlas);
        terrain.walkAreaChunk = Chunk(Obj("WalkAreaChunk", terrain.transform), atlas);
        terrain.walkAreaChunk.gameObject.SetActive(false);

        // ---- the tools, each with its preview on the Ignore Raycast layer ----
        BuildMode build = Obj("BuildMode").AddComponent<BuildMode>();
        build.birdCam = birdCam;
        build.terrain = terrain;
        build.buildingPreviewChunk = Preview("BuildingPreviewChunk", atlas);
        build.deletePreviewChunk = Preview("DeletePreviewChunk", atlas);
        build.buildChunkFab = chunkFab;
        build.deletePreviewFab = chunkFab;
        build.tools = build.gameObject.AddComponent<BuildingTools>();

        ModelPlacementMode modelMode = Obj("ModelPlacementMode").AddComponent<ModelPlacementMode>();
        modelMode.birdCam = birdCam;
        modelMode.terrain = terrain;
        modelMode.enabled = false;

        ObjectPlacementMode objectMode = Obj("ObjectPlacementMode").AddComponent<ObjectPlacementMode>();
        WalkAreaMode walkMode = Obj("WalkAreaMode").AddComponent<WalkAreaMode>();
        foreach (ObjectPlacementMode mode in new[] { objectMode, walkMode })
        {
            mode.birdCam = birdCam;
            mode.terrain = terrain;
            mode.previewChunk = Preview(mode.name + "PreviewChunk", atlas);
            mode.enabled = false;
        }

        // ---- the tool menu and its windows; the sets window is open ----
        Transform ui = Canvas("Canvas").transform;
        BuildingMenu menu = Add<BuildingMenu>(ui.gameObject);
        menu.terrain = terrain;
        menu.buildMode = build;
        menu.modelMode = modelMode;
        menu.objectPlacementMode = objectMode;
        menu.walkAreaMode = walkMode;
        Button("SetsTool", ui, menu.showLoadSaveSetsWindow, "Sets");
        Button("RoomsTool", ui, menu.showLoadSaveRoomsWindow, "Rooms");
        Button("BlocksTool", ui, menu.showBlocksWindow, "Blocks");
        Button("SpawnsTool", ui, menu.showSpawnsWindow, "Spawns");
        Button("ModelsTool", ui, menu.showModelWindow, "Models");
        Button("WalkAreaTool", ui, menu.showWalkAreaWindow, "Walk area");
        Button("HideTools", ui, menu.hideWindows, "Hide");
        menu.loadSaveSetsWindow = Image("SetsWindow", ui);
        menu.loadSaveRoomsWindow = Image("RoomsWindow", ui);
        menu.blocksWindow = Image("BlocksWindow", ui);
        menu.spawnsWindow = Image("SpawnsWindow", ui);
        menu.objectsWindow = Image("ModelsWindow", ui);
        menu.walkAreaWindow = Image("WalkAreaWindow", ui);

        // Sets window: the set list, the form and its two buttons.
        Transform sets = menu.loadSaveSetsWindow.transform;
        SetIO setIO = sets.gameObject.AddComponent<SetIO>();
        setIO.setList = Add<GridLayoutGroup>(Obj("SetList", sets));
        SetButton setRow = ListRow<SetButton>("SetRow");
        setRow.GetComponent<Button>().onClick.AddListener(setRow.selectSet);
        setIO.setListElementPrefab = setRow.image;
        SetButton addSet = ListRow<SetButton>("AddSetButton", "Add set");
        addSet.GetComponent<Button>().onClick.AddListener(addSet.showAddSetMask);
        setIO.addSetButtonPrefab = addSet.gameObject;
        setIO.nameField = Field("SetName", sets);
        setIO.tileSizeField = Field("TileSize", sets);
        setIO.walkHeightField = Field("WalkHeight", sets);
        setIO.corridorWidthField = Field("CorridorWidth", sets);
        setIO.wallBlockField = Field("WallBlock", sets);
        setIO.cornerBlockField = Field("CornerBlock", sets);
        setIO.floorBlockField = Field("FloorBlock", sets);
        setIO.saveLoadButtonText = Label(Button("LoadCreateSet", sets, setIO.LoadCreateSet, "Create"));
        Button("DeleteSet", sets, setIO.DeleteSet, "Delete");

        // Rooms window: the room list, the selected room and its buttons.
        Transform rooms = menu.loadSaveRoomsWindow.transform;
        RoomIO roomIO = rooms.gameObject.AddComponent<RoomIO>();
        menu.roomIO = roomIO;
        setIO.roomIO = roomIO;
        roomIO.terrain = terrain;
        roomIO.roomList = Add<GridLayoutGroup>(Obj("RoomList", rooms));
        roomIO.setListElementPrefab = ListRow<Image>("RoomHeader");
        RoomButton addRoom = ListRow<RoomButton>("AddRoomRow", "ADD Room", "Add");
        addRoom.GetComponent<Button>().onClick.AddListener(addRoom.addRoom);
        roomIO.addListElementPrefab = addRoom.image;
        RoomButton roomRow = ListRow<RoomButton>("RoomRow");
        roomRow.GetComponent<Button>().onClick.AddListener(roomRow.selectRoom);
        roomIO.roomListElementPrefab = roomRow.image;
        roomIO.selectedRoomText = Text("SelectedRoom", rooms, "No room selected");
        roomIO.saveLoadButtonText = Label(Button("LoadSaveRoom", rooms, roomIO.LoadSaveGame, "Load Room"));
        Button deleteRoom = Button("DeleteRoom", rooms, null, "Delete");
        RoomButton deleteRoomButton = deleteRoom.gameObject.AddComponent<RoomButton>();
        deleteRoomButton.saveIO = roomIO;
        deleteRoom.onClick.AddListener(deleteRoomButton.DeleteRoom);

        // Blocks window: the palette, one slot per sprite of the tile sheet.
        Transform blocks = menu.blocksWindow.transform;
        BlockPopulator populator = blocks.gameObject.AddComponent<BlockPopulator>();
        populator.buildMode = build;
        populator.blockGrid = Add<GridLayoutGroup>(Obj("BlockGrid", blocks));
        populator.blockScrollBar = Add<Scrollbar>(Obj("BlockScrollbar", blocks));
        BlockSlot slot = ListRow<BlockSlot>("BlockSlot", null);
        slot.GetComponent<Button>().onClick.AddListener(slot.setBlock);
        populator.blockSlotPrefab = slot.image;

        // Spawns window: a button per object type.
        Transform spawns = menu.spawnsWindow.transform;
        spawns.gameObject.AddComponent<ObjectPlacementPanel>();
        Button("Ladder", spawns, () => objectMode.SetObjectType(ObjectPlacementMode.UPSTAIRS), "Ladder");
        Button("Hatch", spawns, () => objectMode.SetObjectType(ObjectPlacementMode.DOWNSTAIRS), "Hatch");
        Button("SpawnPoint", spawns, () => objectMode.SetObjectType(ObjectPlacementMode.SPAWN_POINT), "Spawn point");
        Button("LootPoint", spawns, () => objectMode.SetObjectType(ObjectPlacementMode.LOOT_POINT), "Loot point");
        Button("Chest", spawns, () => objectMode.SetObjectType(ObjectPlacementMode.CHEST), "Chest");
        Button("EndBoss", spawns, () => objectMode.SetObjectType(ObjectPlacementMode.END_BOSS), "End boss");
        Button("SmallBoss", spawns, () => objectMode.SetObjectType(ObjectPlacementMode.SMALL_BOSS), "Small boss");
        Button("Trader", spawns, () => objectMode.SetObjectType(ObjectPlacementMode.TRADER), "Trader");
        Button("Npc", spawns, () => objectMode.SetObjectType(ObjectPlacementMode.NPC), "NPC");
        Button("SpecialLoot", spawns, () => objectMode.SetObjectType(ObjectPlacementMode.SPECIAL_LOOT), "Special loot");

        // Models window: a button per model.
        Transform models = menu.objectsWindow.transform;
        foreach (string model in new[] { "barrel", "table", "torch" })
        {
            Button button = Button(char.ToUpper(model[0]) + model.Substring(1), models, null, model);
            ModelButton modelButton = button.gameObject.AddComponent<ModelButton>();
            modelButton.modelName = model;
            modelButton.scale = 1f;
            modelButton.modelPM = modelMode;
            button.onClick.AddListener(modelButton.SelectModel);
        }

        // Test the set in the dungeon scene.
        GeneratorToggle toggle = Obj("GeneratorToggle").AddComponent<GeneratorToggle>();
        Button("TestSet", ui, toggle.StartTestEnvironment, "Test set");

        foreach (Image window in new[] { menu.loadSaveRoomsWindow, menu.blocksWindow, menu.spawnsWindow, menu.objectsWindow, menu.walkAreaWindow })
            window.gameObject.SetActive(false);
        Activate();
    }

    static Chunk Preview(string name, Material material)
    {
        Chunk preview = Chunk(Obj(name, null, new Vector3(0f, 200f, 0f)), material);
        preview.gameObject.layer = IgnoreRaycast;
        return preview;
    }

    static InputField Field(string name, Transform parent) => Add<InputField>(Obj(name, parent));

    static Text Label(Button button) => button.GetComponentInChildren<Text>();

    /// <summary>A list row prefab NAME: an Image with a Button and T (its image field set), a label,
    /// and a RowName so that its clones can be pressed by what they stand for.</summary>
    static T ListRow<T>(string name, string label = "", string prefix = "") where T : Component
    {
        GameObject go = Prefab(name);
        Image image = go.AddComponent<Image>();
        if (typeof(T) != typeof(Image)) go.AddComponent<Button>();
        if (label != null) Text(name + "Label", go.transform, label);
        go.AddComponent<RowName>().prefix = prefix;
        T row = Add<T>(go);
        if (row is SetButton s) s.image = image;
        if (row is RoomButton r) r.image = image;
        if (row is BlockSlot b) b.image = image;
        return row;
    }

    /// <summary>A model prefab NAME: a unit box with a mesh collider (the placement preview turns its
    /// mesh colliders off, so that its own casts miss it).</summary>
    static void BlockModel(string name)
    {
        GameObject go = Prefab(name, name);
        Mesh mesh = new Mesh();
        Vector3[] v = new Vector3[8];
        for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) - 0.5f, (i >> 1 & 1), (i >> 2 & 1) - 0.5f);
        int[] t = { 0, 1, 3, 0, 3, 2, 4, 6, 7, 4, 7, 5, 0, 4, 5, 0, 5, 1, 2, 3, 7, 2, 7, 6, 0, 2, 6, 0, 6, 4, 1, 5, 7, 1, 7, 3 };
        for (int i = 0; i < t.Length; i += 3)   // each triangle faces outward
            if (Vector3.Dot(Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]), v[t[i]] - new Vector3(0f, 0.5f, 0f)) < 0)
                (t[i + 1], t[i + 2]) = (t[i + 2], t[i + 1]);
        mesh.vertices = v;
        mesh.triangles = t;
        go.AddComponent<MeshFilter>().mesh = mesh;
        go.AddComponent<MeshRenderer>();
        go.AddComponent<MeshCollider>().sharedMesh = mesh;
    }
}

/// <summary>
/// Host aid, not part of the game: the player tells list rows apart by their labels, so each clone of
/// a row prefab is named after what it stands for (a set file, a room key, PREFIX + a room type, Block
/// + the block type) and `press NAME` reaches it.
/// </summary>
public class RowName : MonoBehaviour
{
    public string prefix = "";

    void Start()
    {
        SetButton set = GetComponent<SetButton>();
        RoomButton room = GetComponent<RoomButton>();
        BlockSlot slot = GetComponent<BlockSlot>();
        name = name.Replace("(Clone)", "");
        if (set != null && set.setName != null) name = set.setName;
        if (room != null) name = prefix + room.roomName;
        if (slot != null) name = "Block" + (slot.block + 1);
    }
}
