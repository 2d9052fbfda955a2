/*
 * A loot spawn cell: its position and the room that owns it.
 */
using UnityEngine;

public class LootPoint {
    public AbstractRoom parent;
    public Vector3 position;
}
