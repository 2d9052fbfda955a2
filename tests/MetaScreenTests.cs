/*
 * Drives the shop, statistics, achievements and room-export scenes through a Session and checks
 * the files each one writes into DataDir. The shop tests read and prewrite shopState.gd, whose
 * entries take the form "id,bought" separated by semicolons. The statistics and achievement tests
 * seed totalScores.gd with Counters, then compare the file, or the screen's text and progress bar,
 * with sums worked out from those seeded values. The export test runs from inside DataDir and
 * compares defaultSet.txt with the shipped room set.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The shop, statistics, achievements and room-set export screens: one test per job, then the rules the jobs rest on.
public class MetaScreenTests : TestBase
{
    string DataFile(string name) => Path.Combine(DataDir, name);
    /// <summary>
    /// Parses every field of totalScores.gd as a long, in file order; an empty or non-numeric field
    /// makes long.Parse throw, which fails the test.
    /// </summary>
    long[] Totals() => File.ReadAllText(DataFile("totalScores.gd")).Split(';').Select(long.Parse).ToArray();

    // Saved totals (and game statistics) whose counter i is i + add, in the file's order.
    static string Counters(int add) => string.Join(";", Enumerable.Range(0, 51).Select(i => (i + add).ToString()));

    /// <summary>
    /// Browsing the shop does not create the state file. The first purchase writes the whole
    /// three-entry state, and a second session reads that state back.
    /// </summary>
    [Fact]
    public void Shop_BuyingAnUnlockMarksItBoughtInThisRunAndTheNext()
    {
        Session s = Start("Shop");
        Assert.Contains("ShopItem2Description: A room full of Treasure appears!", s.StartOutput);
        Assert.Contains("BuyButtonLabel: 1000 Coins", s.Run("press ShopItem2"));
        Assert.False(File.Exists(DataFile("shopState.gd")));   // the defaults are not written by browsing

        s.Run("press BuyButton");
        Assert.Equal("1,False;2,True;3,False", File.ReadAllText(DataFile("shopState.gd")));
        Assert.Contains("BuyButtonLabel: Bougth", s.Run("press ShopItem2"));
        Assert.False(Get<Button>("BuyButton").interactable);

        Session next = Start("Shop");
        Assert.Contains("BuyButtonLabel: Bougth", next.Run("press ShopItem2"));
        Assert.False(Get<Button>("BuyButton").interactable);
    }

    /// <summary>
    /// The state file is written before Start so that the shop loads a mix of bought and unbought
    /// entries.
    /// </summary>
    [Fact]
    public void Shop_AnUnboughtUnlockKeepsItsPriceAndBuyButtonNextToBoughtOnes()
    {
        File.WriteAllText(DataFile("shopState.gd"), "1,True;2,False;3,True");
        Session s = Start("Shop");
        Assert.Contains("BuyButtonLabel: Bougth", s.Run("press ShopItem3"));
        Assert.Contains("BuyButtonLabel: 1000 Coins", s.Run("press ShopItem2"));
        Assert.True(Get<Button>("BuyButton").interactable);
        s.Run("press BuyButton");
        Assert.Equal("1,True;2,True;3,True", File.ReadAllText(DataFile("shopState.gd")));
    }

    /// <summary>
    /// Totals are seeded with Counters(0), so saved total i starts at i and every expected value is
    /// the game's counter plus its own index.
    /// </summary>
    [Fact]
    public void Statistics_SavingAddsThePlayedGamesCountersToTheSavedTotals()
    {
        File.WriteAllText(DataFile("totalScores.gd"), Counters(0));
        Session s = Start();
        s.Run("click 22 2");   // a walk in the start room
        Statistics game = Prefabs.GameStatistics;
        Assert.True(game.steps > 0);

        s.Run("scene Statistics");
        Assert.Same(game, Get<StatisticsManager>("StatisticsManager").gameStatistics);
        s.Run("press SaveButton");
        // For example, a game with 7 steps at index 2 saves a total of 7 + 2 = 9.
        long[] expected = game.ToString().Split(';').Select((v, i) => long.Parse(v) + i).ToArray();
        Assert.Equal(expected, Totals());

        // every counter goes to its own total: a game with all fifty-one counters set
        game.CreateFromString(Counters(1000));
        s.Run("press SaveButton");
        // The second save adds Counters(1000), so each total rises by a further 1000 + i.
        Assert.Equal(expected.Select((v, i) => v + 1000 + i), Totals());
        s.Run("scene Statistics");   // the totals read back, the traps' damage (the last) too
        // Index 50 is the last of the 51 counters, so it gains 1000 + 50 = 1050 from the second
        // save.
        Assert.Equal(expected[50] + 1050, Get<StatisticsManager>("StatisticsManager").totalStatistics.trapDamage);
    }

    [Fact]
    public void Achievements_TheStepCounterRisesFromTheSavedTotalByTheGamesSteps()
    {
        Session s = Start("Achievements");
        // With no totals file, opening Achievements writes 51 zeros.
        Assert.Equal(string.Join(";", Enumerable.Repeat("0", 51)), File.ReadAllText(DataFile("totalScores.gd")));
        Prefabs.GameStatistics.steps = 30;   // the steps of the game played

        s.Run("press CreateListButton");
        string shown = s.Run("press InitializeListButton");
        Assert.Contains("StepsDescription: Go 50 steps to get an extra speed bonus!", shown);
        Assert.Contains("StepsCounter: 0 / 50", shown);
        Assert.Contains("StepsBonus: +0 % speed", shown);
        // The label shows the saved total, 0 / 50, but the bar counts the game's 30 steps as well:
        // 30 / 50 = 0.6.
        Assert.Equal(0.6f, Get<Image>("StepsProgressBar").fillAmount, 3);
        Assert.Equal(30f, Get<AchievmentsIncreaseItem>("StepsAchievement").currentValue);
    }

    [Fact]
    public void Achievements_ASavedTotalIsKeptAndMeasuredAgainstItsNextThreshold()
    {
        // Counters(0) holds each number from 0 to 50 once, so ";2;" matches only the steps field
        // at index 2.
        string saved = Counters(0).Replace(";2;", ";120;");   // steps = 120
        File.WriteAllText(DataFile("totalScores.gd"), saved);
        Session s = Start("Achievements");
        Prefabs.GameStatistics.steps = 400;

        s.Run("press CreateListButton");
        string shown = s.Run("press InitializeListButton");
        // Building the list leaves the saved file unchanged.
        Assert.Equal(saved, File.ReadAllText(DataFile("totalScores.gd")));
        Assert.Contains("StepsDescription: Go 500 steps to get an extra speed bonus!", shown);
        Assert.Contains("StepsCounter: 120 / 500", shown);
        Assert.Contains("StepsBonus: +2 % speed", shown);
        Assert.Equal(0.52f, Get<Image>("StepsProgressBar").fillAmount, 3);   // 520 of the next threshold 1000
    }

    [Fact]
    public void Achievements_PastTheLastThresholdTheLastOneIsShown()
    {
        File.WriteAllText(DataFile("totalScores.gd"), Counters(0).Replace(";2;", ";5000;"));
        Session s = Start("Achievements");
        s.Run("press CreateListButton");
        string shown = s.Run("press InitializeListButton");
        // When the total is past every threshold, the label compares it with the last threshold,
        // so the counter can exceed its goal.
        Assert.Contains("StepsCounter: 5000 / 4000", shown);
        Assert.Contains("StepsBonus: +9 % speed", shown);
    }

    [Fact]
    public void Export_WritesDefaultSetWithTheElevenRoomListsOfTheShippedRooms()
    {
        RoomSet shipped = new RoomSet();
        shipped.CreateSetFromString(Resources.Load<TextAsset>(StageManager.DEFAULT_ROOM_SET).text);
        string cwd = Directory.GetCurrentDirectory();
        // The export writes defaultSet.txt relative to the working directory. Running it from
        // DataDir puts the file where DataFile looks, and finally restores the old directory even
        // if the assertion fails.
        Directory.SetCurrentDirectory(DataDir);
        try { Assert.Contains("Generated RoomSet", Start("RoomExport").StartOutput); }
        finally { Directory.SetCurrentDirectory(cwd); }

        // Every list ends with '§', so eleven lists split into twelve pieces, and the twelfth is
        // empty.
        string[] lists = File.ReadAllText(DataFile("defaultSet.txt")).Split('§');
        Assert.Equal(12, lists.Length);
        Assert.Equal("", lists[11]);
        Assert.Equal(shipped.START_ROOM[0] + "$", lists[0]);
        Assert.Equal(3, lists[2].Split('$').Count(r => r.Length > 0));   // Room1L: ROOM_1L, _A and _B
        // Only the start of the list is compared: the first shipped ROOM_2LR room followed by its
        // '$' separator.
        Assert.Equal(shipped.ROOM_2LR[0] + "$", lists[3].Substring(0, shipped.ROOM_2LR[0].Length + 1));
        Assert.Equal(shipped.MAZE_4TRBL[0] + "$", lists[10]);
    }
}
