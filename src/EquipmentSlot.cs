/*
 * Binds one UI slot to one of the player's equipment fields, chosen by slotType. Reading goes
 * through observedItem; Replace swaps an item into the matching player field, refreshes
 * attributes, loads the matching model from Resources into the equipment controller and returns
 * the item that has to go elsewhere. OnDrop uses that return value to swap with the slot the drag
 * began in, or hands a trader's item to the buy dialog. DropItem empties the field and then calls
 * Replace(null) so attributes and models follow.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EquipmentSlot : Slot
{
    public const int HEAD = 0;
    public const int ARMOR = 1;
    public const int FEET = 2;
    public const int HANDS = 3;
    public const int WEAPON = 4;
    public const int AMULET = 5;

    /// <summary>
    /// One of the six constants above; any other value makes the slot read as empty and hand back
    /// every item given to Replace.
    /// </summary>
    public int slotType;

    private EquipmentController controller;

    private void Start()
    {
        // Replace passes models to this controller, so it depends on Start having run.
        controller = SessionManager.playerCharacter.equipmentController;
    }

    public override Item observedItem
    {
        get
        {
            Player player = SessionManager.playerCharacter;
            switch (slotType)
            {
                case ARMOR: return player.equippedArmor;
                case HEAD: return player.equippedHelmet;
                case HANDS: return player.equippedHands;
                case FEET: return player.equippedFeet;
                case WEAPON: return player.equippedWeapon;
                // The AMULET slot reads and writes the player's left ring field.
                case AMULET: return player.equippedRingLeft;
                default:
                {
                    return null;
                }
            }            
        }
    }

    public override Item Replace(Item item)
    {
        // Starting from the argument means a refused item comes back unchanged: a non-equipable
        // item, an item of another specialType or an unknown slotType all return the same item,
        // which OnDrop treats as a refusal.
        Item result = item;
        if (item == null || item.itemType == Item.EQUIPABLE)
        {
            Player player = SessionManager.playerCharacter;
            switch (slotType)
            {
                case ARMOR:
                    // Null passes the check so the slot can be emptied; the old item is returned
                    // for the caller to place.
                    if (item == null || item.specialType == Item.ARMOR)
                    {
                        result = player.equippedArmor;
                        player.equippedArmor = item;
                        player.RefreshAttributes();

                        GameObject torsoModel = null;
                        if (item != null)
                        {
                            // Only torso and hair have separate female model paths; hands and feet
                            // use one path for both.
                            string path = player.female ? item.f_torsoModel : item.torsoModel;
                            torsoModel = LoadModel(path);
                        }
                        controller.equipTorso(torsoModel);
                    }
                    break;
                case HEAD:
                    if (item == null || item.specialType == Item.HEAD)
                    {
                        result = player.equippedHelmet;
                        player.equippedHelmet = item;
                        player.RefreshAttributes();

                        GameObject hairModel = null;
                        if (item != null)
                        {
                            string path = player.female ? item.f_hairModel : item.hairModel;
                            hairModel = LoadModel(path);
                        }
                        controller.equipHair(hairModel);
                    }
                    break;
                case HANDS:
                    if (item == null || item.specialType == Item.HANDS)
                    {
                        result = player.equippedHands;
                        player.equippedHands = item;
                        player.RefreshAttributes();


                        GameObject g = null;
                        if (item != null)
                        {
                            g = LoadModel(item.handsModel);
                        }
                        controller.equipHands(g);
                    }
                    break;
                case FEET:
                    if (item == null || item.specialType == Item.FEET)
                    {
                        result = player.equippedFeet;
                        player.equippedFeet = item;
                        player.RefreshAttributes();

                        GameObject g = null;
                        if (item != null)
                        {
                            g = LoadModel(item.feetModel);
                        }
                        controller.equipFeet(g);
                    }
                    break;
                case WEAPON:
                    if (item == null || item.specialType == Item.WEAPON)
                    {
                        result = player.equippedWeapon;
                        player.equippedWeapon = item;
                        player.RefreshAttributes();

                        GameObject g = null;
                        if (item != null)
                        {
                            g = LoadModel(item.attachObjectRightModel);
                            // The weapon decides the character's weapon mode and unequipping falls
                            // back to melee; the animator controller is switched to match either
                            // way.
                            player.weaponMode = item.weaponMode;
                        }
                        else
                        {
                            player.weaponMode = GameCharacter.MELEE_MODE;
                        }
                        player.SetAnimatorController(player.weaponMode);

                        controller.equipRightHand(g, 5f);
                    }
                        
                    break;
                case AMULET:
                    if (item == null || item.specialType == Item.RING)
                    {
                        result = player.equippedRingLeft;
                        player.equippedRingLeft = item;
                        player.RefreshAttributes();
                    }
                    break;
            }            
        }
        return result;
    }

    protected override void UseItem(Item item)
    {
        // Nothing here, we don't want to use items that are equipped.
    }

    /// <summary>
    /// Drops whatever this slot holds, whatever item is passed in; a non-null, non-equipable
    /// argument skips the drop entirely. With no free tile around, the item stays worn.
    /// </summary>
    protected override void DropItem(Item item)
    {
        if (item == null || item.itemType == Item.EQUIPABLE)
        {
            Player player = SessionManager.playerCharacter;
            switch (slotType)
            {
                case ARMOR:
                    if (!player.DropLoot(player.equippedArmor)) return;
                    player.equippedArmor = null;
                    break;
                case HEAD:
                    if (!player.DropLoot(player.equippedHelmet)) return;
                    player.equippedHelmet = null;
                    break;
                case HANDS:
                    if (!player.DropLoot(player.equippedHands)) return;
                    player.equippedHands = null;
                    break;
                case FEET:
                    if (!player.DropLoot(player.equippedFeet)) return;
                    player.equippedFeet = null;
                    break;
                case WEAPON:
                    if (!player.DropLoot(player.equippedWeapon)) return;
                    player.equippedWeapon = null;
                    break;
                case AMULET:
                    if (!player.DropLoot(player.equippedRingLeft)) return;
                    player.equippedRingLeft = null;
                    break;
            }            
            // The field is already null here; Replace(null) runs for its side effects, refreshing
            // attributes and passing a null model to the controller (the ring slot has no model).
            Replace(null);
        }
    }

    private GameObject LoadModel(string modelName)
    {
        // Resources.Load returns null when no asset has that path, so a missing model becomes a
        // null model.
        return (GameObject)Resources.Load(modelName, typeof(GameObject));
    }

    public override void OnDrop(PointerEventData eventData)
    {
        // Dropping onto an occupied slot, or one the item does not fit, while the drag came from
        // the trader gives the item back to the trader; buying is only offered into an empty slot.
        if (!Object.ReferenceEquals(mDraggedItem, null))
        {
            if (Inventory.dragFromSlot is TraderEquipmentSlot)
            {
                if (observedItem != null || !MatchesItem(mDraggedItem))
                {
                    // Replace on the trader slot puts the item back and returns what that slot
                    // held, null since the drag emptied it, which hides the cursor.
                    mDraggedItem = Inventory.dragFromSlot.Replace(mDraggedItem);
                    UpdateCursor();
                }
                else
                {
                    sessionManager.inventory.tradingDialog.ShowBuyDialog(Inventory.dragFromSlot, this);
                }
            }
            else
            {
                // Replace returns the refused dragged item itself, the previously worn item, or
                // null for an empty slot, and each case settles the drag differently.
                Item dragItem = Replace(mDraggedItem);
                if (mDraggedItem == dragItem)
                {
                    // Exchanged same item, do nothing
                    Inventory.dragFromSlot.Replace(mDraggedItem);
                    mDraggedItem = null;
                }
                else if (dragItem != null)
                {
                    Inventory.dragFromSlot.Replace(dragItem);
                    mDraggedItem = null;
                }
                else
                {
                    // The slot was empty, so the drag ends with nothing in hand.
                    mDraggedItem = dragItem;
                }
                UpdateCursor();
            }
        }
    }

    /// <summary>
    /// An item fits only if it is equipable and its specialType is the one paired with slotType;
    /// null matches every slot, so an exchange that puts nothing here is accepted.
    /// </summary>
    public bool MatchesItem(Item item)
    {
        if (item != null)
        {
            switch (slotType)
            {
                case ARMOR:
                    return item.itemType == Item.EQUIPABLE && item.specialType == Item.ARMOR;
                case HEAD:
                    return item.itemType == Item.EQUIPABLE && item.specialType == Item.HEAD;
                case HANDS:
                    return item.itemType == Item.EQUIPABLE && item.specialType == Item.HANDS;
                case FEET:
                    return item.itemType == Item.EQUIPABLE && item.specialType == Item.FEET;
                case WEAPON:
                    return item.itemType == Item.EQUIPABLE && item.specialType == Item.WEAPON;
                case AMULET:
                    return item.itemType == Item.EQUIPABLE && item.specialType == Item.RING;
                default:
                    {
                        return false;
                    }
            }
        }
        return true;
    }
}
