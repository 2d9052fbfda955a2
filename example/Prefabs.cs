using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shared builders for the code-built scenes: scene objects, prefabs (Unity's project assets), UI elements
/// and character prefabs. A scene's Build runs inside SceneManager.LoadScene, which wakes the objects only
/// after Build has set every field; Build ends with Activate(), which turns the prefabs made into assets.
/// </summary>
public static class Prefabs
{
    public const int IgnoreRaycast = 2;
    static readonly List<GameObject> prefabs = new List<GameObject>();

    /// <summary>The game's Statistics asset, shared by every scene of a program run (made by Session).</summary>
    public static Statistics GameStatistics;

    /// <summary>A scene object named NAME (local position POS under PARENT).</summary>
    public static GameObject Obj(string name, Transform parent = null, Vector3 pos = default(Vector3))
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = pos;
        return go;
    }

    /// <summary>The component T of GO, added if missing (RequireComponent may have added it already).</summary>
    public static T Add<T>(GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }

    /// <summary>Ends a scene's Build: the prefabs made (with their children) become assets, out of the scene.</summary>
    public static void Activate()
    {
        foreach (GameObject go in prefabs) EngineHost.MakePrefab(go);
        prefabs.Clear();
    }

    /// <summary>A prefab named NAME, registered with Resources under RESOURCE when given.</summary>
    public static GameObject Prefab(string name, string resource = null)
    {
        GameObject go = new GameObject(name);
        prefabs.Add(go);
        if (resource != null) Resources.Register(resource, go);
        return go;
    }

    /// <summary>A blank model registered under NAME with a box collider of SIZE centred at CENTER
    /// (on a child of the same name when onChild, as the chest models have).</summary>
    public static GameObject Model(string name, Vector3 center, Vector3 size, bool onChild = false)
    {
        GameObject go = Prefab(name, name);
        GameObject body = onChild ? Obj(name, go.transform) : go;
        BoxCollider box = body.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        Add<MeshRenderer>(body);
        Add<Animator>(body);
        return go;
    }

    public static Chunk Chunk(GameObject go, Material material)
    {
        Add<MeshFilter>(go);
        Add<MeshCollider>(go);
        Add<MeshRenderer>(go).material = material;
        return Add<Chunk>(go);
    }

    // ---- UI ----

    public static Canvas Canvas(string name, Transform parent = null) => Add<Canvas>(Obj(name, parent));

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(Obj(name, parent));
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent) => Add<Image>(Obj(name, parent));

    /// <summary>A button NAME (Image + Button) whose onClick calls ACTION, as wired in the inspector.</summary>
    public static Button Button(string name, Transform parent, UnityAction action, string label = null)
    {
        Image image = Image(name, parent);
        Button button = Add<Button>(image.gameObject);
        if (action != null) button.onClick.AddListener(action);
        if (label != null) Text(name + "Label", image.transform, label);
        return button;
    }

    // ---- characters ----

    /// <summary>A character NAME with T, PathfindingAI, AudioSource, Animator, a root collider, shot points,
    /// the damage popup and an EquipmentController with its body parts.</summary>
    public static T Character<T>(GameObject go, DamagePopup popup, bool female = false) where T : GameCharacter
    {
        T ch = Add<T>(go);
        ch.pathAI = Add<PathfindingAI>(go);
        ch.pathAI.heightOffset = 0f;
        ch.audioSource = Add<AudioSource>(go);
        ch.animator = Add<Animator>(go);
        BoxCollider box = Add<BoxCollider>(go);
        box.center = new Vector3(0f, 1f, 0f);
        box.size = new Vector3(0.8f, 2f, 0.8f);
        ch.shotLaunchPosition = Obj("ShotLaunchPosition", go.transform, new Vector3(0f, 1.2f, 0.6f));
        ch.shotCheckPosition = Obj("ShotCheckPosition", go.transform, new Vector3(0f, 1.2f, 0f));
        ch.dmgPopupPrefab = popup;
        ch.female = female;
        ch.equipmentController = EquipmentRig.Add(go, female);
        return ch;
    }

    /// <summary>The floating damage text: a world-space canvas with a DamageText.</summary>
    public static DamagePopup DamagePopup()
    {
        GameObject go = Prefab("DamagePopup");
        DamagePopup popup = go.AddComponent<DamagePopup>();
        popup.canvas = go.AddComponent<Canvas>();
        popup.damageText = Text("DamageText", go.transform);
        go.AddComponent<CameraFacingBillboard>();
        return popup;
    }
}
