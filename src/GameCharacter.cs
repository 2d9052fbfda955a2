/*
 * Base MonoBehaviour for the fighting characters of a turn-based dungeon. It keeps stats, a
 * 70-slot inventory, seven equipment slots and a list of timed status effects, and it resolves
 * hits, experience, loot and death. A subclass plans its turn and stores one Action with
 * SetNextAction, which GetAction then hands out once. Equipment changes only take effect after
 * RefreshAttributes, which caches the armor, speed, health bonus and set-part counts that the
 * damage, block, evasion and charge calculations read. GetAttacked, TakePoisonDamage and
 * GetAttackedByTrap lower health and call Die at zero or below; Die drops an enemy's gear and
 * starts FadeOut, which destroys the object. GameCharacterToString and GameCharacterFromString
 * share one fixed ';'-separated field order, so the two must change together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Text;

/// <summary>
/// Subclasses supply PlanNextAction and GiveEnergy. The shared code tells enemies apart with 'this
/// is Enemy' checks in Die and FadeOut. It compares against sessionManager.playerCh to choose which
/// statistics counters a hit, evasion or trap updates.
/// </summary>
public abstract class GameCharacter : MonoBehaviour
{
	/** Some default ingame colors to assing text to specific font a shapes */
	public const string COLOR_YELLOW = "<color=yellow>";
	/// <summary>
	/// Used with COLOR_YELLOW and the italic tags in RefreshAttributes to wrap the free skill point
	/// count in rich-text markup, but only while that count is above zero.
	/// </summary>
	public const string COLOR_END = "</color>";
	public const string CURSIVE_START = "<i>";
	public const string CURSIVE_END = "</i>";
	
	/** Pathfinding */
    public AstarPathfinding pathfinding;
    /// <summary>
    /// weaponMode and Item.weaponMode are compared against these codes. SetAnimatorController gives
    /// the crossbow controller only for CROSSBOW_MODE. The damage and hit-chance formulas use the
    /// melee skill for MELEE_MODE or no weapon, and the ranged skill for every other mode.
    /// </summary>
    public const int MELEE_MODE = 0;
    public const int CROSSBOW_MODE = 1;
    public const int SHURIKEN_MODE = 2;
    public const int BOMB_MODE = 3;
	
	/** Scripts */
	public SessionManager sessionManager;
	public DungeonTerrain dungeonTerrain;
    public PathfindingAI pathAI;
	
	/** Sounds */
	public AudioClip attackSound;
    public AudioClip missSound;
	public AudioClip warningSound;
	
	/** Animations */
	public DamagePopup dmgPopupPrefab;
	public Animator animator;
	public PoolingSystem pool;
    public AudioSource audioSource;
    public AbstractRoom parent;
    public RuntimeAnimatorController meleeController;
    public RuntimeAnimatorController crossbowController;
    public Animator inventoryAnimator;
    public StageManager stageManager;
    public DungeonGeneratorV2 dungeonGenerator;
    public GameObject shotLaunchPosition;
    public GameObject shotCheckPosition;
    public GameObject bombLaunchPosition;
    public EquipmentController equipmentController;
    public RuntimePlatform platform;
	
	/** PlayerControls */
    public Camera playerControlCam;
	/** HUD */
	public Image healthBar;
    public Image expBar;
    public Image inventoryExpBar;
    public Text inventoryLevelLabel;
    public Button attackEnemyButton;
	public Image enemyCountSprite;
	public Text enemyCountLabel;
	public Button lootPickupButton;
	public Button inventoryButton;
	public Image lootIconSprite;
	public Text lootPickupCount;
	public Image hudFreePoints;
	public Text hudFreePointsLabel;
    public Text freeSkillPointsLabel;

    /** Atributes HUD */
    public Text playerAttributesText;
	public Text healthSkillText;
	public Text meleeDamageSkillText;
	public Text meleeHitChanceSkillText;
    public Text rangedDamageSkillText;
    public Text rangedHitChanceSkillText;
    public Text magicDamageSkillText;
	public Text magicFindSkillText;
	public Text goldFindSkillText;
	public Text armorEfficiencySkillText;
    public Text goldText;
    public float energyLevel = 0f;
    public float speedBonus = 0f;
    /// <summary>
    /// Rebuilt from zero in each ApplyStatusEffects call as the sum of the values of SPEED-typed
    /// effects. It is added to the speed that GetAttributesString shows.
    /// </summary>
    public float rageSpeedBonus = 0f;
    /// <summary>
    /// A single pending-action slot. SetNextAction fills it and GetAction empties it, so at most
    /// one action waits at a time.
    /// </summary>
    public Action mNextAction;
    protected RaycastHit hit = new RaycastHit();
    public float attackDelay = 0.3f;
    public float dieDelay = 0.5f;

	public bool forgetPath = false;
    public bool isAttacking = false;
    public bool crossFadeWalk = true;
    /// <summary>
    /// RefreshAttributes sets pathAI.speed to (speed + speedBonus) / 10 as a float. For example,
    /// 100 with a 5 bonus gives 10.5.
    /// </summary>
    public int speed = 100;
    /// <summary>
    /// These replace the formula speed while enemies are registered (SLOW_SPEED, from
    /// RegisterEnemy) and once the last one is removed (FAST_SPEED, from RemoveEnemy). They hold
    /// until RefreshAttributes runs again.
    /// </summary>
    public int FAST_SPEED = 10;
    public int SLOW_SPEED = 8;
    public bool isIdle = true;

    public Vector3 targetNodePosition;

    /// <summary>
    /// Codes for the kind of target held in targetType.
    /// </summary>
    public static int POINT_TARGET = 1;
    public static int CHARACTER_TARGET = 2;
	public static int OBJECT_TARGET = 3;
	public static int DOOR_TARGET = 4;
	public int targetType;
	public GameCharacter targetCharacter;
	
	public bool attackOrderActive = false;

    public Transform targetDoor = null;
	public Item targetLoot = null;
	public Item targetTrap = null;
	public Stairs targetStairs = null;
	public Chest targetChest = null;
	public Trader targetTrader = null;

    public float openDoorDistance = 1.9f;
    public int attackRange = 1;
    public float pickDistance = 2.5f;
    public float floorOffset = 1f;
	public bool ignoreClick = false;
	
	public List<GameCharacter> enemies;
	public List<Item> nearbyLoot;
	public bool scanForLoot = false;
    public int dropPosition = 0;
	public float expValue = 1f;
	
	public int targetEnemyIndex;
	/// <summary>
	/// AddToInventory lets quick item types (throwable, trap, consumable, wand, voodoo) use slots
	/// from index 0. Every other type starts searching at this index, so slots 0 to 6 hold only
	/// quick items unless a stack merge lands elsewhere.
	/// </summary>
	public static int QUICK_SLOT_COUNT = 7;
	public static int INVENTORY_SIZE = 70;
    /// <summary>
    /// INVENTORY_SIZE also fixes the save layout: fields 31 to 100 of the save string are these
    /// slots, and gold sits at 101.
    /// </summary>
    public Item[] inventory = new Item[INVENTORY_SIZE];
	public int weaponMode = 0;
	public bool cantDoTurn = false;
    protected GameObject poisEff;
    protected GameObject weakEff;
    protected GameObject freezeBlock;
    /// <summary>
    /// Timed effects. ApplyStatusEffects counts them down and the damage, block and hit formulas
    /// read them. They are written last in the save string, so any number of them can follow the
    /// fixed fields.
    /// </summary>
    protected List<StatusEffect> statusEffects = new List<StatusEffect>();
    public float EFFECT_OFFSET = 1.5f;
	
	/** loadable variables */
	public float health;
    /// <summary>
    /// The effective maximum everywhere (health bar, tank threshold, attribute text) is maxHealth
    /// plus maxHealthBonus.
    /// </summary>
    public float maxHealth;
    public int level;
    public int skillPoints = 0;
    public float exp = 0;
    public float maxExp;
    public bool isDead = false;
	public int healthIncreaseSkill = 0;
	public int meleeDamageSkill = 0;
	public int meleeHitChanceSkill = 0;

    public int rangedDamageSkill = 0;
    public int rangedHitCHanceSkill = 0;
    public int magicDamageSkill = 0;
	public int magicFindSkill = 0;
	public int goldFindSkill = 0;
	public int armorEfficiencySkill = 0;
	public bool hasHair = false;
	public int hairColor = 0;
	public int skinColor = 0;
	public bool female = false;
	public int gold = 0;
	
	public Item equippedWeapon = null;
	public Item equippedArmor = null;
	public Item equippedHelmet = null;
	public Item equippedFeet = null;
	public Item equippedHands = null;
	public Item equippedRingRight = null;
	public Item equippedRingLeft = null;
	/// <summary>
	/// Set to the number of armor, feet, hands and helmet pieces of each set type by
	/// RefreshSetBoni. Each ranges 0 to 4, and together they never exceed 4.
	/// </summary>
	public int rougeSetParts = 0;
	public int mageSetParts = 0;
	public int berserkSetParts = 0;
	public int tankSetParts = 0;
	/// <summary>
	/// Derived by RefreshAttributes from the health skill plus item health bonuses. It is not
	/// saved.
	/// </summary>
	public float maxHealthBonus = 0;
	/// <summary>
	/// Sum of armorValue over all seven equipment slots, rebuilt by RefreshAttributes. It feeds the
	/// damage-reduction curve and is not saved.
	/// </summary>
	public int armor = 0;

    /**  Logic */
    public abstract bool PlanNextAction();

    public abstract void GiveEnergy();

    /// <summary>
    /// Takes the pending action and clears the slot, so a second call returns null until
    /// SetNextAction stores another.
    /// </summary>
    public Action GetAction()
    {
        Action copy = mNextAction;
        mNextAction = null; 
        return copy;
    }

    /// <summary>
    /// A null argument is ignored and cannot cancel a pending action. A non-null one replaces any
    /// action not yet taken.
    /// </summary>
    public void SetNextAction(Action action)
    {
        if (action != null)
        {
            mNextAction = action;
        }
    }
	
	/// <summary>
	/// Builds the save string. Fields 0-2 hold the position and 3-6 the rotation quaternion. Fields
	/// 7-30 hold stats, ranges and skills, 31-100 the inventory slots and 101 the gold. Fields
	/// 102-108 hold the equipment, 109-110 the two flags, and 111 onward the status effects. Each
	/// field ends with ';'. Armor, speed bonus and set counts are not written, because
	/// RefreshAttributes derives them.
	/// </summary>
	public string GameCharacterToString()
	{
		StringBuilder sb = new StringBuilder ();
		
		sb.Append (this.transform.position.x);
		sb.Append (";");
		sb.Append (this.transform.position.y);
		sb.Append (";");
		sb.Append (this.transform.position.z);
		sb.Append (";");
		
		sb.Append (this.transform.rotation.x);
		sb.Append (";");
		sb.Append (this.transform.rotation.y);
		sb.Append (";");
		sb.Append (this.transform.rotation.z);
		sb.Append (";");
		sb.Append (this.transform.rotation.w);
		sb.Append (";");
		
		sb.Append (this.health);
		sb.Append (";");
		sb.Append (this.maxHealth);
		sb.Append (";");
		sb.Append (this.level);
		sb.Append (";");
		sb.Append (this.skillPoints);
		sb.Append (";");
		sb.Append (this.exp);
		sb.Append (";");
		sb.Append (this.maxExp);
		sb.Append (";");
		sb.Append (this.expValue);
		sb.Append (";");
		sb.Append (this.isDead);
		sb.Append (";");
		
		sb.Append (this.openDoorDistance);
		sb.Append (";");
		sb.Append (this.attackRange);
		sb.Append (";");
		sb.Append (this.pickDistance);
		sb.Append (";");
		sb.Append (this.floorOffset);
		sb.Append (";");
		
		sb.Append (this.healthIncreaseSkill);
		sb.Append (";");
		sb.Append (this.meleeDamageSkill);
		sb.Append (";");
		sb.Append (this.meleeHitChanceSkill);
		sb.Append (";");
		
		sb.Append (this.rangedDamageSkill);
		sb.Append (";");
		sb.Append (this.rangedHitCHanceSkill);
		sb.Append (";");
		sb.Append (this.magicDamageSkill);
		sb.Append (";");
		sb.Append (this.magicFindSkill);
		sb.Append (";");
		sb.Append (this.goldFindSkill);
		sb.Append (";");
		sb.Append (this.armorEfficiencySkill);
		sb.Append (";");
		
		sb.Append (this.hairColor);
		sb.Append (";");
		sb.Append (this.skinColor);
		sb.Append (";");
		sb.Append (this.female);
		sb.Append (";");

		// Exactly INVENTORY_SIZE fields are written, with an empty field for an empty slot, so the
		// loader can read slot i at index 31 + i.
		for (int i = 0; i < this.inventory.Length; i++) {
						if (this.inventory [i] != null) {
								sb.Append (this.inventory [i].ToString ());
						}
						sb.Append (";");
				}

		sb.Append (this.gold);
		sb.Append (";");
		
		// An empty slot becomes an empty field. The loader treats any field of length 1 or less as
		// an empty slot.
		sb.Append ((this.equippedWeapon != null) ? this.equippedWeapon.ToString () : String.Empty);
		sb.Append (";");

		sb.Append ((this.equippedArmor != null) ? this.equippedArmor.ToString () : String.Empty);
		sb.Append (";");

		sb.Append ((this.equippedHelmet != null) ? this.equippedHelmet.ToString () : String.Empty);
		sb.Append (";");

		sb.Append ((this.equippedFeet != null) ? this.equippedFeet.ToString () : String.Empty);
		sb.Append (";");

		sb.Append ((this.equippedHands != null) ? this.equippedHands.ToString () : String.Empty);
		sb.Append (";");

		sb.Append ((this.equippedRingRight != null) ? this.equippedRingRight.ToString () : String.Empty);
		sb.Append (";");

		sb.Append ((this.equippedRingLeft != null) ? this.equippedRingLeft.ToString () : String.Empty);
		sb.Append (";");

		// These two flags come after the equipment and not beside hairColor. The loader expects
		// them at 39 and 40 plus INVENTORY_SIZE.
		sb.Append (this.crossFadeWalk.ToString ());
		sb.Append (";");
		sb.Append (this.hasHair.ToString ());
		sb.Append (";");
		
		/** Status Effects must be the last information */
		for (int i = 0; i < this.statusEffects.Count; i++) {
			// Each effect, the last included, is followed by ';'. The string therefore ends with
			// an empty field, which the loader's length check skips.
			sb.Append(this.statusEffects[i].ToString());
			if(i < this.statusEffects.Count) {
				sb.Append(";");
			}
		}
		
		return sb.ToString ();
	}
	
	/// <summary>
	/// Restores the fields written by GameCharacterToString from their fixed indices. With position
	/// false, the transform keeps its current position and rotation. A missing field throws
	/// IndexOutOfRangeException and a malformed number or bool throws FormatException. Armor,
	/// speed, set counts, HUD and models are not rebuilt here; RefreshAttributes and ShowEquipment
	/// do that.
	/// </summary>
	public void GameCharacterFromString(String characterString, bool position)
	{
		// Split returns every field, empty ones included, so index positions match those the
		// writer produced even when slots are empty.
		String[] stats = characterString.Split(';');
		if (position) {
			// The quaternion components are used as stored, without normalising.
			transform.position = new Vector3(float.Parse(stats[0]),float.Parse(stats[1]),float.Parse(stats[2]));;
			transform.rotation = new Quaternion(float.Parse(stats[3]),float.Parse(stats[4]),float.Parse(stats[5]),float.Parse(stats[6]));

		}
		this.health = float.Parse(stats[7]);
		this.maxHealth = float.Parse(stats[8]);
		this.level = int.Parse(stats[9]);
		this.skillPoints = int.Parse(stats[10]);
		this.exp = float.Parse(stats[11]);
		this.maxExp = float.Parse(stats[12]);
		this.expValue = float.Parse(stats[13]);
		this.isDead = bool.Parse(stats[14]);
		
		this.openDoorDistance = float.Parse(stats[15]);
		this.attackRange = int.Parse(stats[16]);
		this.pickDistance = float.Parse(stats[17]);
		this.floorOffset = float.Parse(stats[18]);
		
		this.healthIncreaseSkill = int.Parse(stats[19]);
		this.meleeDamageSkill = int.Parse(stats[20]);
		this.meleeHitChanceSkill = int.Parse(stats[21]);
		
		this.rangedDamageSkill = int.Parse(stats[22]);
		this.rangedHitCHanceSkill = int.Parse(stats[23]);
		this.magicDamageSkill = int.Parse(stats[24]);
		this.magicFindSkill = int.Parse(stats[25]);
		this.goldFindSkill = int.Parse(stats[26]);
		this.armorEfficiencySkill = int.Parse(stats[27]);

		this.hairColor = int.Parse(stats[28]);
		this.skinColor = int.Parse(stats[29]);
		this.female = bool.Parse(stats[30]);
		
		// A fresh array replaces the old one, so no item held before the load survives unless the
		// save contains it.
		this.inventory = new Item[INVENTORY_SIZE];
		for (int i = 0; i < GameCharacter.INVENTORY_SIZE; i++)
		{
			// Slot i is field 31 + i, matching the writer's loop over the full array.
			String item = stats[31  + i];
			if (item.Length > 1) {
				this.inventory[i] = new Item();
				this.inventory[i].CreateFromString(item);
			}
		}
		
		// The fields after the inventory sit at fixed offsets from INVENTORY_SIZE: with 70 slots,
		// gold is field 101, the weapon 102, the left ring 108, crossFadeWalk 109 and hasHair 110.
		this.gold = int.Parse(stats[31 + GameCharacter.INVENTORY_SIZE]);
		String weapon = stats[32 + GameCharacter.INVENTORY_SIZE];
		String armor = stats[33 + GameCharacter.INVENTORY_SIZE];
		String helmet = stats[34 + GameCharacter.INVENTORY_SIZE];
		String feet = stats[35 + GameCharacter.INVENTORY_SIZE];
		String hands = stats[36 + GameCharacter.INVENTORY_SIZE];
		String ringRight = stats[37 + GameCharacter.INVENTORY_SIZE];
		String ringLeft = stats[38 + GameCharacter.INVENTORY_SIZE];
		this.crossFadeWalk = bool.Parse(stats[39 + GameCharacter.INVENTORY_SIZE]);
		this.hasHair = bool.Parse(stats[40 + GameCharacter.INVENTORY_SIZE]); ;
		
		// Slots empty in the save are emptied here too, so that nothing worn before the load stays.
		this.equippedWeapon = this.equippedArmor = this.equippedHelmet = this.equippedFeet = this.equippedHands = this.equippedRingRight = this.equippedRingLeft = null;
		if (weapon.Length > 1) {
			this.equippedWeapon = new Item();
			this.equippedWeapon.CreateFromString(weapon);
		}

		if (armor.Length > 1) {
			this.equippedArmor = new Item();
			this.equippedArmor.CreateFromString(armor);
		}
		
		if (helmet.Length > 1) {
			this.equippedHelmet = new Item();
			this.equippedHelmet.CreateFromString(helmet);
		}
		
		if (feet.Length > 1) {
			this.equippedFeet = new Item();
			this.equippedFeet.CreateFromString(feet);
		}
		
		if (hands.Length > 1) {
			this.equippedHands = new Item();
			this.equippedHands.CreateFromString(hands);
		}
		
		if (ringRight.Length > 1) {
			this.equippedRingRight = new Item();
			this.equippedRingRight.CreateFromString(ringRight);
		}
		
		if (ringLeft.Length > 1) {
			this.equippedRingLeft = new Item();
			this.equippedRingLeft.CreateFromString(ringLeft);
		}
		
		/** status effects */
		// The saved effects replace the current ones, so loading twice does not double them.
		statusEffects.Clear();
		// Everything from field 111 to the end is a status effect. Fields of length 1 or less,
		// such as the trailing empty one, are skipped, and each raw effect string is logged.
		for (int i = 41 + GameCharacter.INVENTORY_SIZE; i < stats.Length; i++) {
			if (stats[i].Length > 1) {
				Debug.Log(stats[i]);
				StatusEffect effect = new StatusEffect();
				effect.FromString(stats[i]);
				statusEffects.Add(effect);
			}
		}
	}
	
	/** MonoBehaviour */
	void Start () {
		/** cleaning inventory */
		for (int i = 0; i < inventory.Length; i++)
		{
			// Every slot is emptied here, so an inventory filled before Start runs, for example by
			// GameCharacterFromString, is lost. A load has to happen after Start.
			inventory[i] = null;
		}
		// pathAI may be null when the object has no PathfindingAI component. In that case the node
		// placement below is skipped.
		pathAI = (PathfindingAI)GetComponent("PathfindingAI");
		/** use raycast */
		if (this.pathAI != null && this.pathAI.currentNode == null) {
            RaycastHit hit;
	        // The cast goes 4 units straight down from the pathAI's position. If nothing is hit
	        // within that distance, currentNode stays null.
	        if (Physics.Raycast(this.pathAI.transform.position, -Vector3.up, out hit, 4.0f))
	        {
	            // The node sits half a normal above the hit point. On flat ground hit at y = 0, it
	            // lands at y = 0.5.
	            Vector3 posA = hit.point + (hit.normal / 2);
				this.pathAI.currentNode = new Node (posA.x, posA.y, posA.z, null, null, 0);
	        }		

			// selfCharacter is only assigned when currentNode was null on entry, whether or not
			// the raycast hit.
			this.pathAI.selfCharacter = this;
		}

		// Any enemies list set in the inspector is replaced by an empty one. RegisterEnemy and
		// RemoveEnemy then maintain it.
		this.enemies = new List<GameCharacter> ();

		this.RefreshAttributes ();
		
		this.platform = Application.platform;
		
		// The fight counter and attack button stay hidden until RegisterEnemy shows them.
		if (this.enemyCountSprite != null) {
			this.enemyCountSprite.gameObject.SetActive(false);
		}
		if (this.attackEnemyButton != null) {
			this.attackEnemyButton.gameObject.SetActive(false);
		}
	}
    /// <summary>
    /// Puts the same controller on the world animator and the inventory preview animator. Only
    /// CROSSBOW_MODE selects the crossbow controller; shuriken, bomb and any other value fall to
    /// the melee controller. Either animator may be missing.
    /// </summary>
    public void SetAnimatorController(int weaponMode)
    {
        switch (weaponMode) {
            case (CROSSBOW_MODE):
                if (this.animator != null)
                {
                    this.animator.runtimeAnimatorController = crossbowController;
                }
                if (this.inventoryAnimator != null)
                {
                    this.inventoryAnimator.runtimeAnimatorController = crossbowController;
                }
                break;
            default:
                if (this.animator != null)
                {
                    this.animator.runtimeAnimatorController = meleeController;
                }
                if (this.inventoryAnimator != null)
                {
                    this.inventoryAnimator.runtimeAnimatorController = meleeController;
                }
                break;
        }
    }

	/// <summary>
	/// Shows the models of the equipped weapon, armour, helmet, hands and feet, and sets the weapon
	/// mode and animator from the weapon, as a loaded character needs.
	/// </summary>
	public void ShowEquipment() {
		if (equippedWeapon != null) {
			equipmentController.equipRightHand(ResourceUtils.LoadModel(equippedWeapon.attachObjectRightModel), 5f);
		}
		if (equippedArmor != null) {
			// The female flag picks the f_ model variant for armor and helmet. Rings have no model
			// here, and the helmet takes the hair slot.
			equipmentController.equipTorso(ResourceUtils.LoadModel(female ? equippedArmor.f_torsoModel : equippedArmor.torsoModel));
		}
		if (equippedHelmet != null) {
			equipmentController.equipHair(ResourceUtils.LoadModel(female ? equippedHelmet.f_hairModel : equippedHelmet.hairModel));
		}
		if (equippedHands != null) {
			equipmentController.equipHands(ResourceUtils.LoadModel(equippedHands.handsModel));
		}
		if (equippedFeet != null) {
			equipmentController.equipFeet(ResourceUtils.LoadModel(equippedFeet.feetModel));
		}
		// The weapon mode is not saved; it follows the weapon.
		weaponMode = equippedWeapon != null ? equippedWeapon.weaponMode : MELEE_MODE;
		SetAnimatorController(weaponMode);
	}

	/// <summary>
	/// Plays on the AudioSource component found on this object at call time, not on the audioSource
	/// field that GetAttackedByCrossbow uses.
	/// </summary>
	public void PlaySound(AudioClip sound)
	{
		this.pool.sound.PlaySound (this.GetComponent<AudioSource>(), sound);
	}
	
	/** Stats. */
	public void GetEXP(float expValue)
	{

		// Levels up at most once per call. With maxExp 12, exp 10 and a gain of 40, LevelUp leaves
		// exp 38 against a new maxExp of 24, and the next GetEXP call levels again. Each call also
		// gives one charge to eligible items.
		this.exp += expValue;
		if (this.exp >= this.maxExp) {
			this.LevelUp(false);
		}
		this.GetCharges (1);
		
		this.RefreshBars();
	}
	/// <summary>
	/// Raises the energy of each charged inventory item by i. An item qualifies when maxEnergy is
	/// non-zero, energy is below maxEnergy, and energy + i stays within maxEnergy plus the mage
	/// bonus. That bonus is 3 at four mage parts, 5 at three and 0 otherwise. With maxEnergy 5,
	/// energy 4 rises to 5 and then stops. RefreshAttributes calls this with 0, which leaves
	/// energies unchanged.
	/// </summary>
	private void GetCharges(int i) {
			int bonus = (this.mageSetParts >= 4 ? 3 : (this.mageSetParts >= 3 ? 5 : 0));
		foreach (Item item in this.inventory) {
				if(item != null) {
					if (item.maxEnergy != 0 && item.energy < item.maxEnergy && item.energy + i <= (item.maxEnergy + bonus)) {
						item.energy += i;
					}
				}
			}
	}
	
	/// <summary>
	/// Adds one level and one skill point. With keepExp true (the default), exp is left as is. With
	/// false, the overflow over the old threshold carries over. maxExp is recomputed only after the
	/// carry, so the carry uses the old threshold.
	/// </summary>
	public void LevelUp(bool keepExp = true, bool sound = true)
	{
		this.level++;
		this.skillPoints++;
		if (!keepExp) {
			// Example: exp 15 against maxExp 12 leaves 3 for the new level.
			float ueb = this.exp - this.maxExp;
			this.exp =  0 + ueb;
		}
		// 12 times the new level, so reaching level 3 sets maxExp to 36.
		this.maxExp = this.GetMaxExp (this.level);		
		if (sound) this.pool.sound.PlaySound (this.GetComponent<AudioSource>(), this.pool.sound.levelUpSound);
		// Started by method name, so renaming showLevelUpEffect stops the effect without a compile
		// error.
		this.StartCoroutine ("showLevelUpEffect");
		this.PushPopup ("Level UP", DamagePopup.PopupType.message);
		this.RefreshBars();
		
		// Only the player's level-ups are counted. sessionManager must be set for any character
		// that can level.
		if (this == this.sessionManager.playerCh) {
			this.sessionManager.statistics.levelUps++;
		}
	}
	
	/// <summary>
	/// Instantiates a fresh copy of the level-up particle prefab at the character, not a pooled
	/// one, and destroys it after 4 seconds.
	/// </summary>
	public IEnumerator showLevelUpEffect()
	{
		GameObject levelUpEffectInstance = (GameObject)GameObject.Instantiate(this.pool.particleEffects.levelUpEffect,
		                                                    this.transform.position, 
		                                                    this.transform.rotation);
        yield return new WaitForSeconds(4);
        Destroy(levelUpEffectInstance);
	}
	
	/// <summary>
	/// Resolves one incoming hit and returns this character's expValue only when the hit kills it,
	/// otherwise 0. Order: evasion roll, weakness increase, armor block, tank ignore roll, hit
	/// statistics, then either an Ignored or Absorbed popup or the health loss. Health loss is
	/// followed by death or by the berserker and tank reactions.
	/// </summary>
	public float GetAttacked(int ATTACK_TYPE, GameCharacter attacker, float damageValue, bool ignoreArmor = false, bool critical = false, bool magic = false) {
		// Random.Range with int bounds excludes the upper one, so the roll is 1 to 100.
		int chance = UnityEngine.Random.Range(1,101);
		// Magic and critical hits skip evasion. With an evasion rate of 15, rolls of 1 to 15 evade
		// (15%), and the rate is 0 unless four berserk parts are worn.
		if (!magic && !critical && chance <= this.CalculateEvasionRate()) {
			this.PushPopup("Evade", DamagePopup.PopupType.message);
			
			if (this == this.sessionManager.playerCh) {
				this.sessionManager.statistics.attacksEvaded++;
			} else {
				this.sessionManager.statistics.enemyAttacksEvaded++;
			}
		} else {
			/** check for additional damage by weakness status */
			int increaseFromStatus = 0;
			foreach (StatusEffect effect in this.statusEffects) {
				if (effect.type == StatusEffect.WEAKNESS) {
					increaseFromStatus += effect.value;
				}
			}
			// Each WEAKNESS effect on the defender adds its value to the damage taken. Two effects
			// of 2 turn a 10-point hit into 14 before armor.
			damageValue += increaseFromStatus;

			if (!ignoreArmor) {
				// The block amount is subtracted from the already increased value. Block can
				// exceed the damage, which makes the value negative and leads to the Absorbed
				// branch.
				float armoredDamage = this.CalculateBlockAmount(damageValue);
				damageValue -= armoredDamage;
			}
			
			/** tank set part 4: If the characters health falls beneath a certain percentage the tank has a chance to ignore one attack. */
			bool damageIgnored = false;
			if (this.tankSetParts >= 4) {
				// Health as a percentage of the effective maximum. 20 health with maxHealth 90 and
				// bonus 10 gives 20.
				float percentage = (this.health / (this.maxHealth + this.maxHealthBonus)) * 100;
				
				if (percentage <= Balancing.GetTankIgnoreDamageHealthPercentageBorder()) {
					int chanceIgnore = UnityEngine.Random.Range(1,101);
					if (chanceIgnore <= Balancing.GetTankIgnoreDamageChance()) {
						damageIgnored = true;
					}
				}
			}
			
			// When the defender is the player, hits count under the enemy* counters, and any other
			// defender counts under the player's counters. An ATTACK_TYPE matching none of the
			// three cases counts nothing.
			if (this == this.sessionManager.playerCh) {
				switch(ATTACK_TYPE) {
					case(Action.MELEE_ATTACK):
						this.sessionManager.statistics.enemyMeleeHits++;
						break;
					case(Action.RANGED_ATTACK):
						this.sessionManager.statistics.enemyRangedHits++;
						break;
					case(Action.MAGIC_ATTACK):
						this.sessionManager.statistics.enemyMagicHits++;
						break;
				}
			} else {
				switch(ATTACK_TYPE) {
					case(Action.MELEE_ATTACK):
						this.sessionManager.statistics.meleeHits++;
						break;
					case(Action.RANGED_ATTACK):
						this.sessionManager.statistics.rangedHits++;
						break;
					case(Action.MAGIC_ATTACK):
						this.sessionManager.statistics.magicHits++;
						break;
				}
			}
			// An ignored hit sets the damage to 0, still shows the blood effect and costs no
			// health.
			if (damageIgnored) {
				damageValue = 0;
				this.PushPopup("Ignored", DamagePopup.PopupType.message);
				StartCoroutine(this.ShowBloodEffect());
			} else if (damageValue <= 0) {
				damageValue = 0;
				this.PushPopup("Absorbed", DamagePopup.PopupType.message);
				StartCoroutine(this.ShowAbsorbedEffect());
			} else {
				if (critical) {
					this.PushPopup("CRIT: " + damageValue, DamagePopup.PopupType.critical);
				} else if (magic) {
					this.PushPopup("" + damageValue, DamagePopup.PopupType.magic);
				} else {
					this.PushPopup("" + damageValue, DamagePopup.PopupType.damage);
				}

				// Health drops by the float damage, while statistics truncate it: 7.6 damage adds
				// 7.
				this.health -= damageValue;
				
				if (this == this.sessionManager.playerCh) {
					switch(ATTACK_TYPE) {
						case(Action.MELEE_ATTACK):
							this.sessionManager.statistics.enemyMeleeDamage += (int)damageValue;
							break;
						case(Action.RANGED_ATTACK):
							this.sessionManager.statistics.enemyRangedDamage += (int)damageValue;
							break;
						case(Action.MAGIC_ATTACK):
							this.sessionManager.statistics.enemyMagicDamage += (int)damageValue;
							break;
					}
				} else {
					switch(ATTACK_TYPE) {
						case(Action.MELEE_ATTACK):
							this.sessionManager.statistics.meleeDamage += (int)damageValue;
							break;
						case(Action.RANGED_ATTACK):
							this.sessionManager.statistics.rangedDamage += (int)damageValue;
							break;
						case(Action.MAGIC_ATTACK):
							this.sessionManager.statistics.magicDamage += (int)damageValue;
							break;
					}
				}
				
				// On death the method returns before RefreshBars. It marks the player to rescan
				// for loot, since Die may have dropped items.
				if (this.health <= 0) {
					this.Die();
					sessionManager.playerCh.scanForLoot = true;
					return this.expValue;
				} else {
					StartCoroutine(this.ShowBloodEffect());

					/** berserker set part 3: If the character gets hit, it gets a speed bonus for some rounds. */
					if (this.berserkSetParts >= 3) {
						// Each surviving hit adds another entry with the rage rounds and value, so
						// repeated hits stack separate effects in the list.
						StatusEffect sp = new StatusEffect();
						sp.rounds = Balancing.GetBerserkerRageEffectRounds();
						sp.value = Balancing.GetBerserkerRageEffectSpeedGain();
						this.statusEffects.Add (sp);
					}

					/** tank set part 3: If the character is hit by an attacker, there is a chance he reflects part of the damage. */
					if (this.tankSetParts >= 3 && attacker != null && !ignoreArmor) {
						int chanceReflect = UnityEngine.Random.Range(1,101);
						if (chanceReflect <= Balancing.GetTankDamageReflectionChance()) {
							int refectedDamage = Mathf.RoundToInt((damageValue / 100) * Balancing.GetTankDamageReflectPrecentage());
							
							// The reflected hit is sent with ignoreArmor true. That bypasses the
							// attacker's armor and also fails the attacker's own reflect
							// condition, so reflection cannot bounce back and forth.
							attacker.GetAttacked(Action.MELEE_ATTACK ,this, refectedDamage, (!ignoreArmor), false, false);
						}
					}
				}
			}
		}
		// Reached after an evade, an ignored or absorbed hit, or a surviving hit. All of these
		// return 0.
		this.RefreshBars ();
		return 0f;
	}
	
	/// <summary>
	/// Takes a pooled blood effect placed EFFECT_OFFSET above the character and returns it to the
	/// pool after half a second.
	/// </summary>
	IEnumerator ShowBloodEffect()
	{
		GameObject bloodEffect = this.pool.ShowBloodEffect(new Vector3(this.transform.position.x, this.transform.position.y + EFFECT_OFFSET, this.transform.position.z));
		yield return new WaitForSeconds (0.5f);
		this.pool.ReturnEffect (bloodEffect);
	}
	
	IEnumerator ShowDeathEffect()
	{
		// The death effect is held for dieDelay, the same wait FadeOut uses before blinking.
		GameObject deathEffect = this.pool.ShowDeathEffect(new Vector3(this.transform.position.x, this.transform.position.y + EFFECT_OFFSET, this.transform.position.z));
		yield return new WaitForSeconds (dieDelay);
		this.pool.ReturnEffect (deathEffect);
	}
	
	IEnumerator ShowPoisonEffectEffect()
	{
		GameObject poisonEffect = this.pool.ShowPoisonEffect(new Vector3(this.transform.position.x, this.transform.position.y + EFFECT_OFFSET, this.transform.position.z));
		yield return new WaitForSeconds (0.5f);
		this.pool.ReturnEffect (poisonEffect);
	}
	
	IEnumerator ShowAbsorbedEffect()
	{
		GameObject absorbedEffect = this.pool.ShowAbsorbedEffect(new Vector3(this.transform.position.x, this.transform.position.y + EFFECT_OFFSET, this.transform.position.z));
		yield return new WaitForSeconds (0.5f);
		this.pool.ReturnEffect (absorbedEffect);
	}
	
	/// <summary>
	/// Plays the hit sound on the audioSource field, then resolves a ranged hit with armor applied
	/// and neither critical nor magic set, so evasion can still trigger.
	/// </summary>
	public float GetAttackedByCrossbow(GameCharacter attacker, float damageValue)
	{
		this.pool.sound.PlaySound (audioSource, this.pool.sound.crossbowHitSound);
		
		return this.GetAttacked (Action.RANGED_ATTACK, attacker, damageValue);
	}
	
	/// <summary>
	/// Poison damage bypasses evasion, armor and the tank and berserk reactions, but WEAKNESS
	/// values still add to it. It returns 0 in every case, death included.
	/// </summary>
	public float TakePoisonDamage(int damageValue)
	{
		int increaseFromStatus = 0;
		foreach (StatusEffect effect in this.statusEffects) {
			if (effect.type == StatusEffect.WEAKNESS) {
				increaseFromStatus += effect.value;
			}
		}
		// The popup shows the base value only. Poison 3 with weakness 2 shows "3" but removes 5
		// health.
		this.PushPopup("" + damageValue, DamagePopup.PopupType.damage);
		this.health -= damageValue + increaseFromStatus;
		if (this.health <= 0) {
			this.Die();
		}
		
		return 0f;
	}

	/// <summary>
	/// Ends the character: removes its effect objects, plays the death animation, takes it out of
	/// the session and the player's enemy list, stops pathing, and turns off its colliders. An
	/// enemy also drops its gear. Destruction itself happens later in FadeOut.
	/// </summary>
	public void Die()
	{
		StartCoroutine(ShowDeathEffect());
		if(freezeBlock != null){
			Destroy(freezeBlock);
		}
		if (this.weakEff != null)
		{
			Destroy(this.weakEff);
		}
		if (this.poisEff != null)
		{
			Destroy(this.poisEff);
		}
		
		if (this.animator != null) {
			// Freeze disables the animator. Without turning it back on, the Death crossfade would
			// not play on a frozen character.
			this.animator.enabled = true;
		}
		this.isDead = true;
		if (this.animator != null) {
			this.animator.CrossFade ("Death", 0);
			this.animator.SetFloat ("Speed", 0);
		}
		
		// Removal uses the static SessionManager.playerCharacter. When the player itself dies, it
		// is not in its own enemy list, and the call changes nothing.
		this.sessionManager.characters.Remove (this);
		SessionManager.playerCharacter.RemoveEnemy (this);
		
		this.pathAI.SetIdle (true);
		this.pathAI.currentNode = null;

		// Every child box collider is turned off, so the corpse no longer collides or receives
		// hits during the fade.
		BoxCollider[] boxes = this.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider box in boxes) {
			box.enabled = false;
		}

		// Only an Enemy drops its equipment and counts as a kill. Any other character counts as a
		// death.
		if(this is Enemy) {
			this.DropEquipment();
			SessionManager.playerCharacter.scanForLoot = true;
			this.sessionManager.statistics.kills++;
		} else {
			this.sessionManager.statistics.deaths++;
		}

		// FadeOut destroys the GameObject, so nothing may rely on this character after its delays
		// end.
		StartCoroutine(FadeOut());
	}
	
	/// <summary>
	/// Blinks the character's skinned meshes before destroying it. After dieDelay, it hides, shows,
	/// hides and shows them at 0.25-second steps, so it ends visible; with the default 0.5 the
	/// whole fade takes 1.5 seconds.
	/// </summary>
	IEnumerator FadeOut()
	{
		SkinnedMeshRenderer[] renderers = this.GetComponentsInChildren<SkinnedMeshRenderer>();
		if (renderers != null) {
			// GetComponentsInChildren returns an array, so this branch runs even when the array is
			// empty, and the waits still happen.
			yield return new WaitForSeconds (dieDelay);
			this.EnableRenderers(renderers, false);
			yield return new WaitForSeconds (0.25f);
			this.EnableRenderers(renderers, true);
			yield return new WaitForSeconds (0.25f);
			this.EnableRenderers(renderers,false );
			yield return new WaitForSeconds (0.25f);
			this.EnableRenderers(renderers, true);
			yield return new WaitForSeconds (0.25f);
		}
		// An Enemy needs a parent room here. It leaves that room's enemies list just before its
		// object is destroyed.
		if (this is Enemy) {
			parent.enemies.Remove((Enemy)this);
		}
		Destroy (this.gameObject);
	}

	private void EnableRenderers(SkinnedMeshRenderer[] renderers, bool enable) {
		foreach (SkinnedMeshRenderer renderer in renderers) {
			renderer.enabled = enable;
		}
	}

	/// <summary>
	/// Drops the gear in the order feet, armor, hands, helmet, weapon, each to the first free tile
	/// DropLoot finds. Each slot is emptied and its model removed after the drop call, and rings
	/// stay in their slots.
	/// </summary>
	private void DropEquipment()
	{
		if (this.equippedFeet != null) {
			this.DropLoot(this.equippedFeet);
			this.equippedFeet = null;
			this.equipmentController.equipFeet(null);
		}
		
		if (this.equippedArmor != null) {
			this.DropLoot(this.equippedArmor);
			this.equippedArmor = null;
			this.equipmentController.equipTorso(null);
		}
		if (this.equippedHands != null) {
			this.DropLoot(this.equippedHands);
			this.equippedHands = null;
			this.equipmentController.equipHands(null);
		}
		if (this.equippedHelmet != null) {
			this.DropLoot(this.equippedHelmet);
			this.equippedHelmet = null;
			this.equipmentController.equipHair(null);
		}
		if (this.equippedWeapon != null) {
			this.DropLoot(this.equippedWeapon);
			this.equippedWeapon = null;
			this.equipmentController.equipRightHand(null, 5);
		}
	}
	
	/// <summary>
	/// Only a freeze makes a character lose its turn. Poison, weakness and speed effects do not.
	/// </summary>
	public bool SkipsTurn()
	{
		return IsFreezed();
	}
	/// <summary>
	/// True while any FREEZE effect is in the list, whatever its remaining rounds.
	/// </summary>
	public bool IsFreezed(){
		foreach (StatusEffect effect in this.statusEffects) {
			if (effect.type == StatusEffect.FREEZE) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Turns the animator back on at once, plays "disappear" on the first Animation found under the
	/// ice block, and destroys the block after 0.7 seconds. With no block, only the animator
	/// changes.
	/// </summary>
	public IEnumerator RemoveFreeze()
	{
		if(this.animator != null) {
				this.animator.enabled = true;
		}
		if(this.freezeBlock != null){
			Animation[] animation = freezeBlock.GetComponentsInChildren<Animation>();
			if(animation.Length > 0){
				animation[0].Play("disappear");
			}
			yield return new WaitForSeconds (0.7f);	
			Destroy(freezeBlock);
		}
	}
	/// <summary>
	/// Each call adds its own FREEZE effect, so overlapping freezes keep the character frozen until
	/// the longest one expires. The block is kept only when one is passed. The animator is disabled
	/// to hold the pose until RemoveFreeze.
	/// </summary>
	public void Freeze(int rounds, GameObject freezeBlock)
	{
		StatusEffect effect = new StatusEffect();
		effect.rounds = rounds;
		effect.type = StatusEffect.FREEZE;
		this.statusEffects.Add (effect);
		// A null argument keeps any block already stored.
		if (!object.ReferenceEquals (freezeBlock, null)) {
			this.freezeBlock = freezeBlock;
		}
		if(this.animator != null) {
			this.animator.enabled = false;
		}
	}
	/// <summary>
	/// Adds a POISON effect that ApplyStatusEffects applies once per tick before counting it down.
	/// </summary>
	public void Poison(int rounds, int damage)
	{
		StatusEffect effect = new StatusEffect();
		effect.rounds = rounds;
		effect.value = damage;
		effect.type = StatusEffect.POISON;
		this.statusEffects.Add (effect);
		/** poison effect*/
		this.poisEff = (GameObject)GameObject.Instantiate(this.pool.particleEffects.poisonedEffect, new Vector3(this.transform.position.x, this.sessionManager.stageManager.currentRoomSet.walkableHeight + 1 , this.transform.position.z), Quaternion.identity);
		// The poison effect is spawned at the room's walkable height plus one and parented so it
		// follows the character. It is destroyed when the effect runs out or on Die.
		this.poisEff.transform.parent = this.transform;
	}
	
	/// <summary>
	/// A WEAKNESS value both weakens what the character deals (damage minus the value, hit chance
	/// minus twice the value) and raises the damage it takes by the value.
	/// </summary>
	public void Weaken(int rounds, int damage)
	{
		StatusEffect effect = new StatusEffect();
		effect.rounds = rounds;
		effect.value = damage;
		effect.type = StatusEffect.WEAKNESS;
		this.statusEffects.Add (effect);
		
		/** weak effect */
		this.weakEff = (GameObject)GameObject.Instantiate(this.pool.particleEffects.weakenedEffect, new Vector3(this.transform.position.x, this.sessionManager.stageManager.currentRoomSet.walkableHeight + 1 , this.transform.position.z), Quaternion.identity);
		this.weakEff.transform.parent = this.transform;
	}

	/// <summary>
	/// Zero unless four berserk parts are worn. Only GetAttacked reads this value.
	/// </summary>
	public float CalculateEvasionRate() {
			return this.berserkSetParts >= 4 ? Balancing.GetBerserkerEvasionRate() : 0;
	}

	/// <summary>
	/// Springs a trap on this character: it starts the trap animation, stops movement and applies
	/// the trap's maxDamage minus armor block. It schedules the trap model for destruction after 1
	/// second, and returns this character's exp when the trap kills it, otherwise 0.
	/// </summary>
	public virtual float GetAttackedByTrap(Item trap)
	{
		Animator anim = (Animator)trap.itemModel.GetComponent("Animator");
		if (anim != null && !object.ReferenceEquals(anim, null)) {
			anim.SetBool ("activated", true);
		}
		
		if (this.animator != null && !object.ReferenceEquals(animator, null)) {
			this.animator.SetFloat ("Speed", 0);
		}
		
		this.pathAI.SetIdle (true);
		// Traps skip evasion and weakness. 10 damage with a 3-point block deals 7.
		float damageValue = trap.maxDamage - this.CalculateBlockAmount (trap.maxDamage);
		// Only a negative result counts as Absorbed. A block exactly equal to the damage shows a
		// popup of "0".
		if (damageValue < 0) {
			damageValue = 0;
			this.PushPopup("Absorbed", DamagePopup.PopupType.message);
		} else {
			this.PushPopup("" + damageValue, DamagePopup.PopupType.damage);
		}
		
		this.health -= damageValue;

		if (this != this.sessionManager.playerCh) {
			this.sessionManager.statistics.trapHits ++;
			this.sessionManager.statistics.trapDamage += (int)damageValue;
		} else {
			this.sessionManager.statistics.enemyTrapHits ++;
			this.sessionManager.statistics.enemyTrapDamage += (int)damageValue;
		}

		this.RefreshBars ();
		// The bars refresh before the death check, so the health bar already shows the drop when
		// Die starts.
		if (this.health <= 0) {
			this.Die ();
			this.sessionManager.DestroyDelayed(trap.itemModel, 1f);
			return this.exp;
		} else {
			this.sessionManager.DestroyDelayed(trap.itemModel, 1f);
			return 0f;
		}
	}
	
	/** Loot */
	public bool AddToInventory(Item item)
	{
		/** rouge set part 4: Picking up resource items doubles their amount, once they are taken. */
		int gain = (item.itemType == Item.AMMO && this.rougeSetParts >= 4) ? 2 : 1;

		// Quick types may use the whole inventory, starting at slot 0. A consumable with slot 2
		// free lands there, while an armor piece needs a free slot from 7 on and returns false
		// even if slots 0 to 6 are free.
		bool isQuick = item.itemType == Item.THROWABLE
							| item.itemType == Item.TRAP
							| item.itemType == Item.CONSUMABLE
							| item.itemType == Item.WAND
							| item.itemType == Item.VOODOO;

		// Non-stackable items always take a new slot, never merging with an existing one.
		if (item.stackable == 0) {
			for (int i = (isQuick ? 0 : QUICK_SLOT_COUNT); i < inventory.Length; i++)
			{
				if (inventory[i] == null)
				{
					inventory[i] = item;
					return true;
				}
			}
		} else {
			// A stackable item first merges into the first slot holding an item of the same name,
			// quick slots included. With four rouge parts, picking up 10 ammo onto a stack of 5
			// gives 25. The picked-up Item object itself is not stored.
			for (int i = 0; i < inventory.Length; i++)
			{
				if (inventory[i] != null && inventory[i].itemName.Equals(item.itemName))
				{
					inventory[i].stackCount += item.stackCount * gain;
					return true;
				}
			}
			// With no matching stack, the count is doubled only once a free slot is found, so a
			// failed attempt leaves the item's stackCount as it was.
			for (int i = (isQuick ? 0 : QUICK_SLOT_COUNT); i < inventory.Length; i++)
			{
				if (inventory[i] == null)
				{
					item.stackCount *= gain;
					inventory[i] = item;
					return true;
				}
			}
		}
		// Returns false when there is no free slot. The item then stays where it is, unchanged.
		return false;
	}
	
	/// <summary>
	/// Creates a new popup instance for each call, 3 units above the character, and lets the popup
	/// show itself.
	/// </summary>
	public void PushPopup(String text, DamagePopup.PopupType type)
	{
		DamagePopup popup = (DamagePopup)UnityEngine.Object.Instantiate(this.dmgPopupPrefab);
		popup.transform.localPosition = new Vector3(this.transform.position.x, this.transform.position.y + 3, this.transform.position.z);
		popup.ShowPopup(text, type);
	}
	/// <summary>
	/// In range means within attackRange on each axis separately, so diagonals count. With range 1,
	/// an offset of (1, 0, 1) is in range and (2, 0, 0) is not. A null target node is out of range.
	/// </summary>
	protected bool IsCharacterInRange (Node targetCurrentNode)
  {
      if (targetCurrentNode != null) {
          Vector3 pos1 = this.getCharacterNode ().GetNodePosition ();
	
          float distanceX = (pos1.x - targetCurrentNode.x_pos);
          float distanceY = (pos1.y - targetCurrentNode.y_pos);
          float distanceZ = (pos1.z - targetCurrentNode.z_pos);
	
          // The character's own position comes from getCharacterNode, so a moving character is
          // measured from the node it is heading to.
          if (Mathf.Abs (distanceX) <= this.attackRange && Mathf.Abs (distanceY) <= this.attackRange && Mathf.Abs (distanceZ) <= this.attackRange) {
              return true;
          } else {
              return false;
          }
      } else {
          return false;
      }
	}
	
	/// <summary>
	/// Shows the used item's model in the right hand while the Casting flag is set for 0.8 seconds,
	/// then reloads the remembered weapon model by name. The animator is used without a null check.
	/// </summary>
	public IEnumerator showCastAnim(Item useItem)
	{
		string oldEquipName = string.Empty;
		if (!object.ReferenceEquals(this.equippedWeapon, null)) {
			oldEquipName = this.equippedWeapon.attachObjectRightModel;
		}
		GameObject wandModel = ResourceUtils.LoadModel(useItem.attachObjectRightModel);
		if (!object.ReferenceEquals (wandModel, null)) {
			this.equipmentController.equipRightHand (wandModel, 5);
		}
		this.animator.SetBool ("Casting", true);
		yield return new WaitForSeconds (0.8f);
		this.animator.SetBool ("Casting", false);
		GameObject oldEquip = ResourceUtils.LoadModel (oldEquipName);
		this.equipmentController.equipRightHand (oldEquip, 5);
	}
	
	/// <summary>
	/// Finds and uses up a key: the first matching key is removed from the inventory before true is
	/// returned, so this is not a side-effect-free check. A key matches when its stage is the
	/// current one, its roomX equals room.x and its roomZ equals room.y.
	/// </summary>
	public bool HasKeyForDoor(AbstractRoom room)
	{
		int currentStage = StageManager.currentStage;
		int x = room.x;
		int y = room.y;
		for (int i = 0; i < inventory.Length;i++) {
			Item item = inventory[i];
			// Keys from other stages never match, even for a room at the same x and y.
			if (item != null && item.itemType == Item.KEY_DOOR && item.stage == currentStage && item.roomX == x && item.roomZ == y) {
				inventory[i] = null;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Same one-use rule as HasKeyForDoor: the key must be for the current stage and carry the
	/// chest's uniqueId, and it is removed on success.
	/// </summary>
	public bool HasKeyForChest(Chest chest)
	{
		int currentStage = StageManager.currentStage;
		for (int i = 0; i < inventory.Length;i++) {
			Item item = inventory[i];
			if (item != null && item.itemType == Item.KEY_CHEST && item.stage == currentStage && item.chestId == chest.uniqueId) {
				inventory[i] = null;
				return true;
			}
		}
		return false;
	}
	
	/** Player controls */
	public void WaitOneTurn()
  {
      // The skip is only queued while neither a menu nor the map is open, so input behind those
      // screens cannot end a turn.
      if (!this.sessionManager.IsMenuShowing() && !this.sessionManager.isMapShowing) {
          this.SetNextAction (new SkipTurnAction (this));
      }
  }
	
	
	/// <summary>
	/// A duplicate registration changes nothing. Otherwise movement drops to SLOW_SPEED and the
	/// fight HUD shows the new count, such as "Fight (2)". The HUD fields are used without null
	/// checks, so this is for a character that has them.
	/// </summary>
	public void RegisterEnemy (GameCharacter enemy)
	{
		if (!this.enemies.Contains(enemy)) {
			this.pathAI.speed = SLOW_SPEED;
			this.enemies.Add (enemy);
			enemyCountSprite.gameObject.SetActive(true);
			attackEnemyButton.gameObject.SetActive(true);
			enemyCountLabel.text = "Fight (" + this.enemies.Count + ")";
		}
	}
	
	/// <summary>
	/// Unknown enemies are ignored. Removing a known one always clears every target, whichever
	/// enemy it was.
	/// </summary>
	public void RemoveEnemy (GameCharacter enemy)
	{
		if (this.enemies.Contains(enemy)) {
			// The target index becomes -1 only when the removed enemy was the one at that index.
			if (this.enemies.IndexOf(enemy) == this.targetEnemyIndex) {
				this.targetEnemyIndex = -1;
			}
			this.ClearTargets();
			this.enemies.Remove (enemy);
			
			if (this.enemies.Count > 0) {
				this.enemyCountLabel.text = "Fight (" + this.enemies.Count + ")";
			} else {
				// Once the last enemy is gone, movement returns to FAST_SPEED, the fight HUD
				// hides, and clicks are accepted again.
				this.pathAI.speed = FAST_SPEED;
				this.enemyCountSprite.gameObject.SetActive(false);
				this.attackEnemyButton.gameObject.SetActive(false);
				this.ignoreClick = false;
			}
		} 
	}
	

	/// <summary>
	/// Linear threshold: level 5 needs 60 exp.
	/// </summary>
	public int GetMaxExp(int level)
	{
        return 12 * level;
	}
	
	/// <summary>
	/// Three plus a tenth of the level, truncated: level 9 gives 3, level 10 gives 4 and level 25
	/// gives 5.
	/// </summary>
	public int GetFreePoints(int level)
	{
        return (int)(3 + (level * 0.1));
	}
	
	/// <summary>
	/// Recomputes everything derived from equipment and skills: armor and speed bonus from the
	/// seven slots, maxHealthBonus, the skill HUD texts, path speed, the bars and the set-part
	/// counts. Call it after any equipment or skill change.
	/// </summary>
	public void RefreshAttributes()
	{
		// Empty slots add 0. The weapon and rings add their armorValue like any other piece.
		this.armor = 0 + (this.equippedRingLeft != null ? this.equippedRingLeft.armorValue : 0) 
						+ (this.equippedRingRight != null ? this.equippedRingRight.armorValue : 0) 
							+ (this.equippedArmor != null ? this.equippedArmor.armorValue : 0) 
							+ (this.equippedHelmet != null ? this.equippedHelmet.armorValue : 0) 
							+ (this.equippedHands != null ? this.equippedHands.armorValue : 0) 
							+ (this.equippedFeet != null ? this.equippedFeet.armorValue : 0) 
							+ (this.equippedWeapon != null ? this.equippedWeapon.armorValue : 0);
		
		this.speedBonus = 0 + (this.equippedRingLeft != null ? this.equippedRingLeft.speedValue : 0) 
							+ (this.equippedRingRight != null ? this.equippedRingRight.speedValue : 0) 
							+ (this.equippedArmor != null ? this.equippedArmor.speedValue : 0) 
							+ (this.equippedHelmet != null ? this.equippedHelmet.speedValue : 0) 
							+ (this.equippedHands != null ? this.equippedHands.speedValue : 0) 
							+ (this.equippedFeet != null ? this.equippedFeet.speedValue : 0) 
							+ (this.equippedWeapon != null ? this.equippedWeapon.speedValue : 0);

		// Item health bonuses count as extra health skill points before Balancing turns the total
		// into bonus health.
		this.maxHealthBonus = Balancing.GetHelathIncreaseBonus (this.healthIncreaseSkill + this.getBonusHealthIncreaseSkillPoints());
		if (this.freeSkillPointsLabel != null) {
			// With 2 points this gives "Skill Points: <color=yellow><i>2</i></color>"; with 0 it
			// gives plain "Skill Points: 0".
			this.freeSkillPointsLabel.text = "Skill Points: " + (skillPoints > 0 ? COLOR_YELLOW : String.Empty) + (skillPoints > 0 ? CURSIVE_START : String.Empty) + skillPoints + (skillPoints > 0 ? CURSIVE_END : String.Empty) + (skillPoints > 0 ? COLOR_END : String.Empty);
		}

		if (this.meleeDamageSkillText != null) {
			this.meleeDamageSkillText.text = "Melee DMG" + GetSkillPointsText (this.meleeDamageSkill, this.getBonusMeleeDamageSkillPoints());
		}

		if (this.meleeHitChanceSkillText != null) {
			this.meleeHitChanceSkillText.text = "Melee HC" + GetSkillPointsText (this.meleeHitChanceSkill, this.getBonusMeleeHitChanceSkillPoints());
		}
		
		if (this.rangedDamageSkillText != null) {
			this.rangedDamageSkillText.text = "Range DMG" + GetSkillPointsText (this.rangedDamageSkill, this.getBonusRangedDamageSkillPoints());
		}
		
		if (this.rangedHitChanceSkillText != null) {
			this.rangedHitChanceSkillText.text = "Range HC" + GetSkillPointsText (this.rangedHitCHanceSkill, this.getBonusRangedHitChanceSkillPoints());
		}

		if (this.magicDamageSkillText != null) {
			this.magicDamageSkillText.text = "Magic DMG" + GetSkillPointsText (this.magicDamageSkill, this.getBonusMagicDamageSkillPoints());
		}
		
		if (this.magicFindSkillText != null) {
			this.magicFindSkillText.text = "Magic FIND" + GetSkillPointsText (this.magicFindSkill, this.getBonusMagicFindSkillPoints());
		}
		
		if (this.goldFindSkillText != null) {
			this.goldFindSkillText.text = "Gold FIND" + GetSkillPointsText (this.goldFindSkill, this.getBonusGoldFindSkillPoints());
		}
		
		if (this.healthSkillText != null) {
			this.healthSkillText.text = "Health" + GetSkillPointsText (this.healthIncreaseSkill, this.getBonusHealthIncreaseSkillPoints());
		}
		
		if (this.armorEfficiencySkillText != null) {
			this.armorEfficiencySkillText.text = "Armor" + GetSkillPointsText (this.armorEfficiencySkill, this.getBonusArmorEfficiencySkillPoints());
		}
		
		if (this.goldText != null) {
			this.goldText.text = "Gold: " + this.gold;
		}
		
		// This formula speed overrides any SLOW_SPEED or FAST_SPEED set by enemy registration.
		this.pathAI.speed = (this.speed + this.speedBonus) / 10;
		this.RefreshBars();
		this.RefreshSetBoni ();
		this.GetCharges (0);
	}

	/// <summary>
	/// Each getBonus method sums one item bonus over all seven equipment slots, counting empty
	/// slots as 0. The result is added to the matching skill level wherever that skill is used or
	/// shown.
	/// </summary>
	public int getBonusArmorEfficiencySkillPoints() {
			return 0 + (this.equippedRingLeft != null ? this.equippedRingLeft.armorEfficiencyBonus : 0) 
					+ (this.equippedRingRight != null ? this.equippedRingRight.armorEfficiencyBonus : 0) 
					+ (this.equippedArmor != null ? this.equippedArmor.armorEfficiencyBonus : 0) 
					+ (this.equippedHelmet != null ? this.equippedHelmet.armorEfficiencyBonus : 0) 
					+ (this.equippedHands != null ? this.equippedHands.armorEfficiencyBonus : 0) 
					+ (this.equippedFeet != null ? this.equippedFeet.armorEfficiencyBonus : 0) 
					+ (this.equippedWeapon != null ? this.equippedWeapon.armorEfficiencyBonus : 0);
	}
	
	public int getBonusGoldFindSkillPoints() {
			return 0 + (this.equippedRingLeft != null ? this.equippedRingLeft.goldFindBonus : 0) 
					+ (this.equippedRingRight != null ? this.equippedRingRight.goldFindBonus : 0) 
					+ (this.equippedArmor != null ? this.equippedArmor.goldFindBonus : 0) 
					+ (this.equippedHelmet != null ? this.equippedHelmet.goldFindBonus : 0) 
					+ (this.equippedHands != null ? this.equippedHands.goldFindBonus : 0) 
					+ (this.equippedFeet != null ? this.equippedFeet.goldFindBonus : 0) 
					+ (this.equippedWeapon != null ? this.equippedWeapon.goldFindBonus : 0);
	}
	
	public int getBonusMagicFindSkillPoints() {
			return 0 + (this.equippedRingLeft != null ? this.equippedRingLeft.magicFindBonus : 0) 
					+ (this.equippedRingRight != null ? this.equippedRingRight.magicFindBonus : 0) 
					+ (this.equippedArmor != null ? this.equippedArmor.magicFindBonus : 0) 
					+ (this.equippedHelmet != null ? this.equippedHelmet.magicFindBonus : 0) 
					+ (this.equippedHands != null ? this.equippedHands.magicFindBonus : 0) 
					+ (this.equippedFeet != null ? this.equippedFeet.magicFindBonus : 0) 
					+ (this.equippedWeapon != null ? this.equippedWeapon.magicFindBonus : 0);
	}
	
	public int getBonusMagicDamageSkillPoints() {
			return 0 + (this.equippedRingLeft != null ? this.equippedRingLeft.magicDamageBonus : 0) 
					+ (this.equippedRingRight != null ? this.equippedRingRight.magicDamageBonus : 0) 
					+ (this.equippedArmor != null ? this.equippedArmor.magicDamageBonus : 0) 
					+ (this.equippedHelmet != null ? this.equippedHelmet.magicDamageBonus : 0) 
					+ (this.equippedHands != null ? this.equippedHands.magicDamageBonus : 0) 
					+ (this.equippedFeet != null ? this.equippedFeet.magicDamageBonus : 0) 
					+ (this.equippedWeapon != null ? this.equippedWeapon.magicDamageBonus : 0);
	}
	
	public int getBonusRangedHitChanceSkillPoints() {
			return 0 + (this.equippedRingLeft != null ? this.equippedRingLeft.rangedHitChanceBonus : 0) 
					+ (this.equippedRingRight != null ? this.equippedRingRight.rangedHitChanceBonus : 0) 
					+ (this.equippedArmor != null ? this.equippedArmor.rangedHitChanceBonus : 0) 
					+ (this.equippedHelmet != null ? this.equippedHelmet.rangedHitChanceBonus : 0) 
					+ (this.equippedHands != null ? this.equippedHands.rangedHitChanceBonus : 0) 
					+ (this.equippedFeet != null ? this.equippedFeet.rangedHitChanceBonus : 0) 
					+ (this.equippedWeapon != null ? this.equippedWeapon.rangedHitChanceBonus : 0);
	}

	public int getBonusRangedDamageSkillPoints() {
			return 0 + (this.equippedRingLeft != null ? this.equippedRingLeft.rangedDamageBonus : 0) 
					+ (this.equippedRingRight != null ? this.equippedRingRight.rangedDamageBonus : 0) 
					+ (this.equippedArmor != null ? this.equippedArmor.rangedDamageBonus : 0) 
					+ (this.equippedHelmet != null ? this.equippedHelmet.rangedDamageBonus : 0) 
					+ (this.equippedHands != null ? this.equippedHands.rangedDamageBonus : 0) 
					+ (this.equippedFeet != null ? this.equippedFeet.rangedDamageBonus : 0) 
					+ (this.equippedWeapon != null ? this.equippedWeapon.rangedDamageBonus : 0);
	}

	public int getBonusMeleeHitChanceSkillPoints() {
			return 0 + (this.equippedRingLeft != null ? this.equippedRingLeft.meleeHitChanceBonus : 0) 
					+ (this.equippedRingRight != null ? this.equippedRingRight.meleeHitChanceBonus : 0) 
					+ (this.equippedArmor != null ? this.equippedArmor.meleeHitChanceBonus : 0) 
					+ (this.equippedHelmet != null ? this.equippedHelmet.meleeHitChanceBonus : 0) 
					+ (this.equippedHands != null ? this.equippedHands.meleeHitChanceBonus : 0) 
					+ (this.equippedFeet != null ? this.equippedFeet.meleeHitChanceBonus : 0) 
					+ (this.equippedWeapon != null ? this.equippedWeapon.meleeHitChanceBonus : 0);
	}

	public int getBonusMeleeDamageSkillPoints() {
			return 0 + (this.equippedRingLeft != null ? this.equippedRingLeft.meleeDmgBonus : 0) 
					+ (this.equippedRingRight != null ? this.equippedRingRight.meleeDmgBonus : 0) 
					+ (this.equippedArmor != null ? this.equippedArmor.meleeDmgBonus : 0) 
					+ (this.equippedHelmet != null ? this.equippedHelmet.meleeDmgBonus : 0) 
					+ (this.equippedHands != null ? this.equippedHands.meleeDmgBonus : 0) 
					+ (this.equippedFeet != null ? this.equippedFeet.meleeDmgBonus : 0) 
					+ (this.equippedWeapon != null ? this.equippedWeapon.meleeDmgBonus : 0);
	}

	/// <summary>
	/// This sum feeds maxHealthBonus in RefreshAttributes, as well as the Health line of the skill
	/// panel.
	/// </summary>
	public int getBonusHealthIncreaseSkillPoints() {
			return 0 + (this.equippedRingLeft != null ? this.equippedRingLeft.healthBonus : 0) 
					+ (this.equippedRingRight != null ? this.equippedRingRight.healthBonus : 0) 
					+ (this.equippedArmor != null ? this.equippedArmor.healthBonus : 0) 
					+ (this.equippedHelmet != null ? this.equippedHelmet.healthBonus : 0) 
					+ (this.equippedHands != null ? this.equippedHands.healthBonus : 0) 
					+ (this.equippedFeet != null ? this.equippedFeet.healthBonus : 0) 
					+ (this.equippedWeapon != null ? this.equippedWeapon.healthBonus : 0);
	}

	/// <summary>
	/// Shows skill plus item bonus against the maximum on a new line. A skill of 3 with a bonus of
	/// 2 shows as "5 / " followed by the maximum.
	/// </summary>
	private String GetSkillPointsText(int skill, int bonus) {
			return "\n" + (skill + bonus) + " / " + Balancing.GetSkillMaximum();
	}

	/// <summary>
	/// Counts how many worn pieces belong to each set. The counts are checked elsewhere at three
	/// parts (berserk rage, tank reflection, mage charges) and at four parts (berserk evasion, tank
	/// ignore, mage charges, rouge ammo doubling).
	/// </summary>
	private void RefreshSetBoni() {
		this.rougeSetParts = 0;
		this.mageSetParts = 0;
		this.berserkSetParts = 0;
		this.tankSetParts = 0;
		// Only armor, feet, hands and helmet count, so a set can reach at most 4 parts. The weapon
		// and rings never count.
		List<Item> equip = new List<Item>();
		equip.Add (this.equippedArmor);
		equip.Add (this.equippedFeet);
		equip.Add (this.equippedHands);
		equip.Add (this.equippedHelmet);
		
		
		foreach (Item item in equip) {
			if (item != null) {
				switch(item.setType) {
					case(Item.ROUGE_SET):
						this.rougeSetParts ++;
						break;
					case(Item.MAGE_SET):
						this.mageSetParts ++;
						break;
					case(Item.BERSERK_SET):
						this.berserkSetParts ++;
						break;
					case(Item.TANK_SET):
						this.tankSetParts ++;
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// Lowest damage of one attack: the weapon's minDamage, or 1 unarmed, plus the skill bonus for
	/// its mode and all DAMAGE effects, minus all WEAKNESS values. A weapon minimum of 4 with a
	/// bonus of 2 and weakness 1 gives 5. No lower bound is applied.
	/// </summary>
	public float CalculateMinDamage() {
		int weakNess = 0;
		int extraDamage = 0;
		foreach (StatusEffect effect in this.statusEffects) {
			if (effect.type == StatusEffect.WEAKNESS) {
				weakNess += effect.value;
			} else if (effect.type == StatusEffect.DAMAGE) {
				extraDamage += effect.value;
			}
		}
		
		float minDamage = 1;
		
		float itemDamage = equippedWeapon == null ? minDamage : equippedWeapon.minDamage;
		// An unarmed character and a melee weapon use the melee skill; every other weapon mode
		// uses the ranged skill.
		if (object.ReferenceEquals(equippedWeapon, null) || equippedWeapon.weaponMode == GameCharacter.MELEE_MODE) {
			float damageBonus = Balancing.GetMeleeDamageBonus(this.meleeDamageSkill + this.getBonusMeleeDamageSkillPoints()) + extraDamage;
			return (itemDamage + damageBonus) - weakNess;
		} else {
			float damageBonus = Balancing.GetRangedDamageBonus (this.rangedDamageSkill + this.getBonusRangedDamageSkillPoints()) + extraDamage;
			return (itemDamage + damageBonus) - weakNess;
		}

	}
	
	/// <summary>
	/// Same formula as CalculateMinDamage but from the weapon's maxDamage, or 3 when unarmed.
	/// </summary>
	public float CalculateMaxDamage() {
		int weakNess = 0;
		int extraDamage = 0;
		foreach (StatusEffect effect in this.statusEffects) {
			if (effect.type == StatusEffect.WEAKNESS) {
				weakNess += effect.value;
			} else if (effect.type == StatusEffect.DAMAGE) {
				extraDamage += effect.value;
			}
		}
		
		float maxDamage = 3;
		
		float itemDamage = equippedWeapon == null ? maxDamage : equippedWeapon.maxDamage;
		if (object.ReferenceEquals(equippedWeapon, null) || equippedWeapon.weaponMode == GameCharacter.MELEE_MODE) {
			float damageBonus = Balancing.GetMeleeDamageBonus(this.meleeDamageSkill + this.getBonusMeleeDamageSkillPoints()) + extraDamage;
			return (itemDamage + damageBonus) - weakNess;
		} else {
			float damageBonus = Balancing.GetRangedDamageBonus (this.rangedDamageSkill + this.getBonusRangedDamageSkillPoints()) + extraDamage;
			return (itemDamage + damageBonus) - weakNess;
		}

	}
	
	/** This method is used to calculate the blocked damage, including status effect "defense".
	 * Block damage: (Damage / 100) * blockFactor (damage = 100Hp, blockPercent = 20% --> Blockes 20Hp)
	 */
	private int CalculateBlockAmount(float damageValue) {
		int bonus = 0;
		foreach (StatusEffect effect in this.statusEffects) {
			if (effect.type == StatusEffect.DEFENSE) {
				bonus += effect.value;
			}
		}
		// Rounding happens before the DEFENSE effects are added. 37 damage at 20% reduction rounds
		// 7.4 to 7, and a DEFENSE value of 2 makes the block 9.
		return Mathf.RoundToInt((damageValue / 100) * this.CalculateDamageReduction ()) + bonus;
	}
	
	/**
	 * Calculation after the following formula: 80 * e^(-3.5 * x^(-0,5))
	 * where x is the armor value of the character and -3.5 is the efficiency
	 * bonus.
	 */
	private float CalculateDamageReduction()
	{
		float eeg = 2.71828f;
		float efficiencyBonus = -3.5f;
		float minimumArmor = -0.5f;
		// Armor 16 gives 16^-0.5 = 0.25, an exponent of -0.875 and about 33.4%. Armor 100 gives
		// about 56.4%, and the curve approaches 80 as armor grows. Armor 0 makes the power
		// infinite and the result 0. An efficiency bonus raises the exponent toward zero.
		return 80 * Mathf.Pow(eeg, (efficiencyBonus + Balancing.GetArmorEfficiencyBonus(this.armorEfficiencySkill + this.getBonusArmorEfficiencySkillPoints())) * Mathf.Pow(this.armor, minimumArmor));
	}
	
	/// <summary>
	/// Uses the weapon's hitChance, or 75 unarmed, plus the mode's skill bonus and HITCHANCE
	/// effects. WEAKNESS counts double here. A weapon at 70 with a bonus of 5 and weakness 3 gives
	/// 69.
	/// </summary>
	public float CalculateHitChance()
	{
		int weakNess = 0;
		int extraHitChance = 0;
		foreach (StatusEffect effect in this.statusEffects) {
			if (effect.type == StatusEffect.WEAKNESS) {
				weakNess += effect.value;
			} else if (effect.type == StatusEffect.HITCHANCE) {
				extraHitChance += effect.value;
			}
		}
		
		float itemHitChance = equippedWeapon != null ? equippedWeapon.hitChance : 75;
		float skillBonus = 0;
		if (object.ReferenceEquals(equippedWeapon, null) || equippedWeapon.weaponMode == GameCharacter.MELEE_MODE) {
			skillBonus = Balancing.GetMeleeHitChanceBonus(this.meleeHitChanceSkill + this.getBonusMeleeHitChanceSkillPoints()) + extraHitChance;
		} else {
			skillBonus = Balancing.GetRangedHitChanceBonus(this.rangedHitCHanceSkill + this.getBonusRangedHitChanceSkillPoints()) + extraHitChance;
		}
		
		// No clamping is applied, so the result can leave the 0 to 100 range.
		return (itemHitChance + skillBonus) - (weakNess * 2);
	}

	/// <summary>
	/// Variant for a shot with specific ammo. The base comes from the ammo, or 75 without ammo, and
	/// the ranged skill always applies whatever weapon is held.
	/// </summary>
	public float CalculateHitChance(Item ammo)
	{
		int weakNess = 0;
		int extraHitChance = 0;
		foreach (StatusEffect effect in this.statusEffects) {
			if (effect.type == StatusEffect.WEAKNESS) {
				weakNess += effect.value;
			} else if (effect.type == StatusEffect.HITCHANCE) {
				extraHitChance += effect.value;
			}
		}
		
		float itemHitChance = ammo != null ? ammo.hitChance : 75;
		float skillBonus = Balancing.GetRangedHitChanceBonus(this.rangedHitCHanceSkill + this.getBonusRangedHitChanceSkillPoints()) + extraHitChance;

		return (itemHitChance + skillBonus) - (weakNess * 2);
	}

	/// <summary>
	/// Health is shown against the effective maximum, and damage reduction, attack range and hit
	/// chance are shown with two decimals. Speed includes the rage bonus, which path speed does
	/// not.
	/// </summary>
	public string GetAttributesString()
	{
		return "Health: " + this.health + " / " + (this.maxHealth + this.maxHealthBonus) + 
				"\nArmor: " + this.armor +
				"\nDmg-Reduction: " + this.CalculateDamageReduction().ToString("F2") + "%" +
				"\nAttack: " + this.CalculateMinDamage().ToString("F2") + " - " + this.CalculateMaxDamage().ToString("F2") +
				"\nHit-Chance: " + this.CalculateHitChance().ToString("F2") +
				"\nSpeed: " + (this.speed + this.speedBonus + this.rageSpeedBonus);
	}

	/// <summary>
	/// Every HUD widget is optional, so characters without a HUD can call this safely after any
	/// stat change.
	/// </summary>
	public void RefreshBars()
	{
		if (this.healthBar != null)
		{
			// The fill is relative to the effective maximum: 30 health with maxHealth 50 and bonus
			// 10 fills half the bar.
			this.healthBar.fillAmount = this.health / (this.maxHealth + this.maxHealthBonus);
		}
		if (this.expBar != null)
		{
			// The fill goes above 1 while exp still exceeds maxExp after a single level-up.
			this.expBar.fillAmount = this.exp / this.maxExp;
		}
		if (this.inventoryExpBar != null)
		{
			this.inventoryExpBar.fillAmount = this.exp / this.maxExp;
		}
		if (this.hudFreePoints != null)
		{
			// The free-points marker shows only while unspent points remain.
			if (this.skillPoints > 0) {
				this.hudFreePoints.gameObject.SetActive(true);
			} else {
				this.hudFreePoints.gameObject.SetActive(false);
			}
		}
		if (this.hudFreePointsLabel != null)
		{
			this.hudFreePointsLabel.text = "" + this.skillPoints;
		}
		if (this.inventoryLevelLabel != null)
		{
			this.inventoryLevelLabel.text = this.level.ToString();
		}
		if (this.playerAttributesText != null)
		{
			this.playerAttributesText.text = GetAttributesString();
		}
	}
	
	/// <summary>
	/// Returns the index of the first slot whose item name equals ammoName, quick slots included,
	/// or -1 when none matches.
	/// </summary>
	public int GetAmmoIndex(String ammoName)
	{
		for (int i = 0; i < this.inventory.Length; i++) {
			if (!object.ReferenceEquals (this.inventory[i], null) && this.inventory[i].itemName.Equals(ammoName)) {
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Picks up only while the path AI is idle. When AddToInventory fails because the inventory is
	/// full, nothing happens and the loot stays on the ground.
	/// </summary>
	public void PickUpLoot (Item loot)
	{
		if (this.pathAI.IsIdle ()) {
			if (this.AddToInventory(loot)) {
				UnityEngine.GameObject se = loot.specialEffect;
				if (se != null) {
					Destroy(se);
				}
				// loot.room is used without a null check, so the item must belong to a room, as
				// DropLoot sets when a room matches its tile.
				loot.room.loot.Remove(loot);
				GameObject.Destroy(loot.itemModel);
				this.scanForLoot = true;
				this.pool.sound.PlaySound(this.GetComponent<AudioSource>(), this.pool.sound.pickupLootSound);
				this.scanForLoot = true;
			}
		}
	}
	
	/// <summary>
	/// Queues a pickup of the first item found by the last ScanForNearbyLoot. nearbyLoot must have
	/// been filled by that scan first. A rescan is requested even when nothing was found.
	/// </summary>
	public void PickUpNearbyLoot() {
		if (this.pathAI.IsIdle ()) {
			if (this.nearbyLoot.Count > 0) {
		  	    this.SetNextAction (new PickUpAction (this, this.nearbyLoot [0]));
			}
			this.scanForLoot = true;
		}
	}

	/// <summary>
	/// Rebuilds nearbyLoot from the 3 by 3 tiles around the character, probed at the walkable
	/// height plus 1.2.
	/// </summary>
	public void ScanForNearbyLoot() {
		this.nearbyLoot = new List<Item>();
		Vector3 tilePos = new Vector3 (Mathf.FloorToInt (this.transform.position.x), Mathf.FloorToInt (this.transform.position.y), Mathf.FloorToInt (this.transform.position.z));
		// The loops visit tile - 0.5, tile + 0.5 and tile + 1.5 on each axis. A character at (4.7,
		// 0, 2.2) has tile (4, 0, 2) and probes x 3.5 to 5.5 and z 1.5 to 3.5.
		for (float x = tilePos.x - 0.5f; x <= tilePos.x + 1.5f; x++) {
			for (float z = tilePos.z - 0.5f; z <= tilePos.z + 1.5f; z++) {
			    Vector3 pos = new Vector3 (x, this.stageManager.currentRoomSet.walkableHeight + 1 + 0.2f, z);
		        List<Item> loots = this.dungeonTerrain.FindLoot (pos);
				if (loots.Count > 0) {
					this.nearbyLoot.AddRange(loots);
				}
			}
		}
	}


        /// <summary>
        /// Clears the slot and returns true only when the item found a free tile; otherwise the
        /// item stays in the slot.
        /// </summary>
        public bool DropLoot(int i) {
            // i must be a valid inventory index. An empty slot returns false.
            Item loot = this.inventory[i];
            if(loot != null && this.DropLoot(loot)){
        		this.inventory[i] = null;
        		return true;
            }
        	return false;
        }

	/// <summary>
	/// Places an item on the first walkable tile without loot in the same 3 by 3 area that
	/// ScanForNearbyLoot uses, searching x-major. It spawns and registers the model and returns
	/// true. When every tile is blocked or occupied it returns false and changes nothing.
	/// </summary>
	public bool DropLoot(Item dropItem)
	{
		bool _droped = false;
		Vector3 myPos = new Vector3 (Mathf.FloorToInt (this.transform.position.x), Mathf.FloorToInt (this.transform.position.y), Mathf.FloorToInt (this.transform.position.z));
		// The loot lookup uses the same probe points as ScanForNearbyLoot, so a dropped item is
		// found again by the next scan.
		for (float x = myPos.x - 0.5f; x <= myPos.x + 1.5f; x++) {
			for (float z = myPos.z - 0.5f; z <= myPos.z + 1.5f; z++) {
				Vector3 pos = new Vector3 (x, this.stageManager.currentRoomSet.walkableHeight + 1 + 0.2f, z);
				// The probe x of 3.5 maps to grid block 3, and likewise for z.
				int px = (int)(pos.x - 0.5f);
				int pz = (int)(pos.z - 0.5f);
				// Walkability is tested one block above the room's walkable height, the level
				// characters stand on.
				if (this.pathfinding.IsBlockWalkable(px, this.stageManager.currentRoomSet.walkableHeight + 1, pz)) {
									List<Item> loots = this.dungeonTerrain.FindLoot (pos);
									if (loots.Count == 0 && !_droped) {
							_droped = true;
							// The loot model is spawned at the probe point, and a potion's
							// material is then replaced by the one for its potionColor.
							GameObject itemModel = (GameObject)GameObject.Instantiate (dropItem.GetLootModel (), pos, Quaternion.identity);
								if (dropItem.itemType == Item.CONSUMABLE && dropItem.specialType == Item.POTION) {
												MeshRenderer mr = (MeshRenderer)itemModel.GetComponent ("MeshRenderer");
												if (!object.ReferenceEquals (mr, null)) {
														mr.sharedMaterial = this.sessionManager.dungeonGenerator.interiourGenerator.GetPotionMaterial (dropItem.potionColor);
												}
										}
							// A 1 by 0.5 by 1 box collider, centred 0.1 above the model origin, is
							// added to every dropped model.
							BoxCollider collider = itemModel.AddComponent<BoxCollider> ();
							collider.center = new Vector3 (0, 0.1f, 0);
							collider.size = new Vector3 (1, 0.5f, 1);
							dropItem.position = itemModel.transform.position;
							dropItem.itemModel = itemModel;
							itemModel.AddComponent<LootRotation> ();
							
							if (dropItem.hasSpecialEffect) {
								dropItem.specialEffect = this.sessionManager.pool.ShowSpecialLootEffect(itemModel.transform.position);
							}
							
							// When no room matches the position, the item joins no room's loot
							// list and dropItem.room keeps its previous value.
							AbstractRoom room = this.sessionManager.dungeonGenerator.getRoomForPosition(itemModel.transform.position);
							if (room != null) {
								room.loot.Add(dropItem);
								dropItem.room = room;
							}
							this.scanForLoot = true;
							this.pool.sound.PlaySound(this.GetComponent<AudioSource>(), this.pool.sound.dropLootSound);
							return true;
						}
				}
			}
		}
		return false;
	}
	
	/** Status Effects */
	public bool ApplyStatusEffects() {
		// Runs one round of effects. The rage bonus is rebuilt from zero here, so speed effects
		// that have expired stop counting at once.
		this.rageSpeedBonus = 0;
		bool activeEffects  = false;
		// Expired effects are collected and removed after the loop, because removing from a List
		// during foreach throws InvalidOperationException.
		List<StatusEffect> removeEffects = new List<StatusEffect>();

			foreach (StatusEffect effect in this.statusEffects) {
				if  (effect.type == StatusEffect.FREEZE) {
					activeEffects = true;
					// A freeze of 2 rounds drops to 1 on the first round and is removed on the
					// second, which also starts RemoveFreeze.
					effect.rounds--;
					if (effect.rounds <= 0) {
						removeEffects.Add(effect);
						StartCoroutine(this.RemoveFreeze());
					}
				} else if (effect.type == StatusEffect.POISON) {
					// Poison hits before counting down, so Poison(3, 2) deals 2 on each of three
					// rounds. Since TakePoisonDamage returns 0, this branch does not set
					// activeEffects.
					if (this.TakePoisonDamage (effect.value) > 0) {
							activeEffects = true;
					}
					effect.rounds--;
					if (effect.rounds <= 0) {
						removeEffects.Add(effect);
						if (this.poisEff != null)
						{
								Destroy(this.poisEff);
						}
					}
				} else if (effect.type == StatusEffect.WEAKNESS) {
					// Weakness only counts down here. Its effect is read directly by the damage,
					// hit and damage-taken formulas while it remains.
					effect.rounds--;
					if (effect.rounds <= 0) {
						removeEffects.Add(effect);
						if (this.weakEff != null)
						{
							this.pool.ReturnEffect (this.weakEff);
						}
					}
				}else if (effect.type == StatusEffect.SPEED) {
					// Effects of types not handled here, such as DEFENSE, DAMAGE or HITCHANCE, are
					// neither counted down nor removed by this method.
					this.rageSpeedBonus += effect.value;
					effect.rounds--;
					if (effect.rounds <= 0) {
						removeEffects.Add (effect);
					}
				}
			}
		foreach (StatusEffect effect in removeEffects) {
						this.statusEffects.Remove (effect);
		}
		// True when a freeze was still in the list at the start of this round.
		return activeEffects;
	}
	

	
	/// <summary>
	/// A moving character reports the node it is walking to, and an idle one its current node, so
	/// range checks use where the character will be. It returns null when neither node exists.
	/// </summary>
	public Node getCharacterNode()
	{
		if(!this.isIdle && this.pathAI.currentTargetNode != null) {
			return this.pathAI.currentTargetNode;
		} else if(this.pathAI.currentNode != null) {
			return this.pathAI.currentNode;
		} else {
			return null;
		}
	}
	
	/// <summary>
	/// Drops every target reference and the stored raycast hit. targetType, targetEnemyIndex and
	/// attackOrderActive are left unchanged.
	/// </summary>
	public void ClearTargets() {
		this.targetDoor = null;
		this.targetLoot = null;
		this.targetTrap = null;
		this.targetStairs = null;
		this.targetChest = null;
		this.targetCharacter = null;
		this.targetTrader = null;
		this.hit = new RaycastHit ();
	}

	/** controls the body type of the character (male/ female / hair / skin color) */
	public void refreshBody() {
		// Hair is handled only when the controller currently holds a hair object: it is recoloured
		// if hasHair is set, otherwise swapped out for nothing. Skin colour and the female flag
		// are applied whenever a controller exists.
		if (this.equipmentController != null) {
			if(this.equipmentController.GetHair() != null) {
				if (this.hasHair) {
					this.equipmentController.SetHairColor(this.hairColor);
				} else {
					EquipmentController.exchangeGameObjects(this.equipmentController.m_hair, null, 0);
				}
			}
			this.equipmentController.SetSkinColor(this.skinColor);
			this.equipmentController.SetFemale(this.female);
		}
	}
}
