/*
 * Keeps lifetime totals in totalScores.gd under the persistent data path: Start loads them into a
 * fresh instance, and saveTotalStatistics adds gameStatistics before rewriting the file, so every
 * call adds that game again.
 */
using UnityEngine;

public class StatisticsManager : MonoBehaviour {

	public Statistics gameStatistics;
	public Statistics totalStatistics;

	void Start() {
		loadTotalStatistics();
	}

	public void loadTotalStatistics() {
		string statisticsString = FileUtils.ReadStringFromFile(Application.persistentDataPath + "/totalScores.gd");
		totalStatistics = (Statistics) ScriptableObject.CreateInstance(typeof(Statistics));
    	totalStatistics.CreateFromString(statisticsString);
	}

	public void saveTotalStatistics() {
		totalStatistics.addStatistics(gameStatistics);
		FileUtils.WriteStringToFile(totalStatistics.ToString(), Application.persistentDataPath + "/totalScores.gd");
	}
}
