/*
 * Holds one set of long counters for stairs, steps, doors, chests, loot, combat by the player and
 * by enemies, potions and trading, as a Unity ScriptableObject, so instances come from
 * ScriptableObject.CreateInstance. ToString writes all 51 counters as one semicolon-separated line
 * in a fixed index order, and CreateFromString reads that line back by index, which makes that
 * order the storage format. ToReadableString renders the same values as a labelled multi-line
 * report meant for display only. addStatistics folds another instance into this one counter by
 * counter, which is how per-game figures become running totals.
 */
using UnityEngine;

public class Statistics : ScriptableObject {

	/// <summary>
	/// Every counter starts at 0 on a new instance. Each one is touched by ToString,
	/// CreateFromString, ToReadableString and addStatistics, so a new counter must be added to all
	/// four or it silently misses saves, reports or totals. Serialized indices for this group are
	/// goDownStairs 0, goUpStairs 1, steps 2 and turnsSkipped 3.
	/// </summary>
	public long goDownStairs;
	public long goUpStairs;
	public long steps;
	public long turnsSkipped;

	/// <summary>
	/// Door counters sit at indices 4 and 5 of the ToString line, and the chest counters below at 6
	/// and 7.
	/// </summary>
	public long normalDoorOpened;
	public long lockedDoorOpened;

	public long normalChestOpened;
	public long lockedChestOpened;

	/// <summary>
	/// Loot counters by rarity occupy indices 8 through 11 in this order.
	/// </summary>
	public long normalLootPickup;
	public long uncommonLootPickup;
	public long rareLootPickup;
	public long legendaryLootPickup;

	/// <summary>
	/// levelUps, kills and deaths are indices 12 to 14, and attacksEvaded below is 15.
	/// </summary>
	public long levelUps;
	public long kills;
	public long deaths;

	public long attacksEvaded;

	/// <summary>
	/// Each attack style keeps attacks, hits and damage as independent counters; no method here
	/// relates them to each other, so callers decide what counts as a hit. Melee is indices 16 to
	/// 18, ranged 19 to 21 and magic 22 to 24.
	/// </summary>
	public long meleeAttacks;
	public long meleeHits;
	public long meleeDamage;

	public long rangedAttacks;
	public long rangedHits;
	public long rangedDamage;

	public long magicAttacks;
	public long magicHits;
	public long magicDamage;

	/// <summary>
	/// Index 25; ToReadableString labels it as vodoos used.
	/// </summary>
	public long vodooHits;

	/// <summary>
	/// trapsPlaced and trapHits are indices 26 and 27, but trapDamage is not 28: ToString appends
	/// it last, at index 50, and teleports takes 28.
	/// </summary>
	public long trapsPlaced;
	public long trapHits;
	public long trapDamage;

	public long teleports;

	/// <summary>
	/// Enemy counters mirror the player ones and are serialized in unbroken declaration order from
	/// 29 (enemyAttacksEvaded) to 43 (enemyTeleports), with enemyTrapDamage kept in sequence at 42,
	/// unlike trapDamage.
	/// </summary>
	public long enemyAttacksEvaded;
	public long enemyMeleeAttacks;
	public long enemyMeleeHits;
	public long enemyMeleeDamage;

	public long enemyRangedAttacks;
	public long enemyRangedHits;
	public long enemyRangedDamage;

	public long enemyMagicAttacks;
	public long enemyMagicHits;
	public long enemyMagicDamage;

	public long enemyVodooHits;

	public long enemyTrapsPlaced;
	public long enemyTrapHits;
	public long enemyTrapDamage;
	
	public long enemyTeleports;

	/// <summary>
	/// Potion counters are indices 44 and 45.
	/// </summary>
	public long healthPotionsUsed;
	public long LevelUpPotionsUsed;

	/// <summary>
	/// Trade counts are indices 46 and 47, and the two amounts below are 48 and 49, the last
	/// positions before trapDamage.
	/// </summary>
	public long itemsBought;
	public long itemsSold;

	public long buyAmount;
	public long sellAmount;

	public void saveStatistics() {

	}

	/// <summary>
	/// Joins the 51 counters with ';' and no trailing separator, so a fresh instance yields 51
	/// zeros and 50 semicolons, which Split(';') in CreateFromString turns back into exactly 51
	/// pieces. The append order is the file layout: inserting a value anywhere but after trapDamage
	/// shifts every later index that CreateFromString reads, and text saved earlier would then load
	/// into the wrong counters.
	/// </summary>
	public override string ToString() {
		System.Text.StringBuilder returnString = new System.Text.StringBuilder();
		returnString.Append(goDownStairs);
		returnString.Append(";");
		returnString.Append(goUpStairs);
		returnString.Append(";");
		returnString.Append(steps);
		returnString.Append(";");
		returnString.Append(turnsSkipped);
		returnString.Append(";");
		returnString.Append(normalDoorOpened);
		returnString.Append(";");
		returnString.Append(lockedDoorOpened);
		returnString.Append(";");
		returnString.Append(normalChestOpened);
		returnString.Append(";");
		returnString.Append(lockedChestOpened);
		returnString.Append(";");
		returnString.Append(normalLootPickup);
		returnString.Append(";");
		returnString.Append(uncommonLootPickup);
		returnString.Append(";");
		returnString.Append(rareLootPickup);
		returnString.Append(";");
		returnString.Append(legendaryLootPickup);
		returnString.Append(";");
		returnString.Append(levelUps);
		returnString.Append(";");
		returnString.Append(kills);
		returnString.Append(";");
		returnString.Append(deaths);
		returnString.Append(";");
		returnString.Append(attacksEvaded);
		returnString.Append(";");
		returnString.Append(meleeAttacks);
		returnString.Append(";");
		returnString.Append(meleeHits);
		returnString.Append(";");
		returnString.Append(meleeDamage);
		returnString.Append(";");
		returnString.Append(rangedAttacks);
		returnString.Append(";");
		returnString.Append(rangedHits);
		returnString.Append(";");
		returnString.Append(rangedDamage);
		returnString.Append(";");
		returnString.Append(magicAttacks);
		returnString.Append(";");
		returnString.Append(magicHits);
		returnString.Append(";");
		returnString.Append(magicDamage);
		returnString.Append(";");
		returnString.Append(vodooHits);
		returnString.Append(";");
		returnString.Append(trapsPlaced);
		returnString.Append(";");
		returnString.Append(trapHits);
		returnString.Append(";");
		returnString.Append(teleports);
		returnString.Append(";");
		returnString.Append(enemyAttacksEvaded);
		returnString.Append(";");
		returnString.Append(enemyMeleeAttacks);
		returnString.Append(";");
		returnString.Append(enemyMeleeHits);
		returnString.Append(";");
		returnString.Append(enemyMeleeDamage);
		returnString.Append(";");
		returnString.Append(enemyRangedAttacks);
		returnString.Append(";");
		returnString.Append(enemyRangedHits);
		returnString.Append(";");
		returnString.Append(enemyRangedDamage);
		returnString.Append(";");
		returnString.Append(enemyMagicAttacks);
		returnString.Append(";");
		returnString.Append(enemyMagicHits);
		returnString.Append(";");
		returnString.Append(enemyMagicDamage);
		returnString.Append(";");
		returnString.Append(enemyVodooHits);
		returnString.Append(";");
		returnString.Append(enemyTrapsPlaced);
		returnString.Append(";");
		returnString.Append(enemyTrapHits);
		returnString.Append(";");
		returnString.Append(enemyTrapDamage);
		returnString.Append(";");
		returnString.Append(enemyTeleports);
		returnString.Append(";");
		returnString.Append(healthPotionsUsed);
		returnString.Append(";");
		returnString.Append(LevelUpPotionsUsed);
		returnString.Append(";");
		returnString.Append(itemsBought);
		returnString.Append(";");
		returnString.Append(itemsSold);
		returnString.Append(";");
		returnString.Append(buyAmount);
		returnString.Append(";");
		returnString.Append(sellAmount);
		returnString.Append(";");
		// Index 50, the only counter written out of declaration order; moving it elsewhere would
		// shift the meaning of saved text.
		returnString.Append(trapDamage);

		return returnString.ToString();
    }

    /// <summary>
    /// Builds a report with one "Label: value" line per counter, player figures first and then
    /// enemy figures, each prefixed "Enemies: ", after a blank line. Its order is for reading only:
    /// trapDamage appears between trap hits and teleports here, unlike in ToString. The text has no
    /// trailing newline, and CreateFromString would reject it because the labelled pieces do not
    /// parse as numbers.
    /// </summary>
    public string ToReadableString() {
    	System.Text.StringBuilder returnString = new System.Text.StringBuilder();
    	returnString.Append("Went downstairs: ");
		returnString.Append(goDownStairs);
		returnString.Append("\nWent upstairs: ");
		returnString.Append(goUpStairs);
		returnString.Append("\nSteps: ");
		returnString.Append(steps);
		returnString.Append("\nSkipped turns: ");
		returnString.Append(turnsSkipped);
		returnString.Append("\nOpened normal doors: ");
		returnString.Append(normalDoorOpened);
		returnString.Append("\nOpened locked doors: ");
		returnString.Append(lockedDoorOpened);
		returnString.Append("\nOpened normal chests: ");
		returnString.Append(normalChestOpened);
		returnString.Append("\nOpened locked chests: ");
		returnString.Append(lockedChestOpened);
		returnString.Append("\nNormal loot picked up: ");
		returnString.Append(normalLootPickup);
		returnString.Append("\nUncommon loot picked up: ");
		returnString.Append(uncommonLootPickup);
		returnString.Append("\nRare loot picked up: ");
		returnString.Append(rareLootPickup);
		returnString.Append("\nLegendary loot picked up: ");
		returnString.Append(legendaryLootPickup);
		returnString.Append("\nLevelUps: ");
		returnString.Append(levelUps);
		returnString.Append("\nKills: ");
		returnString.Append(kills);
		returnString.Append("\nDeaths: ");
		returnString.Append(deaths);
		returnString.Append("\nAttacks evaded: ");
		returnString.Append(attacksEvaded);
		returnString.Append("\nMelee attacks: ");
		returnString.Append(meleeAttacks);
		returnString.Append("\nMelee hits: ");
		returnString.Append(meleeHits);
		returnString.Append("\nMelee damage: ");
		returnString.Append(meleeDamage);
		returnString.Append("\nRanged attacks: ");
		returnString.Append(rangedAttacks);
		returnString.Append("\nRanged hits: ");
		returnString.Append(rangedHits);
		returnString.Append("\nRanged damage: ");
		returnString.Append(rangedDamage);
		returnString.Append("\nMagic attacks: ");
		returnString.Append(magicAttacks);
		returnString.Append("\nMagic hits: ");
		returnString.Append(magicHits);
		returnString.Append("\nMagic damage: ");
		returnString.Append(magicDamage);
		returnString.Append("\nVodoos used: ");
		returnString.Append(vodooHits);
		returnString.Append("\nTraps placed: ");
		returnString.Append(trapsPlaced);
		returnString.Append("\nTrap hits: ");
		returnString.Append(trapHits);
		returnString.Append("\nTrap damage: ");
		returnString.Append(trapDamage);
		returnString.Append("\nTeleports: ");
		returnString.Append(teleports);
		returnString.Append("\nHealth potions used: ");
		returnString.Append(healthPotionsUsed);
		returnString.Append("\nLevelUp potions used: ");
		returnString.Append(LevelUpPotionsUsed);
		returnString.Append("\nItems bought: ");
		returnString.Append(itemsBought);
		returnString.Append("\nItems sold: ");
		returnString.Append(itemsSold);
		returnString.Append("\nBuy-amount: ");
		returnString.Append(buyAmount);
		returnString.Append("\nSell-amount: ");
		returnString.Append(sellAmount);
		// This bare newline plus the one that starts the next label produce the blank line between
		// the two sections.
		returnString.Append("\n");
		returnString.Append("\nEnemies: Attacks evaded: ");
		returnString.Append(enemyAttacksEvaded);
		returnString.Append("\nEnemies: Melee attacks: ");
		returnString.Append(enemyMeleeAttacks);
		returnString.Append("\nEnemies: Melee hits: ");
		returnString.Append(enemyMeleeHits);
		returnString.Append("\nEnemies: Melee Damage: ");
		returnString.Append(enemyMeleeDamage);
		returnString.Append("\nEnemies: Ranged attacks: ");
		returnString.Append(enemyRangedAttacks);
		returnString.Append("\nEnemies: Ranged hits: ");
		returnString.Append(enemyRangedHits);
		returnString.Append("\nEnemies: Ranged damage: ");
		returnString.Append(enemyRangedDamage);
		returnString.Append("\nEnemies: Magic attacks: ");
		returnString.Append(enemyMagicAttacks);
		returnString.Append("\nEnemies: Magic hits: ");
		returnString.Append(enemyMagicHits);
		returnString.Append("\nEnemies: Magic damage: ");
		returnString.Append(enemyMagicDamage);
		returnString.Append("\nEnemies: Vodoos used: ");
		returnString.Append(enemyVodooHits);
		returnString.Append("\nEnemies: Traps placed: ");
		returnString.Append(enemyTrapsPlaced);
		returnString.Append("\nEnemies: Trap hits: ");
		returnString.Append(enemyTrapHits);
		returnString.Append("\nEnemies: Trap damage: ");
		returnString.Append(enemyTrapDamage);
		returnString.Append("\nEnemies: Teleports: ");
		returnString.Append(enemyTeleports);

		return returnString.ToString();
    }

    /// <summary>
    /// Rebuilds the counters from text written by ToString, with index i mapping to the i-th value
    /// written there. A null string throws at Split. An empty string splits into one empty piece,
    /// and long.Parse rejects it with a FormatException. Fewer than 50 pieces throws
    /// IndexOutOfRangeException; the 51st, the trap damage, is 0 when missing (text written without it),
    /// and any pieces beyond index 50 are ignored. Counters assigned
    /// before an exception keep their new values, so a bad string can leave the object partly
    /// overwritten.
    /// </summary>
    public void CreateFromString(string statisticsString) {
    	string[] stats = statisticsString.Split(';');
    	// Each index matches the append order in ToString, so teleports is read from 28 and
    	// enemyAttacksEvaded from 29; changing one side without the other moves values into the
    	// wrong counters with no error as long as every piece still parses.
    	goDownStairs = long.Parse(stats[0]);
    	goUpStairs = long.Parse(stats[1]);
    	steps = long.Parse(stats[2]);
    	turnsSkipped = long.Parse(stats[3]);
    	normalDoorOpened = long.Parse(stats[4]);
    	lockedDoorOpened = long.Parse(stats[5]);
    	normalChestOpened = long.Parse(stats[6]);
    	lockedChestOpened = long.Parse(stats[7]);
    	normalLootPickup = long.Parse(stats[8]);
    	uncommonLootPickup = long.Parse(stats[9]);
    	rareLootPickup = long.Parse(stats[10]);
    	legendaryLootPickup = long.Parse(stats[11]);
    	levelUps = long.Parse(stats[12]);
    	kills = long.Parse(stats[13]);
    	deaths = long.Parse(stats[14]);
    	attacksEvaded = long.Parse(stats[15]);
    	meleeAttacks = long.Parse(stats[16]);
    	meleeHits = long.Parse(stats[17]);
    	meleeDamage = long.Parse(stats[18]);
    	rangedAttacks = long.Parse(stats[19]);
    	rangedHits = long.Parse(stats[20]);
    	rangedDamage = long.Parse(stats[21]);
    	magicAttacks = long.Parse(stats[22]);
    	magicHits = long.Parse(stats[23]);
    	magicDamage = long.Parse(stats[24]);
    	vodooHits = long.Parse(stats[25]);
    	trapsPlaced = long.Parse(stats[26]);
    	trapHits = long.Parse(stats[27]);
    	teleports = long.Parse(stats[28]);
    	enemyAttacksEvaded = long.Parse(stats[29]);
    	enemyMeleeAttacks = long.Parse(stats[30]);
    	enemyMeleeHits = long.Parse(stats[31]);
    	enemyMeleeDamage = long.Parse(stats[32]);
    	enemyRangedAttacks = long.Parse(stats[33]);
    	enemyRangedHits = long.Parse(stats[34]);
    	enemyRangedDamage = long.Parse(stats[35]);
    	enemyMagicAttacks = long.Parse(stats[36]);
    	enemyMagicHits = long.Parse(stats[37]);
    	enemyMagicDamage = long.Parse(stats[38]);
    	enemyVodooHits = long.Parse(stats[39]);
    	enemyTrapsPlaced = long.Parse(stats[40]);
    	enemyTrapHits = long.Parse(stats[41]);
    	enemyTrapDamage = long.Parse(stats[42]);
    	enemyTeleports = long.Parse(stats[43]);
    	healthPotionsUsed = long.Parse(stats[44]);
    	LevelUpPotionsUsed = long.Parse(stats[45]);
    	itemsBought = long.Parse(stats[46]);
    	itemsSold = long.Parse(stats[47]);
    	buyAmount = long.Parse(stats[48]);
    	sellAmount = long.Parse(stats[49]);
    	trapDamage = stats.Length > 50 ? long.Parse(stats[50]) : 0;
    }

    /// <summary>
    /// Adds each counter of the argument onto this instance, all 51 including trapDamage, and
    /// leaves the argument unchanged; for example goDownStairs 3 here plus 4 there gives 7. A null
    /// argument throws at the first read before any counter changes. Passing this instance itself
    /// doubles every counter, and calling it twice with the same argument counts that argument
    /// twice, which matters for saveTotalStatistics in StatisticsManager.
    /// </summary>
    public void addStatistics(Statistics gameStatistics) {
    	goDownStairs += gameStatistics.goDownStairs;
    	goUpStairs += gameStatistics.goUpStairs;
    	steps += gameStatistics.steps;
    	turnsSkipped += gameStatistics.turnsSkipped;
    	normalDoorOpened += gameStatistics.normalDoorOpened;
    	lockedDoorOpened += gameStatistics.lockedDoorOpened;
    	normalChestOpened += gameStatistics.normalChestOpened;
    	lockedChestOpened += gameStatistics.lockedChestOpened;
    	normalLootPickup += gameStatistics.normalLootPickup;
    	uncommonLootPickup += gameStatistics.uncommonLootPickup;
    	rareLootPickup += gameStatistics.rareLootPickup;
    	legendaryLootPickup += gameStatistics.legendaryLootPickup;
    	levelUps += gameStatistics.levelUps;
    	kills += gameStatistics.kills;
    	deaths += gameStatistics.deaths;
    	attacksEvaded += gameStatistics.attacksEvaded;
    	meleeAttacks += gameStatistics.meleeAttacks;
    	meleeHits += gameStatistics.meleeHits;
    	meleeDamage += gameStatistics.meleeDamage;
    	rangedAttacks += gameStatistics.rangedAttacks;
    	rangedHits += gameStatistics.rangedHits;
    	rangedDamage += gameStatistics.rangedDamage;
    	magicAttacks += gameStatistics.magicAttacks;
    	magicHits += gameStatistics.magicHits;
    	magicDamage += gameStatistics.magicDamage;
    	vodooHits += gameStatistics.vodooHits;
    	trapsPlaced += gameStatistics.trapsPlaced;
    	trapHits += gameStatistics.trapHits;
    	// Added here in declaration order, though ToString writes it last.
    	trapDamage += gameStatistics.trapDamage;
    	teleports += gameStatistics.teleports;
    	enemyAttacksEvaded += gameStatistics.enemyAttacksEvaded;
    	enemyMeleeAttacks += gameStatistics.enemyMeleeAttacks;
    	enemyMeleeHits += gameStatistics.enemyMeleeHits;
    	enemyMeleeDamage += gameStatistics.enemyMeleeDamage;
    	enemyRangedAttacks += gameStatistics.enemyRangedAttacks;
    	enemyRangedHits += gameStatistics.enemyRangedHits;
    	enemyRangedDamage += gameStatistics.enemyRangedDamage;
    	enemyMagicAttacks += gameStatistics.enemyMagicAttacks;
    	enemyMagicHits += gameStatistics.enemyMagicHits;
    	enemyMagicDamage += gameStatistics.enemyMagicDamage;
    	enemyVodooHits += gameStatistics.enemyVodooHits;
    	enemyTrapsPlaced += gameStatistics.enemyTrapsPlaced;
    	enemyTrapHits += gameStatistics.enemyTrapHits;
    	enemyTrapDamage += gameStatistics.enemyTrapDamage;
    	enemyTeleports += gameStatistics.enemyTeleports;
    	healthPotionsUsed += gameStatistics.healthPotionsUsed;
    	LevelUpPotionsUsed += gameStatistics.LevelUpPotionsUsed;
    	itemsBought += gameStatistics.itemsBought;
    	itemsSold += gameStatistics.itemsSold;
    	buyAmount += gameStatistics.buyAmount;
    	sellAmount += gameStatistics.sellAmount;
    }
}
