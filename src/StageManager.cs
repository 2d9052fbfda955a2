using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owns the stage number and the room set, and builds every stage: a new game or the saved one at
/// start, the stairs down and up, and a rebuild in the test scene.
/// </summary>
public class StageManager : MonoBehaviour {

	// The room set that ships with the game, a text asset in Resources.
	public const string DEFAULT_ROOM_SET = "dungeonRoomSet";

	public static int currentStage = 0;

	public RoomSet currentRoomSet;
	public StageSet stageSet = new StageSet();

	public SessionManager sessionManager;
	public RewardGenerator rewardGenerator;
	public Text stageTitle;
	public float stageTitleTime = 2f;

	private float stageTitleEnd;

	/// <summary>
	/// The set the room editor loaded last is used when its file exists, else the shipped one.
	/// </summary>
	void Awake() {
		string setString = FileUtils.ReadStringFromFile(FileUtils.ROOM_SET_DIR + "/" + PlayerPrefs.GetString(SetIO.LOADED_SET_KEY));
		if (setString.Length == 0) {
			setString = Resources.Load<TextAsset>(DEFAULT_ROOM_SET).text;
		}
		currentRoomSet = new RoomSet();
		currentRoomSet.CreateSetFromString(setString);
	}

	void Start() {
		sessionManager.dungeonTerrain.chunkSize = currentRoomSet.tileSize;
		StartCoroutine(StartGame());
	}

	void Update() {
		if (stageTitle.gameObject.activeSelf && Time.time > stageTitleEnd) {
			stageTitle.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Waits one frame, so every Start has run (the player's empties its inventory), then continues
	/// the saved game or starts a new one at stage 0.
	/// </summary>
	private IEnumerator StartGame() {
		yield return null;
		SavegameManager savegameManager = sessionManager.dungeonGenerator.interiourGenerator.saveGameManager;
		if (savegameManager.hasSaveGame()) {
			savegameManager.loadGame();
		} else {
			currentStage = 0;
			StartCoroutine(BuildStage(true, true));
		}
	}

	public int GetEnemyCount() {
		return 3 + 2 * currentStage;
	}

	public int GetChestCount() {
		return 1 + currentStage / 2;
	}

	public void showStageTitle() {
		stageTitle.text = "Stage " + currentStage;
		stageTitle.gameObject.SetActive(true);
		stageTitleEnd = Time.time + stageTitleTime;
	}

	public void GoDownStairs(bool save) {
		currentStage++;
		ClearStage();
		StartCoroutine(BuildStage(save, false));
	}

	public void GoUpStairs() {
		currentStage = Mathf.Max(0, currentStage - 1);
		ClearStage();
		StartCoroutine(BuildStage(true, false));
	}

	/// <summary>
	/// Builds the current stage anew without saving.
	/// </summary>
	public void TestGenerate() {
		ClearStage();
		StartCoroutine(BuildStage(false, false));
	}

	/// <summary>
	/// Removes the old level: its characters, rooms, stairs and cover, the enemy lists and the
	/// player's fight.
	/// </summary>
	private void ClearStage() {
		sessionManager.Clear();
		DungeonTerrain dungeonTerrain = sessionManager.dungeonTerrain;
		dungeonTerrain.Clear();
		dungeonTerrain.upStairs = null;
		dungeonTerrain.downStairs = null;
		DungeonGeneratorV2 generator = sessionManager.dungeonGenerator;
		generator.Clear();
		InteriourGenerator interiourGenerator = generator.interiourGenerator;
		interiourGenerator.rouges.Clear();
		interiourGenerator.mages.Clear();
		interiourGenerator.berserks.Clear();
		interiourGenerator.tanks.Clear();
		Player player = sessionManager.playerCh;
		while (player.enemies.Count > 0) {
			player.RemoveEnemy(player.enemies[0]);
		}
	}

	/// <summary>
	/// Generates the current stage with fresh loot; once the geometry stands, a new game hands out
	/// the start bonus and the customiser's look, and the player is put in front of the ladder.
	/// </summary>
	private IEnumerator BuildStage(bool save, bool newGame) {
		int level = Balancing.GetLevel(currentStage);
		stageSet.stagesDistribution = new List<Item>[] {
			new List<Item> { ItemFactory.GetRandomHealthPotion(), ItemFactory.GetRandomBasicCloth(level), ItemFactory.GetMagicTrap(currentStage) },
			new List<Item> { ItemFactory.GetRandomHealthPotion(), ItemFactory.GetRangedWeapon(level), ItemFactory.GetMagicTrap(currentStage) },
			new List<Item> { ItemFactory.GetRandomHealthPotion(), ItemFactory.GetRandomHealthPotion(), ItemFactory.GetRandomBasicCloth(level), ItemFactory.GetRing(currentStage) },
			new List<Item> { ItemFactory.GetRandomHealthPotion(), ItemFactory.getIceAxe(level), ItemFactory.GetMagicTrap(currentStage) },
			new List<Item> { ItemFactory.GetRandomHealthPotion(), ItemFactory.getFireSword(level), ItemFactory.getLightningHammer(level) }
		};
		DungeonGeneratorV2 generator = sessionManager.dungeonGenerator;
		StartCoroutine(generator.CreateNewDungeon(currentRoomSet, save));
		while (!generator.buildFinished) {
			yield return null;
		}
		Player player = sessionManager.playerCh;
		if (newGame) {
			rewardGenerator.getRewardItem(player, 1);
			player.hairColor = CharacterCustomizer.hairColor;
			player.skinColor = CharacterCustomizer.skinColor;
			player.female = CharacterCustomizer.female;
			player.equipmentController.SetSkinColor(player.skinColor);
			player.equipmentController.SetHairColor(player.hairColor);
			player.equipmentController.SetFemale(player.female);
		}
		Stairs ladder = sessionManager.dungeonTerrain.upStairs;
		Node node = new Node(Mathf.Floor(ladder.position.x), currentRoomSet.walkableHeight + 1, Mathf.Floor(ladder.position.z) - 1, null, null, 0);
		player.transform.position = node.GetTargetPosition() + new Vector3(0, player.pathAI.heightOffset, 0);
		player.pathAI.currentNode = node;
	}
}

/// <summary>
/// The loot of the five stage kinds; InteriourGenerator reads entry currentStage % 5.
/// </summary>
public class StageSet {
	public List<Item>[] stagesDistribution = new List<Item>[5];
}
