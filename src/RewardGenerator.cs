/*
 * Grants a player one random reward item and returns it. A first roll picks one of five categories
 * with equal odds: a weapon, an armor piece, a trap, a small health potion or shuriken. Weapons
 * and armor are built by ItemFactory for the given level. At level 1 they end up equipped on the
 * player; at any other level they go into the inventory. Armor is equipped during the roll in
 * every case and then either kept or swapped back for what the slot held before. Because of this,
 * the player's equip fields and the equipmentController's shown models always change together.
 */
using System;
using UnityEngine;

public class RewardGenerator : MonoBehaviour
{
    /// <summary>
    /// The level argument feeds ItemFactory for weapons and armor and decides whether they are
    /// equipped (1) or stored (any other value). The trap, potion and shuriken ignore it.
    /// </summary>
    public Item getRewardItem(Player player, int level)
    {
        Item item = null;
        Debug.Log("Player will get start Bonus");
        // Unity's int Random.Range excludes its upper bound, so Range(0, 4 + 1) yields 0 to 4:
        // five categories, each with a one-in-five chance.
        int bonusCategory = UnityEngine.Random.Range(0, 4 + 1);
        // Every branch both builds item and hands it to the player, either by equipping it or by
        // adding it to the inventory.
        switch (bonusCategory)
        {
            case 0:
                Debug.Log("Player gets a weapon");
                // Range(0, 6 + 1) gives 0 to 6, one value per weapon case below, so every roll
                // picks a weapon.
                var weaponNumber = UnityEngine.Random.Range(0, 6 + 1);
                switch (weaponNumber)
                {
                    case 0:
                        item = ItemFactory.GetRandomClub(level);
                        break;
                    case 1:
                        item = ItemFactory.GetRandomDagger(level);
                        break;
                    case 2:
                        item = ItemFactory.GetRandomSword(level);
                        break;
                    case 3:
                        item = ItemFactory.GetRandomAxe(level);
                        break;
                    case 4:
                        item = ItemFactory.GetRandomMace(level);
                        break;
                    case 5:
                        item = ItemFactory.GetRandomHammer(level);
                        break;
                    case 6:
                        item = ItemFactory.GetRandomCrossbow(level);
                        // A crossbow also comes with an arrow item. It is added to the inventory
                        // here, before the level check, so it arrives whether the crossbow is
                        // equipped or stored.
                        player.AddToInventory(ItemFactory.GetCrossbowArrow(20));
                        break;
                }
                // At level 1 the new weapon takes the right hand: equippedWeapon, the right-hand
                // model, weaponMode and the animator controller are set in that order, because the
                // model load and the controller switch read the fields just written. Nothing here
                // moves the previously equipped weapon anywhere.
                if (level == 1)
                {
                    player.equippedWeapon = item;
                    player.equipmentController.equipRightHand(ResourceUtils.LoadModel(player.equippedWeapon.attachObjectRightModel),5f);
                    player.weaponMode = item.weaponMode;
                    player.SetAnimatorController(player.weaponMode);
                }
                else
                {
                    // At any other level the weapon is only stored, and the equipped weapon and
                    // its model stay as they were.
                    player.AddToInventory(item);
                }
                break;
            case 1:
                // Both rolls use Range(0, 3 + 1), so armorType picks one of four sets (plate,
                // legionary, mithril, leather by the logs) and part picks one of four slots. Each
                // of the 16 pairs is equally likely.
                int armorType = UnityEngine.Random.Range(0, 3 + 1);
                // part indexes the worn array below and every inner switch in the same order: 0
                // torso (equippedArmor), 1 feet, 2 hands, 3 helmet. These orders must stay
                // aligned, or the wrong slot is saved and restored.
                int part = UnityEngine.Random.Range(0, 3 + 1);
                // What the rolled part's slot holds now; at any level but 1 it goes back on below.
                Item worn = new Item[] { player.equippedArmor, player.equippedFeet, player.equippedHands, player.equippedHelmet }[part];
                // The worn snapshot must be taken before this switch, since each inner case
                // overwrites the very slot it captured.
                switch (armorType)
                {
                    case 0:
                        Debug.Log("Player gets Plate Armor");
                        // Each case below equips the piece straight away, whatever the level; at
                        // any level but 1 the slot gets its piece back after this switch.
                        switch (part)
                        {
                            case 0:
                                Debug.Log("Player gets an armor");
                                item = ItemFactory.GetPlateTorso(level);
                                // The field is written first because the next line loads the model
                                // from player.equippedArmor, not from item; the same holds for
                                // every slot below.
                                player.equippedArmor = item;
                                player.equipmentController.equipTorso(ResourceUtils.LoadModel(player.equippedArmor.torsoModel));
                                break;
                            case 1:
                                Debug.Log("Player gets some shoes");
                                item = ItemFactory.GetPlateFeet(level);
                                player.equippedFeet = item;
                                player.equipmentController.equipFeet(ResourceUtils.LoadModel(player.equippedFeet.feetModel));
                                break;
                            case 2:
                                Debug.Log("Player gets some hands");
                                item = ItemFactory.GetPlateHands(level);
                                player.equippedHands = item;
                                player.equipmentController.equipHands(ResourceUtils.LoadModel(player.equippedHands.handsModel));
                                break;
                            case 3:
                                Debug.Log("Player gets a helmet");
                                item = ItemFactory.GetPlateHelmet(level);
                                player.equippedHelmet = item;
                                // The helmet slot is drawn through equipHair with the item's
                                // hairModel. The same pairing is used in every set and in both
                                // blocks after the switch.
                                player.equipmentController.equipHair(ResourceUtils.LoadModel(player.equippedHelmet.hairModel));
                                break;
                        }
                        break;
                    case 1:
                        Debug.Log("Player gets Legionary Armor");
                        switch (part)
                        {
                            case 0:
                                Debug.Log("Player gets an armor");
                                item = ItemFactory.GetLegionaryTorso(level);
                                player.equippedArmor = item;
                                player.equipmentController.equipTorso(ResourceUtils.LoadModel(player.equippedArmor.torsoModel));
                                break;
                            case 1:
                                Debug.Log("Player gets some shoes");
                                item = ItemFactory.GetLegionaryFeet(level);
                                player.equippedFeet = item;
                                player.equipmentController.equipFeet(ResourceUtils.LoadModel(player.equippedFeet.feetModel));
                                break;
                            case 2:
                                Debug.Log("Player gets some hands");
                                item = ItemFactory.GetLegionaryHands(level);
                                player.equippedHands = item;
                                player.equipmentController.equipHands(ResourceUtils.LoadModel(player.equippedHands.handsModel));
                                break;
                            case 3:
                                Debug.Log("Player gets a helmet");
                                item = ItemFactory.GetLegionaryHelmet(level);
                                player.equippedHelmet = item;
                                player.equipmentController.equipHair(ResourceUtils.LoadModel(player.equippedHelmet.hairModel));
                                break;
                        }
                        break;
                    case 2:
                        Debug.Log("Player gets Mithril Armor");
                        switch (part)
                        {
                            case 0:
                                Debug.Log("Player gets an armor");
                                item = ItemFactory.GetMithrilTorso(level);
                                player.equippedArmor = item;
                                player.equipmentController.equipTorso(ResourceUtils.LoadModel(player.equippedArmor.torsoModel));
                                break;
                            case 1:
                                Debug.Log("Player gets some shoes");
                                item = ItemFactory.GetMithrilFeet(level);
                                player.equippedFeet = item;
                                player.equipmentController.equipFeet(ResourceUtils.LoadModel(player.equippedFeet.feetModel));
                                break;
                            case 2:
                                Debug.Log("Player gets some hands");
                                item = ItemFactory.GetMithrilHands(level);
                                player.equippedHands = item;
                                player.equipmentController.equipHands(ResourceUtils.LoadModel(player.equippedHands.handsModel));
                                break;
                            case 3:
                                Debug.Log("Player gets a helmet");
                                item = ItemFactory.GetMithrilHelmet(level);
                                player.equippedHelmet = item;
                                player.equipmentController.equipHair(ResourceUtils.LoadModel(player.equippedHelmet.hairModel));
                                break;
                        }
                        break;
                    case 3:
                        Debug.Log("Player gets Leather Armor");
                        switch (part)
                        {
                            case 0:
                                Debug.Log("Player gets an armor");
                                // The leather factories take a second argument, passed false for
                                // all four slots; the other sets take only the level.
                                item = ItemFactory.GetLeatherTorso(level,false);
                                player.equippedArmor = item;
                                player.equipmentController.equipTorso(ResourceUtils.LoadModel(player.equippedArmor.torsoModel));
                                break;
                            case 1:
                                Debug.Log("Player gets some shoes");
                                item = ItemFactory.GetLeatherFeet(level,false);
                                player.equippedFeet = item;
                                player.equipmentController.equipFeet(ResourceUtils.LoadModel(player.equippedFeet.feetModel));
                                break;
                            case 2:
                                Debug.Log("Player gets some hands");
                                item = ItemFactory.GetLeatherHands(level,false);
                                player.equippedHands = item;
                                player.equipmentController.equipHands(ResourceUtils.LoadModel(player.equippedHands.handsModel));
                                break;
                            case 3:
                                Debug.Log("Player gets a helmet");
                                item = ItemFactory.GetLeatherHelmet(level,false);
                                player.equippedHelmet = item;
                                player.equipmentController.equipHair(ResourceUtils.LoadModel(player.equippedHelmet.hairModel));
                                break;
                        }
                        break;
                }
                // At level 1 this equips the same piece again into the same slot. At any other
                // level the slot gets back what it held before, and the piece goes into the
                // inventory.
                if (level == 1)
                {
                    switch (part)
                    {
                        case 0:
                            player.equippedArmor = item;
                            player.equipmentController.equipTorso(ResourceUtils.LoadModel(player.equippedArmor.torsoModel));
                            break;
                        case 1:
                            player.equippedFeet = item;
                            player.equipmentController.equipFeet(ResourceUtils.LoadModel(player.equippedFeet.feetModel));
                            break;
                        case 2:
                            player.equippedHands = item;
                            player.equipmentController.equipHands(ResourceUtils.LoadModel(player.equippedHands.handsModel));
                            break;
                        case 3:
                            player.equippedHelmet = item;
                            player.equipmentController.equipHair(ResourceUtils.LoadModel(player.equippedHelmet.hairModel));
                            break;
                    }
                }
                else
                {
                    // When the slot was empty, worn is null, and null is passed to the equip
                    // method instead of loading a model.
                    switch (part)
                    {
                        case 0:
                            player.equippedArmor = worn;
                            player.equipmentController.equipTorso(worn != null ? ResourceUtils.LoadModel(worn.torsoModel) : null);
                            break;
                        case 1:
                            player.equippedFeet = worn;
                            player.equipmentController.equipFeet(worn != null ? ResourceUtils.LoadModel(worn.feetModel) : null);
                            break;
                        case 2:
                            player.equippedHands = worn;
                            player.equipmentController.equipHands(worn != null ? ResourceUtils.LoadModel(worn.handsModel) : null);
                            break;
                        case 3:
                            player.equippedHelmet = worn;
                            player.equipmentController.equipHair(worn != null ? ResourceUtils.LoadModel(worn.hairModel) : null);
                            break;
                    }
                    // The new piece is stored only after the slot is restored, so the inventory
                    // gains it while the player keeps wearing the earlier piece.
                    player.AddToInventory(item);
                }
                break;
            case 2:
                Debug.Log("Player gets a trap");
                // Trap, potion and shuriken are fixed items that ignore level and are stored,
                // never equipped.
                item = ItemFactory.GetBearTrap(1,1);
                player.AddToInventory(item);
                break;
            case 3:
                Debug.Log("Player gets a health potion");
                item = ItemFactory.GetSmallHealthPotion();
                player.AddToInventory(item);
                break;
            case 4:
                Debug.Log("Player gets a some shuriken");
                item = ItemFactory.GetShuriken(1,5);
                player.AddToInventory(item);
                break;
            default:
                Debug.Log("Player gets a bomb");
                item = ItemFactory.GetBomb(1,1);
                player.AddToInventory(item);
                break;
        }
        // For a level-1 weapon or armor piece the returned item is the one now equipped; otherwise
        // it is the one just added to the inventory.
        return item;
    }
}
