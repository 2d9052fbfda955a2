/*
 * Spins its object about the up axis, 1.8 degrees each physics step, with i cycling 0 to 200.
 */
using UnityEngine;

public class LootRotation : MonoBehaviour
{

    int i = 0;

    void FixedUpdate()
    {
        i = (i + 1) % 201;
        transform.localRotation = Quaternion.AngleAxis(i * 1.8f, Vector3.up);
    }

}
