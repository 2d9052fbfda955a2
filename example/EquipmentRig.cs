using System.Text;
using UnityEngine;

/// <summary>
/// The body rig of a character prefab, as its inspector held it: an EquipmentController whose bare body
/// parts are children with a SkinnedMeshRenderer and their own material (torso, hair, hands, feet, the
/// female torso and hair, hidden) and a right-hand bone for the weapon. A female character shows the
/// female parts. The first rig of a scene also registers the worn models (Resources) the items name.
/// </summary>
public static class EquipmentRig
{
    static GameObject models;

    public static EquipmentController Add(GameObject character, bool female = false)
    {
        if (models == null) RegisterModels();
        EquipmentController c = Prefabs.Add<EquipmentController>(character);
        c.m_torso = Part(character.transform, "torso", 1f);
        c.m_hair = Part(character.transform, "hair", 1.8f);
        c.m_hands = Part(character.transform, "hands", 1f);
        c.m_feet = Part(character.transform, "feet", 0.1f);
        c.m_femaleTorso = Part(character.transform, "torso_female", 1f);
        c.m_femaleHair = Part(character.transform, "hair_female", 1.8f);
        c.m_femaleTorso.SetActive(false);
        c.m_femaleHair.SetActive(false);
        c.m_rightHand = Prefabs.Obj("hand_r", character.transform, new Vector3(0.4f, 1f, 0.2f)).transform;
        c.SetSkinColor(0);
        c.SetHairColor(0);
        if (female) c.SetFemale(true);
        return c;
    }

    /// <summary>The character's worn parts: each active child with a renderer (under its bone if not on the root), and its colour.</summary>
    public static string Describe(GameObject character)
    {
        StringBuilder sb = new StringBuilder();
        foreach (Renderer r in character.GetComponentsInChildren<Renderer>())
        {
            if (r.gameObject == character || !r.gameObject.activeInHierarchy) continue;
            Color c = r.material.color;
            Transform parent = r.transform.parent;
            sb.Append(sb.Length > 0 ? ", " : "").Append(parent == character.transform ? "" : parent.name + "/")
              .Append(r.gameObject.name).Append(' ')
              .Append(Hex(c.r)).Append(Hex(c.g)).Append(Hex(c.b));
        }
        return sb.ToString();
    }

    static string Hex(float v) => Mathf.RoundToInt(v * 255f).ToString("X2");

    static GameObject Part(Transform parent, string name, float height)
    {
        GameObject part = Prefabs.Obj(name, parent, new Vector3(0f, height, 0f));
        part.AddComponent<SkinnedMeshRenderer>().material = new Material(Shader.Find("Standard")) { name = name };
        return part;
    }

    // The worn models of the Resources folder (ItemFactory's torso, hat, hands, feet and right-hand models).
    static void RegisterModels()
    {
        models = Prefabs.Prefab("EquipmentModels");
        foreach (string m in new[] { "basic", "leather", "leather_old", "legionary", "plate", "mithril" })
        {
            Model("m_" + m + "_torso"); Model("f_" + m + "_torso"); Model("s_" + m + "_hands"); Model("s_" + m + "_feet");
        }
        foreach (string m in new[] { "m_leather_hat", "m_leather_hat_old", "f_leather_hat", "f_leather_hat_old",
                     "m_mithril_hat", "s_mithril_hat", "s_legionary_hat", "s_plate_hat" })
            Model(m);
        foreach (string m in new[] { "sword", "sword_fire", "axe", "axe_ice", "club", "dagger", "hammer",
                     "hammer_lightning", "mace", "crossbow" })
            Model("weapon_" + m, false);
        foreach (string m in new[] { "teleporter", "voodoo", "wand_fire", "wand_ice", "wand_lightning" })
            Model("artifact_" + m, false);
    }

    static void Model(string name, bool skinned = true)
    {
        GameObject go = Prefabs.Obj(name, models.transform);
        Renderer r = skinned ? go.AddComponent<SkinnedMeshRenderer>() : (Renderer)go.AddComponent<MeshRenderer>();
        r.material = new Material(Shader.Find("Standard")) { name = name };
        Resources.Register(name, go);
    }
}
