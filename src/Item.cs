/*
 * Holds every value of one game item, from model and sprite names to combat stats, stat bonuses,
 * set membership and legendary effect, and turns it into text in two ways. ToString flattens 62
 * values into one "$"-separated string and CreateFromString reads them back by position, so both
 * must keep the same field order. GetTitleText and GetDescriptionText build Unity rich text for
 * tooltips. GetDescriptionText also reads the player's mage set count from SessionManager and
 * appends set bonus lines from buildSetBoniString, which takes its numbers from Balancing.
 * GetLootModel loads the prefab named by lootModel from Resources.
 */
using System;
using System.Text;
using UnityEngine;

public class Item
{
    public static int HEALTH = 119;
    /// <summary>
    /// Runtime reference only: ToString does not write it, so CreateFromString leaves it as it was,
    /// and the same holds for itemModel and specialEffect.
    /// </summary>
    public AbstractRoom room;
    //identification --------------------------------------------------------------
    public GameObject itemModel;
    public GameObject specialEffect;
    /// <summary>
    /// Path under a Resources folder that GetLootModel loads; it travels as part 25 of the string
    /// form.
    /// </summary>
    public string lootModel;
    public int setType;								//For armor of same type (Set bonus)	| Eg.: WarriorSet 1 WarriorSet 2....

    /// <summary>
    /// Values stored in setType; buildSetBoniString turns each into Set 3 and Set 4 bonus text,
    /// while 0 or any other value adds none.
    /// </summary>
    public const int ROUGE_SET = 1;
    public const int MAGE_SET = 2;
    public const int BERSERK_SET = 3;
    public const int TANK_SET = 4;

    /// <summary>
    /// Holds one of the category numbers declared just below.
    /// </summary>
    public int itemType;							//Weapon- / Armor- / Potion / Key-type
    public const int CONSUMABLE = 111;					//consumable items like potions, spellbooks, etc.
    public const int PERMANENT = 112;					//permanent stuff like health increases, stones etc.
    public const int EQUIPABLE = 113;					//weapons and armors
    public const int THROWABLE = 114;					//for bombs etc.
    public const int TRAP = 120;
    public const int AMMO = 889;

    public int specialType;                             //Screwgun / Sword / Wand / Voodoo / Armor / Shield
    public const int WAND = 234;
    public const int VOODOO = 235;
    public const int KEY_DOOR = 236;
    public const int KEY_CHEST = 237;

    public const int DAMAGE = 138;
    public const int EXPLODE = 122;
    public const int TELEPORT = 128;
    public const int FIREBALL = 129;
    public const int LIGHTNING = 133;
    public const int FREEZE = 134;
    public const int POISON = 135;
    public const int LIFELEACH = 136;
    public const int WEAKNESS = 137;

    /// <summary>
    /// Slot values compared with specialType; in buildSetBoniString only ARMOR, HEAD, HANDS and
    /// FEET lead to set bonus text.
    /// </summary>
    public const int WEAPON = 115;
    public const int ARMOR = 116;
    public const int RING = 117;
    public const int BOOTS = 118;
    public const int HEAD = 119;
    public const int HANDS = 120;
    public const int FEET = 121;

    public int weaponMode;							//for weapons: 0=normal 1=shockwave 2=spreadshot
    public int potionColor;							//for potions and loot to get the right model

    /// <summary>
    /// Unity rich-text tags that GetTitleText and GetDescriptionText wrap their output in, so each
    /// start tag needs its matching end tag in the built string.
    /// </summary>
    public const string COLOR_WHITE = "<color=white>";
    public const string COLOR_GREEN = "<color=green>";
    public const string COLOR_BLUE = "<color=#0066ccff>";
    public const string COLOR_ORANGE = "<color=orange>";
    public const string COLOR_YELLOW = "<color=yellow>";
    public const string COLOR_END = "</color>";
    public const string FAT_START = "<b>";
    public const string FAT_END = "</b>";

    /// <summary>
    /// Values for potionColor.
    /// </summary>
    public const int POTION = 122;
    public const int RED = 0;
    public const int AQUA = 1;
    public const int BLACK = 2;
    public const int BLUE = 3;
    public const int DEEPBLUE = 4;
    public const int DEEPGREEN = 5;
    public const int GREEN = 6;
    public const int MAGENTA = 7;
    public const int ORANGE = 8;
    public const int PEACH = 9;
    public const int PINK = 10;
    public const int PURPLE = 11;
    public const int WHITE = 12;
    public const int YELLOW = 13;

    public Vector3 position;
    /// <summary>
    /// Text fields must not contain "$", or the string form splits them into extra parts and shifts
    /// every later field.
    /// </summary>
    public String itemName;
    public int spriteIndex;
    /// <summary>
    /// Model names for the right and left attachments and the body parts, with f_ variants; each
    /// one is a separate part of the string form.
    /// </summary>
    public String attachObjectRightModel;
    public String attachObjectLeftModel;
    public String hairModel;
    public String headModel;
    public String torsoModel;
    public String f_hairModel;
    public String f_headModel;
    public String f_torsoModel;
    public String handsModel;
    public String feetModel;
    public String spriteAtlas;
    public String itemDescription;
    /// <summary>
    /// Values for rarity; GetTitleText maps UNCOMMON to green, RARE to blue, LEGENDARY to orange
    /// and anything else to white.
    /// </summary>
    public const int COMMON = 0;
    public const int UNCOMMON = 1;
    public const int RARE = 2;
    public const int LEGENDARY = 3;
    public int rarity;
    public int stackable;							//amount that is in the stack
    public int stackCount;


    //values
    public const int NO_EFFECT = 0;
    /// <summary>
    /// Defaults to 0, the value of NO_EFFECT.
    /// </summary>
    public int legendaryEffect;
    public float legendaryEffectStrength;
    public int legendaryEffectRounds;
    public int legendaryEffectChance;

    public Boolean isThrowableWeapon;
    /// <summary>
    /// The default of 100 holds only until CreateFromString overwrites it from part 2.
    /// </summary>
    public float maxTargetSelectionDistance = 100;

    public float hitChance;
    public float minDamage;
    public float maxDamage;
    public float radius;
    public int chainCount;
    public int energyDrain;
    public float speedValue;
    public int armorValue;
    public int healthValue;
    public int expValue;
    public int levelupValue;
    /// <summary>
    /// Starts at 1, which GetTitleText shows as one star.
    /// </summary>
    public int level = 1;
    public int price = 1;

    public int stage;
    public int roomX;
    public int roomZ;

    public int chestId;
    /// <summary>
    /// GetDescriptionText splits maxEnergy evenly across the charges to count how many are full.
    /// </summary>
    public int maxCharges;
    public float energy;
    public float maxEnergy;

    public bool hasSpecialEffect;
    public int healthBonus;
    public int meleeDmgBonus;
    public int meleeHitChanceBonus;
    public int rangedDamageBonus;
    public int rangedHitChanceBonus;
    public int magicDamageBonus;
    public int magicFindBonus;
    public int goldFindBonus;
    public int armorEfficiencyBonus;

    /// <summary>
    /// RGBA tints per rarity, with channels from 0 to 1 and all at half alpha.
    /// </summary>
    public static Color COMMON_COLOR = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    public static Color UNCOMMON_COLOR = new Color(0, 0.6f, 0, 0.5f);
    public static Color RARE_COLOR = new Color(0, 0.3f, 0.6f, 0.5f);
    public static Color LEGENDARY_COLOR = new Color(1, 0.54f, 0.07f, 0.5f);

    /// <summary>
    /// Writes 62 values joined by "$" in a fixed order that CreateFromString reads back by index,
    /// so a field added, removed or moved here must change there at the same position. Numbers and
    /// bools are formatted with the current culture. A null string appends nothing and comes back
    /// as an empty string rather than null.
    /// </summary>
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(string.Empty);
        stringBuilder.Append(itemType);
        stringBuilder.Append("$");
        stringBuilder.Append(specialType);
        stringBuilder.Append("$");
        stringBuilder.Append(maxTargetSelectionDistance);
        stringBuilder.Append("$");
        stringBuilder.Append(position.x);
        stringBuilder.Append("$");
        stringBuilder.Append(position.y);
        stringBuilder.Append("$");
        stringBuilder.Append(position.z);
        stringBuilder.Append("$");
        stringBuilder.Append(itemName);
        stringBuilder.Append("$");
        stringBuilder.Append(spriteAtlas);
        stringBuilder.Append("$");
        stringBuilder.Append(spriteIndex);
        stringBuilder.Append("$");
        stringBuilder.Append(attachObjectRightModel);
        stringBuilder.Append("$");
        stringBuilder.Append(attachObjectLeftModel);
        stringBuilder.Append("$");
        stringBuilder.Append(hairModel);
        stringBuilder.Append("$");
        stringBuilder.Append(headModel);
        stringBuilder.Append("$");
        stringBuilder.Append(torsoModel);
        stringBuilder.Append("$");
        stringBuilder.Append(f_hairModel);
        stringBuilder.Append("$");
        stringBuilder.Append(f_headModel);
        stringBuilder.Append("$");
        stringBuilder.Append(f_torsoModel);
        stringBuilder.Append("$");
        stringBuilder.Append(handsModel);
        stringBuilder.Append("$");
        stringBuilder.Append(feetModel);
        stringBuilder.Append("$");
        stringBuilder.Append(itemDescription);
        stringBuilder.Append("$");
        // Bools are written as True or False, which bool.Parse accepts regardless of case.
        stringBuilder.Append(isThrowableWeapon);
        stringBuilder.Append("$");
        stringBuilder.Append(armorValue);
        stringBuilder.Append("$");
        stringBuilder.Append(healthValue);
        stringBuilder.Append("$");
        stringBuilder.Append(expValue);
        stringBuilder.Append("$");
        stringBuilder.Append(levelupValue);
        stringBuilder.Append("$");
        stringBuilder.Append(lootModel);
        stringBuilder.Append("$");
        stringBuilder.Append(weaponMode);
        stringBuilder.Append("$");
        stringBuilder.Append(level);
        stringBuilder.Append("$");
        stringBuilder.Append(rarity);
        stringBuilder.Append("$");
        stringBuilder.Append(stackable);
        stringBuilder.Append("$");
        stringBuilder.Append(stackCount);
        stringBuilder.Append("$");
        stringBuilder.Append(potionColor);
        stringBuilder.Append("$");
        stringBuilder.Append(hitChance);
        stringBuilder.Append("$");
        stringBuilder.Append(minDamage);
        stringBuilder.Append("$");
        stringBuilder.Append(maxDamage);
        stringBuilder.Append("$");
        stringBuilder.Append(radius);
        stringBuilder.Append("$");
        stringBuilder.Append(chainCount);
        stringBuilder.Append("$");
        stringBuilder.Append(stage);
        stringBuilder.Append("$");
        stringBuilder.Append(roomX);
        stringBuilder.Append("$");
        stringBuilder.Append(roomZ);
        stringBuilder.Append("$");
        stringBuilder.Append(energy);
        stringBuilder.Append("$");
        stringBuilder.Append(maxEnergy);
        stringBuilder.Append("$");
        stringBuilder.Append(maxCharges);
        stringBuilder.Append("$");
        stringBuilder.Append(chestId);
        stringBuilder.Append("$");
        stringBuilder.Append(hasSpecialEffect);
        stringBuilder.Append("$");
        stringBuilder.Append(speedValue);
        stringBuilder.Append("$");
        stringBuilder.Append(energyDrain);
        stringBuilder.Append("$");
        stringBuilder.Append(setType);
        stringBuilder.Append("$");
        stringBuilder.Append(price);
        stringBuilder.Append("$");
        stringBuilder.Append(healthBonus);
        stringBuilder.Append("$");
        stringBuilder.Append(meleeDmgBonus);
        stringBuilder.Append("$");
        stringBuilder.Append(meleeHitChanceBonus);
        stringBuilder.Append("$");
        stringBuilder.Append(rangedDamageBonus);
        stringBuilder.Append("$");
        stringBuilder.Append(rangedHitChanceBonus);
        stringBuilder.Append("$");
        stringBuilder.Append(magicDamageBonus);
        stringBuilder.Append("$");
        stringBuilder.Append(magicFindBonus);
        stringBuilder.Append("$");
        stringBuilder.Append(goldFindBonus);
        stringBuilder.Append("$");
        stringBuilder.Append(armorEfficiencyBonus);
        stringBuilder.Append("$");
        stringBuilder.Append(legendaryEffect);
        stringBuilder.Append("$");
        stringBuilder.Append(legendaryEffectStrength);
        stringBuilder.Append("$");
        stringBuilder.Append(legendaryEffectRounds);
        stringBuilder.Append("$");
        // Last value, index 61, with no trailing separator, so splitting yields exactly 62 parts.
        stringBuilder.Append(legendaryEffectChance);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Restores the fields written by ToString, reading each part by fixed index. Fewer than 62
    /// parts throws IndexOutOfRangeException and a non-numeric part throws FormatException, with
    /// the fields before it already assigned. Parts beyond index 61 are ignored.
    /// </summary>
    public void CreateFromString(String createString)
    {
        // Splits on the single character '$'; an empty text field still yields an empty part
        // between two separators, so later indices keep their places.
        string[] stringSplit = createString.Split("$"[0]);
        itemType = int.Parse(stringSplit[0]);
        specialType = int.Parse(stringSplit[1]);
        // float.Parse uses the current culture, as Append did, so a string saved under one decimal
        // separator and read under another fails or misreads.
        maxTargetSelectionDistance = float.Parse(stringSplit[2]);
        // Three consecutive parts rebuild the position vector.
        position = new Vector3(float.Parse(stringSplit[3]), float.Parse(stringSplit[4]), float.Parse(stringSplit[5]));
        itemName = stringSplit[6];
        spriteAtlas = stringSplit[7];
        spriteIndex = int.Parse(stringSplit[8]);
        attachObjectRightModel = stringSplit[9];
        attachObjectLeftModel = stringSplit[10];
        hairModel = stringSplit[11];
        headModel = stringSplit[12];
        torsoModel = stringSplit[13];
        f_hairModel = stringSplit[14];
        f_headModel = stringSplit[15];
        f_torsoModel = stringSplit[16];
        handsModel = stringSplit[17];
        feetModel = stringSplit[18];
        itemDescription = stringSplit[19];
        isThrowableWeapon = bool.Parse(stringSplit[20]);
        armorValue = int.Parse(stringSplit[21]);
        healthValue = int.Parse(stringSplit[22]);
        expValue = int.Parse(stringSplit[23]);
        levelupValue = int.Parse(stringSplit[24]);
        lootModel = stringSplit[25];
        weaponMode = int.Parse(stringSplit[26]);
        level = int.Parse(stringSplit[27]);
        rarity = int.Parse(stringSplit[28]);
        stackable = int.Parse(stringSplit[29]);
        stackCount = int.Parse(stringSplit[30]);
        potionColor = int.Parse(stringSplit[31]);
        hitChance = float.Parse(stringSplit[32]);
        minDamage = float.Parse(stringSplit[33]);
        maxDamage = float.Parse(stringSplit[34]);
        radius = float.Parse(stringSplit[35]);
        chainCount = int.Parse(stringSplit[36]);
        stage = int.Parse(stringSplit[37]);
        roomX = int.Parse(stringSplit[38]);
        roomZ = int.Parse(stringSplit[39]);
        energy = float.Parse(stringSplit[40]);
        maxEnergy = float.Parse(stringSplit[41]);
        maxCharges = int.Parse(stringSplit[42]);
        chestId = int.Parse(stringSplit[43]);
        hasSpecialEffect = bool.Parse(stringSplit[44]);
        speedValue = float.Parse(stringSplit[45]);
        energyDrain = int.Parse(stringSplit[46]);
        setType = int.Parse(stringSplit[47]);
        price = int.Parse(stringSplit[48]);
        healthBonus = int.Parse(stringSplit[49]);
        meleeDmgBonus = int.Parse(stringSplit[50]);
        meleeHitChanceBonus = int.Parse(stringSplit[51]);
        rangedDamageBonus = int.Parse(stringSplit[52]);
        rangedHitChanceBonus = int.Parse(stringSplit[53]);
        magicDamageBonus = int.Parse(stringSplit[54]);
        magicFindBonus = int.Parse(stringSplit[55]);
        goldFindBonus = int.Parse(stringSplit[56]);
        armorEfficiencyBonus = int.Parse(stringSplit[57]);
        legendaryEffect = int.Parse(stringSplit[58]);
        legendaryEffectStrength = float.Parse(stringSplit[59]);
        legendaryEffectRounds = int.Parse(stringSplit[60]);
        legendaryEffectChance = int.Parse(stringSplit[61]);
    }

    /// <summary>
    /// Builds the bold tooltip title: the name in its rarity colour, followed by yellow stars with
    /// one per level.
    /// </summary>
    public string GetTitleText()
    {
        string color = COLOR_WHITE;
        switch (rarity)
        {
            case UNCOMMON:
                color = COLOR_GREEN;
                break;
            case RARE:
                color = COLOR_BLUE;
                break;
            case LEGENDARY:
                color = COLOR_ORANGE;
                break;
            default:
                break;
        }
        string levelStars = "*";
        // Adds level - 1 more stars, so level 3 gives "***", and level 1, 0 or a negative level
        // gives a single "*".
        for (int i = 1; i < level; i++)
        {
            levelStars += "*";
        }
        // Closes the rarity colour, then the yellow tag, then the bold tag opened by FAT_START.
        // For example, a RARE level-2 item named Axe yields <b><color=#0066ccff>Axe</color>
        // <color=yellow>   **</color></b>.
        return FAT_START + color + itemName + "</color>" + "    <color=yellow>   " + levelStars + "</color></b>";
    }

    /// <summary>
    /// Builds the tooltip stat lines, one per nonzero value, followed by the set bonus text, all
    /// inside a white colour tag. It reads SessionManager.playerCharacter, which must be set when
    /// this is called.
    /// </summary>
    public string GetDescriptionText()
    {
        // Owning three or more mage set parts adds one charge, matching the "Set 3: +1 charge for
        // wands" text built below.
        int charge = SessionManager.playerCharacter.mageSetParts >= 3 ? 1 : 0;
        // Shown charges are energy divided by the energy per charge, truncated to int. With
        // maxEnergy 100 and maxCharges 3 plus the mage bonus, there are 4 charges of 25 each, so
        // energy 60 shows "Charges: 2 / 4". The Attack line depends only on minDamage, and healing
        // is shown as a percentage. Each line ends in "\n" and set text begins with "\n", so an
        // empty line separates them.
        return COLOR_WHITE + ((maxCharges != 0) ? "Charges: " + (int)(energy / (maxEnergy / (maxCharges + charge))) + " / " + (maxCharges + charge) + "\n" : string.Empty) + ((minDamage != 0) ? "Attack: " + minDamage + " - " + maxDamage + "\n" : string.Empty) + ((hitChance != 0) ? "Hit-Chance: " + hitChance + "\n" : string.Empty) + ((healthValue != 0) ? "Heals: " + healthValue + "%\n" : string.Empty) + ((levelupValue != 0) ? "LevelUp: " + levelupValue + "\n" : string.Empty) + ((armorValue != 0) ? "Armor: " + armorValue + "\n" : string.Empty) + ((healthBonus != 0) ? "Health: " + healthBonus + "\n" : string.Empty) + ((meleeDmgBonus != 0) ? "MeleeDmg: " + meleeDmgBonus + "\n" : string.Empty) + ((meleeHitChanceBonus != 0) ? "MeleeHitC: " + meleeHitChanceBonus + "\n" : string.Empty) + ((rangedDamageBonus != 0) ? "RangedDmg: " + rangedDamageBonus + "\n" : string.Empty) + ((rangedHitChanceBonus != 0) ? "RangedHitC: " + rangedHitChanceBonus + "\n" : string.Empty) + ((magicDamageBonus != 0) ? "MagicDmg: " + magicDamageBonus + "\n" : string.Empty) + ((magicFindBonus != 0) ? "Magic Find: " + magicFindBonus + "\n" : string.Empty) + ((goldFindBonus != 0) ? "Gold Find: " + goldFindBonus + "\n" : string.Empty) + ((armorEfficiencyBonus != 0) ? "Armor Eff: " + armorEfficiencyBonus + "\n" : string.Empty) + buildSetBoniString() + COLOR_END;
    }

    /// <summary>
    /// Returns set bonus lines only when specialType is ARMOR, HEAD, HANDS or FEET and setType is
    /// one of the four set constants; otherwise it returns the empty string.
    /// </summary>
    private String buildSetBoniString()
    {
        String setBoni = string.Empty;
        if (specialType == ARMOR || specialType == HEAD || specialType == HANDS || specialType == FEET)
        {
            switch (setType)
            {
                case ROUGE_SET:
                    // Percentages and multipliers come from Balancing at call time, so the text
                    // follows any change made there.
                    setBoni = "\nSet 3: Find more arrows\nSet 4: " + Balancing.GetRougeCritChance() + "% chance for a critical hit (" + Balancing.GetRougeCritMultiplier() + "X damage)";
                    break;
                case MAGE_SET:
                    setBoni = "\nSet 3: +1 charge for wands\nSet 4: -1 kill needed for one wand-charge";
                    break;
                case BERSERK_SET:
                    setBoni = "\nSet 3: speed boost after taking damage\nSet 4: " + Balancing.GetBerserkerEvasionRate() + "% chance to dodge attacks";
                    break;
                case TANK_SET:
                    setBoni = "\nSet 3: " + Balancing.GetTankDamageReflectionChance() + "% chance to reflect " + Balancing.GetTankDamageReflectPrecentage() + "% damage" + "\n" +
                            "Set 4: " + Balancing.GetTankIgnoreDamageChance() + "% chance to ignore dmg when health < " + Balancing.GetTankIgnoreDamageHealthPercentageBorder() + "%";
                    break;
                default:
                    break;
            }
        }
        return setBoni;
    }

    public GameObject GetLootModel()
    {
        // Resources.Load returns null when no GameObject asset exists at that path, and the cast
        // then yields null as well.
        return (GameObject)Resources.Load(lootModel, typeof(GameObject));
    }
}
