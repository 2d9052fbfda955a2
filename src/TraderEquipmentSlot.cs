using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A slot backed by one index of the trader's inventory; it can't be used or dropped.
/// </summary>
public class TraderEquipmentSlot : Slot
{
    public int slot;
    public Inventory inventory;
    public Trader trader;

    public override Item observedItem
    {
        get
        {
            return trader != null
                ? trader.inventory.Length > slot
                    ? trader.inventory[slot]
                    : null
                : null;
        }
    }
    
    public override Item Replace(Item item)
    {
        Item oldItem = trader.inventory[slot];
        trader.inventory[slot] = item;
        return oldItem;
    }

    protected override void UseItem(Item item)
    {
        // Can't use nor equip items of trader
    }

    protected override void DropItem(Item item)
    {
        // Can't drop things of trader
    }

    public override void OnDrop(PointerEventData eventData)
    {
        // A drag begun on an empty slot carries nothing; the last drag's source is left alone.
        if (Object.ReferenceEquals(mDraggedItem, null)) return;
        // Trader items cannot be swapped or moved between trader slots, so the drag goes back to
        // its source.
        if (observedItem != null || Inventory.dragFromSlot is TraderEquipmentSlot)
        {
            // We can not replace other items of the trader, repair DnD state
            mDraggedItem = Inventory.dragFromSlot.Replace(mDraggedItem);
            UpdateCursor();
        }
        else if (!Object.ReferenceEquals(mDraggedItem, null) && Object.ReferenceEquals(observedItem, null))
        {
            // An empty trader slot takes the player's item through the sell dialog.
            inventory.tradingDialog.ShowSellDialog(Inventory.dragFromSlot, this);
        }
    }
}
