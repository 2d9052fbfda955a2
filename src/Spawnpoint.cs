/*
 * Pairs a world position with the AbstractRoom it belongs to.
 */
using UnityEngine;

public class Spawnpoint {
    public AbstractRoom parent;
    public Vector3 position;
}
