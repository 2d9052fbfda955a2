using UnityEngine;

/// <summary>
/// Keeps the one saved game: the stage, the level with everything in it, the cover grid, the
/// player and the statistics, one per line (none of their formats holds a line break).
/// </summary>
public class SavegameManager : MonoBehaviour {

	public SessionManager sessionManager;

	private string GetSavePath() {
		return Application.persistentDataPath + "/savegame.gd";
	}

	public void saveGame() {
		string[] parts = {
			StageManager.currentStage.ToString(),
			sessionManager.dungeonTerrain.ToString(),
			sessionManager.dungeonGenerator.EmptyRoomGridToString(),
			sessionManager.playerCh.GameCharacterToString(),
			sessionManager.statistics.ToString()
		};
		FileUtils.WriteStringToFile(string.Join("\n", parts), GetSavePath());
	}

	public bool hasSaveGame() {
		return FileUtils.ReadStringFromFile(GetSavePath()).Length > 0;
	}

	public void deleteSaveGame() {
		FileUtils.DeleteFile(GetSavePath());
	}

	/// <summary>
	/// Rebuilds the saved level and puts the saved player into it, equipment worn.
	/// </summary>
	public void loadGame() {
		string[] parts = FileUtils.ReadStringFromFile(GetSavePath()).Split('\n');
		RoomSet set = sessionManager.stageManager.currentRoomSet;
		DungeonGeneratorV2 generator = sessionManager.dungeonGenerator;
		StageManager.currentStage = int.Parse(parts[0]);
		generator.initialize(set);
		sessionManager.dungeonTerrain.CreateFromString(parts[1], set);
		generator.EmptyRoomGridFromString(parts[2]);
		generator.SetCameraBounds(set);
		// Locked doors hand out their keys again while they are built, but the keys already lie in
		// the saved level.
		generator.interiourGenerator.keys.Clear();
		generator.buildFinished = true;
		generator.loadingScreenCanvas.SetActive(false);

		Player player = sessionManager.playerCh;
		player.GameCharacterFromString(parts[3], true);
		player.ShowEquipment();
		player.refreshBody();
		player.RefreshAttributes();
		Vector3 position = player.transform.position;
		player.pathAI.currentNode = new Node(position.x, position.y, position.z, null, null, 0);

		sessionManager.statistics.CreateFromString(parts[4]);
		sessionManager.stageManager.showStageTitle();
	}
}
