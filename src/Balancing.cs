/// <summary>
/// Static tuning tables that turn a stage number into a level from 1 to 5. That level, together
/// with a rolled rarity, sets enemy health, weapon damage and hit chance, armor values, item
/// bonuses and prices. Item values pair a level-table base from ByLevel with a random rarity bonus,
/// and AttachBoni and CalculatePrice then read an item's own rarity and level. All randomness comes
/// from UnityEngine.Random, whose integer Range excludes its upper bound. The three public static
/// chance fields are the only shared mutable state, and GetRarity reads them on every call.
/// </summary>
public class Balancing : UnityEngine.MonoBehaviour {
    public SessionManager sessionManager;

    /// <summary>
    /// GetRarity subtracts these from 100 in turn to form its cut-offs, and the fields are public
    /// statics, so a change takes effect on the next roll. If their sum went above 100, the lowest
    /// cut-off would drop below zero and COMMON could no longer be rolled.
    /// </summary>
    public static int LEGENDARY_CHANCE = 1;
    public static int RARE_CHANCE = 10;
    public static int UNCOMMON_CHANCE = 20;

    /// <summary>
    /// Buckets the stage in steps of five: stages below 5, including negative ones, give 1; 5 to 9
    /// give 2; 10 to 14 give 3; 15 to 19 give 4; and 20 or more give 5. For example, stage 12 fails
    /// the first two tests and returns 3 at the third.
    /// </summary>
    public static int GetLevel(int currentStage) {
        if (currentStage < 5) {
            return 1;
        }
        if (currentStage < 10) {
            return 2;
        }
        if (currentStage < 15) {
            return 3;
        }
        if (currentStage < 20) {
            return 4;
        }
        return 5;
    }

    /*
    * Enemy sections
    * In this section we define methods for balancing the game enemies.
    */
    #region _enemy
    internal static int GetEnemyLevel(int currentStage) {
        // Delegates to GetLevel, so an enemy's level is always between 1 and 5.
        return GetLevel(currentStage);
    }

    /// <summary>
    /// Returns a random band value plus the level, with the top of each band excluded. Levels below
    /// 5 get 4 to 7 plus the level, so level 3 yields 7 to 10. Level 5 falls into the second band,
    /// 7 to 11 plus 5, which gives 12 to 16. The result is always a whole number, returned as a
    /// float.
    /// </summary>
    internal static float GetEnemyHealth(int level) {
        if (level < 5) {
            return UnityEngine.Random.Range(4, 8) + level;
        }
        if (level < 10) {
            return UnityEngine.Random.Range(7, 12) + level;
        }
        if (level < 15) {
            return UnityEngine.Random.Range(11, 17) + level;
        }
        if (level < 20) {
            return UnityEngine.Random.Range(16, 23) + level;
        }
        return UnityEngine.Random.Range(22, 30) + level;
    }
    #endregion
    /*
    * Item sections
    * In this section we define methods for balancing the game items.
    */
    #region _items
    public static int GetRarity() {
        // Rolls 0 to 100 inclusive, which is 101 outcomes. With the default chances the cut-offs
        // are 99, 89 and 69. Only 100 gives LEGENDARY, 90 to 99 give RARE, 70 to 89 give UNCOMMON
        // and 0 to 69 give COMMON, so the odds are 1, 10, 20 and 70 out of 101.
        int roll = UnityEngine.Random.Range(0, 101);
        if (roll > 100 - LEGENDARY_CHANCE) {
            return Item.LEGENDARY;
        }
        if (roll > 100 - LEGENDARY_CHANCE - RARE_CHANCE) {
            return Item.RARE;
        }
        if (roll > 100 - LEGENDARY_CHANCE - RARE_CHANCE - UNCOMMON_CHANCE) {
            return Item.UNCOMMON;
        }
        return Item.COMMON;
    }

    /// <summary>
    /// Each call rolls again within the rarity's band, top excluded: COMMON or any unknown rarity
    /// gives 0 to 1, UNCOMMON 1 to 2, RARE 2 to 3 and LEGENDARY 3 to 4. The min and max getters
    /// call this separately, so one item's two bonuses can differ. A level 1 common club can roll a
    /// minimum of 3 against a maximum of 4.
    /// </summary>
    private static int GetRarityDamageBonus(int rarity) {
        int bonus = 0;
        switch (rarity) {
            case Item.UNCOMMON:
                bonus = UnityEngine.Random.Range(1, 3);
                break;
            case Item.RARE:
                bonus = UnityEngine.Random.Range(2, 4);
                break;
            case Item.LEGENDARY:
                bonus = UnityEngine.Random.Range(3, 5);
                break;
            default:
                bonus = UnityEngine.Random.Range(0, 2);
                break;
        }
        return bonus;
    }

    /// <summary>
    /// Adds a fixed step to a random spread for each rarity. UNCOMMON gives 1 to 3, RARE 3 to 5 and
    /// LEGENDARY 5 to 7. COMMON and unknown rarities give -1 or 0, so a common weapon can land one
    /// point below its table value.
    /// </summary>
    private static int GetRarityHitChanceBonus(int rarity) {
        int fixedBonus = 0;
        int randomBonus = 0;
        switch (rarity) {
            case Item.UNCOMMON:
                fixedBonus = 1;
                randomBonus = UnityEngine.Random.Range(0, 3);
                break;
            case Item.RARE:
                fixedBonus = 2;
                randomBonus = UnityEngine.Random.Range(1, 4);
                break;
            case Item.LEGENDARY:
                fixedBonus = 3;
                randomBonus = UnityEngine.Random.Range(2, 5);
                break;
            default:
                fixedBonus = 0;
                randomBonus = UnityEngine.Random.Range(-1, 1);
                break;
        }
        return fixedBonus + randomBonus;
    }

    /// <summary>
    /// Picks one of five values by level. Levels 1 to 4 map to their own argument, and every other
    /// level, including 0, negatives and anything above 4, gets the last one. Level 5 from GetLevel
    /// therefore always reads higher.
    /// </summary>
    private static int ByLevel(int level, int level1, int level2, int level3, int level4, int higher) {
        switch (level) {
            case 1:
                return level1;
            case 2:
                return level2;
            case 3:
                return level3;
            case 4:
                return level4;
            default:
                return higher;
        }
    }

    /// <summary>
    /// Each weapon getter adds a ByLevel base to a fresh rarity roll; for example,
    /// GetClubMinDamage(3, RARE) is 4 plus 2 or 3, so 6 or 7.
    /// </summary>
    public static int GetClubMinDamage(int level, int rarity) {
        return ByLevel(level, 2, 3, 4, 5, 6) + GetRarityDamageBonus(rarity);
    }

    public static int GetClubMaxDamage(int level, int rarity) {
        return ByLevel(level, 4, 5, 6, 7, 8) + GetRarityDamageBonus(rarity);
    }

    public static int GetClubHitChance(int level, int rarity) {
        // Hit chance bases lie between 65 and 93 before the rarity bonus is added. A level 5
        // legendary dagger gets 93 plus 5 to 7, so 98 to 100.
        return ByLevel(level, 74, 75, 76, 78, 80) + GetRarityHitChanceBonus(rarity);
    }

    public static int GetDaggerMinDamage(int level, int rarity) {
        return ByLevel(level, 2, 4, 6, 9, 11) + GetRarityDamageBonus(rarity);
    }

    public static int GetDaggerMaxDamage(int level, int rarity) {
        return ByLevel(level, 5, 7, 9, 12, 15) + GetRarityDamageBonus(rarity);
    }

    public static int GetDaggerHitChance(int level, int rarity) {
        return ByLevel(level, 85, 87, 89, 91, 93) + GetRarityHitChanceBonus(rarity);
    }

    public static int GetSwordMinDamage(int level, int rarity) {
        return ByLevel(level, 3, 5, 7, 10, 14) + GetRarityDamageBonus(rarity);
    }

    public static int GetSwordMaxDamage(int level, int rarity) {
        return ByLevel(level, 6, 8, 10, 13, 16) + GetRarityDamageBonus(rarity);
    }

    public static int GetSwordHitChance(int level, int rarity) {
        return ByLevel(level, 80, 82, 84, 86, 88) + GetRarityHitChanceBonus(rarity);
    }

    public static int GetAxeMinDamage(int level, int rarity) {
        return ByLevel(level, 5, 7, 9, 12, 15) + GetRarityDamageBonus(rarity);
    }

    public static int GetAxeMaxDamage(int level, int rarity) {
        return ByLevel(level, 8, 10, 12, 15, 18) + GetRarityDamageBonus(rarity);
    }

    public static int GetAxeHitChance(int level, int rarity) {
        return ByLevel(level, 75, 77, 79, 81, 83) + GetRarityHitChanceBonus(rarity);
    }

    public static int GetMaceMinDamage(int level, int rarity) {
        return ByLevel(level, 7, 9, 11, 14, 17) + GetRarityDamageBonus(rarity);
    }

    public static int GetMaceMaxDamage(int level, int rarity) {
        return ByLevel(level, 11, 13, 15, 18, 21) + GetRarityDamageBonus(rarity);
    }

    public static int GetMaceHitChance(int level, int rarity) {
        return ByLevel(level, 70, 72, 74, 76, 78) + GetRarityHitChanceBonus(rarity);
    }

    public static int GetHammerMinDamage(int level, int rarity) {
        return ByLevel(level, 9, 11, 13, 16, 19) + GetRarityDamageBonus(rarity);
    }

    public static int GetHammerMaxDamage(int level, int rarity) {
        return ByLevel(level, 12, 14, 16, 19, 21) + GetRarityDamageBonus(rarity);
    }

    public static int GetHammerHitChance(int level, int rarity) {
        return ByLevel(level, 65, 67, 69, 71, 73) + GetRarityHitChanceBonus(rarity);
    }

    public static int GetRangedWeaponMinDamage(int level, int rarity) {
        return ByLevel(level, 1, 3, 5, 7, 9) + GetRarityDamageBonus(rarity);
    }

    public static int GetRangedWeaponMaxDamage(int level, int rarity) {
        return ByLevel(level, 3, 5, 7, 9, 11) + GetRarityDamageBonus(rarity);
    }

    public static int GetRangedWeaponHitChance(int level, int rarity) {
        return ByLevel(level, 65, 67, 69, 71, 73) + GetRarityHitChanceBonus(rarity);
    }

    public static int GetShurikenMinDamage(int level, int rarity) {
        return ByLevel(level, 3, 5, 7, 9, 11) + GetRarityDamageBonus(rarity);
    }

    public static int GetShurikenMaxDamage(int level, int rarity) {
        return ByLevel(level, 5, 7, 9, 11, 13) + GetRarityDamageBonus(rarity);
    }

    public static int GetShurikenHitChance(int level, int rarity) {
        return ByLevel(level, 80, 82, 84, 86, 88) + GetRarityHitChanceBonus(rarity);
    }

    /// <summary>
    /// Armor values take their rarity bonus from GetRarityDamageBonus, so a COMMON piece gains 0 or
    /// 1 point and a LEGENDARY piece 3 or 4.
    /// </summary>
    public static int GetRougeWeakArmorValue(int level, int rarity) {
        return ByLevel(level, 1, 2, 4, 6, 8) + GetRarityDamageBonus(rarity);
    }

    public static int GetRougeStrongArmorValue(int level, int rarity) {
        return ByLevel(level, 2, 3, 5, 7, 9) + GetRarityDamageBonus(rarity);
    }

    public static int GetWizardWeakArmorValue(int level, int rarity) {
        return ByLevel(level, 1, 2, 4, 7, 10) + GetRarityDamageBonus(rarity);
    }

    public static int GetWizardStrongArmorValue(int level, int rarity) {
        return ByLevel(level, 2, 4, 8, 9, 15) + GetRarityDamageBonus(rarity);
    }

    public static int GetBerserkerWeakArmorValue(int level, int rarity) {
        return ByLevel(level, 2, 4, 8, 12, 18) + GetRarityDamageBonus(rarity);
    }

    public static int GetBerserkerStrongArmorValue(int level, int rarity) {
        return ByLevel(level, 3, 5, 9, 14, 21) + GetRarityDamageBonus(rarity);
    }

    public static int GetTankWeakArmorValue(int level, int rarity) {
        return ByLevel(level, 3, 6, 10, 15, 22) + GetRarityDamageBonus(rarity);
    }

    public static int GetTankStrongArmorValue(int level, int rarity) {
        return ByLevel(level, 5, 7, 12, 18, 25) + GetRarityDamageBonus(rarity);
    }

    /// <summary>
    /// Changes the given item in place and returns the same reference. LEGENDARY gets three random
    /// bonus points, RARE two, UNCOMMON one, and any other rarity none. The picks are independent,
    /// so a legendary item can put all three points into one field.
    /// </summary>
    public static Item AttachBoni(Item targetItem) {
        if (targetItem.rarity == Item.LEGENDARY) {
            AttachRandomBonus(targetItem);
            AttachRandomBonus(targetItem);
            AttachRandomBonus(targetItem);
            return targetItem;
        }
        if (targetItem.rarity == Item.RARE) {
            AttachRandomBonus(targetItem);
            AttachRandomBonus(targetItem);
            return targetItem;
        }
        if (targetItem.rarity == Item.UNCOMMON) {
            AttachRandomBonus(targetItem);
            return targetItem;
        }
        return targetItem;
    }

    /// <summary>
    /// Adds one point to the chosen field of the item passed in and returns that same item; values
    /// 0 to 7 pick the named fields and 8 falls through to armor efficiency.
    /// </summary>
    private static Item AttachRandomBonus(Item item) {
        // Range(0, 9) yields 0 to 8, so each pick is one of the nine fields with equal odds.
        int bonusType = UnityEngine.Random.Range(0, 9);
        switch (bonusType) {
            case 0:
                item.healthBonus++;
                break;
            case 1:
                item.meleeDmgBonus++;
                break;
            case 2:
                item.meleeHitChanceBonus++;
                break;
            case 3:
                item.rangedDamageBonus++;
                break;
            case 4:
                item.rangedHitChanceBonus++;
                break;
            case 5:
                item.magicDamageBonus++;
                break;
            case 6:
                item.magicFindBonus++;
                break;
            case 7:
                item.goldFindBonus++;
                break;
            default:
                item.armorEfficiencyBonus++;
                break;
        }
        return item;
    }

    /// <summary>
    /// Chooses a table by rarity and indexes it by the item's own level, with UNCOMMON reading the
    /// Magic table. A rare level 2 item gets 7, and COMMON or unknown rarities get 0.
    /// </summary>
    public static int GetMainAttributeAmount(Item targetItem) {
        if (targetItem.rarity == Item.LEGENDARY) {
            return GetLegendaryMainAttributeAmount(targetItem.level);
        }
        if (targetItem.rarity == Item.RARE) {
            return GetRareMainAttributeAmount(targetItem.level);
        }
        if (targetItem.rarity == Item.UNCOMMON) {
            return GetMagicMainAttributeAmount(targetItem.level);
        }
        return 0;
    }

    public static int GetBonusAmount(int level) {
        return ByLevel(level, 2, 3, 5, 7, 9);
    }

    public static int GetMagicMainAttributeAmount(int level) {
        return ByLevel(level, 3, 5, 7, 9, 11);
    }

    public static int GetRareMainAttributeAmount(int level) {
        return ByLevel(level, 5, 7, 9, 11, 13);
    }

    public static int GetLegendaryMainAttributeAmount(int level) {
        return ByLevel(level, 7, 9, 11, 13, 15);
    }

    public static int GetTraderBuyPriceRate() {
        return 4;
    }

    /// <summary>
    /// Only EQUIPABLE and WAND items scale with level and rarity: base price plus five per level is
    /// multiplied, then the int cast truncates toward zero. A rare level 2 item with base 10 costs
    /// (10 + 10) × 2 = 40, and an uncommon level 0 item with base 11 gives 16.5, stored as 16.
    /// Every other item type returns basePrice unchanged.
    /// </summary>
    public static int CalculatePrice(Item item, int basePrice) {
        if (item.itemType == Item.EQUIPABLE || item.itemType == Item.WAND) {
            return (int)((basePrice + item.level * 5) * GetRarityPriceMultiplicator(item));
        }
        return basePrice;
    }

    /// <summary>
    /// COMMON and any unlisted rarity keep the starting value of 1, so their price is not raised.
    /// </summary>
    private static float GetRarityPriceMultiplicator(Item item) {
        float multiplicator = 1f;
        switch (item.rarity) {
            case Item.UNCOMMON:
                multiplicator = 1.5f;
                break;
            case Item.RARE:
                multiplicator = 2f;
                break;
            case Item.LEGENDARY:
                multiplicator = 3f;
                break;
        }
        return multiplicator;
    }
    #endregion
    /*
    * Character sections
    * In this section we define methods for balancing the game character.
    */
    #region _character
    public static int GetRougeCritChance() {
        return 30;
    }

    public static float GetRougeCritMultiplier() {
        return 1.8f;
    }

    public static int GetBerserkerEvasionRate() {
        return 30;
    }

    public static int GetBerserkerRageEffectRounds() {
        return 2;
    }

    public static int GetBerserkerRageEffectSpeedGain() {
        return 200;
    }

    public static int GetTankDamageReflectionChance() {
        return 25;
    }

    public static float GetTankDamageReflectPrecentage() {
        return 30f;
    }

    public static int GetTankIgnoreDamageHealthPercentageBorder() {
        return 20;
    }

    public static int GetTankIgnoreDamageChance() {
        return 30;
    }

    /// <summary>
    /// Skill bonuses grow linearly with the skill: half a point per damage skill point, one per
    /// hit-chance point, a quarter per armor efficiency point and five per health point. At the
    /// GetSkillMaximum of 10 that gives 5, 10, 2.5 and 50.
    /// </summary>
    public static float GetMagicDamageBonus(int magicDamageSkill) {
        return 0.5f * magicDamageSkill;
    }

    public static float GetMeleeDamageBonus(int meleeDamageSkill) {
        return 0.5f * meleeDamageSkill;
    }

    public static float GetRangedDamageBonus(int rangedDamageSkill) {
        return 0.5f * rangedDamageSkill;
    }

    /// <summary>
    /// The int product is widened to float, so the result is always a whole number.
    /// </summary>
    public static float GetMeleeHitChanceBonus(int meleeDamageSkill) {
        return 1 * meleeDamageSkill;
    }

    public static float GetRangedHitChanceBonus(int rangedDamageSkill) {
        return 1 * rangedDamageSkill;
    }

    public static float GetArmorEfficiencyBonus(int armorEfficiencySkill) {
        return 0.25f * armorEfficiencySkill;
    }

    public static float GetHelathIncreaseBonus(int healthIncreaseSkill) {
        return healthIncreaseSkill * 5;
    }

    public static int GetSkillMaximum() {
        return 10;
    }
    #endregion
}
