using System.Collections.Generic;
using UnityEngine;
using static Prefabs;

/// <summary>
/// The bundled-room export as its Unity scene held it: a StaticRoomMap whose nineteen room TextAssets are the
/// rooms of the room set that ships with the game (a list with fewer rooms than fields gives its rooms again
/// in turn). Its Awake writes defaultSet.txt.
/// </summary>
public static class RoomExportScene
{
    public static void Build()
    {
        RoomSet set = new RoomSet();
        set.CreateSetFromString(Resources.Load<TextAsset>(StageManager.DEFAULT_ROOM_SET).text);
        StaticRoomMap map = Obj("StaticRoomMap").AddComponent<StaticRoomMap>();
        map.START_ROOM = Room(set.START_ROOM, 0);
        map.END_ROOM = Room(set.END_ROOM, 0);
        map.ROOM_1L = Room(set.ROOM_1L, 0);
        map.ROOM_1L_A = Room(set.ROOM_1L, 1);
        map.ROOM_1L_B = Room(set.ROOM_1L, 2);
        map.ROOM_2LR = Room(set.ROOM_2LR, 0);
        map.ROOM_2LR_A = Room(set.ROOM_2LR, 1);
        map.ROOM_2LB = Room(set.ROOM_2LB, 0);
        map.ROOM_2LB_A = Room(set.ROOM_2LB, 1);
        map.ROOM_3LBR = Room(set.ROOM_3LBR, 0);
        map.ROOM_3LBR_A = Room(set.ROOM_3LBR, 1);
        map.ROOM_4TRBL = Room(set.ROOM_4TRBL, 0);
        map.MAZE_2LR = Room(set.MAZE_2LR, 0);
        map.MAZE_2LR_A = Room(set.MAZE_2LR, 1);
        map.MAZE_2LB = Room(set.MAZE_2LB, 0);
        map.MAZE_2LB_A = Room(set.MAZE_2LB, 1);
        map.MAZE_3LBR = Room(set.MAZE_3LBR, 0);
        map.MAZE_3LBR_A = Room(set.MAZE_3LBR, 1);
        map.MAZE_4TRBL = Room(set.MAZE_4TRBL, 0);
        Activate();
    }

    static TextAsset Room(List<string> rooms, int index) => new TextAsset(rooms[index % rooms.Count]);
}
