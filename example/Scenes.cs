/*
 * Register maps each of the eight scene names to the static Build method that constructs it;
 * Session's static constructor calls it, so SceneManager.LoadScene can resolve these names.
 */
using UnityEngine.SceneManagement;

/// <summary>The build settings' scene list: one line per scene.</summary>
public static class Scenes
{
    public static void Register()
    {
        // This is the scene Program starts when no scene argument is given.
        SceneManager.RegisterScene("TestGeneratorScene", DungeonScene.Build);
        SceneManager.RegisterScene("CharacterCustomizer", CharacterCustomizerScene.Build);
        SceneManager.RegisterScene("EquipmentTest", EquipmentTestScene.Build);
        SceneManager.RegisterScene("BlockWorld", BlockWorldScene.Build);
        SceneManager.RegisterScene("Shop", ShopScene.Build);
        SceneManager.RegisterScene("Statistics", StatisticsScene.Build);
        SceneManager.RegisterScene("Achievements", AchievementsScene.Build);
        SceneManager.RegisterScene("RoomExport", RoomExportScene.Build);
    }
}
