using UnityEngine;
using UnityEngine.UI;
using static Prefabs;

/// <summary>
/// The character customiser as its Unity scene held it: the Player model (its Player script off, a preview
/// only) with its EquipmentController, GuiPlayermodel and RotationHandler, the CharacterCustomizer, its three
/// toggle buttons and the rotation slider.
/// </summary>
public static class CharacterCustomizerScene
{
    public static void Build()
    {
        GameObject canvas = Canvas("Canvas").gameObject;
        Transform center = Obj("ModelCenter", canvas.transform, new Vector3(4f, 0f, 0f)).transform;

        GameObject model = Obj("Player", null, new Vector3(0f, 0f, 2f));
        Player player = Add<Player>(model);
        player.enabled = false;
        player.hairColor = 1;
        player.skinColor = 3;
        player.equipmentController = EquipmentRig.Add(model);
        model.AddComponent<GuiPlayermodel>().centerObject = center;
        RotationHandler rotation = model.AddComponent<RotationHandler>();

        CharacterCustomizer customizer = Obj("CharacterCustomizer").AddComponent<CharacterCustomizer>();
        customizer.character = player;
        Button("HairColorButton", canvas.transform, customizer.ToggleHairColor, "Hair");
        Button("SkinColorButton", canvas.transform, customizer.ToggleSkinColor, "Skin");
        Button("GenderButton", canvas.transform, customizer.ToggleGender, "Gender");
        rotation.slider = Add<Slider>(Obj("RotationSlider", canvas.transform));
        rotation.slider.onValueChanged.AddListener(v => rotation.Refresh());
        Activate();
    }
}
