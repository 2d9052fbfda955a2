/*
 * Loads a GameObject prefab by path from Resources, returning null if absent.
 */
using System;
using UnityEngine;

public class ResourceUtils : MonoBehaviour
{

    public static GameObject LoadModel(String modelName)
    {
        return Resources.Load(modelName, typeof(GameObject)) as GameObject;
    }

}
