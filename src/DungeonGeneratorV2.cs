/*
 * Builds a random dungeon on a gridSize by gridSize grid of AbstractRoom cells and keeps it
 * playable. CreateNewDungeon places a start room at the bottom middle and grows rooms depth-first
 * through open doors using findRightRoom and placeRoom. It restarts itself until RequirementsMet
 * passes. generateDungeon then instantiates filler chunks on a border grid one cell larger on each
 * side, then the room chunks, locks, doors and the interior. During play, Update swaps each room's
 * chunk with its filler as rooms are revealed, while the door helpers translate between grid sides
 * and each room's rotated template sides.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text;

//This Script generates a random dungeon levels
public class DungeonGeneratorV2 : MonoBehaviour {
    /// <summary>
    /// Resource names of door prefabs loaded with Resources.Load. Only GenerateLeftDoor picks the
    /// locked or boss variant; the other sides always load DOOR_NORMAL.
    /// </summary>
    string DOOR_NORMAL = "door_normal";
    string DOOR_LOCKED = "door_locked";
    string ORC_BOSS_DOOR = "door_orc_boss";
    string SKELETON_BOSS_DOOR = "door_skeleton_boss";

    /// <summary>
    /// Resource names of door materials, one for each level 1 to 5 returned by Balancing.GetLevel;
    /// see GetDoorMat.
    /// </summary>
    string PRISON_DOOR_MAT = "doors_prison";
    string CASTLE_DOOR_MAT = "doors_castle";
    string CAVE_DOOR_MAT = "doors_cave";
    string CRYPT_DOOR_MAT = "doors_crypt";
    string MAGESCHOOL_DOOR_MAT = "doors_school";

    /// <summary>
    /// Room type codes stored in AbstractRoom.roomType and mapped to a template list in
    /// selectRoomMatrix. In the unrotated template frame, InstantiateDoors gives Room1L a left
    /// door, Room2LR left and right, Room2LB left and bottom, Room3LBR left, bottom and right, and
    /// Room4TRBL all four. placeRoom then rotates the template onto the real sides.
    /// </summary>
    const int Room1L = 0;
    const int Maze2LR = 1;
    const int Room2LR = 2;
    const int Maze2LB = 4;
    const int Room2LB = 5;
    const int Maze3LBR = 6;
    const int Room3LBR = 7;
    const int Maze4TRLB = 8;
    const int Room4TRBL = 9;
    const int StartRoom = 10;
    const int EndRoom = 11;
    const int EndBossRoom = 12;
    const int TraderRoom = 13;
    const int SmallBossRoom = 14;
    const int NpcRoom = 15;
    const int SpecialLootRoom = 16;
    /// <summary>
    /// Percent threshold for taking a Maze template over the Room template. placeRoom draws rnd
    /// from 1 to 100 and takes the maze when rnd &lt; MAZE_CHANCE, so 70 wins on 69 of 100 draws.
    /// </summary>
    public int MAZE_CHANCE = 70;

    public RoomSet set;
    public DungeonTerrain dungeonTerrain;
    public InteriourGenerator interiourGenerator; 

    /// <summary>
    /// Layout grid indexed [x, y], with y + 1 being the top neighbor. Cells start as blank
    /// AbstractRooms from initialize and become final in findRightRoom; the start cell is instead
    /// replaced outright by CreateNewDungeon.
    /// </summary>
    public AbstractRoom[,] grid;
    /// <summary>
    /// Filler grid two cells wider and taller than grid and offset by one: index [i, j] holds the
    /// filler for grid cell (i - 1, j - 1), so it also covers a one-cell ring outside the layout.
    /// Update shows a filler chunk wherever that cell's room is not revealed.
    /// </summary>
    public AbstractRoom[,] emptyRoomGrid;

    /// <summary>
    /// Side length of the layout grid; with 5 the start room sits at x = 2, y = 0.
    /// </summary>
    public int gridSize = 5;
    /// <summary>
    /// roomCount counts cells finalized by findRightRoom, so it excludes the start room. roomNumber
    /// is the target: once roomCount reaches it, every door chance drops to 0 and growth stops.
    /// </summary>
    public int roomCount = 0;
    public int roomNumber = 0;
    /// <summary>
    /// Number of layout doors that point to cells not yet built. findRightRoom adds one per new
    /// open door and subtracts one per door that joins an already final neighbor. The chance
    /// functions return 100 while it is 1 or less, so growth does not die out early.
    /// </summary>
    int openDoors = 0;

    public Transform player;
    /// <summary>
    /// Set once generateDungeon has instantiated every room and door; Update does nothing before
    /// it.
    /// </summary>
    public bool buildFinished = false;
    /// <summary>
    /// True once placeRoom has turned a one-door cell into the stage exit; later one-door cells
    /// become requested special rooms or Room1L.
    /// </summary>
    private bool endRoomSet = false;
    /// <summary>
    /// Every Room1L placed, one entry per placement. generateDungeon sets doorLeftLocked on
    /// randomly drawn entries, and the same room can be drawn more than once.
    /// </summary>
    List<AbstractRoom> lockCanditates = new List<AbstractRoom>();

    /// <summary>
    /// Room the player was last found in. Update recomputes visibility only when the player's room
    /// differs from it, and OpenDoor(GameObject, AbstractRoom) sets it to null to force a
    /// recompute.
    /// </summary>
    AbstractRoom actualRoom;
    /// <summary>
    /// Enables the room reveal logic in Update; while false, filler chunks stay as generateDungeon
    /// left them.
    /// </summary>
    public bool fakeCulling = false;

    /// <summary>
    /// doorCount counts door instances made by the Generate*Door methods and is reset after
    /// instantiation. closedDoors counts Room1L placements during layout, then is replaced by the
    /// number of locks to apply.
    /// </summary>
    int doorCount = 0;
    int closedDoors;
    public SessionManager sessionManager;

    /// <summary>
    /// Each flag requests one dead-end room of that kind. placeRoom hands them out in this field
    /// order, and RequirementsMet rejects a layout that lacks a requested one.
    /// </summary>
    public bool needsSpecialLootRoom = false;
    public bool needsSmallBossRoom = false;
    public bool needsNpcRoom = false;

    /// <summary>
    /// Record which requested rooms the current layout received; Clear resets them before a retry.
    /// </summary>
    public bool hasSpecialLootRoom = false;
    public bool hasSmallBossRoom = false;
    public bool hasNpcRoom = false;

    /// <summary>
    /// Loading screen shown while CreateNewDungeon and generateDungeon run. progressBar may be left
    /// unassigned; see RefreshProgress.
    /// </summary>
    public GameObject loadingScreenCanvas;
    public Text loadingScreenText;
    public Image progressBar;

    /// <summary>
    /// Loads the door material for the current stage's level: levels 1 to 5 map to the five
    /// material names. Any other level gives null, which makes ExchangeDoorMaterial leave the
    /// prefab's materials as they are. It is called once per door and loads through Resources each
    /// time.
    /// </summary>
    public Material GetDoorMat() {
        string matName = null;
        switch (Balancing.GetLevel(StageManager.currentStage)) {
            case 1:
                matName = PRISON_DOOR_MAT;
                break;
            case 2:
                matName = CASTLE_DOOR_MAT;
                break;
            case 3:
                matName = CAVE_DOOR_MAT;
                break;
            case 4:
                matName = CRYPT_DOOR_MAT;
                break;
            case 5:
                matName = MAGESCHOOL_DOOR_MAT;
                break;
        }
        if (matName != null) {
            return (Material)Resources.Load(matName, typeof(Material));
        }
        return null;
    }

    /// <summary>
    /// Resets the layout counters and flags and destroys the filler chunks so CreateNewDungeon can
    /// retry. roomNumber and the needs* flags are kept, so a retry aims at the same requirements.
    /// grid and abstractRooms are rebuilt by initialize rather than here.
    /// </summary>
    public void Clear() {
        roomCount = 0;
        openDoors = 0;
        doorCount = 0;
        closedDoors = 0;
        hasSpecialLootRoom = false;
        hasSmallBossRoom = false;
        hasNpcRoom = false;
        buildFinished = false;
        endRoomSet = false;
        lockCanditates.Clear();
        ClearEmptyRoomGrid();
    }

    /// <summary>
    /// Allocates fresh grids for one generation attempt. Each grid cell gets its own coordinates.
    /// Filler cells get coordinates shifted by one, so emptyRoomGrid[0, 0] stands for (-1, -1). The
    /// abstractRooms list is replaced, dropping the rooms of any earlier attempt.
    /// </summary>
    public void initialize(RoomSet roomSet) {
        set = roomSet;
        dungeonTerrain.abstractRooms = new List<AbstractRoom>();

        grid = new AbstractRoom[gridSize, gridSize];
        emptyRoomGrid = new AbstractRoom[gridSize + 2, gridSize + 2];

        for (int i = 0; i < gridSize; i++) {
            for (int j = 0; j < gridSize; j++) {
                grid[i, j] = new AbstractRoom();
                grid[i, j].x = i;
                grid[i, j].y = j;
            }
        }

        for (int i = 0; i < gridSize + 2; i++) {
            for (int j = 0; j < gridSize + 2; j++) {
                emptyRoomGrid[i, j] = new AbstractRoom();
                emptyRoomGrid[i, j].x = i - 1;
                emptyRoomGrid[i, j].y = j - 1;
            }
        }
    }


    /// <summary>
    /// Coroutine that builds the abstract layout and then hands off to generateDungeon. The layout
    /// step itself runs without yielding; only the loading-screen updates wait. The save flag is
    /// passed unchanged to generateDungeon and on to the interior generator.
    /// </summary>
    public IEnumerator CreateNewDungeon(RoomSet roomSet, bool save) {
        loadingScreenCanvas.SetActive(true);
        loadingScreenText.text = "Generating dungeon layout...";
        RefreshProgress(0.3f);

        yield return new WaitForSeconds(0.2f);

        dungeonTerrain.abstractRooms.Clear();

        initialize(roomSet);

        // The start room is built by hand rather than by findRightRoom. It has only a top door,
        // left open so createRoomsAtOpenDoors grows a room above it. It is marked final so no
        // neighbor rewrites it.
        AbstractRoom firstRoom = new AbstractRoom();
        firstRoom.doorTop = true;
        firstRoom.doorTopOpen = true;
        firstRoom.isDefinedFinal = true;

        // Bottom row, middle column; gridSize / 2 is integer division, so both 5 and 4 give x = 2.
        firstRoom.x = Mathf.FloorToInt(gridSize / 2);
        firstRoom.y = 0;
        firstRoom.roomType = StartRoom;

        MatrixUtils.rotation noRotation = MatrixUtils.rotation.IDENTITY;

        placeRoom(firstRoom, StartRoom, noRotation, firstRoom.x, firstRoom.y);

        // Replaces the blank cell with the start room so findRightRoom sees its top door when
        // resolving the cell above.
        grid[firstRoom.x, firstRoom.y] = firstRoom;

        // The start room's top door is the one pending door.
        openDoors = 1;

        createRoomsAtOpenDoors(firstRoom);

        //should really make positive that an end room was placed in the blueprint - some times not
        if (!RequirementsMet()) {
            // A failed layout is discarded entirely. Clear destroys the fillers and resets the
            // counters, then a new coroutine starts over with the same room set and this one ends.
            // Retries continue until a layout passes.
            Clear();
            StartCoroutine(CreateNewDungeon(set, save));
            yield break;
        }

        // During layout the *Open flags meant that a door leads to an unbuilt cell. Clearing them
        // here makes InstantiateDoors, which passes them as generateOpen, create every door
        // closed. From then on the Generate*Door methods reuse these flags as the in-game open
        // state.
        foreach (AbstractRoom room in dungeonTerrain.abstractRooms) {
            room.doorBottomOpen = false;
            room.doorTopOpen = false;
            room.doorLeftOpen = false;
            room.doorRightOpen = false;
        }


        // Camera bounds depend only on gridSize and tileSize, so they can be set before any
        // geometry exists.
        SetCameraBounds(set);

        loadingScreenText.text = "Instantiating level geometry...";
        RefreshProgress(0.5f);
        yield return new WaitForSeconds(0.001f);

        // Runs as a separate coroutine; this one finishes without waiting for it.
        StartCoroutine(generateDungeon(save));
    }

    /// <summary>
    /// Accepts a layout only when all of these hold: an end room was placed, roomCount is at most 5
    /// short of roomNumber, and every requested special room exists. With roomNumber 12, a
    /// roomCount of 7 passes and 6 fails; a roomCount above roomNumber never fails this check.
    /// </summary>
    private bool RequirementsMet() {
        bool ok = endRoomSet;
        if (roomNumber > roomCount && roomNumber - roomCount > 5) {
            ok = false;
        }

        if (needsNpcRoom && !hasNpcRoom) {
            ok = false;
        }
        if (needsSmallBossRoom && !hasSmallBossRoom) {
            ok = false;
        }
        if (needsSpecialLootRoom && !hasSpecialLootRoom) {
            ok = false;
        }
        return ok;
    }

    /// <summary>
    /// Derives camera limits from the grid's extent and hands them, multiplied by 20, to the
    /// RtsCamera component. tileSize is an integer, so the divisions truncate. With tileSize 10 and
    /// gridSize 5 the locals are 25, 5, -30, 0, -5, 20, 50 and 45, giving MinBounds (-600, 0, -100)
    /// and MaxBounds (400, 1000, 900).
    /// </summary>
    public void SetCameraBounds(RoomSet set) {
        float minX = ((gridSize * set.tileSize) / 2);
        float minY = (set.tileSize / 2);
        float minZ = ((-(minX + minY)));

        float maxX = 0;
        float maxY = -minY;
        float maxZ = (minX - minY);

        float maxTop = 50;

        float botZ = (set.tileSize * gridSize) - minY;

        RtsCamera camScript = (RtsCamera)sessionManager.gameCam.GetComponent("RtsCamera");
        camScript.MinBounds = new Vector3(minZ, maxX, maxY) * 20;
        camScript.MaxBounds = new Vector3(maxZ, maxTop, botZ) * 20;
    }

    /// <summary>
    /// Second stage, which turns the layout into scene objects in a fixed order: fillers, room
    /// chunks, locks, then doors. It yields a short wait after each chunk or door batch so the
    /// loading screen keeps updating. Doors need their room's chunk for position, and they must see
    /// doorLeftLocked already set to choose the locked prefab and add a key.
    /// </summary>
    private IEnumerator generateDungeon(bool save = false) {
        //FIRST GENERATE EMPTY ROOMS TO SPARE THE USER FROM LOADING VISIBLE ROOMS
        for (int i = 0; i < gridSize + 2; i++) {
            for (int j = 0; j < gridSize + 2; j++) {
                // Every filler cell, including the outer ring, gets a chunk at grid coordinates (i
                // - 1, j - 1).
                emptyRoomGrid[i, j].chunk = dungeonTerrain.addChunk(GetEmptyMatrix(), i - 1, j - 1, MatrixUtils.rotation.IDENTITY, emptyRoomGrid[i, j]);
                yield return new WaitForSeconds(0.0001f);
            }
        }

        loadingScreenText.text = "Hiding unexplored areas...";
        RefreshProgress(0.7f);

        //THEN GENERATE RELEVAN ROOMS
        for (int i = 0; i < gridSize; i++) {
            for (int j = 0; j < gridSize; j++) {
                // Only cells that placeRoom gave a template matrix are built; unreached cells stay
                // covered by their filler.
                if (grid[i, j].matrix != null) {
                    grid[i, j].chunk = dungeonTerrain.addChunk(grid[i, j].matrix, i, j, grid[i, j].rotation, grid[i, j]);
                    yield return new WaitForSeconds(0.0001f);
                }
            }
        }

        loadingScreenText.text = "Closing the doors...";
        RefreshProgress(0.8f);

        //LOCK SOME ROOMS CONNECTIONS
        closedDoors = Random.Range(0, closedDoors);
        while (closedDoors > 0) {
            // Only the left door is locked, which is the single door of a Room1L template. A
            // candidate drawn twice uses up two of the count but still has one lock.
            lockCanditates[Random.Range(0, lockCanditates.Count)].doorLeftLocked = true;
            closedDoors--;
        }

        //INSTANTIATE THE ROOMS (NEEDS TO BE LOCKED/UNLOCKED)
        for (int i = 0; i < gridSize; i++) {
            for (int j = 0; j < gridSize; j++) {
                if (grid[i, j].matrix != null) {
                    InstantiateDoors(grid[i, j], grid[i, j].chunk.gameObject, grid[i, j].rotation);
                    yield return new WaitForSeconds(0.0001f);
                }
            }
        }
        doorCount = 0;
        buildFinished = true;

        loadingScreenText.text = "Placing loot...";
        RefreshProgress(0.9f);

        // The interior runs as its own coroutine. buildFinished is already set, and the loading
        // screen is hidden after one short wait without waiting for the interior to finish.
        StartCoroutine(interiourGenerator.generateInteriour(save));

        RefreshProgress(1.0f);
        yield return new WaitForSeconds(0.001f);

        loadingScreenCanvas.SetActive(false);
        sessionManager.stageManager.showStageTitle();
    }

    /// <summary>
    /// Creates the doors a room template owns, side by side in its unrotated frame. Types not
    /// listed create none, but a neighbor that owns a door on the shared side still places one
    /// there. Each Generate*Door call skips a side whose neighbor already placed a door facing
    /// back.
    /// </summary>
    public void InstantiateDoors(AbstractRoom room, GameObject roomInstance, MatrixUtils.rotation rotation) {
        Vector3 origin;
        switch (room.roomType) {
            case EndBossRoom:
                origin = roomInstance.transform.position;
                GenerateLeftDoor(origin, room, rotation, room.doorLeftOpen);
                break;
            case Room1L:
                origin = roomInstance.transform.position;
                GenerateLeftDoor(origin, room, rotation, room.doorLeftOpen);
                break;
            case Room2LB:
                origin = roomInstance.transform.position;
                GenerateLeftDoor(origin, room, rotation, room.doorLeftOpen);
                GenerateBottomDoor(origin, room, rotation, room.doorBottomOpen);
                break;
            case Room2LR:
                origin = roomInstance.transform.position;
                GenerateLeftDoor(origin, room, rotation, room.doorLeftOpen);
                GenerateRightDoor(origin, room, rotation, room.doorRightOpen);
                break;
            case Room3LBR:
                origin = roomInstance.transform.position;
                GenerateLeftDoor(origin, room, rotation, room.doorLeftOpen);
                GenerateBottomDoor(origin, room, rotation, room.doorBottomOpen);
                GenerateRightDoor(origin, room, rotation, room.doorRightOpen);
                break;
            case Room4TRBL:
                origin = roomInstance.transform.position;
                GenerateTopDoor(origin, room, rotation, room.doorTopOpen);
                GenerateRightDoor(origin, room, rotation, room.doorRightOpen);
                GenerateBottomDoor(origin, room, rotation, room.doorBottomOpen);
                GenerateLeftDoor(origin, room, rotation, room.doorLeftOpen);
                break;
        }
    }

    /// <summary>
    /// Puts a freshly created door straight into its open state. Every child Animator jumps to the
    /// open state with no blend time. Both lock parts are hidden, but only when lock_f and lock_b
    /// both exist. Unlike the public OpenDoor overloads, it leaves the collider and actualRoom
    /// alone.
    /// </summary>
    private void OpenDoor(GameObject door) {
        Animator[] animators = door.GetComponentsInChildren<Animator>();
        foreach (Animator anim in animators) {
            anim.CrossFade("open", 0.0f);
        }
        Transform lockFront = door.transform.Find("lock_f");
        Transform lockBack = door.transform.Find("lock_b");
        if (lockFront != null && lockBack != null) {
            lockFront.gameObject.SetActive(false);
            lockBack.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Boss door prefab by level: level 1 gets the orc door, and every other level gets the
    /// skeleton door.
    /// </summary>
    private string GetEndBossDoorName(int currentStage) {
		int level = Balancing.GetLevel(currentStage);
        switch (level) {
            case 1:
                return ORC_BOSS_DOOR;
            case 2:
                return SKELETON_BOSS_DOOR;
            default:
                return SKELETON_BOSS_DOOR;
        }
    }

    //function for making left doors from its position, its room it connects to, and its rotation
    private void GenerateLeftDoor(Vector3 basePosition, AbstractRoom room, MatrixUtils.rotation rotation, bool generateOpen) {
        // Finds the neighbor across this room's template left side after rotation, and whether
        // that neighbor already owns a door facing back. A door is built only when none exists, a
        // neighbor is placed there, and it is not the boss room. This is the only side that can be
        // locked. A locked Room1L adds a normal key, and a boss room always becomes locked and
        // adds a boss key; both keys carry the room's grid coordinates.
        AbstractRoom leftNeighbor;
        GameObject alreadyExists = LeftDoorAlreadyExists(room, out leftNeighbor);

        if (alreadyExists == null && leftNeighbor != null && leftNeighbor.roomType != EndBossRoom) {
            // Offset from the room origin to the middle of its unrotated left wall, one unit up;
            // with tileSize 10 it is (0, 1, 4).
            Vector3 offset = new Vector3(0f, 1f, ((set.tileSize / 2) - 1));

            if (room.doorLeftLocked || room.roomType == EndBossRoom) {
                if (room.roomType == EndBossRoom) {
                    interiourGenerator.keys.Add(ItemFactory.GetBossDoorKey(StageManager.currentStage, room.x, room.y));
                    room.doorLeftLocked = true;
                } else {
                    interiourGenerator.keys.Add(ItemFactory.GetDoorKey(StageManager.currentStage, room.x, room.y));
                }
            }
            // Boss rooms load the level's boss door; other rooms load the locked or normal prefab
            // according to doorLeftLocked. If the prefab fails to load, nothing is built and the
            // open flag keeps its previous value.
            UnityEngine.GameObject resource = (GameObject)Resources.Load(room.roomType == EndBossRoom ? GetEndBossDoorName(StageManager.currentStage) : (room.doorLeftLocked ? DOOR_LOCKED : DOOR_NORMAL), typeof(GameObject));
            if (resource != null) {
                doorCount++;

                GameObject newModel = (GameObject)GameObject.Instantiate(resource,
                                                  basePosition + offset,
                                                  Quaternion.identity);

                var rot = newModel.transform.rotation;
                newModel.transform.rotation = new Quaternion(rot.x, rot.y + 180, rot.z, rot.w);

                ExchangeDoorMaterial(newModel);
                room.doorLeftInstance = newModel.transform.root.gameObject;
                room.doorLeftOpen = generateOpen;
                if (generateOpen) {
                    OpenDoor(room.doorLeftInstance);
                }

                //rotacija
                newModel.transform.RotateAround(newModel.transform.position, Vector3.up, 90);
                // The door has just been turned 90 degrees about itself. Now it swings about the
                // room pivot by the room rotation, which carries it to whichever grid side the
                // template left faces. With tileSize 10 the pivot is at (5, 4) in x and z, five
                // units from each of the four door positions (0, 4), (10, 4), (5, 9) and (5, -1).
                Vector3 rotationPoint = new Vector3(basePosition.x + set.tileSize / 2,
                                                    basePosition.y + set.walkableHeight,
                                                    basePosition.z + set.tileSize / 2 - 1);
                newModel.transform.RotateAround(rotationPoint, Vector3.up, GetRotationDegrees(rotation));

                //should be set after rotation

                BlockLeftDoorWalls(room, rotation, leftNeighbor);
            }
        } else {
            // Reached when the neighbor already placed the shared door, when no neighbor is placed
            // that way, or when the neighbor is the boss room. This room owns no door on that
            // side, so the side counts as passable.
            room.doorLeftOpen = true;
        }
    }

    /// <summary>
    /// Same steps as GenerateLeftDoor for the template right side, but always with the normal
    /// prefab and never locked or keyed. The door starts on the far x edge at (tileSize, 1,
    /// tileSize/2 - 1) from the origin and gets the same 90 degree turn before the room rotation.
    /// </summary>
    private void GenerateRightDoor(Vector3 basePosition, AbstractRoom room, MatrixUtils.rotation rotation, bool generateOpen) {
        AbstractRoom rightNeighbor;
        GameObject alreadyExists = RightDoorAlreadyExists(room, out rightNeighbor);

        if (alreadyExists == null && rightNeighbor != null && rightNeighbor.roomType != EndBossRoom) {
            Vector3 offset = new Vector3(set.tileSize, 1f, ((set.tileSize / 2) - 1));

            UnityEngine.GameObject resource = (GameObject)Resources.Load(DOOR_NORMAL, typeof(GameObject));
            if (resource != null) {
                doorCount++;

                GameObject newModel = (GameObject)GameObject.Instantiate(resource,
                                                  basePosition + offset,
                                                  Quaternion.identity);
                ExchangeDoorMaterial(newModel);
                room.doorRightInstance = newModel;
                room.doorRightOpen = generateOpen;
                if (generateOpen) {
                    OpenDoor(room.doorRightInstance);
                }

                //rotacija
                newModel.transform.RotateAround(newModel.transform.position, Vector3.up, 90);
                Vector3 rotationPoint = new Vector3(basePosition.x + set.tileSize / 2,
                                                    basePosition.y + set.walkableHeight,
                                                    basePosition.z + set.tileSize / 2 - 1);
                newModel.transform.RotateAround(rotationPoint, Vector3.up, GetRotationDegrees(rotation));

                //should be set after rotation

                BlockRightDoorWalls(room, rotation, rightNeighbor);
            }
        } else {
            room.doorRightOpen = true;
        }
    }

    /// <summary>
    /// Same pattern for the template top side, with the normal prefab placed at (tileSize/2, 1,
    /// tileSize - 1), which is (5, 1, 9) for tileSize 10. Top and bottom doors skip the 90 degree
    /// turn that left and right doors get; only the room rotation is applied.
    /// </summary>
    private void GenerateTopDoor(Vector3 basePosition, AbstractRoom room, MatrixUtils.rotation rotation, bool generateOpen) {
        AbstractRoom topNeighbor;
        GameObject alreadyExists = TopDoorAlreadyExists(room, out topNeighbor);

        if (alreadyExists == null && topNeighbor != null && topNeighbor.roomType != EndBossRoom) {
            Vector3 offset = new Vector3((set.tileSize / 2), 1f, set.tileSize - 1);

            UnityEngine.GameObject resource = (GameObject)Resources.Load(DOOR_NORMAL, typeof(GameObject));
            if (resource != null) {
                doorCount++;

                GameObject newModel = (GameObject)GameObject.Instantiate(resource,
                                                  basePosition + offset,
                                                  Quaternion.identity);

                ExchangeDoorMaterial(newModel);
                room.doorTopInstance = newModel;
                room.doorTopOpen = generateOpen;
                if (generateOpen) {
                    OpenDoor(room.doorTopInstance);
                }

                //rotacija
                Vector3 rotationPoint = new Vector3(basePosition.x + set.tileSize / 2,
                                                    basePosition.y + set.walkableHeight,
                                                    basePosition.z + set.tileSize / 2 - 1);
                newModel.transform.RotateAround(rotationPoint, Vector3.up, GetRotationDegrees(rotation));

                //should be set after rotation

                BlockTopDoorWalls(room, rotation, topNeighbor);
            }
        } else {
            room.doorTopOpen = true;
        }
    }

    /// <summary>
    /// Same pattern for the template bottom side, placed at (tileSize/2, 1, -1), which is (5, 1,
    /// -1) for tileSize 10. It sits one unit below the origin edge, just as the top door sits one
    /// unit below the far edge.
    /// </summary>
    private void GenerateBottomDoor(Vector3 basePosition, AbstractRoom room, MatrixUtils.rotation rotation, bool generateOpen) {
        AbstractRoom bottomNeighbor;
        GameObject alreadyExists = BottomDoorAlreadyExists(room, out bottomNeighbor);

        if (alreadyExists == null && bottomNeighbor != null && bottomNeighbor.roomType != EndBossRoom) {
            Vector3 offset = new Vector3((set.tileSize / 2), 1f, -1);

            UnityEngine.GameObject resource = (GameObject)Resources.Load(DOOR_NORMAL, typeof(GameObject));
            if (resource != null) {
                doorCount++;

                GameObject newModel = (GameObject)GameObject.Instantiate(resource,
                                                  basePosition + offset,
                                                  Quaternion.identity);

                ExchangeDoorMaterial(newModel);
                room.doorBottomInstance = newModel;
                room.doorBottomOpen = generateOpen;
                if (generateOpen) {
                    OpenDoor(room.doorBottomInstance);
                }

                //rotacija
                Vector3 rotationPoint = new Vector3(basePosition.x + set.tileSize / 2,
                                                    basePosition.y + set.walkableHeight,
                                                    basePosition.z + set.tileSize / 2 - 1);
                newModel.transform.RotateAround(rotationPoint, Vector3.up, GetRotationDegrees(rotation));

                //should be set after rotation

                BlockBottomDoorWalls(room, rotation, bottomNeighbor);
            }
        } else {
            room.doorBottomOpen = true;
        }
    }

    /// <summary>
    /// Marks two cells beside the door gap in the room's no-walk map, at index 1 of the middle
    /// dimension. They sit at mid - 2 and mid + 1 along the wall, leaving mid - 1 and mid free.
    /// With tileSize 10, mid is 5 and max is 9, so an unrotated left wall marks [0, 1, 3] and [0,
    /// 1, 6]. The rotation picks which map edge holds the template left wall; LEFT_TWO and
    /// RIGHT_TWO are the same half turn and share an edge.
    /// </summary>
    private void BlockLeftDoorWalls(AbstractRoom room, MatrixUtils.rotation rotation, AbstractRoom leftRoom = null) {
        int mid = set.tileSize / 2;
        int max = set.tileSize - 1;

        switch (rotation) {
            case MatrixUtils.rotation.IDENTITY:
                room.noWalkArea.map[0, 1, (mid - 2)] = 1;
                room.noWalkArea.map[0, 1, (mid + 1)] = 1;
                break;
            case MatrixUtils.rotation.LEFT_ONE:
                room.noWalkArea.map[(mid - 2), 1, 0] = 1;
                room.noWalkArea.map[(mid + 1), 1, 0] = 1;
                break;
            case MatrixUtils.rotation.LEFT_TWO:
                room.noWalkArea.map[max, 1, (mid - 2)] = 1;
                room.noWalkArea.map[max, 1, (mid + 1)] = 1;
                break;
            case MatrixUtils.rotation.RIGHT_ONE:
                room.noWalkArea.map[(mid - 2), 1, max] = 1;
                room.noWalkArea.map[(mid + 1), 1, max] = 1;
                break;
            case MatrixUtils.rotation.RIGHT_TWO:
                room.noWalkArea.map[max, 1, (mid - 2)] = 1;
                room.noWalkArea.map[max, 1, (mid + 1)] = 1;
                break;
            default:
                break;
        }

        // The neighbor's matching right wall is marked with this room's rotation argument. The
        // call omits its own neighbor argument, so the mutual recursion stops after one step.
        if (leftRoom != null) {
            BlockRightDoorWalls(leftRoom, rotation);
        }
    }

    /// <summary>
    /// Mirror of BlockLeftDoorWalls for the template right wall. Unrotated, it marks the max
    /// column, [9, 1, 3] and [9, 1, 6] for tileSize 10. A given neighbor gets its left wall marked.
    /// </summary>
    private void BlockRightDoorWalls(AbstractRoom room, MatrixUtils.rotation rotation, AbstractRoom rightRoom = null) {
        int mid = set.tileSize / 2;
        int max = set.tileSize - 1;

        switch (rotation) {
            case MatrixUtils.rotation.IDENTITY:
                room.noWalkArea.map[max, 1, (mid - 2)] = 1;
                room.noWalkArea.map[max, 1, (mid + 1)] = 1;
                break;
            case MatrixUtils.rotation.LEFT_ONE:
                room.noWalkArea.map[(mid - 2), 1, max] = 1;
                room.noWalkArea.map[(mid + 1), 1, max] = 1;
                break;
            case MatrixUtils.rotation.LEFT_TWO:
                room.noWalkArea.map[0, 1, (mid - 2)] = 1;
                room.noWalkArea.map[0, 1, (mid + 1)] = 1;
                break;
            case MatrixUtils.rotation.RIGHT_ONE:
                room.noWalkArea.map[(mid - 2), 1, 0] = 1;
                room.noWalkArea.map[(mid + 1), 1, 0] = 1;
                break;
            case MatrixUtils.rotation.RIGHT_TWO:
                room.noWalkArea.map[0, 1, (mid - 2)] = 1;
                room.noWalkArea.map[0, 1, (mid + 1)] = 1;
                break;
            default:
                break;
        }

        if (rightRoom != null) {
            BlockLeftDoorWalls(rightRoom, rotation);
        }
    }

    /// <summary>
    /// Same for the template top wall. Unrotated, it marks mid - 2 and mid + 1 on the far z edge,
    /// [3, 1, 9] and [6, 1, 9] for tileSize 10. A given neighbor gets its bottom wall marked.
    /// </summary>
    private void BlockTopDoorWalls(AbstractRoom room, MatrixUtils.rotation rotation, AbstractRoom topRoom = null) {
        int mid = set.tileSize / 2;
        int max = set.tileSize - 1;

        switch (rotation) {
            case MatrixUtils.rotation.IDENTITY:
                room.noWalkArea.map[(mid - 2), 1, max] = 1;
                room.noWalkArea.map[(mid + 1), 1, max] = 1;
                break;
            case MatrixUtils.rotation.LEFT_ONE:
                room.noWalkArea.map[0, 1, (mid - 2)] = 1;
                room.noWalkArea.map[0, 1, (mid + 1)] = 1;
                break;
            case MatrixUtils.rotation.LEFT_TWO:
                room.noWalkArea.map[(mid - 2), 1, 0] = 1;
                room.noWalkArea.map[(mid + 1), 1, 0] = 1;
                break;
            case MatrixUtils.rotation.RIGHT_ONE:
                room.noWalkArea.map[max, 1, (mid - 2)] = 1;
                room.noWalkArea.map[max, 1, (mid + 1)] = 1;
                break;
            case MatrixUtils.rotation.RIGHT_TWO:
                room.noWalkArea.map[(mid - 2), 1, 0] = 1;
                room.noWalkArea.map[(mid + 1), 1, 0] = 1;
                break;
            default:
                break;
        }

        if (topRoom != null) {
            BlockBottomDoorWalls(topRoom, rotation);
        }
    }

    /// <summary>
    /// Same for the template bottom wall. Unrotated, it marks the z = 0 edge, [3, 1, 0] and [6, 1,
    /// 0] for tileSize 10. A given neighbor gets its top wall marked.
    /// </summary>
    private void BlockBottomDoorWalls(AbstractRoom room, MatrixUtils.rotation rotation, AbstractRoom bottomRoom = null) {
        int mid = set.tileSize / 2;
        int max = set.tileSize - 1;

        switch (rotation) {
            case MatrixUtils.rotation.IDENTITY:
                room.noWalkArea.map[(mid - 2), 1, 0] = 1;
                room.noWalkArea.map[(mid + 1), 1, 0] = 1;
                break;
            case MatrixUtils.rotation.LEFT_ONE:
                room.noWalkArea.map[max, 1, (mid - 2)] = 1;
                room.noWalkArea.map[max, 1, (mid + 1)] = 1;
                break;
            case MatrixUtils.rotation.LEFT_TWO:
                room.noWalkArea.map[(mid - 2), 1, max] = 1;
                room.noWalkArea.map[(mid + 1), 1, max] = 1;
                break;
            case MatrixUtils.rotation.RIGHT_ONE:
                room.noWalkArea.map[0, 1, (mid - 2)] = 1;
                room.noWalkArea.map[0, 1, (mid + 1)] = 1;
                break;
            case MatrixUtils.rotation.RIGHT_TWO:
                room.noWalkArea.map[(mid - 2), 1, max] = 1;
                room.noWalkArea.map[(mid + 1), 1, max] = 1;
                break;
            default:
                break;
        }

        if (bottomRoom != null) {
            BlockTopDoorWalls(bottomRoom, rotation);
        }
    }

    /// <summary>
    /// Swaps the level's door material into every renderer of a new door. Each slot whose material
    /// name contains "doors" is replaced and renamed "doors", so a slot that has already been
    /// swapped still matches. When GetDoorMat returns null, the prefab keeps the materials it
    /// loaded with.
    /// </summary>
    private void ExchangeDoorMaterial(GameObject newModel) {
        Material matObject = GetDoorMat();

        if (matObject != null) {
            MeshRenderer[] renderers = newModel.GetComponentsInChildren<MeshRenderer>();

            foreach (MeshRenderer renderer in renderers) {
                if (!ReferenceEquals(renderer, null)) {
                    Material[] newMaterials = renderer.materials;
                    for (int i = 0; i < newMaterials.Length; ++i) {
                        if (newMaterials[i].name.Contains("doors")) {
                            newMaterials[i] = matObject;
                            newMaterials[i].name = "doors";
                        }
                    }
                    // Renderer.materials hands out a copy of the array, so the edited array has to
                    // be assigned back for the swap to show.
                    renderer.materials = newMaterials;
                }
            }
        }
    }

    #region Roof Tops
    /// <summary>
    /// Finds the grid neighbor that this room's template bottom side faces under its rotation and
    /// returns that neighbor's door on the side facing back, or null. The out parameter is the
    /// neighbor itself, or null when no room is placed there. For example, a LEFT_ONE room's
    /// template bottom faces x + 1, so the neighbor's world-left door is returned.
    /// </summary>
    private GameObject BottomDoorAlreadyExists(AbstractRoom targetRoom, out AbstractRoom room) {
        room = null;
        switch (targetRoom.rotation) {
            case MatrixUtils.rotation.IDENTITY:
                room = getRoomForPosition(targetRoom.x, (targetRoom.y - 1));
                if (room != null) {
                    return GetTopDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.LEFT_ONE:
                room = getRoomForPosition((targetRoom.x + 1), targetRoom.y);
                if (room != null) {
                    return GetLeftDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.LEFT_TWO:
                room = getRoomForPosition(targetRoom.x, (targetRoom.y + 1));
                if (room != null) {
                    return GetBottomDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.RIGHT_ONE:
                room = getRoomForPosition((targetRoom.x - 1), targetRoom.y);
                if (room != null) {
                    return GetRightDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.RIGHT_TWO:
                room = getRoomForPosition(targetRoom.x, (targetRoom.y + 1));
                if (room != null) {
                    return GetBottomDoorInstance(room);
                }
                break;
        }
        return null;
    }

    /// <summary>
    /// Template top side: unrotated it faces y + 1, LEFT_ONE faces x - 1, RIGHT_ONE faces x + 1,
    /// and both half turns face y - 1. Each case returns the neighbor's door that faces back.
    /// </summary>
    private GameObject TopDoorAlreadyExists(AbstractRoom targetRoom, out AbstractRoom room) {
        room = null;
        switch (targetRoom.rotation) {
            case MatrixUtils.rotation.IDENTITY:
                room = getRoomForPosition(targetRoom.x, (targetRoom.y + 1));
                if (room != null) {
                    return GetBottomDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.LEFT_ONE:
                room = getRoomForPosition((targetRoom.x - 1), (targetRoom.y));
                if (room != null) {
                    return GetRightDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.LEFT_TWO:
                room = getRoomForPosition((targetRoom.x), (targetRoom.y - 1));
                if (room != null) {
                    return GetTopDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.RIGHT_ONE:
                room = getRoomForPosition((targetRoom.x + 1), (targetRoom.y));
                if (room != null) {
                    return GetLeftDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.RIGHT_TWO:
                room = getRoomForPosition((targetRoom.x), (targetRoom.y - 1));
                if (room != null) {
                    return GetTopDoorInstance(room);
                }
                break;
        }
        return null;
    }

    /// <summary>
    /// Template left side: unrotated x - 1, LEFT_ONE y - 1, RIGHT_ONE y + 1, and both half turns x
    /// + 1. GenerateLeftDoor also uses the out neighbor to decide whether a door is needed at all.
    /// </summary>
    private GameObject LeftDoorAlreadyExists(AbstractRoom targetRoom, out AbstractRoom room) {
        room = null;
        switch (targetRoom.rotation) {
            case MatrixUtils.rotation.IDENTITY:
                room = getRoomForPosition((targetRoom.x - 1), (targetRoom.y));
                if (room != null) {
                    return GetRightDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.LEFT_ONE:
                room = getRoomForPosition((targetRoom.x), (targetRoom.y - 1));
                if (room != null) {
                    return GetTopDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.LEFT_TWO:
                room = getRoomForPosition((targetRoom.x + 1), (targetRoom.y));
                if (room != null) {
                    return GetLeftDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.RIGHT_ONE:
                room = getRoomForPosition((targetRoom.x), (targetRoom.y + 1));
                if (room != null) {
                    return GetBottomDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.RIGHT_TWO:
                room = getRoomForPosition((targetRoom.x + 1), (targetRoom.y));
                if (room != null) {
                    return GetLeftDoorInstance(room);
                }
                break;
        }
        return null;
    }

    /// <summary>
    /// Template right side: unrotated x + 1, LEFT_ONE y + 1, RIGHT_ONE y - 1, and both half turns x
    /// - 1.
    /// </summary>
    private GameObject RightDoorAlreadyExists(AbstractRoom targetRoom, out AbstractRoom room) {
        room = null;
        switch (targetRoom.rotation) {
            case MatrixUtils.rotation.IDENTITY:
                room = getRoomForPosition((targetRoom.x + 1), (targetRoom.y));
                if (room != null) {
                    return GetLeftDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.LEFT_ONE:
                room = getRoomForPosition((targetRoom.x), (targetRoom.y + 1));
                if (room != null) {
                    return GetBottomDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.LEFT_TWO:
                room = getRoomForPosition((targetRoom.x - 1), (targetRoom.y));
                if (room != null) {
                    return GetRightDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.RIGHT_ONE:
                room = getRoomForPosition((targetRoom.x), (targetRoom.y - 1));
                if (room != null) {
                    return GetTopDoorInstance(room);
                }
                break;
            case MatrixUtils.rotation.RIGHT_TWO:
                room = getRoomForPosition((targetRoom.x - 1), (targetRoom.y));
                if (room != null) {
                    return GetRightDoorInstance(room);
                }
                break;
        }
        return null;
    }

    /// <summary>
    /// Returns the room's door that faces world left, toward x - 1, converting to the template
    /// field by rotation. LEFT_ONE uses doorTopInstance, RIGHT_ONE doorBottomInstance, and either
    /// half turn doorRightInstance. The four Get*DoorInstance methods invert the side mapping of
    /// the *AlreadyExists methods.
    /// </summary>
    private GameObject GetLeftDoorInstance(AbstractRoom room) {
        switch (room.rotation) {
            case MatrixUtils.rotation.IDENTITY:
                return room.doorLeftInstance;
            case MatrixUtils.rotation.LEFT_ONE:
                return room.doorTopInstance;
            case MatrixUtils.rotation.LEFT_TWO:
                return room.doorRightInstance;
            case MatrixUtils.rotation.RIGHT_ONE:
                return room.doorBottomInstance;
            case MatrixUtils.rotation.RIGHT_TWO:
                return room.doorRightInstance;
        }
        return null;
    }

    /// <summary>
    /// Door facing world right (x + 1): LEFT_ONE uses doorBottomInstance, RIGHT_ONE
    /// doorTopInstance, and both half turns doorLeftInstance.
    /// </summary>
    private GameObject GetRightDoorInstance(AbstractRoom room) {
        switch (room.rotation) {
            case MatrixUtils.rotation.IDENTITY:
                return room.doorRightInstance;
            case MatrixUtils.rotation.LEFT_ONE:
                return room.doorBottomInstance;
            case MatrixUtils.rotation.LEFT_TWO:
                return room.doorLeftInstance;
            case MatrixUtils.rotation.RIGHT_ONE:
                return room.doorTopInstance;
            case MatrixUtils.rotation.RIGHT_TWO:
                return room.doorLeftInstance;
        }
        return null;
    }

    /// <summary>
    /// Door facing world bottom (y - 1): LEFT_ONE uses doorLeftInstance, RIGHT_ONE
    /// doorRightInstance, and both half turns doorTopInstance.
    /// </summary>
    private GameObject GetBottomDoorInstance(AbstractRoom room) {
        switch (room.rotation) {
            case MatrixUtils.rotation.IDENTITY:
                return room.doorBottomInstance;
            case MatrixUtils.rotation.LEFT_ONE:
                return room.doorLeftInstance;
            case MatrixUtils.rotation.LEFT_TWO:
                return room.doorTopInstance;
            case MatrixUtils.rotation.RIGHT_ONE:
                return room.doorRightInstance;
            case MatrixUtils.rotation.RIGHT_TWO:
                return room.doorTopInstance;
        }
        return null;
    }

    /// <summary>
    /// Door facing world top (y + 1): LEFT_ONE uses doorRightInstance, RIGHT_ONE doorLeftInstance,
    /// and both half turns doorBottomInstance.
    /// </summary>
    private GameObject GetTopDoorInstance(AbstractRoom room) {
        switch (room.rotation) {
            case MatrixUtils.rotation.IDENTITY:
                return room.doorTopInstance;
            case MatrixUtils.rotation.LEFT_ONE:
                return room.doorRightInstance;
            case MatrixUtils.rotation.LEFT_TWO:
                return room.doorBottomInstance;
            case MatrixUtils.rotation.RIGHT_ONE:
                return room.doorLeftInstance;
            case MatrixUtils.rotation.RIGHT_TWO:
                return room.doorBottomInstance;
        }
        return null;
    }
    #endregion

    #region Roof/Center Doors open!

    /// <summary>
    /// Tells whether a room can be passed through its world-bottom side. Any type IsRoom rejects
    /// counts as open, and so does a side with no door instance. Otherwise the template-side open
    /// flag picked by rotation decides, using the same mapping as GetBottomDoorInstance.
    /// </summary>
    public bool BottomDoorOpen(AbstractRoom room) {
        if (!IsRoom(room)) {
            return true;
        }
        switch (room.rotation) {
            case MatrixUtils.rotation.IDENTITY:
                return (room.doorBottomInstance == null || room.doorBottomOpen);
            case MatrixUtils.rotation.LEFT_ONE:
                return (room.doorLeftInstance == null || room.doorLeftOpen);
            case MatrixUtils.rotation.LEFT_TWO:
                return (room.doorTopInstance == null || room.doorTopOpen);
            case MatrixUtils.rotation.RIGHT_ONE:
                return (room.doorRightInstance == null || room.doorRightOpen);
            case MatrixUtils.rotation.RIGHT_TWO:
                return (room.doorTopInstance == null || room.doorTopOpen);
        }
        return true;
    }

    /// <summary>
    /// World-top counterpart of BottomDoorOpen; its mapping matches GetTopDoorInstance.
    /// </summary>
    public bool TopDoorOpen(AbstractRoom room) {
        if (!IsRoom(room)) {
            return true;
        }
        switch (room.rotation) {
            case MatrixUtils.rotation.IDENTITY:
                return (room.doorTopInstance == null || room.doorTopOpen);
            case MatrixUtils.rotation.LEFT_ONE:
                return (room.doorRightInstance == null || room.doorRightOpen);
            case MatrixUtils.rotation.LEFT_TWO:
                return (room.doorBottomInstance == null || room.doorBottomOpen);
            case MatrixUtils.rotation.RIGHT_ONE:
                return (room.doorLeftInstance == null || room.doorLeftOpen);
            case MatrixUtils.rotation.RIGHT_TWO:
                return (room.doorBottomInstance == null || room.doorBottomOpen);
        }
        return true;
    }

    /// <summary>
    /// World-left counterpart of BottomDoorOpen; its mapping matches GetLeftDoorInstance.
    /// </summary>
    public bool LeftDoorOpen(AbstractRoom room) {
        if (!IsRoom(room)) {
            return true;
        }
        switch (room.rotation) {
            case MatrixUtils.rotation.IDENTITY:
                return (room.doorLeftInstance == null || room.doorLeftOpen);
            case MatrixUtils.rotation.LEFT_ONE:
                return (room.doorTopInstance == null || room.doorTopOpen);
            case MatrixUtils.rotation.LEFT_TWO:
                return (room.doorRightInstance == null || room.doorRightOpen);
            case MatrixUtils.rotation.RIGHT_ONE:
                return (room.doorBottomInstance == null || room.doorBottomOpen);
            case MatrixUtils.rotation.RIGHT_TWO:
                return (room.doorRightInstance == null || room.doorRightOpen);
        }
        return true;
    }

    /// <summary>
    /// World-right counterpart of BottomDoorOpen; its mapping matches GetRightDoorInstance.
    /// </summary>
    public bool RightDoorOpen(AbstractRoom room) {
        if (!IsRoom(room)) {
            return true;
        }
        switch (room.rotation) {
            case MatrixUtils.rotation.IDENTITY:
                return (room.doorRightInstance == null || room.doorRightOpen);
            case MatrixUtils.rotation.LEFT_ONE:
                return (room.doorBottomInstance == null || room.doorBottomOpen);
            case MatrixUtils.rotation.LEFT_TWO:
                return (room.doorLeftInstance == null || room.doorLeftOpen);
            case MatrixUtils.rotation.RIGHT_ONE:
                return (room.doorTopInstance == null || room.doorTopOpen);
            case MatrixUtils.rotation.RIGHT_TWO:
                return (room.doorLeftInstance == null || room.doorLeftOpen);
        }
        return true;
    }

    #endregion

    /// <summary>
    /// Angle about the up axis for RotateAround: LEFT_ONE is -90 and RIGHT_ONE is 90. The two half
    /// turns are -180 and 180, which end in the same orientation.
    /// </summary>
    private float GetRotationDegrees(MatrixUtils.rotation rotation) {
        switch (rotation) {
            case MatrixUtils.rotation.IDENTITY:
                return 0;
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

    /// <summary>
    /// Reveals rooms as the player moves, once building is done and fakeCulling is on. Work happens
    /// only on a frame where the player's room changes. The room is activated, then each neighbor
    /// across a door that is open on both sides. Finally every room's chunk and filler are set to
    /// match isActive. This class only ever sets isActive to true, so a revealed room stays
    /// revealed.
    /// </summary>
    void Update() {
        if (buildFinished) {
            if (fakeCulling && player != null) {
                // Floors the player position and adds 1 to z before getRoomForPosition divides by
                // tileSize, so the row changes one unit early. With tileSize 10, z = 8.6 gives row
                // 0 and z = 9.2 gives row 1.
                AbstractRoom playerRoom = getRoomForPosition(new Vector3(Mathf.FloorToInt(player.position.x), Mathf.FloorToInt(player.position.y), Mathf.FloorToInt(player.position.z) + 1));
                if (playerRoom != null && (ReferenceEquals(playerRoom, actualRoom) == false)) {
                    actualRoom = playerRoom;

                    if (!playerRoom.isActive) {
                        playerRoom.isActive = true;
                    }

                    // doorTop is the world-frame flag from layout, while TopDoorOpen converts to
                    // the template-frame door. The room found at y + 1 lies above, and its own
                    // bottom door must also be open.
                    if (playerRoom.doorTop && TopDoorOpen(playerRoom)) {
                        AbstractRoom bottomNeighbor = getRoomForPosition(playerRoom.x, (playerRoom.y + 1));
                        if (BottomDoorOpen(bottomNeighbor)) {
                            bottomNeighbor.isActive = true;
                        }
                    }

                    if (playerRoom.doorBottom && BottomDoorOpen(playerRoom)) {
                        AbstractRoom topNeighbor = getRoomForPosition(playerRoom.x, (playerRoom.y - 1));
                        if (TopDoorOpen(topNeighbor)) {
                            topNeighbor.isActive = true;
                        }
                    }

                    if (playerRoom.doorLeft && LeftDoorOpen(playerRoom)) {
                        AbstractRoom rightNeighbor = getRoomForPosition((playerRoom.x - 1), playerRoom.y);
                        if (RightDoorOpen(rightNeighbor)) {
                            rightNeighbor.isActive = true;
                        }
                    }

                    if (playerRoom.doorRight && RightDoorOpen(playerRoom)) {
                        AbstractRoom leftNeighbor = getRoomForPosition((playerRoom.x + 1), playerRoom.y);
                        if (LeftDoorOpen(leftNeighbor)) {
                            leftNeighbor.isActive = true;
                        }
                    }

                    // Each room's filler sits at emptyRoomGrid[x + 1, y + 1]. The activeSelf
                    // checks act only when a room's chunks differ from the target state, so the
                    // door reveal and the enemy sight check run only when a room actually
                    // switches.
                    for (int i = 0; i < dungeonTerrain.abstractRooms.Count; ++i) {
                        AbstractRoom room = dungeonTerrain.abstractRooms[i];
                        AbstractRoom empty = emptyRoomGrid[room.x + 1, room.y + 1];
                        if (empty.chunk != null) {
                            if (room.isActive) {
                                if (empty.chunk.gameObject.activeSelf || !(room.chunk.gameObject.activeSelf)) {
                                    room.chunk.gameObject.SetActive(true);
                                    empty.chunk.gameObject.SetActive(false);
                                    RevealDoorsForRoom(dungeonTerrain.abstractRooms[i]);
                                    sessionManager.CheckIfEnemiesCanSeePlayer();
                                }
                            } else {
                                if ((empty.chunk.gameObject.activeSelf == false) || room.chunk.gameObject.activeSelf) {
                                    room.chunk.gameObject.SetActive(false);
                                    empty.chunk.gameObject.SetActive(true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Activates the room's own door instances and then the doors that neighbors own on shared
    /// sides, since a shared door belongs to only one of the two rooms. Neighbor sides come from
    /// the world-frame door flags. Each neighbor's facing door is found through the
    /// Get*DoorInstance mapping.
    /// </summary>
    private void RevealDoorsForRoom(AbstractRoom room) {
        if (room.doorLeftInstance != null) {
            room.doorLeftInstance.SetActive(true);
        }
        if (room.doorRightInstance != null) {
            room.doorRightInstance.SetActive(true);
        }
        if (room.doorTopInstance != null) {
            room.doorTopInstance.SetActive(true);
        }
        if (room.doorBottomInstance != null) {
            room.doorBottomInstance.SetActive(true);
        }

        // The room found at y + 1 lies above, so its bottom door is the one on the shared side.
        if (room.doorTop) {
            AbstractRoom bottomNeighbor = getRoomForPosition(room.x, (room.y + 1));
            GameObject bottomDoor = GetBottomDoorInstance(bottomNeighbor);
            if (bottomDoor != null) {
                bottomDoor.SetActive(true);
            }
        }

        if (room.doorBottom) {
            AbstractRoom topNeighbor = getRoomForPosition(room.x, (room.y - 1));
            GameObject topDoor = GetTopDoorInstance(topNeighbor);
            if (topDoor != null) {
                topDoor.SetActive(true);
            }
        }

        if (room.doorLeft) {
            AbstractRoom rightNeighbor = getRoomForPosition((room.x - 1), room.y);
            GameObject rightDoor = GetRightDoorInstance(rightNeighbor);
            if (rightDoor != null) {
                rightDoor.SetActive(true);
            }
        }

        if (room.doorRight) {
            AbstractRoom leftNeighbor = getRoomForPosition((room.x + 1), room.y);
            GameObject leftDoor = GetLeftDoorInstance(leftNeighbor);
            if (leftDoor != null) {
                leftDoor.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns the given transform when it belongs to a door instance of any placed room, and null
    /// otherwise, so callers can use it as a membership test.
    /// </summary>
    public Transform FindDoor(Transform door) {
        foreach (AbstractRoom room in dungeonTerrain.abstractRooms) {
            if (!ReferenceEquals(room.doorBottomInstance, null)) {
                if (ReferenceEquals(room.doorBottomInstance.transform, door)) {
                    return door;
                }
            }

            if (!ReferenceEquals(room.doorTopInstance, null)) {
                if (ReferenceEquals(room.doorTopInstance.transform, door)) {
                    return door;
                }
            }

            if (!ReferenceEquals(room.doorLeftInstance, null)) {
                if (ReferenceEquals(room.doorLeftInstance.transform, door)) {
                    return door;
                }
            }

            if (!ReferenceEquals(room.doorRightInstance, null)) {
                if (ReferenceEquals(room.doorRightInstance.transform, door)) {
                    return door;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Opens a door during play. Animators on the door object itself, not its children, jump to the
    /// open state, and the door's BoxCollider is disabled.
    /// </summary>
    public void OpenDoor(GameObject door, AbstractRoom room) {
        Animator[] animators = door.GetComponents<Animator>();
        foreach (Animator anim in animators) {
            anim.CrossFade("open", 0.0f);
        }

        // Clearing actualRoom makes the next Update redo visibility even though the player has not
        // changed rooms, so the room behind this door can be revealed.
        actualRoom = null;
        BoxCollider bc = (BoxCollider)door.gameObject.GetComponent("BoxCollider");
        bc.enabled = false;
    }

    /// <summary>
    /// Hides both lock parts when both exist, then opens the door. All the work runs before the
    /// single yield, so it completes on the frame StartCoroutine is called.
    /// </summary>
    private IEnumerator UnlockDoor(GameObject doorInstance, AbstractRoom room) {
        Transform frontLock = doorInstance.transform.Find("lock_f");
        Transform backLock = doorInstance.transform.Find("lock_b");
        if (frontLock != null && backLock != null) {
            frontLock.gameObject.SetActive(false);
            backLock.gameObject.SetActive(false);
        }
        OpenDoor(doorInstance, room);
        yield return null;
    }

    /// <summary>
    /// Opens the door whose transform is given and reports whether it did. Rooms are scanned in
    /// list order, and within each room the bottom, top, left and right instances in that order;
    /// the first match decides. It returns false for a door that is already open, a locked door
    /// without the matching key, or a transform that is not a door.
    /// </summary>
    public bool OpenDoor(Transform door) {
        foreach (AbstractRoom room in dungeonTerrain.abstractRooms) {
            //Bottom Door Prefab was choosed
            if (!ReferenceEquals(room.doorBottomInstance, null)) {
                if (ReferenceEquals(room.doorBottomInstance.transform, door)) {
                    if (!room.doorBottomOpen) {
                        OpenDoor(room.doorBottomInstance, room);
                        room.doorBottomOpen = true;
                        return true;
                    } else {
                        return false;
                    }
                }
            }

            //TopDoor Prefab was choosed
            if (!ReferenceEquals(room.doorTopInstance, null)) {
                if (ReferenceEquals(room.doorTopInstance.transform, door)) {
                    if (!room.doorTopOpen) {
                        OpenDoor(room.doorTopInstance, room);
                        room.doorTopOpen = true;
                        return true;
                    } else {
                        return false;
                    }
                }
            }

            if (!ReferenceEquals(room.doorLeftInstance, null)) {
                if (ReferenceEquals(room.doorLeftInstance.transform, door)) {
                    if (!room.doorLeftOpen) {
                        // Only left doors can be locked. Unlocking one adds to lockedDoorOpened
                        // and subtracts from normalDoorOpened in the statistics.
                        if (room.doorLeftLocked) {
                            if (SessionManager.playerCharacter.HasKeyForDoor(room)) {
                                StartCoroutine(UnlockDoor(room.doorLeftInstance, room));
                                room.doorLeftOpen = true;
                                sessionManager.statistics.lockedDoorOpened++;
                                sessionManager.statistics.normalDoorOpened--;
                                return true;
                            } else {
                                // The player gets a message, and the door stays closed and locked.
                                SessionManager.playerCharacter.PushPopup("Need Key", DamagePopup.PopupType.message);
                                return false;
                            }
                        } else {
                            OpenDoor(room.doorLeftInstance, room);
                            room.doorLeftOpen = true;
                            return true;
                        }
                    } else {
                        return false;
                    }
                }
            }

            //Right Door Prefab was choosed
            if (!ReferenceEquals(room.doorRightInstance, null)) {
                if (ReferenceEquals(room.doorRightInstance.transform, door)) {
                    if (!room.doorRightOpen) {
                        OpenDoor(room.doorRightInstance, room);
                        room.doorRightOpen = true;
                        return true;
                    } else {
                        return false;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the chunk of the first placed room whose chunk position equals pos. Unity's Vector3
    /// equality tolerates tiny float differences.
    /// </summary>
    private Chunk SearchChunkForPosition(Vector3 pos) {
        foreach (AbstractRoom room in dungeonTerrain.abstractRooms) {
            if (room.chunk.transform.position == pos) {
                return room.chunk;
            }
        }
        return null;
    }

    /// <summary>
    /// True for the Room* types and EndBossRoom, which are exactly the types InstantiateDoors
    /// builds doors for. Maze, start, end, trader and the special dead-end types return false, so
    /// the *DoorOpen checks treat them as always passable.
    /// </summary>
    public bool IsRoom(AbstractRoom room) {
        return (room.roomType == Room1L ||
            room.roomType == Room2LB ||
            room.roomType == Room2LR ||
            room.roomType == Room3LBR ||
            room.roomType == Room4TRBL ||
            room.roomType == EndBossRoom
            );
    }

    /// <summary>
    /// Linear search of placed rooms by grid coordinates. Cells never reached and positions outside
    /// the grid give null. Blank cells in grid are never returned, because only placeRoom adds to
    /// abstractRooms.
    /// </summary>
    public AbstractRoom getRoomForPosition(int x, int y) {
        for (int i = 0; i < dungeonTerrain.abstractRooms.Count; i++) {
            if (dungeonTerrain.abstractRooms[i].x == x && dungeonTerrain.abstractRooms[i].y == y) {
                return dungeonTerrain.abstractRooms[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Converts a world position to a cell by flooring x and z divided by tileSize. With tileSize
    /// 10, (23, 0, 31) maps to cell (2, 3). The generator's own transform position is not
    /// subtracted.
    /// </summary>
    public AbstractRoom getRoomForPosition(Vector3 position) {
        int x = Mathf.FloorToInt(position.x / set.tileSize);
        int y = Mathf.FloorToInt(position.z / set.tileSize);
        return getRoomForPosition(x, y);
    }

    /// <summary>
    /// Grows the layout depth-first. For each side still open, in the order top, bottom, left,
    /// right, a neighbor cell inside the grid that is not yet final is resolved by findRightRoom,
    /// typed by placeRoom, then grown from in turn. Final cells are skipped, so the recursion never
    /// revisits a cell. A whole branch is counted against roomNumber before the next side is tried,
    /// so later sides may find every chance already at 0.
    /// </summary>
    private void createRoomsAtOpenDoors(AbstractRoom room) {
        int x = room.x;
        int y = room.y;


        if (room.doorTopOpen) {
            AbstractRoom roomUp = getTopNeighbor(x, y);
            if (roomUp != null) {
                if (!roomUp.isDefinedFinal) {
                    AbstractRoom roomToPlaceUp = findRightRoom(roomUp.x, roomUp.y);
                    placeRoom(roomToPlaceUp, roomUp.x, roomUp.y);
                    createRoomsAtOpenDoors(roomToPlaceUp);
                }
            }
        }


        if (room.doorBottomOpen) {
            AbstractRoom roomDown = getBottomNeighbor(x, y);
            if (roomDown != null) {
                if (!roomDown.isDefinedFinal) {
                    AbstractRoom roomToPlaceDown = findRightRoom(roomDown.x, roomDown.y);
                    placeRoom(roomToPlaceDown, roomDown.x, roomDown.y);
                    createRoomsAtOpenDoors(roomToPlaceDown);
                }
            }
        }

        if (room.doorLeftOpen) {
            AbstractRoom roomLeft = getLeftNeighbor(x, y);
            if (roomLeft != null) {
                if (!roomLeft.isDefinedFinal) {
                    AbstractRoom roomToPlaceLeft = findRightRoom(roomLeft.x, roomLeft.y);
                    placeRoom(roomToPlaceLeft, roomLeft.x, roomLeft.y);
                    createRoomsAtOpenDoors(roomToPlaceLeft);
                }
            }
        }

        if (room.doorRightOpen) {
            AbstractRoom roomRight = getRightNeighbor(x, y);
            if (roomRight != null) {
                if (!roomRight.isDefinedFinal) {
                    AbstractRoom roomToPlaceRight = findRightRoom(roomRight.x, roomRight.y);
                    placeRoom(roomToPlaceRight, roomRight.x, roomRight.y);
                    createRoomsAtOpenDoors(roomToPlaceRight);
                }
            }
        }
    }

    /// <summary>
    /// Replaces a cell with a blank AbstractRoom and resolves its doors through findRightRoom. It
    /// does this only when x and y are both below gridSize - 1, and it does not pass the room to
    /// placeRoom.
    /// </summary>
    private void createRoom(int x, int y) {
        if (((x < (gridSize - 1)) && (y < (gridSize - 1)))) {
            grid[x, y] = new AbstractRoom();
            findRightRoom(x, y);
        }
    }

    /// <summary>
    /// Decides one cell's doors from its four neighbors, then finalizes it and counts it in
    /// roomCount. A final neighbor with a door toward this cell gets a matching door here. That
    /// door is closed for layout, since nothing needs building there, and it resolves one pending
    /// door. Toward a cell not yet final, a new door opens at random and adds a pending door.
    /// </summary>
    private AbstractRoom findRightRoom(int x, int y) {
        AbstractRoom center = grid[x, y];

        AbstractRoom top = getTopNeighbor(x, y);
        AbstractRoom bottom = getBottomNeighbor(x, y);
        AbstractRoom left = getLeftNeighbor(x, y);
        AbstractRoom right = getRightNeighbor(x, y);

        // The cell gets doors only if some neighbor already has a world-frame door pointing at it.
        bool connection = false;

        if (!ReferenceEquals(top, null)) {
            if (top.doorBottom) {
                connection = true;
            }
        }
        if (!ReferenceEquals(bottom, null)) {
            if (bottom.doorTop) {
                connection = true;
            }
        }
        if (!ReferenceEquals(left, null)) {
            if (left.doorRight) {
                connection = true;
            }
        }
        if (!ReferenceEquals(right, null)) {
            if (right.doorLeft) {
                connection = true;
            }
        }

        if (connection) {
            if (!ReferenceEquals(top, null)) {
                center.hasTopNeighbor = true;
                if (top.isDefinedFinal) {
                    if (top.doorBottom) {
                        center.doorTop = true;
                        center.doorTopOpen = false;
                        openDoors--;
                    }
                } else {
                    // rnd runs from 1 to 100 and must be below chance. So 70 succeeds 69 times in
                    // 100, even 100 misses 1 time in 100, and 0 never opens a door.
                    int rnd = Random.Range(1, 101);
                    int chance = getChanceForTopDoor(x, y);

                    if (rnd < chance) {
                        center.doorTop = true;
                        center.doorTopOpen = true;
                        openDoors++;
                    }
                }
            }
            if (!ReferenceEquals(bottom, null)) {
                center.hasBottomNeighbor = true;
                if (bottom.isDefinedFinal) {
                    if (bottom.doorTop) {
                        center.doorBottom = true;
                        center.doorBottomOpen = false;
                        openDoors--;
                    }
                } else {
                    int rnd = Random.Range(1, 101);
                    int chance = getChanceForBottomDoor(x, y);

                    if (rnd < chance) {
                        center.doorBottom = true;
                        center.doorBottomOpen = true;
                        openDoors++;
                    }
                }
            }
            if (!ReferenceEquals(left, null)) {
                center.hasLeftNeighbor = true;
                if (left.isDefinedFinal) {
                    if (left.doorRight) {
                        center.doorLeft = true;
                        center.doorLeftOpen = false;
                        openDoors--;
                    }
                } else {
                    int rnd = Random.Range(1, 101);
                    int chance = getChanceForLeftDoor(x, y);

                    if (rnd < chance) {
                        center.doorLeft = true;
                        center.doorLeftOpen = true;
                        openDoors++;
                    }
                }
            }

            if (!ReferenceEquals(right, null)) {
                center.hasRightNeighbor = true;
                if (right.isDefinedFinal) {
                    if (right.doorLeft) {
                        center.doorRight = true;
                        center.doorRightOpen = false;
                        openDoors--;
                    }
                } else {
                    int rnd = Random.Range(1, 101);
                    int chance = getChanceForRightDoor(x, y);

                    if (rnd < chance) {
                        center.doorRight = true;
                        center.doorRightOpen = true;
                        openDoors++;
                    }
                }
            }
        }
        // Marked final even when no door was added, so later passes never rewrite the cell.
        center.isDefinedFinal = true;
        roomCount++;
        return center;
    }

    /// <summary>
    /// Filler chunks always use the first EMPTY_ROOM template.
    /// </summary>
    private string GetEmptyMatrix() {
        return set.EMPTY_ROOM[0];
    }

    /// <summary>
    /// Picks a random template string for the type from the room set's matching list; an int
    /// Random.Range with Count as the bound covers every index. A code with no case here gives
    /// null.
    /// </summary>
    private string selectRoomMatrix(int roomType) {

        switch (roomType) {
            case StartRoom:
                int randStartRoom = Random.Range(0, set.START_ROOM.Count);
                return set.START_ROOM[randStartRoom];
            case EndRoom:
                int randEndRoom = Random.Range(0, set.END_ROOM.Count);
                return set.END_ROOM[randEndRoom];
            case Room1L:
                int rand1L = Random.Range(0, set.ROOM_1L.Count);
                return set.ROOM_1L[rand1L];
            case Room2LR:
                int rand2LR = Random.Range(0, set.ROOM_2LR.Count);
                return set.ROOM_2LR[rand2LR];
            case Room2LB:
                int rand2LB = Random.Range(0, set.ROOM_2LB.Count);
                return set.ROOM_2LB[rand2LB];
            case Room3LBR:
                int rand3LBR = Random.Range(0, set.ROOM_3LBR.Count);
                return set.ROOM_3LBR[rand3LBR];
            case Room4TRBL:
                int rand4TRBL = Random.Range(0, set.ROOM_4TRBL.Count);
                return set.ROOM_4TRBL[rand4TRBL];
            case Maze2LR:
                int rndMaze2LR = Random.Range(0, set.MAZE_2LR.Count);
                return set.MAZE_2LR[rndMaze2LR];
            case Maze2LB:
                int rndMaze2LB = Random.Range(0, set.MAZE_2LB.Count);
                return set.MAZE_2LB[rndMaze2LB];
            case Maze3LBR:
                int rndMaze3LBL = Random.Range(0, set.MAZE_3LBR.Count);
                return set.MAZE_3LBR[rndMaze3LBL];
            case Maze4TRLB:
                int rndMaze4TRLB = Random.Range(0, set.MAZE_4TRBL.Count);
                return set.MAZE_4TRBL[rndMaze4TRLB];
            case EndBossRoom:
                int rndEndBossRoom = Random.Range(0, set.ENDBOSS_ROOM.Count);
                return set.ENDBOSS_ROOM[rndEndBossRoom];
            case TraderRoom:
                int rndTraderRoom = Random.Range(0, set.TRADER_ROOM.Count);
                return set.TRADER_ROOM[rndTraderRoom];
            case SmallBossRoom:
                int rndSmallBossRoom = Random.Range(0, set.SMALL_BOSS_ROOM.Count);
                return set.SMALL_BOSS_ROOM[rndSmallBossRoom];
            case NpcRoom:
                int rndNpcRoom = Random.Range(0, set.NPC_ROOM.Count);
                return set.NPC_ROOM[rndNpcRoom];
            case SpecialLootRoom:
                int rndSpecialLootRoom = Random.Range(0, set.SPECIAL_LOOT_ROOM.Count);
                return set.SPECIAL_LOOT_ROOM[rndSpecialLootRoom];
        }
        return null;
    }

    /// <summary>
    /// Commits a room: stores its template and rotation, sets its world position from the
    /// generator's transform plus one tileSize per cell, and adds it to abstractRooms, where
    /// getRoomForPosition can find it. With tileSize 10, cell (2, 3) lands 20 along x and 30 along
    /// z from the transform. Each Room1L also becomes a lock candidate and raises closedDoors.
    /// </summary>
    private void placeRoom(AbstractRoom room, int roomType, MatrixUtils.rotation rotation, int x, int y) {
        room.matrix = selectRoomMatrix(roomType);
        room.position = new Vector3(transform.position.x + x * set.tileSize, transform.position.y, transform.position.z + y * set.tileSize);
        room.rotation = rotation;

        dungeonTerrain.abstractRooms.Add(room);
        if (roomType == Room1L) {
            closedDoors++;
            lockCanditates.Add(room);
        }
    }

    /// <summary>
    /// Chooses the type and rotation of a resolved cell from its world-frame door flags. Templates
    /// are drawn with fixed door sides, and the rotation turns those onto the real sides. For
    /// example, a cell with doors on top and left takes a corner type with RIGHT_ONE, which puts
    /// the template left on top and the template bottom on the left.
    /// </summary>
    private void placeRoom(AbstractRoom room, int x, int y) {
        int rnd = Random.Range(1, 101);
        MatrixUtils.rotation rotation = MatrixUtils.rotation.IDENTITY;

        // This local shadows the doorCount field; only room.doorCount receives the value.
        int doorCount = 0;
        if (room.doorTop) { doorCount++; }
        if (room.doorBottom) { doorCount++; }
        if (room.doorLeft) { doorCount++; }
        if (room.doorRight) { doorCount++; }

        room.doorCount = doorCount;
        switch (doorCount) {
            case 1: //1L rotiert

                // The first one-door cell becomes the stage exit. Later ones fill the requested
                // special rooms in the order loot, small boss, npc, and the rest become Room1L.
                if (endRoomSet) {
                    if (needsSpecialLootRoom && !hasSpecialLootRoom) {
                        room.roomType = SpecialLootRoom;
                        hasSpecialLootRoom = true;
                    } else if (needsSmallBossRoom && !hasSmallBossRoom) {
                        room.roomType = SmallBossRoom;
                        hasSmallBossRoom = true;
                    } else if (needsNpcRoom && !hasNpcRoom) {
                        room.roomType = NpcRoom;
                        hasNpcRoom = true;
                    } else {
                        room.roomType = Room1L;
                    }
                } else {
                    // The stage number modulo 5 picks the exit: stage 9 gives 4 and a boss room,
                    // stage 8 gives 3 and a trader room, and stage 7 gives 2 and a plain end room.
                    int rest = StageManager.currentStage % 5;
                    if (rest == 4) {
                        room.roomType = EndBossRoom;
                    } else if (rest == 3) {
                        room.roomType = TraderRoom;
                    } else {
                        room.roomType = EndRoom;
                    }
                    endRoomSet = true;
                }

                // Rotation brings the single template left door onto the real side: bottom takes
                // LEFT_ONE, top RIGHT_ONE, right RIGHT_TWO, and left stays IDENTITY.
                if (room.doorBottom) {
                    rotation = MatrixUtils.rotation.LEFT_ONE;
                }
                if (room.doorTop) {
                    rotation = MatrixUtils.rotation.RIGHT_ONE;
                }
                if (room.doorRight) {
                    rotation = MatrixUtils.rotation.RIGHT_TWO;
                }
                break;

            case 2: //2L und eins rotiert

                // Opposite doors take a straight type and adjacent doors a corner type; either way
                // the maze variant wins when rnd < MAZE_CHANCE.
                if ((room.doorTop && room.doorBottom) ||
                    (room.doorLeft && room.doorRight)) {
                    //maze or straight rotated
                    if (rnd < MAZE_CHANCE) {
                        room.roomType = Maze2LR;
                    } else {
                        room.roomType = Room2LR;
                    }
                } else {
                    //edge or diagonal rotated
                    if (rnd < MAZE_CHANCE) {
                        room.roomType = Maze2LB;
                    } else {
                        room.roomType = Room2LB;
                    }
                }

                // Straight: top and bottom take RIGHT_ONE, while left and right stay IDENTITY.
                // Corner: top and left take RIGHT_ONE, right and bottom LEFT_ONE, top and right
                // RIGHT_TWO, and left and bottom stay IDENTITY.
                if ((room.doorTop && room.doorBottom)) {
                    rotation = MatrixUtils.rotation.RIGHT_ONE;
                }
                if ((room.doorTop && room.doorLeft)) {
                    rotation = MatrixUtils.rotation.RIGHT_ONE;
                }
                if ((room.doorRight && room.doorBottom)) {
                    rotation = MatrixUtils.rotation.LEFT_ONE;
                }
                if ((room.doorTop && room.doorRight)) {
                    rotation = MatrixUtils.rotation.RIGHT_TWO;
                }
                break;

            case 3: //3 und eins rotiert; diagonal rotated

                // The missing side decides the rotation: no right gives RIGHT_ONE, no left
                // LEFT_ONE, no bottom RIGHT_TWO, and no top keeps IDENTITY.
                if (rnd < MAZE_CHANCE) {
                    room.roomType = Maze3LBR;
                } else {
                    room.roomType = Room3LBR;
                }

                if (room.doorTop && room.doorBottom && room.doorLeft) {
                    rotation = MatrixUtils.rotation.RIGHT_ONE;
                }
                if (room.doorBottom && room.doorRight && room.doorTop) {
                    rotation = MatrixUtils.rotation.LEFT_ONE;
                }
                if (room.doorLeft && room.doorTop && room.doorRight) {
                    rotation = MatrixUtils.rotation.RIGHT_TWO;
                }
                break;

            // A four-door template fits any cell unrotated.
            case 4: // 4
                if (rnd < MAZE_CHANCE) {
                    room.roomType = Maze4TRLB;
                } else {
                    room.roomType = Room4TRBL;
                }

                break;
        }

        // A cell with no doors matches no case, so it keeps its current roomType and IDENTITY.
        placeRoom(room, room.roomType, rotation, x, y);
    }

    #region utility
    /// <summary>
    /// Returns the cell at y + 1, or null on the top row. As a side effect it marks the asking cell
    /// as having a top neighbor; the other three getters do the same for their own sides.
    /// </summary>
    private AbstractRoom getTopNeighbor(int x, int y) {
        if (y == (gridSize - 1)) {
            return null;
        } else {
            grid[x, y].hasTopNeighbor = true;
            return grid[x, y + 1];
        }
    }

    private AbstractRoom getBottomNeighbor(int x, int y) {
        if (y == 0) {
            return null;
        } else {
            grid[x, y].hasBottomNeighbor = true;
            return grid[x, y - 1];
        }
    }

    private AbstractRoom getLeftNeighbor(int x, int y) {
        if (x == 0) {
            return null;
        } else {
            grid[x, y].hasLeftNeighbor = true;
            return grid[x - 1, y];
        }
    }

    private AbstractRoom getRightNeighbor(int x, int y) {
        if (x == (gridSize - 1)) {
            return null;
        } else {
            grid[x, y].hasRightNeighbor = true;
            return grid[x + 1, y];
        }
    }

    /// <summary>
    /// Percent chance for findRightRoom to open an upward door. It is 0 once roomCount has reached
    /// roomNumber, 100 while at most one door is pending so growth cannot die out, and 70
    /// otherwise. The bottom door's 50 makes upward growth from the start row the likelier
    /// direction.
    /// </summary>
    private int getChanceForTopDoor(int x, int y) {
        if (roomCount >= roomNumber) {
            return 0;
        }
        if (openDoors <= 1) {
            return 100;
        } else {
            return 70;
        }
    }

    private int getChanceForBottomDoor(int x, int y) {
        if (roomCount >= roomNumber) {
            return 0;
        }
        if (openDoors <= 1) {
            return 100;
        } else {
            return 50;
        }
    }

    /// <summary>
    /// Left doors get 70 on the right half of the grid and 50 elsewhere, and right doors the
    /// reverse, which pulls growth toward the middle column. With gridSize 5, gridSize / 2 is 2: x
    /// = 3 or 4 favors left, x = 0 or 1 favors right, and x = 2 gets 50 both ways.
    /// </summary>
    private int getChanceForLeftDoor(int x, int y) {
        if (roomCount >= roomNumber) {
            return 0;
        }
        if (openDoors <= 1) {
            return 100;
        } else if (x > (gridSize / 2)) {
            return 70;
        } else {
            return 50;
        }
    }

    private int getChanceForRightDoor(int x, int y) {
        if (roomCount >= roomNumber) {
            return 0;
        }
        if (openDoors <= 1) {
            return 100;
        } else if (x < (gridSize / 2)) {
            return 70;
        } else {
            return 50;
        }
    }

    #endregion

    #region END ROOM Generation
    /// <summary>
    /// Destroys the scene objects of each filler cell that has a chunk: its no-walk area object,
    /// then its chunk. A null emptyRoomGrid is checked per cell, so calling this before initialize
    /// destroys nothing.
    /// </summary>
    public void ClearEmptyRoomGrid() {
        for (int i = 0; i < gridSize + 2; ++i) {
            for (int j = 0; j < gridSize + 2; ++j) {
                if (emptyRoomGrid != null && emptyRoomGrid[i, j] != null) {
                    if (emptyRoomGrid[i, j].chunk != null) {
                        if (emptyRoomGrid[i, j].noWalkArea != null) {
                            Destroy(emptyRoomGrid[i, j].noWalkArea.gameObject);
                        }
                        if (emptyRoomGrid[i, j].chunk != null) {
                            Destroy(emptyRoomGrid[i, j].chunk.gameObject);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the filler grid from a saved string, creating every filler chunk at once without
    /// yielding, then sets each chunk's visibility from the comma-separated flags. Entry i maps row
    /// by row to x = i / (gridSize + 2) and y = i % (gridSize + 2), so with gridSize 5 entry 9 is
    /// cell [1, 2]. "1" shows the filler and any other integer hides it; the empty entry after the
    /// trailing comma is skipped.
    /// </summary>
    public void EmptyRoomGridFromString(string str) {
        emptyRoomGrid = new AbstractRoom[gridSize + 2, gridSize + 2];

        for (int i = 0; i < gridSize + 2; i++) {
            for (int j = 0; j < gridSize + 2; j++) {
                emptyRoomGrid[i, j] = new AbstractRoom();
                emptyRoomGrid[i, j].chunk = dungeonTerrain.addChunk(GetEmptyMatrix(), i - 1, j - 1, MatrixUtils.rotation.IDENTITY, emptyRoomGrid[i, j]);
            }
        }

        //GERNERATE ROOMS FROM STRING
        string[] booleans = str.Split(","[0]);
        for (int i = 0; i < booleans.Length; ++i) {
            if (booleans[i].Length > 0) {
                int x = (i / (gridSize + 2));
                int y = (i % (gridSize + 2));

                emptyRoomGrid[x, y].chunk.gameObject.SetActive(int.Parse(booleans[i]) == 1);
            }
        }
    }

    /// <summary>
    /// Writes each filler chunk's active state as 1 or 0 followed by a comma, row by row in the
    /// order EmptyRoomGridFromString reads back. Cells without a chunk are left out.
    /// </summary>
    public string EmptyRoomGridToString() {
        StringBuilder s = new StringBuilder("");

        for (int i = 0; i < gridSize + 2; ++i) {
            for (int j = 0; j < gridSize + 2; ++j) {
                if (emptyRoomGrid[i, j] != null) {
                    if (emptyRoomGrid[i, j].chunk != null) {
                        s.Append((emptyRoomGrid[i, j].chunk.gameObject.activeSelf) ? 1 : 0);
                        s.Append(",");
                    }
                }
            }
        }
        return s.ToString();
    }
    #endregion

    /// <summary>
    /// Sets the loading bar fill, from 0 to 1; the callers handle the text and canvas, and an
    /// unassigned bar is skipped.
    /// </summary>
    public void RefreshProgress(float fillAmount) {
        if (progressBar != null) {
            progressBar.fillAmount = fillAmount;
        }
    }
}
