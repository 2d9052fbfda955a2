/*
 * Builds the steps achievement and passes it to the list's UI items. Start loads the saved totals
 * from totalScores.gd under the persistent data path, and first writes a default Statistics text
 * when the read gives an empty string. createAItemsList pairs the saved step count with
 * gameStatistics.steps as the amount to add. InitializeList then hands each pair to the
 * AchievmentsIncreaseItem at the same child index. The calls must run in that order, Start,
 * createAItemsList, InitializeList, because each reads what the one before sets, and
 * gameStatistics must be assigned beforehand.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Controls the achievements list: loads the saved statistics from the persistent data path
/// and fills the list items with their increase animations.
/// </summary>
public class AchievmentsIncreaseController : MonoBehaviour {
    private int sizeOfAchievmentsList ;
    public GameObject achievmentList;
    private Statistics statistics;
    public Statistics gameStatistics;

    private List<AItem> itemsList;


    private PredefinedItem stepsDone;

    public AchievmentsIncreaseController()
    {
        sizeOfAchievmentsList = 1;

        // Ascending thresholds of the steps achievement; index i pairs with
        // bonusValuesStepsDone[i], so both lists must keep the same length.
        List<int> stepsLevel_Bonus = new List<int>();
        stepsLevel_Bonus.Add(50);
        stepsLevel_Bonus.Add(100);
        stepsLevel_Bonus.Add(500);
        stepsLevel_Bonus.Add(1000);
        stepsLevel_Bonus.Add(1500);
        stepsLevel_Bonus.Add(2000);
        stepsLevel_Bonus.Add(2500);
        stepsLevel_Bonus.Add(3000);
        stepsLevel_Bonus.Add(3500);
        stepsLevel_Bonus.Add(4000);

        // The ? takes the bonus value of the current threshold: for 120 saved steps the first
        // threshold above is 500 at index 2, giving "+2 % speed".
        string bonus_stepsDone = "+? % speed";
        List<int> bonusValuesStepsDone = new List<int>();
        bonusValuesStepsDone.Add(0);
        bonusValuesStepsDone.Add(1);
        bonusValuesStepsDone.Add(2);
        bonusValuesStepsDone.Add(3);
        bonusValuesStepsDone.Add(4);
        bonusValuesStepsDone.Add(5);
        bonusValuesStepsDone.Add(6);
        bonusValuesStepsDone.Add(7);
        bonusValuesStepsDone.Add(8);
        bonusValuesStepsDone.Add(9);

        stepsDone = new PredefinedItem(stepsLevel_Bonus, bonus_stepsDone, bonusValuesStepsDone, "Go ? steps to get an extra speed bonus!");
    }

    void Start () {
        if (FileUtils.ReadStringFromFile(Application.persistentDataPath + "/totalScores.gd") == string.Empty)
        {
            Statistics newStatistics = new Statistics();
            File.WriteAllText(Application.persistentDataPath + "/totalScores.gd", newStatistics.ToString());
        }
        string statisticsString = FileUtils.ReadStringFromFile(Application.persistentDataPath + "/totalScores.gd");
        // Statistics is created through ScriptableObject.CreateInstance by type name and then
        // filled from the saved text.
        statistics = ScriptableObject.CreateInstance(typeof(Statistics).Name) as Statistics;
        statistics.CreateFromString(statisticsString);
	
	}

    public void createAItemsList()
    {
        itemsList = new List<AItem>();


        // The saved total is the starting counter, and this game's steps are the amount the item
        // animates on top of it.
        itemsList.Add(new AItem(statistics.steps, gameStatistics.steps, stepsDone));
    }

    public void InitializeList()
    {
        // Child items are matched to itemsList by index, so achievmentList needs at least as many
        // AchievmentsIncreaseItem children as itemsList has entries.
        AchievmentsIncreaseItem[] items = achievmentList.GetComponentsInChildren<AchievmentsIncreaseItem>();
        for (int i = 0; i < itemsList.Count; i++)
        {
            AchievmentsIncreaseItem item = items[i];
            item.initialize(itemsList[i].counter, itemsList[i].toAddValue, itemsList[i].item.steps);
            item.setDescription(itemsList[i].item.description, itemsList[i].counter, itemsList[i].item.steps);
            item.setCounter(itemsList[i].counter, itemsList[i].item.steps);
            item.SetBonus(itemsList[i].item.bonus, itemsList[i].item.bonusValue, itemsList[i].counter, itemsList[i].item.steps);
        }

    }

    public class PredefinedItem
    {
        public List<int> steps;
        public string description;
        public string bonus;
        public List<int> bonusValue;


        public PredefinedItem( List<int> steps, string bonus, List<int> bonusValue, string description)
        {
            this.bonus = bonus;
            this.description = description;
            this.steps = steps;
            this.bonusValue = bonusValue;
        }
    }

    public class AItem
    {
        public long counter;
        public long toAddValue;
        public PredefinedItem item;


        public AItem( long counter, long toAddValue, PredefinedItem item)
        {
            this.toAddValue = toAddValue;
            this.counter = counter;
            this.item = item;
        }
    }
}
