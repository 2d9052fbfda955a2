/*
 * Gathers room templates, assigned as text assets, into per-type arrays when the component wakes.
 * It then writes them as one room-set text to "defaultSet.txt" through FileUtils. ToString uses
 * RoomSet's separators and follows the order of the first eleven lists in RoomSet's format, from
 * StartRoom through Maze4TRLB. It writes no settings and no segments for the special room types.
 */
using UnityEngine;
using System.Text;
using UnityEngine.UI;

public class StaticRoomMap : MonoBehaviour {
	
	public TextAsset START_ROOM;
	public TextAsset END_ROOM;

	public TextAsset ROOM_1L;
	public TextAsset ROOM_1L_A;
    public TextAsset ROOM_1L_B;

    public TextAsset ROOM_2LR;
	public TextAsset ROOM_2LR_A;

    public TextAsset ROOM_2LB;
	public TextAsset ROOM_2LB_A;

    public TextAsset ROOM_3LBR;
	public TextAsset ROOM_3LBR_A;

	public TextAsset ROOM_4TRBL;

	public TextAsset MAZE_2LR;
	public TextAsset MAZE_2LR_A;

	public TextAsset MAZE_2LB_A;

    public TextAsset MAZE_2LB;
	public TextAsset MAZE_3LBR;
	

	public TextAsset MAZE_3LBR_A;

	public TextAsset MAZE_4TRBL;
	
	
	public TextAsset[] StartRoom;
	public TextAsset[] EndRoom;
	
	public TextAsset[] Room1L;
	public TextAsset[] Room2LR;
	public TextAsset[] Room2LB;
    public TextAsset[] Room3LBR;
    public TextAsset[] Room4TRBL;
	
	public TextAsset[] Maze2LR;
	public TextAsset[] Maze2LB;
	public TextAsset[] Maze3LBR;
    public TextAsset[] Maze4TRLB;

    /// <summary>
    /// The arrays must be filled before GenerateRoomSet runs, since ToString reads them; each array
    /// lists its type's variants, for example Room1L holds three.
    /// </summary>
    void Awake() {
		StartRoom = new TextAsset[] {START_ROOM};
		EndRoom = new TextAsset[] {END_ROOM};
		
		Room1L = new TextAsset[] {ROOM_1L , ROOM_1L_A , ROOM_1L_B};		
		Room2LR = new TextAsset[] {ROOM_2LR , ROOM_2LR_A};
		Room2LB = new TextAsset[] {ROOM_2LB, ROOM_2LB_A};
		Room3LBR = new TextAsset[] {ROOM_3LBR, ROOM_3LBR_A};
		Room4TRBL = new TextAsset[] {ROOM_4TRBL};
		
		Maze2LR = new TextAsset[] {MAZE_2LR , MAZE_2LR_A};
		Maze2LB = new TextAsset[] {MAZE_2LB, MAZE_2LB_A};
		Maze3LBR = new TextAsset[] {MAZE_3LBR, MAZE_3LBR_A};
		Maze4TRLB = new TextAsset[] {MAZE_4TRBL};
		
		GenerateRoomSet();
    }

    /// <summary>
    /// Uses the same layout as RoomSet's list writer: each asset's text followed by "$", then "§";
    /// an empty array still yields one "§" segment.
    /// </summary>
    string RoomListToString(TextAsset[] roomList) {		
		StringBuilder builder = new StringBuilder();		
		if(roomList.Length > 0){
			
			foreach(TextAsset roomContent in roomList){
				builder.Append(roomContent.text);
				builder.Append(RoomSet.ROOM_LIST_INNER_SEPARATOR);
			}
		}
        builder.Append (RoomSet.ROOM_LIST_OUTTER_SEPARATOR);
		return builder.ToString ();
	}

    public override string ToString() {
        StringBuilder b = new StringBuilder();

        b.Append(RoomListToString(StartRoom));
        b.Append(RoomListToString(EndRoom));
        b.Append(RoomListToString(Room1L));
        b.Append(RoomListToString(Room2LR));
        b.Append(RoomListToString(Room2LB));
        b.Append(RoomListToString(Room3LBR));
        b.Append(RoomListToString(Room4TRBL));
        b.Append(RoomListToString(Maze2LR));
        b.Append(RoomListToString(Maze2LB));
        b.Append(RoomListToString(Maze3LBR));
        b.Append(RoomListToString(Maze4TRLB));

        return b.ToString();
    }
    /// <summary>
    /// Called from Awake after the arrays are built, so each wake writes the current assets to the
    /// file.
    /// </summary>
    void GenerateRoomSet() {
        Debug.Log("Generated RoomSet");
        FileUtils.WriteStringToFile(this.ToString(), "defaultSet.txt");
    }
}
