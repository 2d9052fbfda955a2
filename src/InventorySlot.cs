using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A slot backed by one index of the player's inventory array.
/// </summary>
public class InventorySlot : Slot
{
    public int slot;
    public Inventory inventory;
    
    public override Item observedItem
    {
        get
        {
            // An index past the end of the array reads as empty instead of throwing; Replace
            // refuses such an index the same way.
            return SessionManager.playerCharacter.inventory.Length > slot
                ? SessionManager.playerCharacter.inventory[slot]
                : null;
        }
    }

    public override Item Replace(Item item)
    {
        // Past the end nothing can be held: the item comes back, as a refusing slot returns it.
        if (SessionManager.playerCharacter.inventory.Length <= slot)
        {
            return item;
        }
        Item oldItem = SessionManager.playerCharacter.inventory[slot];
        SessionManager.playerCharacter.inventory[slot] = item;
        return oldItem;
    }

    protected override void UseItem(Item item)
    {
        Player player = SessionManager.playerCharacter;
        if (item != null)
        {
            if (item.itemType == Item.CONSUMABLE)
            {
                // Moving is cancelled so that the potion action runs in place of the current path.
                if (player.pathAI.currentTargetNode != null)
                {
                    player.forgetPath = true;
                }
                player.SetNextAction(new DrinkPotionAction(player, slot));
            }
            else if (item.itemType == Item.VOODOO ||
                item.itemType == Item.TRAP ||
                item.itemType == Item.WAND ||
                item.itemType == Item.THROWABLE)
            {
                // Targeted items close the inventory and enter target selection, capped at the
                // item's range.
                inventory.hideInventory();
                sessionManager.targetSelectionMode = true;
                sessionManager.maxTargetSelectionDistance = item.maxTargetSelectionDistance;
                player.useItemSlot = this;
            }
        }
    }

    protected override void DropItem(Item item)
    {
        Player player = SessionManager.playerCharacter;

        player.SetNextAction(new DropLootAction(player, slot));
    }

    public override void OnDrop(PointerEventData eventData)
    {
        // A drag begun on an empty slot carries nothing; the last drag's source is left alone.
        if (Object.ReferenceEquals(mDraggedItem, null)) return;
        // The drag is put back when an equipped item cannot take the item in this slot in
        // exchange, when a trader item is dropped onto an occupied slot or one past the end of the
        // inventory, or when a quick slot's item would get in exchange an item that quick slots do
        // not take.
        if (Inventory.dragFromSlot is EquipmentSlot && !((EquipmentSlot)Inventory.dragFromSlot).MatchesItem(observedItem) ||
            Inventory.dragFromSlot is TraderEquipmentSlot && (observedItem != null || SessionManager.playerCharacter.inventory.Length <= slot) ||
            Inventory.dragFromSlot is InventorySlot && Inventory.dragFromSlot.isQuickSlot &&
            observedItem != null && observedItem.itemType != Item.CONSUMABLE && observedItem.itemType != Item.VOODOO &&
            observedItem.itemType != Item.TRAP && observedItem.itemType != Item.WAND && observedItem.itemType != Item.THROWABLE)
        {
            // We tried to put an item into an wrong equipment or quick slot, repair the DnD state.
            mDraggedItem = Inventory.dragFromSlot.Replace(mDraggedItem);
            UpdateCursor();
        }
        else if (Inventory.dragFromSlot is TraderEquipmentSlot)
        {
            inventory.tradingDialog.ShowBuyDialog(Inventory.dragFromSlot, this);
        }
        else if(!Object.ReferenceEquals(mDraggedItem, null))
        {
            // Quick slots accept only potions and targeted item types; any other item dragged onto
            // one stays on the cursor.
            if (!isQuickSlot ||
                mDraggedItem.itemType == Item.CONSUMABLE ||
                mDraggedItem.itemType == Item.VOODOO ||
                mDraggedItem.itemType == Item.TRAP ||
                mDraggedItem.itemType == Item.WAND ||
                mDraggedItem.itemType == Item.THROWABLE)
            {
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
                    mDraggedItem = dragItem;
                }
                UpdateCursor();
            }
        }
    }
}
