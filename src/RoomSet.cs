/*
 * Stores a level's room templates as serialized strings, grouped into seventeen lists by room
 * type, plus six integer settings for tile size, walkable height, corridor width and three block
 * types. Rooms are addressed by keys of the form "TypeName_index". RemoveRoom, ReplaceRoom and
 * GetRoomString split these keys and resolve them through GetTargetList, while AddRoom builds
 * fresh terrain for a type and returns such a key. ToString and CreateSetFromString convert the
 * whole set to and from one text, with lists in roomNames order, "$" after each room and "§" after
 * each list and setting. Lists may stay null until GetTargetList, InitializeRoomLists or loading
 * fills them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class RoomSet {

    public string filename;

    public int wallBlockType;
    public int cornerBlockType;
    public int floorBlockType;

    /// <summary>
    /// Copied into a new room's terrain as its chunkSize by AddRoom, and saved as the first setting
    /// after the room lists.
    /// </summary>
    public int tileSize;
    public int walkableHeight;
    /// <summary>
    /// Copied into each new room's terrain by AddRoom; saved third among the settings.
    /// </summary>
    public int corridorWidth;
	
	public List<string> START_ROOM;
	public List<string> END_ROOM;
    public List<string> ROOM_1L;
	public List<string> ROOM_2LR;
    public List<string> ROOM_2LB;
    public List<string> ROOM_3LBR;
    public List<string> ROOM_4TRBL;
	
	public List<string> MAZE_2LR;
	public List<string> MAZE_2LB;
	public List<string> MAZE_3LBR;
	public List<string> MAZE_4TRBL;

	public List<string> ENDBOSS_ROOM;
	public List<string> TRADER_ROOM;
	public List<string> SMALL_BOSS_ROOM;
	public List<string> NPC_ROOM;
	public List<string> SPECIAL_LOOT_ROOM;
	public List<string> EMPTY_ROOM;

	public static string ROOM_TYPE_KEY = "room_type_key";
	public static string ROOM_INDEX_KEY = "room_Index_key";

	/// <summary>
	/// Written after every room string within a list segment, so room text must not contain "$"
	/// itself or it would be split into extra entries on load.
	/// </summary>
	public static string ROOM_LIST_INNER_SEPARATOR = "$";
    /// <summary>
    /// Terminates every list segment and every numeric setting; room text must not contain this
    /// character either.
    /// </summary>
    public static string ROOM_LIST_OUTTER_SEPARATOR = "§";
	
	/// <summary>
	/// The order here matches the list order written by ToString and read by CreateSetFromString,
	/// and each name is one that GetTargetList accepts.
	/// </summary>
	public static string[] roomNames = {"StartRoom", "EndRoom", "Room1L" , "Room2LR" , "Room2LB" , "Room3LBR" , "Room4TRBL", "Maze2LR", "Maze2LB", "Maze3LBR", "Maze4TRBL", "EndBossRoom", "TraderRoom", "SmallBossRoom", "NpcRoom", "SpecialLootRoom", "EmptyRoom"};

	/// <summary>
	/// Maps a type name to its list, creating an empty list on first use so callers can add to it;
	/// matching is case-sensitive and a name not in roomNames returns null.
	/// </summary>
	public List<string> GetTargetList(string roomName){

		List<string> targetList = null;

		if(roomName.Equals("StartRoom")){
			if(START_ROOM == null){
				START_ROOM = new List<string>();
			}
			targetList = START_ROOM;

		}else if(roomName.Equals("EndRoom")){			
			if(END_ROOM == null){
				END_ROOM = new List<string>();
			}
			targetList = END_ROOM;

		}else if(roomName.Equals("Room1L")){
			if(ROOM_1L == null){
				ROOM_1L = new List<string>();
			}
			targetList = ROOM_1L;

		}else if(roomName.Equals("Room2LR")){
			if(ROOM_2LR == null){
				ROOM_2LR = new List<string>();
			}
			targetList = ROOM_2LR;

		}else if(roomName.Equals("Room2LB")){
			if(ROOM_2LB == null){
				ROOM_2LB = new List<string>();
			}
			targetList = ROOM_2LB;

		}else if(roomName.Equals("Room3LBR")){
			if(ROOM_3LBR == null){
				ROOM_3LBR = new List<string>();
			}
			targetList = ROOM_3LBR;

		}else if(roomName.Equals("Room4TRBL")){
			if(ROOM_4TRBL == null){
				ROOM_4TRBL = new List<string>();
			}
			targetList = ROOM_4TRBL;

		}else if(roomName.Equals("Maze2LR")){
			if(MAZE_2LR == null){
				MAZE_2LR = new List<string>();
			}
			targetList = MAZE_2LR;

		}else if(roomName.Equals("Maze2LB")){
			if(MAZE_2LB == null){
				MAZE_2LB = new List<string>();
			}
			targetList = MAZE_2LB;

		}else if(roomName.Equals("Maze3LBR")){
			if(MAZE_3LBR == null){
				MAZE_3LBR = new List<string>();
			}
            targetList = MAZE_3LBR;

		}else if(roomName.Equals("Maze4TRBL")){
			if(MAZE_4TRBL == null){
				MAZE_4TRBL = new List<string>();
			}
            targetList = MAZE_4TRBL;

		}else if(roomName.Equals("EndBossRoom")){			
			if(ENDBOSS_ROOM == null){
				ENDBOSS_ROOM = new List<string>();
			}
			targetList = ENDBOSS_ROOM;

		}else if(roomName.Equals("TraderRoom")){			
			if(TRADER_ROOM == null){
				TRADER_ROOM = new List<string>();
			}
			targetList = TRADER_ROOM;

		}else if(roomName.Equals("SmallBossRoom")){			
			if(SMALL_BOSS_ROOM == null){
				SMALL_BOSS_ROOM = new List<string>();
			}
			targetList = SMALL_BOSS_ROOM;

		}else if(roomName.Equals("NpcRoom")){			
			if(NPC_ROOM == null){
				NPC_ROOM = new List<string>();
			}
            targetList = NPC_ROOM;

        }
        else if (roomName.Equals("SpecialLootRoom")) {
            if (SPECIAL_LOOT_ROOM == null) {
                SPECIAL_LOOT_ROOM = new List<string>();
            }
            targetList = SPECIAL_LOOT_ROOM;

        } else if (roomName.Equals("EmptyRoom")) {
            if (EMPTY_ROOM == null) {
                EMPTY_ROOM = new List<string>();
            }
            targetList = EMPTY_ROOM;
        }

		return targetList;
	}

	/// <summary>
	/// Keys look like "Room2LR_3": the part before the first underscore picks the list and the
	/// second part is the zero-based position. Removing shifts every later entry down by one, so
	/// keys handed out for higher indices of that list then point at the next room.
	/// </summary>
	public void RemoveRoom(string str){

		string[] roomInfo = str.Split ('_');

		string roomName = roomInfo [0];
        int roomIndex = int.Parse (roomInfo [1]);

		List<string> targetList = GetTargetList(roomName);

		targetList.RemoveAt (roomIndex);
	}

	/// <summary>
	/// Overwrites the room at the key's index in place, so existing keys stay valid; the index must
	/// already exist in the list.
	/// </summary>
	public void ReplaceRoom(string str, string content){
		
		string[] roomInfo = str.Split ('_');
		
		string roomName = roomInfo [0];
		int roomIndex = int.Parse (roomInfo [1]);
		
		List<string> targetList = GetTargetList(roomName);

        targetList[roomIndex] = content;
	}

    /// <summary>
    /// Resolves a key the same way as RemoveRoom and returns the stored room text, logging the key
    /// first.
    /// </summary>
    public string GetRoomString(string str) {

        Debug.Log(str);
        string[] roomInfo = str.Split('_');

        string roomName = roomInfo[0];
        int roomIndex = int.Parse(roomInfo[1]);

        List<string> targetList = GetTargetList(roomName);

        return targetList[roomIndex];
    }

    /// <summary>
    /// Only the type-name part of str is used; any index after the underscore is ignored, and the
    /// room is appended at the end of that list.
    /// </summary>
    public string AddRoom(string str, WorldTerrain roomTerrain) {
		
		string[] roomInfo = str.Split ('_');
		
		string roomName = roomInfo [0];
		
		List<string> targetList = GetTargetList(roomName);
        
		// The terrain takes this set's tile size and corridor width before its empty layout is
		// built, and the set itself is also passed along to that build.
		roomTerrain.chunkSize = tileSize;
        roomTerrain.corridorWidth = corridorWidth;

        CreateTerrainForRoomType(roomName, roomTerrain, this);


        if (targetList == null) {
            targetList = new List<string>();
        }

        // The count before adding equals the new entry's index: with two rooms already stored, the
        // new one sits at 2 and the returned key is, for example, "Room1L_2".
        int newIndex = targetList.Count;

		// The room is kept as its serialized text, not as the terrain object.
		targetList.Add (roomTerrain.ToString());

        return roomName + "_" + newIndex;
	}
	
	/// <summary>
	/// Chooses five flags per type for CreateEmptyTerrain. The fifth flag is true only for the four
	/// Maze types. EndRoom, Room1L and the five special rooms all pass the same flags, with only
	/// the third set. EmptyRoom passes none, and an unknown name builds nothing.
	/// </summary>
	private void CreateTerrainForRoomType(string roomName, WorldTerrain roomTerrain, RoomSet set){		
		if(roomName.Equals("StartRoom")){
            roomTerrain.CreateEmptyTerrain(true, false, false, false , false, set);

        }else if(roomName.Equals("EndRoom")){			
            roomTerrain.CreateEmptyTerrain(false, false, true, false , false, set);

        }else if(roomName.Equals("Room1L")){
            roomTerrain.CreateEmptyTerrain(false, false, true, false , false, set);

        }else if(roomName.Equals("Room2LR")){
            roomTerrain.CreateEmptyTerrain(false, false, true, true, false, set);

        }else if(roomName.Equals("Room2LB")){
            roomTerrain.CreateEmptyTerrain(false, true, true, false, false, set);

        }else if(roomName.Equals("Room3LBR")){
            roomTerrain.CreateEmptyTerrain(false, true, true, true, false, set);

        }else if(roomName.Equals("Room4TRBL")){
            roomTerrain.CreateEmptyTerrain(true, true, true, true, false, set);

        }else if(roomName.Equals("Maze2LR")){
            roomTerrain.CreateEmptyTerrain(false, false, true, true, true, set);
			
		}else if(roomName.Equals("Maze2LB")){
            roomTerrain.CreateEmptyTerrain(false, true, true, false, true, set);
			
		}else if(roomName.Equals("Maze3LBR")){
            roomTerrain.CreateEmptyTerrain(false, true, true, true, true, set);
			
		}else if(roomName.Equals("Maze4TRBL")){
            roomTerrain.CreateEmptyTerrain(true, true, true, true, true, set);

        }else if(roomName.Equals("EndBossRoom")){			
			roomTerrain.CreateEmptyTerrain(false, false, true, false , false, set);
		
		}else if(roomName.Equals("TraderRoom")){			
			roomTerrain.CreateEmptyTerrain(false, false, true, false , false, set);
		
		}else if(roomName.Equals("SmallBossRoom")){			
			roomTerrain.CreateEmptyTerrain(false, false, true, false , false, set);
		
		}else if(roomName.Equals("NpcRoom")){			
            roomTerrain.CreateEmptyTerrain(false, false, true, false , false, set);
		
		}else if(roomName.Equals("SpecialLootRoom")){			
            roomTerrain.CreateEmptyTerrain(false, false, true, false , false, set);
		
		}else if(roomName.Equals("EmptyRoom")){			
            roomTerrain.CreateEmptyTerrain(false, false, false, false , false, set);
        }
    }
	
	/// <summary>
	/// Writes each room followed by "$", then closes the segment with "§"; a null or empty list
	/// yields "§" alone, so every type still occupies one segment. Example: rooms "a1" and "bc"
	/// become "a1$bc$§".
	/// </summary>
	private string RoomListToString(List<string> roomList){		
		StringBuilder builder = new StringBuilder();
		
		if(roomList == null){
			roomList = new List<string>();
		}
		if(roomList.Count > 0){
			
			foreach(string roomContent in roomList){
				builder.Append(roomContent);
				builder.Append(ROOM_LIST_INNER_SEPARATOR);
			}
		}
        builder.Append(ROOM_LIST_OUTTER_SEPARATOR);
		return builder.ToString ();
	}
	
	/// <summary>
	/// Splits a segment on "$" and keeps only pieces longer than one character, which drops the
	/// empty piece after the trailing "$" and also any one-character room text. Example: "a1$bc$"
	/// gives "a1" and "bc".
	/// </summary>
	private List<string> CreateRoomListFromString(string roomListString){
		string[] roomStrings = roomListString.Split (ROOM_LIST_INNER_SEPARATOR[0]);
		
		List<string> roomList = new List<string>();
		foreach(string s in roomStrings){			
			if(s.Length > 1){
				roomList.Add(s);
			}
		}
		return roomList;
	}
	
	/// <summary>
	/// Reads the format that ToString writes: splitting on "§" gives seventeen list segments
	/// followed by six numbers and a final empty piece, 24 parts in all. A list segment of length
	/// zero or one leaves that field as it was, so it may remain null or keep earlier rooms.
	/// </summary>
	public void CreateSetFromString(string setString){
		
		string[] roomLists = setString.Split (ROOM_LIST_OUTTER_SEPARATOR[0]);
		
		string roomListString = roomLists[0];

        if (roomListString.Length > 1) {			
			START_ROOM = CreateRoomListFromString(roomListString);			
		}
        roomListString = roomLists[1];


        if (roomListString.Length > 1) {			
			END_ROOM = CreateRoomListFromString(roomListString);			
		}
        roomListString = roomLists[2];

        if (roomListString.Length > 1) {			
			ROOM_1L = CreateRoomListFromString(roomListString);		
		}
        roomListString = roomLists[3];

        if (roomListString.Length > 1){			
			ROOM_2LR = CreateRoomListFromString(roomListString);	
		}
        roomListString = roomLists[4];

        if (roomListString.Length > 1) {			
			ROOM_2LB = CreateRoomListFromString(roomListString);
		}
        roomListString = roomLists[5];

        if (roomListString.Length > 1) {			
			ROOM_3LBR = CreateRoomListFromString(roomListString);
		}
        roomListString = roomLists[6];

        if (roomListString.Length > 1) {			
			ROOM_4TRBL = CreateRoomListFromString(roomListString);
		}
        roomListString = roomLists[7];

        if (roomListString.Length > 1) {			
			MAZE_2LR = CreateRoomListFromString(roomListString);
		}
        roomListString = roomLists[8];

        if (roomListString.Length > 1) {			
			MAZE_2LB = CreateRoomListFromString(roomListString);
		}
        roomListString = roomLists[9];

        if (roomListString.Length > 1) {			
			MAZE_3LBR = CreateRoomListFromString(roomListString);
		}
        roomListString = roomLists[10];

        if (roomListString.Length > 1) {			
			MAZE_4TRBL = CreateRoomListFromString(roomListString);
		}
        roomListString = roomLists[11];
        
		if(roomListString.Length > 1){			
			ENDBOSS_ROOM = CreateRoomListFromString(roomListString);
		}
        roomListString = roomLists[12];
        
		if(roomListString.Length > 1){			
			TRADER_ROOM = CreateRoomListFromString(roomListString);
		}
        roomListString = roomLists[13];

        if (roomListString.Length > 1) {
			SMALL_BOSS_ROOM = CreateRoomListFromString(roomListString);
		}
        roomListString = roomLists[14];

        if (roomListString.Length > 1) {
			NPC_ROOM = CreateRoomListFromString(roomListString);
		}
        roomListString = roomLists[15];

        if (roomListString.Length > 1) {
			SPECIAL_LOOT_ROOM = CreateRoomListFromString(roomListString);
		}
        roomListString = roomLists[16];

        if (roomListString.Length > 1) {
			EMPTY_ROOM = CreateRoomListFromString(roomListString);
		}
		

        // Parts 17 to 22 hold the settings in the same order ToString appends them; int.Parse
        // throws if one is missing or not a number.
        tileSize = int.Parse(roomLists[17]);
        walkableHeight = int.Parse(roomLists[18]);
        corridorWidth = int.Parse(roomLists[19]);
        wallBlockType = int.Parse(roomLists[20]);
        cornerBlockType = int.Parse(roomLists[21]);
        floorBlockType = int.Parse(roomLists[22]);
    }

    /// <summary>
    /// Replaces all seventeen lists with new empty ones, discarding any stored rooms.
    /// </summary>
    public void InitializeRoomLists(){
		START_ROOM = new List<string>();
		END_ROOM = new List<string>();
        ROOM_1L = new List<string>();
        ROOM_2LR = new List<string>();
        ROOM_2LB = new List<string>();
        ROOM_3LBR = new List<string>();
        ROOM_4TRBL = new List<string>();
        MAZE_2LR = new List<string>();
        MAZE_2LB = new List<string>();
        MAZE_3LBR = new List<string>();
        MAZE_4TRBL = new List<string>();
        ENDBOSS_ROOM = new List<string>();
        TRADER_ROOM = new List<string>();
        SMALL_BOSS_ROOM = new List<string>();
        NPC_ROOM = new List<string>();
        SPECIAL_LOOT_ROOM = new List<string>();
        EMPTY_ROOM = new List<string>();
    }
	
	/// <summary>
	/// Builds the text that CreateSetFromString reads back, so the list order here and there must
	/// both follow roomNames. Each setting is written as its number plus "§"; for example, a
	/// tileSize of 16 gives "16§".
	/// </summary>
	public override string ToString() {
		StringBuilder roomSetBuilder = new StringBuilder();		

		roomSetBuilder.Append (RoomListToString (START_ROOM));
		roomSetBuilder.Append (RoomListToString (END_ROOM));
		roomSetBuilder.Append (RoomListToString (ROOM_1L));
		roomSetBuilder.Append (RoomListToString (ROOM_2LR));
		roomSetBuilder.Append (RoomListToString (ROOM_2LB));
		roomSetBuilder.Append (RoomListToString (ROOM_3LBR));
		roomSetBuilder.Append (RoomListToString (ROOM_4TRBL));
		roomSetBuilder.Append (RoomListToString (MAZE_2LR));
		roomSetBuilder.Append (RoomListToString (MAZE_2LB));
		roomSetBuilder.Append (RoomListToString (MAZE_3LBR));
        roomSetBuilder.Append(RoomListToString(MAZE_4TRBL));
        roomSetBuilder.Append(RoomListToString(ENDBOSS_ROOM));
        roomSetBuilder.Append(RoomListToString(TRADER_ROOM));
        roomSetBuilder.Append(RoomListToString(SMALL_BOSS_ROOM));
        roomSetBuilder.Append(RoomListToString(NPC_ROOM));
        roomSetBuilder.Append(RoomListToString(SPECIAL_LOOT_ROOM));
		roomSetBuilder.Append (RoomListToString (EMPTY_ROOM));
		roomSetBuilder.Append (tileSize + ROOM_LIST_OUTTER_SEPARATOR);
		roomSetBuilder.Append (walkableHeight + ROOM_LIST_OUTTER_SEPARATOR);
		roomSetBuilder.Append (corridorWidth + ROOM_LIST_OUTTER_SEPARATOR);
		roomSetBuilder.Append (wallBlockType + ROOM_LIST_OUTTER_SEPARATOR);
		roomSetBuilder.Append (cornerBlockType + ROOM_LIST_OUTTER_SEPARATOR);
        roomSetBuilder.Append(floorBlockType + ROOM_LIST_OUTTER_SEPARATOR);

        return roomSetBuilder.ToString ();		
	}
}
