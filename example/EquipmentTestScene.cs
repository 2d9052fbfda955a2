using UnityEngine;
using static Prefabs;

/// <summary>
/// The equipment test screen as its Unity scene held it: six character models side by side (orc, skeleton,
/// beast, vampire, mage, the player) with their EquipmentControllers, the skeleton boss with its animator,
/// the TestEquipController and its buttons.
/// </summary>
public static class EquipmentTestScene
{
    public static void Build()
    {
        TestEquipController test = Obj("TestEquipController").AddComponent<TestEquipController>();
        test.orcController = EquipmentRig.Add(Obj("orc", null, new Vector3(0f, 0f, 0f)));
        test.skeletonController = EquipmentRig.Add(Obj("skeleton", null, new Vector3(2f, 0f, 0f)));
        test.beastController = EquipmentRig.Add(Obj("beast", null, new Vector3(4f, 0f, 0f)));
        test.vampireController = EquipmentRig.Add(Obj("vampire", null, new Vector3(6f, 0f, 0f)));
        test.mageController = EquipmentRig.Add(Obj("mage", null, new Vector3(8f, 0f, 0f)));
        test.characterController = EquipmentRig.Add(Obj("player", null, new Vector3(10f, 0f, 0f)));
        GameObject boss = Obj("skeleton_boss", null, new Vector3(5f, 0f, 4f));
        test.skeletonBossAnimator = boss.AddComponent<Animator>();
        boss.AddComponent<SkinnedMeshRenderer>();

        Transform ui = Canvas("Canvas").transform;
        Button("HeadButton", ui, test.changeHead, "Head");
        Button("TorsoButton", ui, test.changeTorso, "Torso");
        Button("HandsButton", ui, test.changeHands, "Hands");
        Button("FeetButton", ui, test.changeFeet, "Feet");
        Button("WeaponButton", ui, test.changeWeapon, "Weapon");
        Button("DieButton", ui, test.die, "Die");
        Activate();
    }
}
