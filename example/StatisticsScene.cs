using UnityEngine;
using static Prefabs;

/// <summary>
/// The statistics screen as its Unity scene held it: the StatisticsManager with the game's statistics (the
/// asset the dungeon counts into) and a total statistics asset (replaced from totalScores.gd at Start), and
/// the save button wired to saveTotalStatistics.
/// </summary>
public static class StatisticsScene
{
    public static void Build()
    {
        Transform canvas = Canvas("Canvas").transform;
        StatisticsManager manager = Obj("StatisticsManager").AddComponent<StatisticsManager>();
        manager.gameStatistics = GameStatistics;
        manager.totalStatistics = ScriptableObject.CreateInstance<Statistics>();
        Button("SaveButton", canvas, manager.saveTotalStatistics, "Save");
        Activate();
    }
}
