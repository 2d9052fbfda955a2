using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Prefabs;

/// <summary>
/// The player menu of the dungeon scene as the Unity scene held it: the inventory with its 70 slots, the six
/// equipment slots, the attributes and skills tabs, the trader panel with its 70 slots, the description and
/// trading dialogs, the drag cursor, and in the HUD the inventory button, the free-points badge and the
/// quick-launch bar. Every field is wired as the inspector did; each element has a name for `press`/`drag`.
/// </summary>
public static class PlayerMenu
{
    /// <summary>Builds the menu under UI (the canvas) and returns the Image whose being active means
    /// "menu open" (SessionManager.inventorySprite).</summary>
    public static Image Build(Transform ui, SessionManager session, Player player)
    {
        // A canvas has a RectTransform; the drag cursor is placed in its plane (SessionManager.Update).
        Add<RectTransform>(ui.gameObject);
        ui = ui.gameObject.transform;
        Transform hud = player.HUD.transform;

        GameObject inventoryObj = Obj("Inventory", ui);
        Inventory inventory = inventoryObj.AddComponent<Inventory>();
        Image menu = Image("PlayerMenu", ui);
        Transform m = menu.transform;
        Button("CloseMenuButton", m, inventory.hideInventory);
        player.inventoryButton = Button("InventoryButton", hud, inventory.showInventory);

        // ---- the player model with its animator, centred on the model frame ----
        Transform center = Obj("ModelCenter", m, new Vector3(-200f, 0f, 0f)).transform;
        GameObject model = Obj("PlayerModel", m, new Vector3(0f, 40f, -10f));
        model.AddComponent<GuiPlayermodel>().centerObject = center;
        player.inventoryAnimator = model.AddComponent<Animator>();

        // ---- attributes and skills: two tabs in the attributes panel ----
        Image attributesPanel = Image("AttributesPanel", m);
        Transform ap = attributesPanel.transform;
        AttrSkillsSection section = attributesPanel.gameObject.AddComponent<AttrSkillsSection>();
        section.mAttributesTab = Button("AttributesTab", ap, section.ShowAttributesTab);
        section.mSkillsTab = Button("SkillsTab", ap, section.ShowSkillsTab);
        section.mAttributesPanel = Image("AttributesPage", ap);
        section.mSkillsPanel = Image("SkillsPage", ap);
        Transform attrs = section.mAttributesPanel.transform, skills = section.mSkillsPanel.transform;
        player.playerAttributesText = Text("AttributesText", attrs);
        player.inventoryLevelLabel = Text("LevelLabel", attrs);
        player.inventoryExpBar = Image("InventoryExpBar", attrs);
        player.goldText = Text("GoldText", m);
        player.freeSkillPointsLabel = Text("SkillPointsLabel", skills);
        player.healthSkillText = Skill("Health", skills, player.increaseHealthSkill);
        player.meleeDamageSkillText = Skill("MeleeDmg", skills, player.increaseMeleeDmgSkill);
        player.meleeHitChanceSkillText = Skill("MeleeHitChance", skills, player.increaseMeleeHitCHanceSkill);
        player.rangedDamageSkillText = Skill("RangedDmg", skills, player.increaseRangedDmgSkill);
        player.rangedHitChanceSkillText = Skill("RangedHitChance", skills, player.increaseRangedHitChanceSkill);
        player.magicDamageSkillText = Skill("MagicDmg", skills, player.increaseMagicDmgSkill);
        player.magicFindSkillText = Skill("MagicFind", skills, player.increaseMagicFindSkill);
        player.goldFindSkillText = Skill("GoldFind", skills, player.increaseGoldFindSkill);
        player.armorEfficiencySkillText = Skill("ArmorEfficiency", skills, player.increaseArmorEfficiencySkill);
        player.hudFreePoints = Image("FreePointsBadge", hud);
        player.hudFreePointsLabel = Text("FreePointsLabel", player.hudFreePoints.transform);

        // ---- the trader panel: 70 slots with their indices ----
        Image traderPanel = Image("TraderPanel", m);
        GridLayoutGroup traderGrid = Add<GridLayoutGroup>(Obj("TraderGrid", traderPanel.transform));
        for (int i = 0; i < Trader.INVENTORY_SIZE; i++)
            SlotUi<TraderEquipmentSlot>("TraderSlot" + i, traderGrid.transform).slot = i;

        // ---- the inventory: 70 slots (the first 7 are quick slots; Inventory.Start numbers them) ----
        GridLayoutGroup grid = Add<GridLayoutGroup>(Obj("InventoryGrid", m));
        InventorySlot[] slots = new InventorySlot[GameCharacter.INVENTORY_SIZE];
        for (int i = 0; i < slots.Length; i++) slots[i] = SlotUi<InventorySlot>("Slot" + i, grid.transform);

        // ---- the six equipment slots ----
        string[] equipNames = { "HeadSlot", "ArmorSlot", "FeetSlot", "HandsSlot", "WeaponSlot", "RingSlot" };
        for (int type = EquipmentSlot.HEAD; type <= EquipmentSlot.AMULET; type++)
        {
            EquipmentSlot slot = SlotUi<EquipmentSlot>(equipNames[type], m);
            slot.sessionManager = session;
            slot.slotType = type;
        }

        // ---- the description dialog ----
        Image descImage = Image("DescriptionDialog", m);
        Transform d = descImage.transform;
        DescriptionDialog desc = descImage.gameObject.AddComponent<DescriptionDialog>();
        desc.mDialog = descImage;
        desc.mTitle = Text("ItemTitle", d);
        desc.mDescription = Text("ItemDescription", d);
        desc.mIcon = Image("ItemIcon", d);
        desc.mUseItemButton = Button("UseButton", d, desc.UseButtonPressed);
        desc.mUseButtonText = Text("UseButtonLabel", desc.mUseItemButton.transform);
        desc.mDropItemButton = Button("DropButton", d, desc.DropButtonPressed);
        desc.mDropButtonText = Text("DropButtonLabel", desc.mDropItemButton.transform, "Drop");
        Button("CloseDescriptionButton", d, desc.CloseDialog);
        desc.mInventoryPlayerModel = model;
        descImage.gameObject.SetActive(false);

        // ---- the trading dialog ----
        Image tradeImage = Image("TradingDialog", m);
        Transform t = tradeImage.transform;
        TradingDialog trade = tradeImage.gameObject.AddComponent<TradingDialog>();
        trade.mDialogBackground = tradeImage;
        trade.mTitle = Text("TradeTitle", t);
        trade.mDescription = Text("TradeDescription", t);
        trade.mAmountText = Text("AmountText", t);
        trade.mTotal = Text("TradeTotal", t);
        Button("MoreButton", t, trade.IncreaseAmount);
        Button("LessButton", t, trade.DecreaseAmount);
        Button("ConfirmButton", t, trade.ConfirmTrade);
        Button("CloseTradeButton", t, trade.CloseDialog);
        trade.mInventoryPlayerModel = model;
        trade.sessionManager = session;
        tradeImage.gameObject.SetActive(false);

        // ---- the drag cursor, drawn above everything ----
        Image cursor = Image("Cursor", ui);
        Add<RectTransform>(cursor.gameObject);
        cursor.gameObject.SetActive(false);

        inventory.sessionManager = session;
        inventory.inventorySprite = menu;
        inventory.descriptionDialog = descImage;
        inventory.mAttributesPanel = attributesPanel;
        inventory.mTraderPanel = traderPanel;
        inventory.tradingDialog = trade;
        inventory.inventoryGrid = grid;
        inventory.inventoryScrollBar = Add<Scrollbar>(Obj("InventoryScrollBar", m));
        inventory.traderGrid = traderGrid;
        inventory.traderScrollBar = Add<Scrollbar>(Obj("TraderScrollBar", traderPanel.transform));
        inventory.playerMenu = menu.gameObject;
        inventory.HUD = player.HUD;

        // ---- the quick-launch bar in the HUD: its Start hides it behind the open button ----
        GameObject barObj = Obj("QuickLaunchBar", hud);
        QuickLaunchBar bar = barObj.AddComponent<QuickLaunchBar>();
        bar.inventory = inventory;
        bar.openQuickLaunchButton = Button("OpenQuickBarButton", hud, bar.Toggle);
        bar.closeQuickLaunchButton = Button("CloseQuickBarButton", hud, bar.Toggle);
        for (int i = 0; i < GameCharacter.QUICK_SLOT_COUNT; i++)
        {
            Image background = Image("QuickSlot" + i, barObj.transform);
            GameQuickLaunchSlot quick = background.gameObject.AddComponent<GameQuickLaunchSlot>();
            quick.background = background;
            quick.icon = Image("QuickSlot" + i + "Icon", background.transform);
            quick.stackCountLabel = Text("QuickSlot" + i + "Count", background.transform);
            quick.watchedSlot = slots[i];
            quick.sessionManager = session;
            background.gameObject.AddComponent<ClickConsumer>().sessionManager = session;
        }

        session.inventory = inventory;
        session.descriptionDialog = desc;
        session.cursor = cursor;
        return menu;
    }

    // A skill's text NAMESkillText and its button NAMESkillButton, which spends a point on it.
    static Text Skill(string name, Transform parent, UnityAction increase)
    {
        Button(name + "SkillButton", parent, increase);
        return Text(name + "SkillText", parent);
    }

    // A slot NAME: its background, icon with rarity background, and stack count.
    static T SlotUi<T>(string name, Transform parent) where T : Slot
    {
        Image background = Image(name, parent);
        T slot = background.gameObject.AddComponent<T>();
        slot.background = background;
        slot.iconBackground = Image(name + "Rarity", background.transform);
        slot.icon = Image(name + "Icon", background.transform);
        slot.stackCountLabel = Text(name + "Count", background.transform);
        return slot;
    }
}
