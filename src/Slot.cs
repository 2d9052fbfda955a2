/*
 * Base for every draggable item slot. Dragging lifts the item out of its slot with Replace(null)
 * into the static mDraggedItem, one field shared by all slots, and records the source in
 * Inventory.dragFromSlot; the slot it is dropped or clicked on settles it in its OnDrop, often by
 * Replace calls back on the source. Subclasses supply what the slot reads and writes and what use
 * and drop mean; Update redraws icon, stack label and rarity colour each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public abstract class Slot : MonoBehaviour ,
IPointerUpHandler, IPointerClickHandler, IDragHandler, IDropHandler
{
    public Image icon;
    public Image background;
    public Image iconBackground;

    public AudioClip grabSound;
    public AudioClip placeSound;
    public AudioClip errorSound;

    public Image descriptionDialog;
    public Text stackCountLabel;

    public bool isQuickSlot;

    public bool isFocused;

    public static Item mDraggedItem = null;

    public SessionManager sessionManager;

    public abstract Item observedItem { get; }

    public abstract Item Replace(Item item);

    protected abstract void UseItem(Item item);

    protected abstract void DropItem(Item item);

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicking while carrying an item places it as a drop would, with no event data.
        if (mDraggedItem != null)
        {
            OnDrop(null);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (mDraggedItem == null)
        {
            ShowDescription(observedItem);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        var delta = eventData.delta;
        // The drag starts only after the pointer moves more than one unit in a frame, with nothing
        // already carried and an item present.
        if (delta.magnitude > 1 && mDraggedItem == null && observedItem != null)
        {
            Inventory.dragFromSlot = this;
            Sprite[] atlas = sessionManager.GetIconAtlas(observedItem.spriteAtlas);
            sessionManager.cursorSprite = atlas[observedItem.spriteIndex];
            // The item now lives only in mDraggedItem until an OnDrop puts it somewhere.
            mDraggedItem = Replace(null);
            UpdateCursor();
        }
    }

    public abstract void OnDrop(PointerEventData eventData);

    public void UpdateCursor()
    {
        if (mDraggedItem != null)
        {
            sessionManager.cursor.gameObject.SetActive(true);
        }
        else
        {
            sessionManager.cursor.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        Item item = observedItem;
        if (!Object.ReferenceEquals(icon, null) && !Object.ReferenceEquals(item, null))
        {
            Sprite []atlas = sessionManager.GetIconAtlas(item.spriteAtlas);
            // An index outside the atlas leaves the previous sprite in place.
            if (atlas.Length > item.spriteIndex)
            {
                icon.sprite = atlas[item.spriteIndex];
                icon.enabled = true;


                if (!Object.ReferenceEquals(stackCountLabel, null))
                {
                    stackCountLabel.text = (item.stackable == 1) ? string.Empty + item.stackCount : string.Empty;
                }
            }
            if (iconBackground != null)
            {
                iconBackground.color =
                    (item.rarity == Item.LEGENDARY) ? Item.LEGENDARY_COLOR :
                    (item.rarity == Item.RARE) ? Item.RARE_COLOR :
                    (item.rarity == Item.UNCOMMON) ? Item.UNCOMMON_COLOR : Item.COMMON_COLOR;
            }
        }
        else
        {
            if (icon != null)
            {
                icon.sprite = null;
                icon.enabled = false;
            }
            if (iconBackground != null)
            {
                iconBackground.color = new Color(0,0,0,0);
            }
            if (!Object.ReferenceEquals(stackCountLabel, null))
            {
                stackCountLabel.text = string.Empty;
            }
        }

        if (background != null)
        {
            // Focus shows red; unfocused quick slots are yellow, others white.
            background.color = (!isQuickSlot)
                ? isFocused ? Color.red : Color.white
                : isFocused ? Color.red : Color.yellow;
        }
    }

    public void UseItem()
    {
        UseItem(observedItem);
    }

    public void DropItem()
    {
        DropItem(observedItem);
    }

    public void ShowDescription(Item item)
    {
        // The dialog receives this slot rather than the item argument.
        sessionManager.descriptionDialog.ShowItem(this);
    }
}
