using UnityEngine;
using UnityEngine.UI;
using static Prefabs;

/// <summary>
/// The achievements screen as its Unity scene held it: the AchievmentsIncreaseController with the game's
/// statistics and its list holding one AchievmentsIncreaseItem row (icon, progress bar, description, counter
/// and bonus texts), and the buttons wired to createAItemsList and InitializeList.
/// </summary>
public static class AchievementsScene
{
    public static void Build()
    {
        Transform canvas = Canvas("Canvas").transform;
        AchievmentsIncreaseController controller = Obj("AchievmentsIncreaseController").AddComponent<AchievmentsIncreaseController>();
        controller.gameStatistics = GameStatistics;
        controller.achievmentList = Obj("AchievmentList", canvas);
        controller.achievmentList.AddComponent<GridLayoutGroup>();
        Transform row = Obj("StepsAchievement", controller.achievmentList.transform).transform;
        AchievmentsIncreaseItem item = row.gameObject.AddComponent<AchievmentsIncreaseItem>();
        item.icon = Image("StepsIcon", row);
        item.progressBar = Image("StepsProgressBar", row);
        item.description = Text("StepsDescription", row);
        item.counter = Text("StepsCounter", row);
        item.bonus = Text("StepsBonus", row);
        Button("CreateListButton", canvas, controller.createAItemsList, "Create list");
        Button("InitializeListButton", canvas, controller.InitializeList, "Show list");
        Activate();
    }
}
