/*
 * Drives the player menu. It wires the inventory grid's slots once in Start, then swaps between
 * the HUD and the menu, which shows either the attributes panel or a trader panel. Each opening of
 * the trading screen hands every trader slot the trader, the session manager, this inventory and
 * the description dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{
    public Image inventorySprite;
    public Image descriptionDialog;
    public Image mAttributesPanel;
    public Image mTraderPanel;

    public TradingDialog tradingDialog;

    /// <summary>
    /// Static, so one value is shared across all instances.
    /// </summary>
    public static Slot selectedSlot;
    public static Slot dragFromSlot;

    public SessionManager sessionManager;

    public bool slotsInitialized;
    public int inventorySize;


    public GameObject slotPrefab;
    public GridLayoutGroup inventoryGrid;
    public Scrollbar inventoryScrollBar;


    public GridLayoutGroup traderGrid;
    public Scrollbar traderScrollBar;

    public GameObject playerMenu;

    public GameObject HUD;


    void Start()
    {
        InitializeInventorySlots();
        hideInventory();

    }

    private void InitializeInventorySlots()
    {
        // Slot numbers follow hierarchy order as returned here, and the first QUICK_SLOT_COUNT
        // become quick slots; with a count of 4, for example, slots 0 to 3.
        InventorySlot[] slots = inventoryGrid.gameObject.GetComponentsInChildren<InventorySlot>();

        for (int i = 0; i < slots.Length; i++)
        {
            InventorySlot slot = slots[i];
            slot.sessionManager = sessionManager;
            slot.inventory = this;
            slot.slot = i;
            slot.descriptionDialog = descriptionDialog;
            slot.isQuickSlot = i < GameCharacter.QUICK_SLOT_COUNT;
        }

        inventoryScrollBar.value = 1;
        slotsInitialized = true;
    }



    public void showInventory()
    {
        HUD.SetActive(false);
        playerMenu.SetActive(true);
        mAttributesPanel.gameObject.SetActive(true);
        mTraderPanel.gameObject.SetActive(false);
        inventoryScrollBar.value = 1;
        // Attributes are refreshed through the static player character, not through
        // sessionManager.
        SessionManager.playerCharacter.RefreshAttributes();
    }

    public void hideInventory()
    {
        playerMenu.SetActive(false);
        HUD.SetActive(true);
    }



    public void ShowTradingScreen(Trader trader)
    {
        HUD.SetActive(false);
        playerMenu.SetActive(true);
        mAttributesPanel.gameObject.SetActive(false);
        mTraderPanel.gameObject.SetActive(true);

        foreach (TraderEquipmentSlot slot in traderGrid.gameObject.GetComponentsInChildren<TraderEquipmentSlot>())
        {
            slot.sessionManager = sessionManager;
            slot.inventory = this;
            slot.descriptionDialog = descriptionDialog;
            slot.trader = trader;
            Item item = slot.observedItem;
        }

        traderScrollBar.value = 1;
    }
}
