/*
 * Checks the room editor scene by typing commands into a Session and then reading the set files,
 * the PlayerPrefs and the editor's chunks. The tests cover room-set files, the rooms in them,
 * blocks, objects, walk marks and models, and the dungeon that the TestSet button builds from an
 * edited set. NewSet, Room and Save chain together: a set is created, then selected and loaded,
 * then a room is added, edited and saved, and finally read back out of the file through a fresh
 * RoomSet. Set files live in FileUtils.ROOM_SET_DIR, so each step sees the file as the previous
 * step left it. In every grid check, a cell dragged or clicked at world (x, z) is read at map[x,
 * 1, z + 1].
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The room editor ("BlockWorld"): one test per job, then the rules the jobs rest on.
public class BlockWorldTests : TestBase
{
    /// <summary>
    /// Runs the lines one after another and joins their outputs, so that a single Contains call can
    /// search everything those commands printed.
    /// </summary>
    static string Do(Session s, params string[] lines) => string.Concat(lines.Select(s.Run));
    /// <summary>
    /// Returns the chunk's own byte grid, indexed [x, y, z], so later edits also show up in an
    /// array that a test fetched earlier.
    /// </summary>
    static byte[,,] Map(string chunk) => Get<Chunk>(chunk).map;
    /// <summary>
    /// Reads the raw text of the set file, which shows what was last written to disk rather than
    /// what the editor currently holds.
    /// </summary>
    static string SetFile(string name) => File.ReadAllText(FileUtils.ROOM_SET_DIR + "/" + name);
    /// <summary>
    /// Parses the file into a fresh RoomSet each time it is called, so lists such as ROOM_1L
    /// reflect only rooms that have already been written.
    /// </summary>
    static RoomSet Set(string name) { RoomSet set = new RoomSet(); set.CreateSetFromString(SetFile(name)); return set; }

    /// <summary>
    /// The six numbers are stored in the file in this order, and RoomSets_CreateSelectLoadDelete
    /// reads them back as 10, 0, 2, 4, 5, 1.
    /// </summary>
    static string NewSet(Session s, string name) => Do(s, "type SetName " + name, "type TileSize 10", "type WalkHeight 0",
        "type CorridorWidth 2", "type WallBlock 4", "type CornerBlock 5", "type FloorBlock 1", "press LoadCreateSet");

    // The floor of a new 10-wide room surely covers tiles x 3..6, z 2..5 (Chunk.initializeRoom's smallest inner area).
    static string Tile(int i) => (3 + i % 4) + " " + (2 + i / 4);

    // A set "Keep" loaded for editing with a new room of TYPE loaded in the editor.
    Session Room(string type = "StartRoom")
    {
        Session s = Start("BlockWorld");
        NewSet(s, "Keep");
        // Pressing Keep.txt selects the file, so the second LoadCreateSet loads the set instead of
        // creating one; RoomsTool comes first because only the window of the last tool pressed is
        // shown.
        Do(s, "press Keep.txt", "press LoadCreateSet", "press RoomsTool", "press Add" + type);
        return s;
    }

    // Saves the room loaded in the editor into the set file and returns its text.
    static string Save(Session s, string key = "StartRoom_0")
    {
        // Once the key's row is selected and that room is the loaded one, LoadSaveRoom saves it;
        // reading the entry back from the file proves that the save reached the disk.
        Do(s, "press RoomsTool", "press " + key, "press LoadSaveRoom");
        return Set("Keep.txt").GetRoomString(key);
    }

    [Fact]
    public void RoomSets_CreateSelectLoadDelete()
    {
        Session s = Start("BlockWorld");
        // With only two fields filled in, creating the set reports a FormatException in the
        // output, and the check below shows that no Half.txt is left behind.
        string failed = Do(s, "type SetName Half", "type TileSize 10", "press LoadCreateSet");
        Assert.Contains("FormatException", failed);
        Assert.False(File.Exists(FileUtils.ROOM_SET_DIR + "/Half.txt"));
        NewSet(s, "Keep");
        // Creating a second set adds a row for its file, whose label reads Gone.txt.
        Assert.Contains("SetRowLabel: Gone.txt", NewSet(s, "Gone"));
        // The set file's fields are split on '§', and fields 17 to 22 hold the numbers typed in
        // NewSet.
        Assert.Equal(new[] { 10, 0, 2, 4, 5, 1 }, SetFile("Keep.txt").Split('§').Skip(17).Take(6).Select(int.Parse));
        // Selecting an existing set's row turns the create button into Load and fills the form
        // from the file, as TileSize showing 10 confirms.
        Assert.Contains("LoadCreateSetLabel: Load", Do(s, "press Keep.txt"));
        Assert.Equal("10", Get<InputField>("TileSize").text);
        Assert.Contains("Set successfully created from String", Do(s, "press LoadCreateSet"));
        // Loading a set records its file name in PlayerPrefs.
        Assert.Equal("Keep.txt", PlayerPrefs.GetString(SetIO.LOADED_SET_KEY));
        // Deleting the selected set removes its file, which leaves Keep.txt as the only file in
        // the folder.
        Do(s, "press Gone.txt", "press DeleteSet");
        Assert.Equal(new[] { "Keep.txt" }, FileUtils.ListFilesInDirectory(FileUtils.ROOM_SET_DIR));
    }

    [Fact]
    public void Rooms_AddLoadSaveDelete()
    {
        Session s = Room("StartRoom");
        // Adding a room writes it to the set file at once, without any save step.
        Do(s, "press AddRoom1L");
        Assert.Single(Set("Keep.txt").ROOM_1L);
        // The label changes to Save Room once StartRoom_0 has been loaded, because the selected
        // row is now the loaded room.
        Assert.Contains("LoadSaveRoomLabel: Save Room", Do(s, "press StartRoom_0", "press LoadSaveRoom"));
        // WorldTerrain.ToString() is the room's text; matching the file entry shows that loading
        // the room changed nothing.
        Assert.Equal(Set("Keep.txt").GetRoomString("StartRoom_0"), Get<WorldTerrain>("WorldTerrain").ToString());
        Do(s, "press SpawnsTool", "drag-world 3 3 3 3");
        // After a spawn point is placed, saving writes exactly the terrain's new text.
        Assert.Equal(Get<WorldTerrain>("WorldTerrain").ToString(), Save(s));
        Do(s, "press Room1L_0", "press DeleteRoom");
        // Deleting the only 1L room empties field 2 of the file, while the start room stays.
        Assert.Equal("", SetFile("Keep.txt").Split('§')[2]);
        Assert.Single(Set("Keep.txt").START_ROOM);
    }

    [Fact] // deleting the loaded room leaves none loaded, so the room that takes over its name is not offered for saving;
           // loading it after the list was rebuilt (no row clicked since) makes it the loaded room
    public void DeletingTheLoadedRoomLeavesNoRoomLoaded()
    {
        Session s = Room("Room1L");
        // Room1L_1 is added, then Room1L_0 is saved and deleted; the room that remains now takes
        // the name Room1L_0, and the last press only selects it.
        Do(s, "press AddRoom1L", "press Room1L_0", "press LoadSaveRoom", "press DeleteRoom", "press Room1L_0");
        Assert.Single(Set("Keep.txt").ROOM_1L);
        Assert.Equal("Load Room", Get<Text>("LoadSaveRoomLabel").text);
        Do(s, "press RoomsTool", "press LoadSaveRoom");
        Assert.Equal("Save Room", Get<Text>("LoadSaveRoomLabel").text);
    }

    [Fact]
    public void Blocks_AddRemoveHeightCancel()
    {
        Session s = Room();
        // The box spans world x 3..4 and z 2..3, so code 4 fills map[3..4, 1, 3..4] in a single
        // layer and leaves y 2 empty.
        Do(s, "press BlocksTool", "press Block4", "drag-world 3 2 4 3");
        byte[,,] map = Map("RoomChunk");
        Assert.Equal(new byte[] { 4, 4, 4, 4, 0 }, new[] { map[3, 1, 3], map[4, 1, 3], map[3, 1, 4], map[4, 1, 4], map[3, 2, 3] });
        // Scrolling with Shift held raises the build height by one, so the next single-cell drag
        // stacks two blocks at [6, 1..2, 6] and leaves y 3 empty.
        Do(s, "hold LeftShift", "scroll 1", "release LeftShift", "drag-world 6 5 6 5");
        Assert.Equal(new byte[] { 4, 4, 0 }, new[] { map[6, 1, 6], map[6, 2, 6], map[6, 3, 6] });
        // A click on a built cell, unlike a drag, clears it here, while the neighbour at [4, 1, 3]
        // keeps its block.
        Do(s, "click 3 2");
        Assert.Equal(new byte[] { 0, 0, 4 }, new[] { map[3, 1, 3], map[3, 2, 3], map[4, 1, 3] });
        Do(s, "hold LeftAlt", "drag-world 5 4 6 4", "release LeftAlt");
        Assert.Equal(0, map[5, 1, 5]);
    }

    [Fact] // a box reaching past the room builds its cells inside the room
    public void BuildDrag_PastTheRoomsEdge_BuildsTheCellsInside()
    {
        Session s = Room();
        // World z 7..9 becomes map z 8..10, and row 10 lies past the 10-wide map, yet the cells
        // inside the map, such as [7, 3, 9] and [9, 3, 8], are still built.
        Do(s, "press BlocksTool", "press Block7", "drag-world 7 7 9 9");
        byte[,,] map = Map("RoomChunk");
        Assert.Equal(new byte[] { 7, 7, 7 }, new[] { map[7, 3, 9], map[8, 3, 9], map[9, 3, 8] });
    }

    [Fact] // only a drag begun on the terrain builds, and its release over a panel still ends it
    public void BuildDrag_BuildsOnlyFromItsOwnStart()
    {
        Session s = Room();
        Do(s, "press BlocksTool", "press Block7");
        // With the bird camera off, this drag does not begin on the terrain, so it must build
        // nothing.
        Get<Camera>("BirdCam").enabled = false;
        Do(s, "drag-world 6 5 6 5");
        Get<Camera>("BirdCam").enabled = true;
        Assert.Equal(0, Map("RoomChunk")[6, 1, 6]);
        // Here the drag starts over the terrain at cell (3, 2) and is released while the pointer
        // is over a panel, which builds map[3, 1, 3] and ends the drag.
        Input.SetMousePosition(new Vector3(3.5f, 2.5f, 0f));
        s.Run("wait 0.1");
        Input.SetMouseButton(0, true);
        s.Run("wait 0.1");
        EventSystem.SetPointerOverGameObject(true);
        Input.SetMouseButton(0, false);
        s.Run("wait 0.1");
        EventSystem.SetPointerOverGameObject(false);
        // If the earlier drag had not ended, this one would form a box from (3, 2) to (6, 5); the
        // check that [5, 1, 5] stays 0 shows it did end.
        Do(s, "drag-world 6 5 6 5");
        byte[,,] map = Map("RoomChunk");
        Assert.Equal(new byte[] { 7, 7, 0 }, new[] { map[3, 1, 3], map[6, 1, 6], map[5, 1, 5] });
    }

    [Fact]
    public void Objects_PlaceEachKindAndRemoveOne()
    {
        Session s = Room();
        string[] kinds = { "Ladder", "Hatch", "SpawnPoint", "LootPoint", "Chest", "EndBoss", "SmallBoss", "Trader", "Npc", "SpecialLoot" };
        // No object kind has been pressed yet, and this drag places a spawn point, which is what
        // objects[6, 1, 6] is checked against.
        Do(s, "press SpawnsTool", "drag-world 6 5 6 5");
        // Kind i is placed on Tile(i); for example, i = 5 (EndBoss) goes to world (4, 3), which is
        // read back at objects[4, 1, 4].
        for (int i = 0; i < kinds.Length; i++) Do(s, "press " + kinds[i], "drag-world " + Tile(i) + " " + Tile(i));
        // Cell (5, 3) is Tile(6), where the SmallBoss stands, so its code 7 reads 0 in the check
        // below.
        Do(s, "click 5 3");
        byte[,,] objects = Map("ObjectChunk");
        Assert.Equal(ObjectPlacementMode.SPAWN_POINT, objects[6, 1, 6]);
        // Kinds are checked in list order, so the object codes run from 1 to 10 in the same order
        // as the kinds array.
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 0, 8, 9, 10 }, Enumerable.Range(0, 10).Select(i => objects[3 + i % 4, 1, 3 + i / 4]));
    }

    [Fact]
    public void WalkArea_MarkAndClear()
    {
        Session s = Room();
        Do(s, "press WalkAreaTool");
        Assert.True(Session.Find("WalkAreaChunk").activeInHierarchy);
        // Each drag marks y 1..3 of its cell's column, and the click at (5, 4) clears that column
        // again (y 2 and y 3 are checked).
        Do(s, "drag-world 4 4 4 4", "drag-world 5 4 5 4", "click 5 4");
        byte[,,] marks = Map("WalkAreaChunk");
        Assert.Equal(new byte[] { 1, 1, 1, 0, 0 }, new[] { marks[4, 1, 5], marks[4, 2, 5], marks[4, 3, 5], marks[5, 2, 5], marks[5, 3, 5] });
        // Switching to another tool hides the walk-area chunk.
        Do(s, "press BlocksTool");
        Assert.False(Session.Find("WalkAreaChunk").activeInHierarchy);
    }

    [Fact]
    public void Models_PlaceRotateRemove()
    {
        Session s = Room();
        // Two scroll steps with LeftAlt held turn the table before it is placed; the barrel is
        // placed unturned at (3, 3).
        Do(s, "press ModelsTool", "press Barrel", "drag-world 3 3 3 3", "press Table", "hold LeftAlt", "scroll 1", "scroll 1",
            "release LeftAlt", "drag-world 5 5 5 5");
        WorldTerrain terrain = Get<WorldTerrain>("WorldTerrain");
        Assert.Equal(new[] { "barrel", "table" }, terrain.models.Select(m => m.modelName));
        // A model sits at the centre of its cell at height 1, so cell (5, 5) gives (5.5, 1, 5.5).
        Assert.Equal(new Vector3(5.5f, 1f, 5.5f), terrain.models[1].instantiatedModel.transform.position);
        // A click on a model's cell removes that model.
        Do(s, "click 3 3");
        Assert.Equal("table", terrain.models.Single().modelName);
        // The record reads as name, rotation x y z w, position and scale, ending in '|'; a y of
        // 0.7071 means a 90° turn about y, and that turn came from the two Alt-scroll steps.
        Assert.EndsWith("#table;0;0.7071068;0;0.7071067;5.5;1;5.5;1;1;1|", Save(s));
    }

    [Fact]
    public void ToolWindows_OneOpenWithItsTool()
    {
        Session s = Start("BlockWorld");
        string[] windows = { "SetsWindow", "RoomsWindow", "BlocksWindow", "SpawnsWindow", "ModelsWindow", "WalkAreaWindow" };
        string[] tools = { "SetsTool", "RoomsTool", "BlocksTool", "SpawnsTool", "ModelsTool", "WalkAreaTool" };
        for (int i = 0; i < tools.Length; i++)
        {
            s.Run("press " + tools[i]);
            Assert.Equal(new[] { windows[i] }, windows.Where(w => Session.Find(w).activeSelf));
            // From BlocksTool onwards, exactly one of the four placement behaviours is enabled,
            // namely the one belonging to the pressed tool; for example, i = 4 enables only
            // ModelPlacementMode.
            if (i >= 2)
                Assert.Equal(new[] { i == 2, i == 3, i == 4, i == 5 }, new Behaviour[] { Get<BuildMode>("BuildMode"), Get<ObjectPlacementMode>("ObjectPlacementMode"),
                    Get<ModelPlacementMode>("ModelPlacementMode"), Get<WalkAreaMode>("WalkAreaMode") }.Select(b => b.enabled));
        }
        // Opening the walk-area tool selects the non-walkable mark.
        Assert.Equal(WalkAreaMode.NON_WALKABLE, Get<WalkAreaMode>("WalkAreaMode").currentObjectType);
        s.Run("press HideTools");
        Assert.DoesNotContain(windows, w => Session.Find(w).activeSelf);
    }

    [Fact]
    public void TestSet_TheDungeonIsBuiltFromTheEditedSet()
    {
        // Copies the game's default room set into Keep.txt, so the dungeon built below uses a
        // complete set whose start room the test edits.
        Directory.CreateDirectory(FileUtils.ROOM_SET_DIR);
        File.Copy(Resources.Folder + "/" + StageManager.DEFAULT_ROOM_SET + ".txt", FileUtils.ROOM_SET_DIR + "/Keep.txt");
        Session s = Start("BlockWorld");
        Do(s, "press Keep.txt", "press LoadCreateSet", "press RoomsTool", "press StartRoom_0", "press LoadSaveRoom",
            "press WalkAreaTool", "drag-world 5 3 5 3");
        string room = Save(s);
        // TestSet builds a dungeon from the loaded set, and its player's stage manager holds the
        // saved room text as the only start room.
        s.Run("press TestSet");
        Player player = SessionManager.playerCharacter;
        Assert.Equal(room, player.stageManager.currentRoomSet.START_ROOM.Single());
        // The start room is the one holding the up stairs, and its chunk's position is the offset
        // added to editor cells in the checks below.
        Vector3 origin = player.dungeonTerrain.abstractRooms.Single(r => r.upStairs != null).chunk.transform.position;
        AstarPathfinding pathfinding = player.pathfinding;
        // The cell marked at world (5, 3) in the editor is blocked at origin + (5, 3) in the
        // dungeon, while its neighbour at (4, 3) is still walkable.
        Assert.False(pathfinding.IsBlockWalkable((int)origin.x + 5, 1, (int)origin.z + 3));
        Assert.True(pathfinding.IsBlockWalkable((int)origin.x + 4, 1, (int)origin.z + 3));
        // EditorButton returns to the editor, whose set list shows Keep.txt again.
        Assert.Contains("SetRowLabel: Keep.txt", s.Run("press EditorButton"));
        Assert.NotNull(Session.Find("WorldTerrain"));
    }

    // ---- rules ----

    // A saved room loads back into the editor as it was: blocks, objects, walk marks and models.
    [Fact]
    public void SavedRoom_LoadsBackUnchanged()
    {
        Session s = Room();
        Do(s, "press BlocksTool", "press Block7", "drag-world 3 2 4 2", "press SpawnsTool", "press Chest", "drag-world 4 4 4 4",
            "press WalkAreaTool", "drag-world 6 5 6 5", "press ModelsTool", "press Torch", "drag-world 5 3 5 3");
        string saved = Save(s);
        // Loading an empty room clears the models, so the reload below has to rebuild every one of
        // them from the saved text.
        Do(s, "press AddEmptyRoom");
        Assert.Empty(Get<WorldTerrain>("WorldTerrain").models);
        Do(s, "press StartRoom_0", "press LoadSaveRoom");
        Assert.Equal(saved, Get<WorldTerrain>("WorldTerrain").ToString());
        // The drag over world x 3..4 at z 2 put code 7 in map[3..4, 1, 3].
        Assert.Equal(7, Map("RoomChunk")[4, 1, 3]);
        // The torch placed at (5, 3) is rebuilt at its cell's centre.
        Assert.Equal(new Vector3(5.5f, 1f, 3.5f), Get<WorldTerrain>("WorldTerrain").instantiatedModels.Single().transform.position);
    }

    // Each object code (and model) the editor writes becomes that object in the dungeon room, on the tile it was placed on.
    [Fact]
    public void SavedRoom_ObjectsAreReadByDungeonTerrain()
    {
        Session s = Room();
        string[] kinds = { "Ladder", "Hatch", "SpawnPoint", "LootPoint", "Chest", "EndBoss", "SmallBoss", "Trader", "Npc", "SpecialLoot" };
        Do(s, "press SpawnsTool");
        for (int i = 0; i < kinds.Length; i++) Do(s, "press " + kinds[i], "drag-world " + Tile(i) + " " + Tile(i));
        Do(s, "press ModelsTool", "press Barrel", "drag-world " + Tile(10) + " " + Tile(10));
        string room = Save(s);
        // A bare DungeonTerrain gets the chunk size 10 and the editor's room chunk as the chunk it
        // builds from.
        DungeonTerrain dungeon = new GameObject("Dungeon").AddComponent<DungeonTerrain>();
        dungeon.chunkSize = 10;
        dungeon.chunkFab = Get<Chunk>("RoomChunk");
        AbstractRoom r = new AbstractRoom();
        // The room is added at grid (1, 2), so with chunk size 10 its cells are offset by 10 in x
        // and 20 in z.
        dungeon.addChunk(room, 1, 2, MatrixUtils.rotation.IDENTITY, r);
        // Tile i shifted by the chunk offset; for example, i = 5 gives (10 + 4, 1, 20 + 3) = (14,
        // 1, 23).
        Vector3 At(int i) => new Vector3(10 + 3 + i % 4, 1, 20 + 2 + i / 4);
        Assert.Equal(new[] { At(0), At(1), At(2), At(3), At(4), At(5), At(6), At(7), At(8), At(9) },
            new[] { r.upStairs.position, r.downStairs.position, r.spawnPoints.Single().position, r.lootPoints.Single().position,
                r.chestPoints.Single().position, r.endBossSpawnPoint.position, r.smallBossSpawnPoint.position, r.traderSpawnPoint.position,
                r.npcSpawnPoint.position, r.specialLootPoints.Single().position });
        // The no-walk area covers the whole 10-wide room.
        Assert.Equal(10, r.noWalkArea.width);
        // The barrel was placed at Tile(10), world (5, 4), so it lands at (15.5, 1, 24.5).
        Assert.Equal(At(10) + new Vector3(0.5f, 0, 0.5f), r.models.Single().instantiatedModel.transform.position);   // a model too, centred
    }

    // Each room type gets door openings on its own sides only.
    [Fact]
    public void AddedRooms_OpenOnTheirTypesSides()
    {
        Session s = Room("Room2LB");
        foreach (string type in new[] { "StartRoom", "Room2LR", "Room3LBR", "Room4TRBL", "EmptyRoom" }) Do(s, "press Add" + type);
        RoomSet set = Set("Keep.txt");
        string Sides(string key)
        {
            Chunk c = Get<Chunk>("RoomChunk");
            c.CreateFromString(set.GetRoomString(key).Split('#')[0]);
            // Looks at the floor-level cell in the middle of each edge, top [5, 1, 9], right [9,
            // 1, 5], bottom [5, 1, 0] and left [0, 1, 5], where 0 means open; Split('#')[0] keeps
            // only the block text that comes before the models.
            return (c.map[5, 1, 9] == 0 ? "T" : "") + (c.map[9, 1, 5] == 0 ? "R" : "") + (c.map[5, 1, 0] == 0 ? "B" : "") + (c.map[0, 1, 5] == 0 ? "L" : "");
        }
        // StartRoom opens only to the top, and EmptyRoom opens nowhere.
        Assert.Equal(new[] { "BL", "T", "RL", "RBL", "TRBL", "" },
            new[] { "Room2LB_0", "StartRoom_0", "Room2LR_0", "Room3LBR_0", "Room4TRBL_0", "EmptyRoom_0" }.Select(Sides));
    }
}
