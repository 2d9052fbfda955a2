using UnityEngine;

public class ItemFactory : MonoBehaviour {
	
	public const string ORC_BOSS_KEY = "key_orc_boss";

	public SessionManager sessionManager;


	/// <summary>
	/// Builds a room key. It is identified by the stage and room grid coordinates stored on the
	/// item, not by its name. The itemType 236 (Item.KEY_DOOR) is a marker value, not a real item type.
	/// </summary>
	public static Item GetDoorKey (int stage, int room_x, int room_z)
	{
		Item item = new Item ();
		// 236 marks a room key. Chest keys use 237.
		item.itemType = Item.KEY_DOOR; // key -> not a real itemType!
		item.itemName = "Key to Room ("+room_x+","+room_z+") at stage " + stage;
		item.lootModel = "key_basic";
		item.spriteIndex = 20;
		item.stage = stage;
		item.roomX = room_x;
		item.roomZ = room_z;
		return item;
	}

	/// <summary>
	/// Same as GetDoorKey, except the loot model comes from GetBossKeyName(stage).
	/// </summary>
	public static Item GetBossDoorKey (int stage, int room_x, int room_z)
	{
		Item item = new Item ();
		item.itemType = Item.KEY_DOOR; // key -> not a real itemType!
		item.itemName = "Key to Room ("+room_x+","+room_z+") at stage " + stage;
		item.lootModel = GetBossKeyName(stage);
		item.spriteIndex = 20;
		item.stage = stage;
		item.roomX = room_x;
		item.roomZ = room_z;
		return item;
	}

	/// <summary>
	/// Every stage currently resolves to the orc boss key model. The computed playerLevel does not
	/// affect the result.
	/// </summary>
	private static string GetBossKeyName (int stage)
	{
		int playerLevel = Balancing.GetLevel (stage);
		switch (stage) {
		case 1:
			return ORC_BOSS_KEY;
		default:
			return ORC_BOSS_KEY;
		}
	}
	
	/// <summary>
	/// Builds a chest key. It is matched to its chest through chestId, and uses itemType 237 to
	/// keep it apart from room keys (236).
	/// </summary>
	public static Item GetChestKey (int stage, int uniqueId)
	{
		Item item = new Item ();
		// 237 marks a chest key. Room keys use 236.
		item.itemType = Item.KEY_CHEST; // key -> not a real itemType!
		item.itemName = "Key to Chest (" + uniqueId + ") at stage " + stage;
		item.lootModel = "key_basic";
		item.spriteIndex = 20;
		item.stage = stage;
		item.chestId = uniqueId;
		return item;
	}
	
	public static Item GetRangedWeapon(int stage)
	{
		return GetRandomCrossbow (stage);
	}
	public static Item GetRing(int stage)
	{
		return GetRandomRing (stage);
	}
	
	/// <summary>
	/// Bonus equipment is mostly ammunition. The levelup potion is the rarest result.
	/// </summary>
	public static Item GetBonusEquip(int stage)
	{
		// Unity's integer Random.Range excludes its upper bound, so this draws 0..100, which is
		// 101 equally likely values. The branches below take 75, 13, 10 and 3 of them, so about
		// 74%, 13%, 10% and 3%.
		int index = UnityEngine.Random.Range (0, 101);
		if (index < 75) {
			return GetRandomAmmo (stage);
		} else if (index < 88) {
			return GetRandomDoll (stage);
		} else if (index < 98) {
			return GetRandomArmor (stage);
		} else {
			return GetLevelupPotion ();
		}
	}
	
	/// <summary>
	/// Picks one item for the trader's stock, weighted toward ammo, weapons and armour.
	/// </summary>
	public static Item GetTraderItem(int stage)
	{
		// The draw is 0..100 inclusive (101 values). The shares are 30 ammo, 30 weapon, 30 armour
		// and 11 small potion, which gives the potion a slightly larger share than the other
		// three.
		int index = UnityEngine.Random.Range (0, 101);
		if (index < 30) {
			return GetRandomAmmo (stage);
		} else if (index < 60) {
			return GetRandomWeapon (stage);
		} else if (index < 90) {
			return GetRandomArmor (stage);
		} else {
			return GetSmallHealthPotion ();
		}
	}
	
	/// <summary>
	/// Returns one fixed item per stage from 1 to 5. Any other stage matches no case and returns
	/// null, so callers must handle null.
	/// </summary>
	public static Item GetSpecialLoot(int stage)
	{
		Item item = null;
		switch (stage) {
		case 1:
			item = GetTeleportWand();
			break;
		case 2:
			item = GetFireballWand();
			break;
		case 3:
			item = GetFreezingWand();
			break;
		case 4:
			item = GetLightningWand();
			break;
		case 5:
			// The doll is created with a stack of one.
			item = GetPoisonDoll(1);
			break;
		}

		return item;
	}
	
	public static Item GetRandomEnemyWand()
	{
		Item item = null;
		// The upper bound is exclusive, so rand is always 1, 2 or 3. Every case is covered and the
		// result is never null.
		int rand = UnityEngine.Random.Range (1, 4); //choose a random number between 1 and 3
		switch (rand) { //returns a random magic based on the random number generated
		case 1:
			item = GetLightningWand();
			break;
		case 2:
			item = GetFireballWand();
			break;
		case 3:
			item = GetFreezingWand();
			break;
		}	
		return item;
	}
	
	public static Item GetRandomWeapon(int level)
	{
		// The upper bound is exclusive, so the index runs 0..6, one value for each of the seven weapons.
		int indexOfItem = UnityEngine.Random.Range (0, 7); //random index of the list
		
		switch (indexOfItem) { //depending on the random index a weapon is generated
		case 0:
			return GetRandomCrossbow(level);
		case 1:
			return GetRandomDagger(level);
		case 2:
			return GetRandomClub(level);
		case 3:
			return GetRandomSword(level);
		case 4:
			return GetRandomAxe(level);
		case 5:
			return GetRandomMace(level);
		default:
			// Reached for an index of 6.
			return GetRandomHammer(level);
		}
		
	}
	
	/// <summary>
	/// Shared setup for normal weapons. Rarity must be set before AttachBoni and before any
	/// Balancing damage or price call, because those read weapon.rarity.
	/// </summary>
	public static Item GetRandomWeaponBase(int level)	
	{
		Item weapon = new Item (); //creates a new weapon
		// Set first because the bonus and stat calculations done later depend on it.
		weapon.rarity = Balancing.GetRarity (); //rarity is chosen randomly
		Balancing.AttachBoni (weapon); //the instance balancing creator is requested to get random boni values (damage, hitchance and energydrain)
		weapon.itemType = Item.EQUIPABLE; //is equipment
		weapon.specialType = Item.WEAPON; //is primary hand item
		weapon.level = level; //sets the weapon level
		weapon.spriteAtlas = "equip"; // sets the atlas of the item
		return weapon;
	}
	
	/// <summary>
	/// Same as GetRandomWeaponBase, but the rarity is fixed to legendary instead of rolled.
	/// </summary>
	public static Item GetLegendaryWeaponBase(int level)	
	{
		Item weapon = new Item (); //creates a new weapon
		weapon.rarity = Item.LEGENDARY; //rarity is legendary
		Balancing.AttachBoni (weapon); //the instance balancing creator is requested to get random boni values (damage, hitchance and energydrain)
		weapon.itemType = Item.EQUIPABLE; //is equipment
		weapon.specialType = Item.WEAPON; //is primary hand item
		weapon.level = level; //sets the weapon level
		weapon.spriteAtlas = "equip"; // sets the atlas of the item
		return weapon;
	}
	
	public static Item GetRandomSword(int level)
	{
		Item weapon = GetRandomWeaponBase (level); //gets random weapon
		
		weapon.itemName = "Sword"; // sets item name
		weapon.attachObjectRightModel = "weapon_sword"; // sets the attached object when equipped
		weapon.isThrowableWeapon = false; // defines wether the weapon can be thrown or not
		
		weapon.spriteIndex = 41; //sets item sprite index
		weapon.lootModel = "loot_wpn_dagger"; //sets item lootmodel
		
		weapon.weaponMode = GameCharacter.MELEE_MODE; // melee weapon
		weapon.energyDrain = 10; // lose 10 energy points
		weapon.minDamage = Balancing.GetSwordMinDamage (level, weapon.rarity); //calculates the min damage
		weapon.maxDamage = Balancing.GetSwordMaxDamage (level, weapon.rarity); // calculates the max damage
		weapon.hitChance = Balancing.GetSwordHitChance (level, weapon.rarity); // calculates the hit chance
		weapon.setType = Item.BERSERK_SET; //sets the set type to berserker
		// The price is calculated last because CalculatePrice receives the whole item, so all the
		// stats should be set before it. The number is the base price.
		weapon.price = Balancing.CalculatePrice(weapon, 25); // calculates the price of the weapon
		
		return weapon;
	}

	public static Item GetRandomClub(int level) 
	{
		Item weapon = GetRandomWeaponBase (level);
		
		weapon.itemName = "Club"; // sets item name
		weapon.attachObjectRightModel = "weapon_club"; // sets the attached object when equipped
		weapon.isThrowableWeapon = false; // defines wether the weapon can be thrown or not
		
		weapon.spriteIndex = 45; //sets item sprite index
		weapon.lootModel = "loot_wpn_club"; //sets item lootmodel
		
		weapon.weaponMode = GameCharacter.MELEE_MODE; // melee weapon
		weapon.energyDrain = 5; // lose 5 energy points
		weapon.minDamage = Balancing.GetClubMinDamage (level, weapon.rarity); //calculates the min damage
		weapon.maxDamage = Balancing.GetClubMaxDamage (level, weapon.rarity); // calculates the max damage
		weapon.hitChance = Balancing.GetClubHitChance (level, weapon.rarity); // calculates the hit chance
		// The club is the only melee weapon that gets no setType here, so it belongs to no armour
		// set.
		weapon.price = Balancing.CalculatePrice(weapon, 5); // calculates the price of the weapon
		
		return weapon;
	}
	
	public static Item GetRandomAxe(int level)
	{
		Item weapon = GetRandomWeaponBase (level);
		
		weapon.itemName = "Axe"; // sets item name
		weapon.attachObjectRightModel = "weapon_axe"; // sets the attached object when equipped
		weapon.isThrowableWeapon = false; // defines wether the weapon can be thrown or not
		
		weapon.spriteIndex = 35; //sets item sprite index
		weapon.lootModel = "loot_wpn_axe"; //sets item lootmodel
		
		weapon.weaponMode = GameCharacter.MELEE_MODE; // melee weapon
		weapon.energyDrain = 10; // lose 10 energy points
		weapon.minDamage = Balancing.GetAxeMinDamage (level, weapon.rarity); //calculates the min damage
		weapon.maxDamage = Balancing.GetAxeMaxDamage (level, weapon.rarity); // calculates the max damage
		weapon.hitChance = Balancing.GetAxeHitChance (level, weapon.rarity); // calculates the hit chance
		weapon.setType = Item.BERSERK_SET; //sets the set type to berserker
		weapon.price = Balancing.CalculatePrice(weapon, 18); // calculates the price
		return weapon;
	}
	
	public static Item GetRandomMace(int level)
	{
		Item weapon = GetRandomWeaponBase (level);
		
		weapon.itemName = "Mace"; // sets item name
		weapon.attachObjectRightModel = "weapon_mace"; // sets the attached object when equipped
		weapon.isThrowableWeapon = false; // defines wether the weapon can be thrown or not
		
		weapon.spriteIndex = 31; //sets item sprite index
		weapon.lootModel = "loot_wpn_mace"; //sets item lootmodel
		
		weapon.weaponMode = GameCharacter.MELEE_MODE; // melee weapon
		weapon.energyDrain = 20; // lose 20 energy points
		weapon.minDamage = Balancing.GetMaceMinDamage (level, weapon.rarity); //calculates the min damage
		weapon.maxDamage = Balancing.GetMaceMaxDamage (level, weapon.rarity); // calculates the max damage
		weapon.hitChance = Balancing.GetMaceHitChance (level, weapon.rarity); // calculates the hit chance
		weapon.setType = Item.TANK_SET; //sets the set type to tank
		weapon.price = Balancing.CalculatePrice(weapon, 22); // calculates the price
		return weapon;
	}
	
	public static Item GetRandomDagger(int level)
	{
		Item weapon = GetRandomWeaponBase (level);
		
		weapon.itemName = "Dagger"; // sets item name
		weapon.attachObjectRightModel = "weapon_dagger"; // sets the attached object when equipped
		weapon.isThrowableWeapon = false; // defines wether the weapon can be thrown or not
		
		weapon.spriteIndex = 29; //sets item sprite index
		weapon.lootModel = "loot_wpn_sword"; //sets item lootmodel
		
		// The dagger gets no energyDrain value here, so it keeps the Item default.
		weapon.weaponMode = GameCharacter.MELEE_MODE; // melee weapon
		
		weapon.minDamage = Balancing.GetDaggerMinDamage (level, weapon.rarity); //calculates the min damage
		weapon.maxDamage = Balancing.GetDaggerMaxDamage (level, weapon.rarity); // calculates the max damage
		weapon.hitChance = Balancing.GetDaggerHitChance (level, weapon.rarity); // calculates the hit chance
		weapon.setType = Item.ROUGE_SET; //sets the set type to rouge
		weapon.price = Balancing.CalculatePrice(weapon, 13); // calculates the price
		return weapon;
	}
	
	public static Item GetRandomHammer(int level)
	{
		Item weapon = GetRandomWeaponBase (level);
		
		weapon.itemName = "Hammer"; // sets item name
		weapon.attachObjectRightModel = "weapon_hammer"; // sets the attached object when equipped
		weapon.isThrowableWeapon = false; // defines wether the weapon can be thrown or not
		
		weapon.spriteIndex = 30; //sets item sprite index
		weapon.lootModel = "loot_wpn_hammer"; //sets item lootmodel
		
		weapon.weaponMode = GameCharacter.MELEE_MODE; // melee weapon
		weapon.energyDrain = 20; // lose 20 energy points
		weapon.minDamage = Balancing.GetHammerMinDamage (level, weapon.rarity); //calculates the min damage
		weapon.maxDamage = Balancing.GetHammerMaxDamage (level, weapon.rarity); // calculates the max damage
		weapon.hitChance = Balancing.GetHammerHitChance (level, weapon.rarity); // calculates the hit chance
		weapon.setType = Item.TANK_SET; //sets the set type to tank
		weapon.price = Balancing.CalculatePrice(weapon, 19); // calculates the price
		return weapon;
	}
	
	public static Item GetRandomCrossbow(int level)
	{
		Item weapon = GetRandomWeaponBase (level);
		
		weapon.itemName = "Crossbow"; // sets item name
		weapon.attachObjectRightModel = "weapon_crossbow"; // sets the attached object when equipped
		weapon.isThrowableWeapon = false; // defines wether the weapon can be thrown or not
		// This is the only weapon with a target distance, because it is ranged. Its range of 12
		// matches the wands.
		weapon.maxTargetSelectionDistance = 12f; // defines the target range
		
		weapon.spriteIndex = 49; //sets item sprite index
		weapon.lootModel = "loot_wpn_crossbow"; //sets item lootmodel
		
		weapon.weaponMode = GameCharacter.CROSSBOW_MODE; // ranged weapon
		weapon.energyDrain = 50; // lose 50 energy points
		weapon.minDamage = Balancing.GetRangedWeaponMinDamage (level, weapon.rarity); //calculates the min damage
		weapon.maxDamage = Balancing.GetRangedWeaponMaxDamage (level, weapon.rarity); // calculates the max damage
		weapon.hitChance = Balancing.GetRangedWeaponHitChance (level, weapon.rarity); // calculates the hit chance
		weapon.setType = Item.ROUGE_SET; //sets the set type to rouge
		weapon.price = Balancing.CalculatePrice(weapon, 15); // calculates the price
		return weapon;
	}
	
	private static Item GetRandomAmmo(int level) 
	{
		// The draw is 0..100 inclusive. The first three ammo kinds get 25 values each, and the
		// bear trap gets the remaining 26.
		int indexOfItem = UnityEngine.Random.Range (0, 101);
		if (indexOfItem < 25) {
			// The upper bound is exclusive, so a bolt stack holds 5 to 10.
			return GetCrossbowArrow(UnityEngine.Random.Range(5, 11)); // returns the crossbow arrow with random stack size
		} else if (indexOfItem < 50) {
			// A shuriken stack holds 3 to 6.
			return GetShuriken(level, UnityEngine.Random.Range(3, 7)); // returns the shuriken wiht a random stack size
		} else if (indexOfItem < 75) {
			// A bomb stack holds 1 to 3.
			return GetBomb(level, UnityEngine.Random.Range(1, 4)); // returns a bomb with a random stack size
		}
		// Reached for a draw of 75..100. The stack holds 1 to 3.
		return GetBearTrap(level, UnityEngine.Random.Range(1, 4)); // returns a bear trap with a random stack size
	}
	
	public static Item GetCrossbowArrow(int count)
	{
		Item ammo = new Item (); // creates a new ammo instance
		ammo.stackable = 1; // the item is stackable, so we can have more than one on a position of the inventory
		ammo.stackCount = count; // sets the stack count
		ammo.itemName = "Bolt"; // sets the item name
		ammo.itemType = Item.AMMO; // it is an ammo type
		ammo.spriteAtlas = "equip"; // sets the atlas of the item
		ammo.spriteIndex = 28; // sets the item sprite index
		ammo.lootModel = "loot_wpn_arrow"; //sets item loot model
		// Bolts carry no damage of their own. Only the price is set here.
		ammo.price = Balancing.CalculatePrice(ammo, 1);
		return ammo;
	}
	
	public static Item GetShuriken(int level, int count)
	{
		
		Item ammo = new Item (); // creates a new ammo instance
		ammo.stackable = 1; // the item is stackable, so we can have more than one on a position of the inventory
		ammo.stackCount = count; // sets the stack count
		ammo.itemName = "Shuriken"; // sets the item name
		ammo.itemType = Item.THROWABLE; // it is a hand weapon type
		ammo.specialType = Item.AMMO; // it is an ammo item
		ammo.maxTargetSelectionDistance = 10f; // defines the targeting range for using the artifact
		ammo.level = level; // sets the level of ammo
		// Rarity 0 is set before the damage calls because those calls read it.
		ammo.rarity = Item.COMMON; // sets the rarity of ammo
		ammo.minDamage = Balancing.GetShurikenMinDamage (level, ammo.rarity); // calculates the min damage for the level and rariry
		ammo.maxDamage = Balancing.GetShurikenMaxDamage (level, ammo.rarity); // calculates the max damage for the level and rarity
		ammo.hitChance = Balancing.GetShurikenHitChance (level, ammo.rarity); // calculates the hit chance for the level and rarity
		ammo.spriteAtlas = "equip"; // sets the atlas of the item
		ammo.spriteIndex = 36; // sets the item sprite index
		ammo.lootModel = "loot_wpn_shuriken"; //sets item loot model
		ammo.price = Balancing.CalculatePrice(ammo, 4);
		return ammo;
	}
	
	public static Item GetBomb(int level, int count)
	{
		Item ammo = new Item (); // creates a new ammo instance
		ammo.stackable = 1; // the item is stackable, so we can have more than one on a position of the inventory
		ammo.stackCount = count; // sets the stack count
		ammo.itemName = "Bomb"; // sets the item name
		ammo.itemType = Item.THROWABLE; // it is a hand weapon type
		ammo.specialType = Item.EXPLODE; // it is a bomb type
		ammo.level = level; // sets the level
		ammo.rarity = Item.COMMON; // sets the rarity
		ammo.maxTargetSelectionDistance = 10f; // sets the target range
		// Bomb damage is fixed at 3..5 whatever the level. Only the level field is stored.
		ammo.minDamage = 3f; // sets the min damage
		ammo.maxDamage = 5f; // sets the max damage
		ammo.radius = 3f; // sets the radius for the bomb
		ammo.spriteAtlas = "equip"; // sets the atlas of the item
		ammo.spriteIndex = 40; // sets the item sprite index
		ammo.lootModel = "loot_wpn_bomb"; //sets item loot model
		ammo.price = Balancing.CalculatePrice(ammo, 10);
		return ammo;
	}
	
	public static Item GetBearTrap(int level, int count)
	{
		Item ammo = new Item (); // creates a new ammo instance
		ammo.stackable = 1; // the item is stackable, so we can have more than one on a position of the inventory
		ammo.stackCount = count; // sets the stack count
		ammo.itemName = "Bear Trap"; // sets the item name
		ammo.itemType = Item.TRAP; // it is a trap type
		ammo.specialType = Item.AMMO; // it is an ammo item
		// Only maxDamage is set. The level and rarity are left at their defaults.
		ammo.maxDamage = 10f; // sets the max damage
		ammo.maxTargetSelectionDistance = 2.5f; // sets the target range
		ammo.spriteAtlas = "equip"; // sets the atlas of the item
		ammo.spriteIndex = 23; // sets the item sprite index
		ammo.lootModel = "loot_trap_bear"; //sets item loot model
		ammo.price = Balancing.CalculatePrice(ammo, 6);
		return ammo;
	}
	
	/// <summary>
	/// currentStage is not used. The trap reuses the freezing special type and covers radius 5.
	/// </summary>
	public static Item GetMagicTrap(int currentStage)
	{
		Item ammo = new Item (); // creates a new ammo instance
		ammo.stackable = 1; // the item is stackable, so we can have more than one on a position of the inventory stack position
		ammo.stackCount = 1; // sets the stack count
		ammo.itemName = "Magic Trap"; // sets the item name
		ammo.itemType = Item.TRAP; // it is a trap type
		ammo.specialType = Item.FREEZE; // it uses the freezing effect
		ammo.radius = 5f; // sets the radius
		ammo.maxTargetSelectionDistance = 2.5f; // sets the target range
		ammo.spriteAtlas = "equip"; // sets the atlas of the item
		ammo.spriteIndex = 27; // sets the item sprite index
		ammo.lootModel = "loot_trap_magic"; //sets item loot model
		ammo.price = Balancing.CalculatePrice(ammo, 8);
		return ammo;
	}
	
	public static Item GetTeleportWand()
	{
		Item wand = new Item ();
		wand.itemName = "Teleporter";
		wand.itemType = Item.WAND;
		wand.attachObjectRightModel = "artifact_teleporter";
		wand.specialType = Item.TELEPORT;
		
		wand.maxTargetSelectionDistance = 12;
		wand.spriteAtlas = "equip";
		wand.spriteIndex = 0;
		wand.lootModel = "loot_art_teleporter";
		
		// The wands share 2 charges and 10 of 10 energy. They differ in special type, range and
		// damage.
		wand.maxCharges = 2;
		wand.energy = 10;
		wand.maxEnergy = 10;
		
		wand.hasSpecialEffect = true;
		wand.price = Balancing.CalculatePrice(wand, 50);
		return wand;
	}

	public static Item GetFireballWand()
	{
		Item wand = new Item ();
		wand.itemName = "Fireball Wand";
		wand.attachObjectRightModel = "artifact_wand_fire";
		wand.itemType = Item.WAND;
		wand.specialType = Item.FIREBALL;
		
		wand.maxTargetSelectionDistance = 12;
		wand.minDamage = 10;
		wand.maxDamage = 15;
		
		wand.spriteAtlas = "equip";
		wand.spriteIndex = 16;
		wand.lootModel = "loot_art_wand";
		
		wand.maxCharges = 2;
		wand.energy = 10;
		wand.maxEnergy = 10;
		
		wand.hasSpecialEffect = true;
		wand.price = Balancing.CalculatePrice(wand, 60);
		
		return wand;
	}

	public static Item GetLightningWand()
	{
		Item wand = new Item ();
		wand.itemName = "Lightning Wand";
		wand.attachObjectRightModel = "artifact_wand_lightning";
		wand.itemType = Item.WAND;
		wand.specialType = Item.LIGHTNING;

		wand.maxTargetSelectionDistance = 12;
		wand.minDamage = 5;
		wand.maxDamage = 10;
		wand.radius = 6;
		// The chain count is used by lightning. The freezing wand and the dolls also set it, with
		// values of 10, 8 and 20.
		wand.chainCount = 3;

		wand.spriteAtlas = "equip";
		wand.spriteIndex = 16;
		wand.lootModel = "loot_art_wand";

		wand.maxCharges = 2;
		wand.energy = 10;
		wand.maxEnergy = 10;
		wand.hasSpecialEffect = true;
		wand.price = Balancing.CalculatePrice(wand, 60);
		
		return wand;
	}

	public static Item GetFreezingWand()
	{
		Item wand = new Item ();
		wand.itemName = "Freezing Wand";
		wand.attachObjectRightModel = "artifact_wand_ice";
		wand.itemType = Item.WAND;
		wand.specialType = Item.FREEZE;

		wand.chainCount = 10;
		wand.maxTargetSelectionDistance = 10;

		wand.spriteAtlas = "equip";
		wand.spriteIndex = 16;
		wand.lootModel = "loot_art_wand";

		wand.maxCharges = 2;
		wand.energy = 10;
		wand.maxEnergy = 10;
		wand.hasSpecialEffect = true;
		wand.price = Balancing.CalculatePrice(wand, 55);
		
		return wand;
	}
	
	/// <summary>
	/// The doll is stackable, and the caller sets the stack size.
	/// </summary>
	public static Item GetPoisonDoll(int stackCount)
	{
		Item item = new Item ();
		item.itemName = "Poison Voodoo";
		item.attachObjectRightModel = "artifact_voodoo";
		item.itemType = Item.VOODOO;
		item.specialType = Item.POISON;

		item.chainCount = 8;
		item.maxDamage = 1;
		item.maxTargetSelectionDistance = 10;

		item.spriteAtlas = "equip";
		item.spriteIndex = 8;
		item.lootModel = "loot_art_voodoo";
		item.stackable = 1;
		item.stackCount = stackCount;
		item.price = Balancing.CalculatePrice(item, 20);
		return item;
	}
	
	public static Item GetWeaknessDoll(int stackCount)
	{
		Item item = new Item ();
		item.itemName = "Weakening Voodoo";
		item.attachObjectRightModel = "artifact_voodoo";
		item.itemType = Item.VOODOO;
		item.specialType = Item.WEAKNESS;
		
		item.chainCount = 20;
		item.maxDamage = 2;
		item.maxTargetSelectionDistance = 10;
		
		item.spriteAtlas = "equip";
		item.spriteIndex = 8;
		item.lootModel = "loot_art_voodoo";
		item.stackable = 1;
		item.stackCount = stackCount;
		item.price = Balancing.CalculatePrice(item, 20);
		return item;
	}
	
	/// <summary>
	/// This draws 0 or 1, so poison and weakness each come up half the time. The stage is not used.
	/// </summary>
	private static Item GetRandomDoll(int stage)
	{
		int rand = UnityEngine.Random.Range (0, 2);
		if (rand < 1) { // 50% chance for pois
			return GetPoisonDoll(1);
		} else { // 50% chance for weakness
			return GetWeaknessDoll(1);
		}
	}

	/// <summary>
	/// The callers (GetTraderItem, GetBonusEquip) pass the item level Balancing.GetLevel already
	/// gave. Each of the four sets has an equal 1-in-4 chance.
	/// </summary>
	public static Item GetRandomArmor(int currentStage)
	{
		int armorLevel = currentStage;
		// This draws 0..3. Leather and mithril take the first two values, then legionary, then
		// plate.
		int typ = UnityEngine.Random.Range (0, 4); // get random armor set
		if (typ < 1) {
			return GetRandomLeatherArmor (armorLevel);
		} else if (typ < 2) {
			return GetRandomMithrilArmor (armorLevel);
		} else if (typ < 3) {
			return GetRandomLegionaryArmor (armorLevel);
		} else {
			return GetRandomPlateArmor (armorLevel);
		}
	}
	
	public static Item GetRandomBasicCloth(int level){
		// This draws 0..2, with an equal chance for the torso, hands and feet.
		int typ = UnityEngine.Random.Range (0, 3);
		if (typ == 0) {
			return GetBasicTorso(level);
		} else if (typ == 1) {
			return GetBasicHands(level) ;
		} else {
			return GetBasicFeet(level);
		}
	}
	
	public static Item GetRandomLeatherArmor(int level){
		// This draws 0..3, so one of the four slots is always hit. The trailing null return is
		// only reached if the range changes.
		int typ = UnityEngine.Random.Range (0, 4); // get random armor
		if (typ == 0) {
			return GetLeatherTorso(level);
		} else if (typ == 1) {
			return GetLeatherHands(level);
		} else if (typ == 2) {
			return GetLeatherFeet(level);
		} else if (typ == 3) {
			return GetLeatherHelmet(level);
		}
		return null;
	}
	
	public static Item GetRandomLegionaryArmor(int level){
		// This draws 0..3. The null return below is only reached if the range is widened.
		int typ = UnityEngine.Random.Range (0, 4); // get random armor
		if (typ == 0) {
			return GetLegionaryTorso (level);
		} else if (typ == 1) {
			return GetLegionaryHands(level);
		} else if (typ == 2) {
			return GetLegionaryFeet(level);
		} else if (typ == 3) {
			return GetLegionaryHelmet(level);
		}
		return null;
	}
	
	public static Item GetRandomPlateArmor(int level){
		// This draws 0..3. The null return below is only reached if the range is widened.
		int typ = UnityEngine.Random.Range (0, 4); // get random armor
		if (typ == 0) {
			return GetPlateTorso (level);
		} else if (typ == 1) {
			return GetPlateHands(level);
		} else if (typ == 2) {
			return GetPlateFeet(level);
		} else if (typ == 3) {
			return GetPlateHelmet(level);
		}
		return null;
	}
	
	public static Item GetRandomMithrilArmor(int level){
		// This draws 0..3. The null return below is only reached if the range is widened.
		int typ = UnityEngine.Random.Range (0, 4); // get random armor
		if (typ == 0) {
			return GetMithrilTorso (level);
		} else if (typ == 1) {
			return GetMithrilHands(level);
		} else if (typ == 2) {
			return GetMithrilFeet(level);
		} else if (typ == 3) {
			return GetMithrilHelmet(level);
		}
		return null;
	}
	
	/// <summary>
	/// Shared setup for armour pieces. Rarity is rolled before AttachBoni and before the armour
	/// value calculation in the callers, which read item.rarity.
	/// </summary>
	public static Item GetRandomArmorBase(int armorLevel)
	{
		Item item = new Item (); // creates a new instance
		item.rarity = Balancing.GetRarity (); // calculate rarity
		Balancing.AttachBoni (item); // attaches unique boni to the item
		item.itemType = Item.EQUIPABLE; // is armor
		item.level = armorLevel; // sets the item level
		item.spriteAtlas = "equip"; // sets the atlas of the item
		return item;
	}
	
	/// <summary>
	/// Used for the hands, feet and helmet pieces. Its body is the same as GetRandomArmorBase, so
	/// the split only marks which pieces count as weak.
	/// </summary>
	public static Item GetRandomWeakArmorBase(int armorLevel)
	{
		Item item = new Item (); // creates a new instance
		item.rarity = Balancing.GetRarity (); // calculate rarity
		Balancing.AttachBoni (item); // attaches unique boni to the item
		item.itemType = Item.EQUIPABLE; // is armor
		item.level = armorLevel; // sets the item level
		item.spriteAtlas = "equip"; // sets the atlas of the item
		return item;
	}
	
	public static Item GetBasicTorso(int level)
	{
		Item torso = GetRandomArmorBase (level); // return a random armor values to the instance
		
		torso.itemName = "Thick Clothes"; // set item name
		torso.specialType = Item.ARMOR; // sets the logic slot to the torso
		torso.spriteIndex = 9; // sets the index of the item sprite
		
		torso.torsoModel = "m_basic_torso"; // sets the item model for the torso
		torso.f_torsoModel = "f_basic_torso"; // sets the item model for the torso for females
		torso.lootModel = "loot_clg_basic_torso"; // sets the object that is generated if this item is droped
		
		// Basic cloth never gets a price assigned here, unlike the set armour.
		torso.armorValue = 1; // sets the armor value to 1
		
		return torso;
	}
	
	public static Item GetBasicHands(int level)
	{
		Item hands = GetRandomWeakArmorBase (level); // return a random armor
		
		hands.itemName = "Warm Hands"; // set item name
		hands.specialType = Item.HANDS; // sets the logic slot to the hands
		hands.spriteIndex = 18; // sets the index of the item sprite
		
		hands.handsModel = "s_basic_hands"; // sets the item model for the hands
		hands.lootModel = "loot_clg_basic_hands"; // sets the object that is generated if this item is droped
		hands.armorValue = 0; // set no bonus value
		
		return hands;
	}
	
	public static Item GetBasicFeet(int level)
	{
		Item feet = GetRandomWeakArmorBase (level); // return a random armor
		
		feet.itemName = "Sandels"; // set item name
		feet.specialType = Item.FEET; // sets the logic slot to the feet
		feet.spriteIndex = 15; // sets the index of the item sprite
		
		feet.feetModel = "s_basic_feet"; // sets the item model for the feet
		feet.lootModel = "loot_clg_basic_feet"; // sets the object that is generated if this item is droped
		feet.armorValue = 0; // set no bonus value
		
		return feet;
	}

	/// <summary>
	/// When old is true, the "_old" suffix is appended to the torso model names. The loot model and
	/// the stats stay the same.
	/// </summary>
	public static Item GetLeatherTorso(int level, bool old = false)
	{
		Item torso = GetRandomArmorBase (level); // return a random armor
		
		torso.itemName = "Leather Armor"; // set item name
		torso.specialType = Item.ARMOR; // sets the logic slot to the torso
		torso.spriteIndex = 25; // sets the index of the item sprite
		
		// The suffix selects the worn model variant. It is an empty suffix when old is false.
		torso.torsoModel = "m_leather_torso" + (old?"_old":string.Empty);; // sets the item model for the torso
		torso.f_torsoModel = "f_leather_torso" + (old?"_old":string.Empty);; // sets the item model for the torso for females
		torso.lootModel = "loot_clg_leather_torso"; // sets the object that is generated if this item is droped
		
		// Leather pieces add speed. The other sets use a speed penalty that grows with their
		// protection: mithril -1, legionary -2, plate -5.
		torso.speedValue = 2.5f; // adds more speed
		// The torso uses the strong armour formula. The other three leather pieces use the weak
		// one.
		torso.armorValue = Balancing.GetRougeStrongArmorValue (level, torso.rarity); // calculates balanced armor value
		torso.setType = Item.ROUGE_SET; // defines the set type of the item
		torso.price = Balancing.CalculatePrice(torso, 20); // calculate price value
		
		return torso;
	}

	/// <summary>
	/// When old is true, "_old" is appended to the hands model only.
	/// </summary>
	public static Item GetLeatherHands(int level, bool old = false)
	{
		Item hands = GetRandomWeakArmorBase (level); // return a random armor
		
		hands.itemName = "Leather Hands"; // set item name
		hands.specialType = Item.HANDS; // sets the logic slot to the hands
		hands.spriteIndex = 34; // sets the index of the item sprite
		
		hands.handsModel = "s_leather_hands" + (old?"_old":string.Empty);; // sets the item model for the hands
		hands.lootModel = "loot_clg_leather_hands"; // sets the object that is generated if this item is droped
		
		hands.speedValue = 2.5f; // adds more speed
		hands.armorValue = Balancing.GetRougeWeakArmorValue (level, hands.rarity); // calculates balanced armor value
		hands.setType = Item.ROUGE_SET; // defines the set type of the item
		hands.price = Balancing.CalculatePrice(hands, 15); // calculate price value
		
		return hands;
	}

	/// <summary>
	/// When old is true, "_old" is appended to the feet model only.
	/// </summary>
	public static Item GetLeatherFeet(int level, bool old = false)
	{
		Item feet = GetRandomWeakArmorBase (level); // return a random armor
		
		feet.itemName = "Leather Sandels"; // set item name
		feet.specialType = Item.FEET; // sets the logic slot to the feet
		feet.spriteIndex = 26; // sets the index of the item sprite
		
		feet.feetModel = "s_leather_feet" + (old?"_old":string.Empty);; // sets the item model for the feet
		feet.lootModel = "loot_clg_leather_feet"; // sets the object that is generated if this item is droped
		
		feet.speedValue = 2.5f; // adds more speed
		feet.armorValue = Balancing.GetRougeWeakArmorValue (level, feet.rarity); // calculates balanced armor value
		feet.setType = Item.ROUGE_SET; // defines the set type of the item
		feet.price = Balancing.CalculatePrice(feet, 15); // calculate price value
		
		return feet;
	}

	/// <summary>
	/// When old is true, "_old" is appended to both hat models.
	/// </summary>
	public static Item GetLeatherHelmet(int level, bool old = false)
	{
		Item helmet = GetRandomWeakArmorBase (level); // return a random armor
		
		helmet.itemName = "Leather Hat"; // set item name
		helmet.specialType = Item.HEAD; // sets the logic slot to the head
		helmet.spriteIndex = 17; // sets the index of the item sprite
		
		helmet.hairModel = "m_leather_hat" + (old?"_old":string.Empty);; // sets the item model for the head
		helmet.f_hairModel = "f_leather_hat" + (old?"_old":string.Empty);; // sets the item model for female hats
		helmet.lootModel = "loot_clg_leather_hat"; // sets the object that is generated if this item is droped
		
		helmet.speedValue = 2.5f; // adds more speed
		helmet.armorValue = Balancing.GetRougeWeakArmorValue (level, helmet.rarity); // calculates balanced armor value
		helmet.setType = Item.ROUGE_SET; // defines the set type of the item
		helmet.price = Balancing.CalculatePrice(helmet, 15); // calculate price value
		
		return helmet;
	}
	
	public static Item GetLegionaryTorso(int level)
	{
		Item torso = GetRandomArmorBase (level); // return a random armor
		
		torso.itemName = "Legionary Armor"; // set item name
		torso.specialType = Item.ARMOR; // sets the logic slot to the torso
		torso.spriteIndex = 38; // sets the index of the item sprite
		
		torso.torsoModel = "m_legionary_torso"; // sets the item model for the torso
		torso.f_torsoModel = "f_legionary_torso"; // sets the item model for the torso for females
		torso.lootModel = "loot_clg_legionary_torso"; // sets the object that is generated if this item is droped
		
		torso.speedValue = -2f; // adds less speed
		// The torso uses the strong armour formula. The other legionary pieces use the weak one.
		torso.armorValue = Balancing.GetBerserkerStrongArmorValue (level, torso.rarity); // calculates balanced armor value
		torso.setType = Item.BERSERK_SET; // defines the set type of the item
		torso.price = Balancing.CalculatePrice(torso, 22); // calculate price value
		
		return torso;
	}
	
	public static Item GetLegionaryHands(int level)
	{
		Item hands = GetRandomWeakArmorBase (level); // return a random armor
		
		hands.itemName = "Legionary Hands"; // set item name
		hands.specialType = Item.HANDS; // sets the logic slot to the hands
		hands.spriteIndex = 44; // sets the index of the item sprite
		
		hands.handsModel = "s_legionary_hands"; // sets the item model for the hands
		hands.lootModel = "loot_clg_legionary_hands"; // sets the object that is generated if this item is droped
		
		hands.speedValue = -2f; // adds less speed
		hands.armorValue = Balancing.GetBerserkerWeakArmorValue (level, hands.rarity); // calculates balanced armor value
		hands.setType = Item.BERSERK_SET; // defines the set type of the item
		hands.price = Balancing.CalculatePrice(hands, 17); // calculate price value
		
		return hands;
	}
	
	public static Item GetLegionaryFeet(int level)
	{
		Item feet = GetRandomWeakArmorBase (level); // return a random armor
		
		feet.itemName = "Legonary Sandels"; // set item name
		feet.specialType = Item.FEET; // sets the logic slot to the feet
		feet.spriteIndex = 39; // sets the index of the item sprite
		
		feet.feetModel = "s_legionary_feet"; // sets the item model for the feet
		feet.lootModel = "loot_clg_legionary_feet"; // sets the object that is generated if this item is droped
		
		feet.speedValue = -2f; // adds less speed
		feet.armorValue = Balancing.GetBerserkerWeakArmorValue (level, feet.rarity); // calculates balanced armor value
		feet.setType = Item.BERSERK_SET; // defines the set type of the item
		feet.price = Balancing.CalculatePrice(feet, 17); // calculate price value
		
		return feet;
	}
	
	public static Item GetLegionaryHelmet(int level)
	{
		Item helmet = GetRandomWeakArmorBase (level); // return a random armor
		
		helmet.itemName = "Legionary Helmet"; // set item name
		helmet.specialType = Item.HEAD; // sets the logic slot to the head
		helmet.spriteIndex = 33; // sets the index of the item sprite
		
		helmet.hairModel = "s_legionary_hat"; // sets the item model for the head
		// Both variants point to the same model, so the helmet looks the same on either body.
		helmet.f_hairModel = "s_legionary_hat"; // sets the item model for female hats
		helmet.lootModel = "loot_clg_legionary_hat"; // sets the object that is generated if this item is droped
		
		helmet.speedValue = -2f; // adds less speed
		helmet.armorValue = Balancing.GetBerserkerWeakArmorValue (level, helmet.rarity); // calculates balanced armor value
		helmet.setType = Item.BERSERK_SET; // defines the set type of the item
		helmet.price = Balancing.CalculatePrice(helmet, 17); // calculate price value
		
		return helmet;
	}
	
	public static Item GetPlateTorso(int level)
	{
		Item torso = GetRandomArmorBase (level); // return a random armor
		
		torso.itemName = "Plate Armor"; // set item name
		torso.specialType = Item.ARMOR; // sets the logic slot to the torso
		torso.spriteIndex = 10; // sets the index of the item sprite
		
		torso.torsoModel = "m_plate_torso"; // sets the item model for the torso
		torso.f_torsoModel = "f_plate_torso"; // sets the item model for the torso for females
		torso.lootModel = "loot_clg_plate_torso"; // sets the object that is generated if this item is droped
		
		torso.speedValue = -5f; // adds less speed
		// The torso uses the strong armour formula. The other plate pieces use the weak one.
		torso.armorValue = Balancing.GetTankStrongArmorValue (level, torso.rarity); // calculates balanced armor value
		torso.setType = Item.TANK_SET; // defines the set type of the item
		torso.price = Balancing.CalculatePrice(torso, 25); // calculate price value
		
		return torso;
	}
	
	public static Item GetPlateHands(int level)
	{
		Item hands = GetRandomWeakArmorBase (level); // return a random armor
		
		hands.itemName = "Plate Hands"; // set item name
		hands.specialType = Item.HANDS; // sets the logic slot to the hands
		hands.spriteIndex = 21; // sets the index of the item sprite
		
		hands.handsModel = "s_plate_hands"; // sets the item model for the hands
		hands.lootModel = "loot_clg_plate_hands"; // sets the object that is generated if this item is droped
		
		hands.speedValue = -5f; // adds less speed
		hands.armorValue = Balancing.GetTankWeakArmorValue (level, hands.rarity); // calculates balanced armor value
		hands.setType = Item.TANK_SET; // defines the set type of the item
		hands.price = Balancing.CalculatePrice(hands, 20); // calculate price value
		
		return hands;
	}
	
	public static Item GetPlateFeet(int level)
	{
		Item feet = GetRandomWeakArmorBase (level); // return a random armor
		
		feet.itemName = "Plate Feet"; // set item name
		feet.specialType = Item.FEET; // sets the logic slot to the feet
		// The sprite index 20 is shared with the keys and the levelup potion.
		feet.spriteIndex = 20; // sets the index of the item sprite
		
		feet.feetModel = "s_plate_feet"; // sets the item model for the feet
		feet.lootModel = "loot_clg_plate_feet"; // sets the object that is generated if this item is droped
		
		feet.speedValue = -5f; // adds less speed
		feet.armorValue = Balancing.GetTankWeakArmorValue (level, feet.rarity); // calculates balanced armor value
		feet.setType = Item.TANK_SET; // defines the set type of the item
		feet.price = Balancing.CalculatePrice(feet, 20); // calculate price value
		
		return feet;
	}
	
	public static Item GetPlateHelmet(int level)
	{
		Item helmet = GetRandomWeakArmorBase (level); // return a random armor
		
		helmet.itemName = "Plate Helmet"; // set item name
		helmet.specialType = Item.HEAD; // sets the logic slot to the head
		helmet.spriteIndex = 22; // sets the index of the item sprite
		
		helmet.hairModel = "s_plate_hat"; // sets the item model for the head
		// Both variants share one model.
		helmet.f_hairModel = "s_plate_hat"; // sets the item model for female hats
		helmet.lootModel = "loot_clg_plate_hat"; // sets the object that is generated if this item is droped
		
		helmet.speedValue = -5f; // adds less speed
		helmet.armorValue = Balancing.GetTankWeakArmorValue (level, helmet.rarity); // calculates balanced armor value
		helmet.setType = Item.TANK_SET; // define the set type of the item
		helmet.price = Balancing.CalculatePrice(helmet, 20); // calculate price value
		
		return helmet;
	}
	
	public static Item GetMithrilTorso(int level)
	{
		
		Item torso = GetRandomArmorBase (level); // return a random armor
		
		torso.itemName = "Mithril Armor"; // set item name
		torso.specialType = Item.ARMOR; // sets the logic slot to the torso
		torso.spriteIndex = 47; // sets the index of the item sprite
		
		torso.torsoModel = "m_mithril_torso"; // sets the item model for the torso
		torso.f_torsoModel = "f_mithril_torso"; // sets the item model for the torso for females
		torso.lootModel = "loot_clg_mithril_torso"; // sets the object that is generated if this item is droped
		
		torso.speedValue = -1f; // adds less speed
		// The torso uses the strong armour formula. The other mithril pieces use the weak one.
		torso.armorValue = Balancing.GetWizardStrongArmorValue (level, torso.rarity); // calculates balanced armor value
		torso.setType = Item.MAGE_SET; // defines the set type of the item
		torso.price = Balancing.CalculatePrice(torso, 20); // calculate price value
		
		return torso;
	}
	
	public static Item GetMithrilHands(int level)
	{
		Item hands = GetRandomWeakArmorBase (level); // return a random armor
		
		hands.itemName = "Mithril Hands"; // set item name
		hands.specialType = Item.HANDS; // sets the logic slot to the hands
		hands.spriteIndex = 19; // sets the index of the item sprite
		
		hands.handsModel = "s_mithril_hands"; // sets the item model for the hands
		hands.lootModel = "loot_clg_mithril_hands"; // sets the object that is generated if this item is droped
		
		hands.speedValue = -1f; // adds less speed
		hands.armorValue = Balancing.GetWizardWeakArmorValue (level, hands.rarity); // calculates balanced armor value
		hands.setType = Item.MAGE_SET; // defines the set type of the item
		hands.price = Balancing.CalculatePrice(hands, 18); // calculate price value
		
		return hands;
	}
	
	public static Item GetMithrilFeet(int level)
	{
		Item feet = GetRandomWeakArmorBase (level); // return a random armor
		
		feet.itemName = "Mithril Feet"; // set item name
		feet.specialType = Item.FEET; // sets the logic slot to the feet
		feet.spriteIndex = 48; // sets the index of the item sprite
		
		feet.feetModel = "s_mithril_feet"; // sets the item model for the feet
		feet.lootModel = "loot_clg_mithril_feet"; // sets the object that is generated if this item is droped
		
		feet.speedValue = -1f; // adds less speed
		feet.armorValue = Balancing.GetWizardWeakArmorValue (level, feet.rarity); // calculates balanced armor value
		feet.setType = Item.MAGE_SET; // defines the set type of the item
		feet.price = Balancing.CalculatePrice(feet, 18); // calculate price value
		
		return feet;
	}
	
	public static Item GetMithrilHelmet(int level)
	{
		Item helmet = GetRandomWeakArmorBase (level); // return a random armor
		
		helmet.itemName = "Mithril Hat"; // set item name
		helmet.specialType = Item.HEAD; // sets the logic slot to the head
		helmet.spriteIndex = 43; // sets the index of the item sprite
		
		helmet.hairModel = "m_mithril_hat"; // sets the item model for the head
		// The male and female variants use different model names here.
		helmet.f_hairModel = "s_mithril_hat"; // sets the item model for female hats
		helmet.lootModel = "loot_clg_mithril_hat"; // sets the object that is generated if this item is droped
		
		helmet.speedValue = -1f; // adds less speed
		helmet.armorValue = Balancing.GetWizardWeakArmorValue (level, helmet.rarity); // calculates balanced armor value
		helmet.setType = Item.MAGE_SET; // defines the set type of the item
		helmet.price = Balancing.CalculatePrice(helmet, 18); // calculate price value
		
		return helmet;
	}
	
	/// <summary>
	/// The ring's rarity is not set here before AttachBoni, so the boni see whatever default rarity
	/// Item has. Its material only changes the name and the visuals. No price is calculated.
	/// </summary>
	public static Item GetRandomRing(int level)
	{
		Item ring = new Item (); // creates a new item
		ring.spriteAtlas = "equip"; // sets the atlas of the item
		ring.itemType = Item.EQUIPABLE; // is armor
		ring.specialType = Item.RING; // is ring
		ring.level = level; // sets the level
		Balancing.AttachBoni (ring); // attaches random values
		
		// This draws 0 or 1, giving an even split between silver and gold.
		int mat = Random.Range (0, 2); // returns a random index
		if (mat == 0) { //silver
			ring.itemName = "Silver Ring"; // sets the name
			ring.spriteIndex = 12; // sets the sprite index
			ring.lootModel = "loot_clg_ring_silver";
		} else { //gold
			ring.itemName = "Golden Ring";
			ring.spriteIndex = 11;
			ring.lootModel = "loot_clg_ring_gold";
		}
		
		return ring;
		
	}
	
	///////// heal potion
	
	public static Item GetRandomHealthPotion()
	{
		// This draws 0..2, with each potion size equally likely.
		int rand = UnityEngine.Random.Range (0, 3); // choose a random health potion
		if (rand == 0) { // return small health potion
			return GetSmallHealthPotion();
		} else if (rand == 1) { // return middle health potion
			return GetMiddleHealthPotion();
		} else { // return big health potion
			return GetBigHealthPotion();
		}
	}

	/// <summary>
	/// The potions differ only in heal amount, sprite, loot model and base price. Small heals 33,
	/// middle 50 and big 100.
	/// </summary>
	public static Item GetSmallHealthPotion()
	{
		Item item = new Item ();
		item.stackable = 1;
		item.stackCount = 1;
		item.itemName = "Small Health-Potion";
		item.itemType = Item.CONSUMABLE;
		item.specialType = Item.POTION;
		item.healthValue = 33;
		item.potionColor = Item.RED;
		// The sprite index 27 is shared with the magic trap.
		item.spriteIndex = 27;
		item.lootModel = "loot_potion_type3";
		item.price = Balancing.CalculatePrice(item, 20);
		return item;
	}
	
	public static Item GetMiddleHealthPotion()
	{
		Item item = new Item ();
		item.stackable = 1;
		item.stackCount = 1;
		item.itemName = "Middle Health-Potion";
		item.itemType = Item.CONSUMABLE;
		item.specialType = Item.POTION;
		item.healthValue = 50;
		item.potionColor = Item.RED;
		item.spriteIndex = 13;
		item.lootModel = "loot_potion_type2";
		item.price = Balancing.CalculatePrice(item, 40);
		return item;
	}
	
	public static Item GetBigHealthPotion()
	{
		Item item = new Item ();
		item.stackable = 1;
		item.stackCount = 1;
		item.itemName = "Big Health-Potion";
		item.itemType = Item.CONSUMABLE;
		item.specialType = Item.POTION;
		item.healthValue = 100;
		item.potionColor = Item.RED;
		item.spriteIndex = 4;
		item.lootModel = "loot_potion_type1";
		item.price = Balancing.CalculatePrice(item, 80);
		return item;
	}
	
	/// <summary>
	/// The potion reuses the health special type, but carries a levelupValue instead of a
	/// healthValue.
	/// </summary>
	public static Item GetLevelupPotion()
	{
		Item item = new Item ();
		item.stackable = 1;
		item.stackCount = 1;
		item.itemName = "Levelup-Potion";
		item.itemType = Item.CONSUMABLE;
		item.specialType = Item.POTION;
		item.levelupValue = 1;
		item.potionColor = Item.AQUA;
		// The sprite index 20 is also used by keys and plate feet.
		item.spriteIndex = 20;
		item.lootModel = "loot_potion_type1";
		item.price = Balancing.CalculatePrice(item, 60);
		return item;
	}

	/// <summary>
	/// This is a sword built on the legendary base. Its proc is a fireball with strength 3 and a 50
	/// chance value.
	/// </summary>
	public static Item getFireSword(int level)
	{
		Item weapon = GetLegendaryWeaponBase (level); //gets legendary weapon
		
		weapon.itemName = "Fire Sword"; // sets item name
		weapon.attachObjectRightModel = "weapon_sword_fire"; // sets the attached object when equipped
		weapon.isThrowableWeapon = false; // defines wether the weapon can be thrown or not
		
		weapon.spriteIndex = 41; //sets item sprite index
		weapon.lootModel = "loot_wpn_dagger"; //sets item lootmodel
		
		weapon.weaponMode = GameCharacter.MELEE_MODE; // melee weapon
		weapon.energyDrain = 10; // lose 10 energy points
		weapon.minDamage = Balancing.GetSwordMinDamage (level, weapon.rarity); //calculates the min damage
		weapon.maxDamage = Balancing.GetSwordMaxDamage (level, weapon.rarity); // calculates the max damage
		weapon.hitChance = Balancing.GetSwordHitChance (level, weapon.rarity); // calculates the hit chance
		weapon.setType = Item.BERSERK_SET; //sets the set type to berserker
		weapon.price = Balancing.CalculatePrice(weapon, 100); // calculates the price of the weapon
		// The legendary effect reuses the special type constant of the matching wand.
		weapon.legendaryEffect = Item.FIREBALL;
		weapon.legendaryEffectStrength = 3f;
		weapon.legendaryEffectChance = 50;
		return weapon;
	}

	/// <summary>
	/// This is an axe built on the legendary base. Its proc is a freeze lasting 1 round with a 50
	/// chance value.
	/// </summary>
	public static Item getIceAxe(int level)
	{
		Item weapon = GetLegendaryWeaponBase (level); //gets legendary weapon
		
		weapon.itemName = "Freezing Axe"; // sets item name
		weapon.attachObjectRightModel = "weapon_axe_ice"; // sets the attached object when equipped
		weapon.isThrowableWeapon = false; // defines wether the weapon can be thrown or not
		
		weapon.spriteIndex = 35; //sets item sprite index
		weapon.lootModel = "loot_wpn_axe"; //sets item lootmodel
		
		weapon.weaponMode = GameCharacter.MELEE_MODE; // melee weapon
		weapon.energyDrain = 10; // lose 10 energy points
		weapon.minDamage = Balancing.GetAxeMinDamage (level, weapon.rarity); //calculates the min damage
		weapon.maxDamage = Balancing.GetAxeMaxDamage (level, weapon.rarity); // calculates the max damage
		weapon.hitChance = Balancing.GetAxeHitChance (level, weapon.rarity); // calculates the hit chance
		weapon.setType = Item.BERSERK_SET; //sets the set type to berserker
		weapon.price = Balancing.CalculatePrice(weapon, 100); // calculates the price of the weapon
		weapon.legendaryEffect = Item.FREEZE;
		weapon.legendaryEffectRounds = 1;
		weapon.legendaryEffectStrength = 1;
		weapon.legendaryEffectChance = 50;
		return weapon;
	}

	/// <summary>
	/// This is a hammer built on the legendary base. Its proc is lightning with radius 5.
	/// </summary>
	public static Item getLightningHammer(int level)
	{
		Item weapon = GetLegendaryWeaponBase (level); //gets legendary weapon
		
		weapon.itemName = "Thors Hammer"; // sets item name
		weapon.attachObjectRightModel = "weapon_hammer_lightning"; // sets the attached object when equipped
		weapon.isThrowableWeapon = false; // defines wether the weapon can be thrown or not
		
		weapon.spriteIndex = 30; //sets item sprite index
		weapon.lootModel = "loot_wpn_hammer"; //sets item lootmodel
		
		weapon.weaponMode = GameCharacter.MELEE_MODE; // melee weapon
		weapon.energyDrain = 20; // lose 20 energy points
		weapon.minDamage = Balancing.GetHammerMinDamage (level, weapon.rarity); //calculates the min damage
		weapon.maxDamage = Balancing.GetHammerMaxDamage (level, weapon.rarity); // calculates the max damage
		weapon.hitChance = Balancing.GetHammerHitChance (level, weapon.rarity); // calculates the hit chance
		weapon.setType = Item.TANK_SET; //sets the set type to tank
		weapon.price = Balancing.CalculatePrice(weapon, 100); // calculates the price of the weapon
		weapon.legendaryEffect = Item.LIGHTNING;
		// The radius is used by the lightning proc. The wand version uses 6.
		weapon.radius = 5;
		weapon.legendaryEffectChance = 50;
		// This must come after maxDamage is computed, so the proc strength equals the hammer's
		// rolled max damage.
		weapon.legendaryEffectStrength = weapon.maxDamage;
		return weapon;
	}
}
