/*
 * A quick-bar button that mirrors one inventory slot: its icon and stack or charge label are
 * redrawn each frame from that slot's item, and a click either starts using the item through the
 * inventory slot or, when already focused, cancels targeting. Each targeted use moves the player's
 * useItemQuickSlot marker here from the previous quick slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameQuickLaunchSlot : MonoBehaviour, IPointerClickHandler
{
    public Image icon;
    public Image background;
    public Text stackCountLabel;

    public InventorySlot watchedSlot;

    public bool isFocused;

    public SessionManager sessionManager;

    public Item observedItem {
        get
        {
            // A quick slot not yet bound to its inventory slot shows nothing, as UseItem allows.
            return watchedSlot != null ? watchedSlot.observedItem : null;
        }
    }

    public Item Replace(Item item)
    {
        return watchedSlot.Replace(item);
    }

    protected void UseItem()
    {
        if (watchedSlot != null && watchedSlot.observedItem != null)
        {
            // Item types that need a target take over focus: targets are cleared, the previous
            // quick slot loses its highlight and a pending path is flagged to be dropped; every
            // type then goes through the inventory slot's own use logic.
            if (watchedSlot.observedItem.itemType == Item.TRAP ||
                watchedSlot.observedItem.itemType == Item.VOODOO ||
                watchedSlot.observedItem.itemType == Item.WAND ||
                watchedSlot.observedItem.itemType == Item.THROWABLE)
            {
                Player player = sessionManager.playerCh;
                player.ClearTargets();
                if (player.useItemQuickSlot != null)
                {
                    player.useItemQuickSlot.isFocused = false;
                }
                player.useItemQuickSlot = this;
                isFocused = true;
                if (SessionManager.playerCharacter.pathAI.currentTargetNode != null)
                {
                    SessionManager.playerCharacter.forgetPath = true;
                }
            }
            watchedSlot.UseItem();
        }
    }

    protected void StopUsingItem()
    {
        // Cancelling resets this slot's focus, the session's target selection and the player's
        // useItemSlot.
        isFocused = false;
        sessionManager.targetSelectionMode = false;
        sessionManager.playerCh.useItemSlot = null;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isFocused)
        {
            UseItem();
        }
        else
        {
            StopUsingItem();
        }
    }

    void Update()
    {
        Item item = observedItem;
        if (!Object.ReferenceEquals(icon, null) && !Object.ReferenceEquals(item, null))
        {
            Sprite[] atlas = sessionManager.GetIconAtlas(item.spriteAtlas);
            if (atlas.Length > 0)
            {
                icon.sprite = atlas[item.spriteIndex];
                icon.enabled = true;

                int mageSetBonus;
                // Three or more mage set parts add one charge to the displayed maximum.
                if (SessionManager.playerCharacter.mageSetParts >= 3)
                {
                    mageSetBonus = 1;
                }
                else
                {
                    mageSetBonus = 0;
                }

                if (!Object.ReferenceEquals(stackCountLabel, null))
                {
                    // Stackables show their count; charged items show whole charges left, energy
                    // divided by energy per charge. Example: maxEnergy 100, maxCharges 4, no bonus
                    // gives 25 per charge, so energy 60 shows (2 / 4); with the bonus it is 20 per
                    // charge and (3 / 5).
                    stackCountLabel.text = (item.stackable == 1) ? string.Empty + item.stackCount : (item.maxCharges != 0) ? ("    (" + (int)(item.energy / (item.maxEnergy / (item.maxCharges + mageSetBonus))) + " / " + (item.maxCharges + mageSetBonus) + ")") : string.Empty;
                }
            }
        }
        else
        {
            if (!Object.ReferenceEquals(icon, null))
            {
                icon.enabled = false;
            }
            if (!Object.ReferenceEquals(stackCountLabel, null))
            {
                stackCountLabel.text = string.Empty;
            }
        }
        if (background != null)
        {
            background.color = (isFocused) ? Color.yellow : Color.white;
        }
    }
}
