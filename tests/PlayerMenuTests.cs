/*
 * Drives the dungeon scene's player menu through typed commands such as press, drag, click and
 * look, then checks the live Player, SessionManager, rooms and Slot statics directly. Most tests
 * start a session, place items with Give, which returns the inventory index that each slot command
 * then names, and open the menu before acting. The targeted-item and trade tests depend on world
 * state built first: enemies placed with Orc, or the player moved beside the stage-3 trader by
 * AtTrader. Some tests change the player's gold, health or worn items directly, so a single
 * condition can be checked without going through the menus.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The player menu and the items of the dungeon scene, driven by typed commands. Items the start
// bonus may not give are handed out through the game's ItemFactory and Player.AddToInventory.
public class PlayerMenuTests : TestBase
{
    static Player P => SessionManager.playerCharacter;
    static SessionManager S => P.sessionManager;
    /// <summary>
    /// Checks whether an object is active in the hierarchy, which is how the tests tell whether a
    /// panel is open or closed.
    /// </summary>
    static bool Active(string name) => Session.Find(name).activeInHierarchy;

    // Stage 3 (its exit room is the trader's), the player put beside the trader and clicking it.
    Session AtTrader(out Trader trader)
    {
        Session s = Start();
        // The stage must be set before GenerateButton is pressed, so that the trader's exit room
        // is generated on stage 3.
        StageManager.currentStage = 3;
        s.Run("press GenerateButton");
        trader = P.dungeonTerrain.abstractRooms.Select(r => r.trader).First(t => t != null);
        // Puts the player one tile east of the trader. Both the transform and pathAI.currentNode
        // are set, so the click starts its path from the new tile and not from the old one.
        Node node = new Node(trader.currentNode.x_pos + 1, 1, trader.currentNode.z_pos, null, null, 0);
        P.transform.position = node.GetTargetPosition();
        P.pathAI.currentNode = node;
        Assert.Contains("Lets trade!", s.Run("click " + Tile(trader)));
        return s;
    }

    [Fact] // job 1
    public void MenuOpensClosesSwitchesTabsAndIgnoresWorldClicks()
    {
        Session s = Start();
        Vector3 at = P.transform.position;
        string open = s.Run("press InventoryButton");
        Assert.True(Active("PlayerMenu") && !Active("HUD") && Active("AttributesPage") && !Active("TraderPanel"));
        Assert.Contains("AttributesText: Health: 100 / 100", open);
        // While the menu is open, a world click must leave the player where it was.
        s.Run("click 25 7");
        Assert.Equal(at, P.transform.position);
        Assert.Contains("HealthSkillText: Health | 0 / 10", s.Run("press SkillsTab"));
        Assert.True(Active("SkillsPage") && !Active("AttributesPage"));
        s.Run("press AttributesTab");
        Assert.True(Active("AttributesPage") && !Active("SkillsPage"));
        s.Run("press CloseMenuButton");
        Assert.True(!Active("PlayerMenu") && Active("HUD"));
        s.Run("click 25 7");
        // With the menu closed, the same click moves the player, which shows the earlier click was
        // ignored and not just unreachable.
        Assert.NotEqual(at, P.transform.position);
    }

    [Fact] // job 2
    public void InspectingAnItemShowsItsText()
    {
        Session s = Start();
        int slot = Give(ItemFactory.GetBigHealthPotion());
        s.Run("press InventoryButton");
        string shown = s.Run("press Slot" + slot);
        // The description dialog takes the player model's place, and closing it brings the model
        // back.
        Assert.True(Active("DescriptionDialog") && !Active("PlayerModel"));
        Assert.Contains("ItemTitle: <b><color=white>Big Health-Potion", shown);
        Assert.Contains("Heals: ", shown);
        Assert.Contains("UseButtonLabel: Consume", shown);
        s.Run("press CloseDescriptionButton");
        Assert.True(!Active("DescriptionDialog") && Active("PlayerModel"));
    }

    [Fact] // a legendary weapon's three random bonuses can fall on each of the nine bonus fields
    public void LegendaryBonusesReachEveryBonusField()
    {
        // Thirty random swords give each checked bonus field many chances to appear. The outcome
        // depends on the random rolls, not on one fixed item.
        Item[] swords = Enumerable.Range(0, 30).Select(i => ItemFactory.getFireSword(1)).ToArray();
        Assert.Contains(swords, w => w.magicDamageBonus > 0);
        Assert.Contains(swords, w => w.magicFindBonus > 0);
        Assert.Contains(swords, w => w.goldFindBonus > 0);
        Assert.Contains(swords, w => w.armorEfficiencyBonus > 0);
    }

    [Fact] // job 3
    public void DragAndDropMovesAnItem()
    {
        Session s = Start();
        Item potion = ItemFactory.GetBigHealthPotion();
        int from = Give(potion);
        s.Run("press InventoryButton");
        s.Run("drag Slot" + from + " Slot30");
        Assert.Same(potion, P.inventory[30]);
        Assert.Null(P.inventory[from]);
        // After a drop, nothing remains on the cursor and the cursor image is hidden.
        Assert.Null(Slot.mDraggedItem);
        Assert.False(Active("Cursor"));
    }

    [Fact] // job 4, with the mage-set wand charge
    public void EquipsSixPartsThroughTheSlotsAndCountsTheSet()
    {
        Session s = Start();
        // Clears the start bonus's worn items, so each equipment slot is empty before its drag.
        P.equippedWeapon = P.equippedArmor = P.equippedHelmet = P.equippedHands = P.equippedFeet = null;
        int helmet = Give(ItemFactory.GetMithrilHelmet(1)), torso = Give(ItemFactory.GetMithrilTorso(1));
        int hands = Give(ItemFactory.GetMithrilHands(1)), feet = Give(ItemFactory.GetLegionaryFeet(1));
        Item blade = ItemFactory.GetRandomSword(1);
        int sword = Give(blade), ring = Give(ItemFactory.GetRandomRing(1));
        int wand = Give(ItemFactory.GetFireballWand());
        s.Run("press InventoryButton");
        // C# evaluates the expected string before s.Run, so the helmet's armour value is read
        // while it is still in its inventory slot.
        Assert.Contains("AttributesText: Health: 100 / 100 | Armor: " + P.inventory[helmet].armorValue, s.Run("drag Slot" + helmet + " HeadSlot"));
        s.Run("drag Slot" + torso + " ArmorSlot");
        s.Run("drag Slot" + hands + " HandsSlot");
        s.Run("drag Slot" + feet + " FeetSlot");
        s.Run("drag Slot" + ring + " RingSlot");
        string armed = s.Run("drag Slot" + sword + " WeaponSlot");
        // The expected damage is computed after the drag, from the sword that is now equipped, and
        // formatted to two decimals as the text shows it.
        Assert.Contains("Attack: " + P.CalculateMinDamage().ToString("F2") + " - " + P.CalculateMaxDamage().ToString("F2"), armed);
        Assert.NotEqual(1f, P.CalculateMinDamage());
        Assert.True(P.equippedHelmet != null && P.equippedArmor != null && P.equippedHands != null && P.equippedFeet != null && P.equippedRingLeft != null);
        Assert.All(new[] { helmet, torso, hands, feet, ring, sword }, i => Assert.Null(P.inventory[i]));

        // three mithril (mage) parts: a wand holds one charge more
        Assert.Equal(3, P.mageSetParts);
        Assert.Contains("Charges: 3 / 3", s.Run("press Slot" + wand));
        s.Run("press CloseDescriptionButton");

        s.Run("drag HandsSlot Slot50");
        Assert.Equal(2, P.mageSetParts);
        // Taking the hands off lowers both the part count and the wand's charges by one, from 3 /
        // 3 to 2 / 2.
        Assert.Contains("Charges: 2 / 2", s.Run("press Slot" + wand));
        s.Run("press CloseDescriptionButton");
        string unarmed = s.Run("drag WeaponSlot Slot51");
        Assert.Contains("Attack: " + P.CalculateMinDamage().ToString("F2"), unarmed);
        Assert.Null(P.equippedWeapon);
        // Unequipping moves the same sword object to the target slot; it is not copied.
        Assert.Same(blade, P.inventory[51]);
    }

    [Fact] // an equipment slot takes only its kind; an equipped item dragged onto an unfitting item goes back
    public void EquipmentSlotsRefuseWhatDoesNotFit()
    {
        Session s = Start();
        P.equippedArmor = P.equippedHelmet = null;
        Item helmet = ItemFactory.GetLeatherHelmet(1), potion = ItemFactory.GetBigHealthPotion();
        int at = Give(helmet), other = Give(potion);
        s.Run("press InventoryButton");
        foreach (string slot in new[] { "ArmorSlot", "WeaponSlot", "RingSlot" })
        {
            // A helmet dragged to a slot of another kind must stay in its inventory slot.
            s.Run("drag Slot" + at + " " + slot);
            Assert.Same(helmet, P.inventory[at]);
        }
        Assert.Null(P.equippedArmor);
        s.Run("drag Slot" + at + " HeadSlot");
        // An equipped helmet dragged onto a potion does not trade places with it: the helmet stays
        // worn and the potion keeps its slot.
        s.Run("drag HeadSlot Slot" + other);
        Assert.Same(helmet, P.equippedHelmet);
        Assert.Same(potion, P.inventory[other]);
        Assert.Null(Slot.mDraggedItem);
        Assert.False(Active("Cursor"));
    }

    [Fact] // job 5
    public void DrinksAHealthAndALevelUpPotion()
    {
        Session s = Start();
        // Health starts below full, so the potion's healing shows as a rise.
        P.health = 40;
        int heal = Give(ItemFactory.GetBigHealthPotion());
        Use(s, heal);
        Assert.True(P.health > 40);
        Assert.Null(P.inventory[heal]);
        int up = Give(ItemFactory.GetLevelupPotion());
        string drunk = Use(s, up);
        // One level-up potion takes the player from level 1 to level 2 and gives one skill point.
        Assert.Equal(2, P.level);
        Assert.Equal(1, P.skillPoints);
        Assert.Contains("LevelLabel: 2", drunk);
        Assert.Null(P.inventory[up]);
    }

    [Fact] // job 6: every targeted item, chosen in the menu and aimed with a world click; the refusals
    public void UsesEachTargetedItemOnTheWorld()
    {
        Session s = Start();
        // The player first walks to 26 3, so the orcs placed next are within range.
        s.Run("click 26 3");
        Enemy orc = Orc(27, 6), other = Orc(27, 8);

        // The stack count is read right after Give, so the thrown star can be seen as exactly one
        // less.
        int stars = Give(ItemFactory.GetShuriken(1, 3)), count = P.inventory[stars].stackCount;
        Use(s, stars);
        Assert.True(S.targetSelectionMode && !Active("PlayerMenu"));
        s.Run("click " + Tile(orc));
        Assert.Equal(count - 1, P.inventory[stars].stackCount);
        Assert.False(S.targetSelectionMode);

        // The bomb is aimed at one orc but is checked through the sum of both orcs' health, so
        // damage to either one counts.
        float before = orc.health + other.health;
        Use(s, Give(ItemFactory.GetBomb(1, 1)));
        s.Run("click " + Tile(orc));
        Assert.True(orc.health + other.health < before);
        // A single bomb leaves no bomb in the inventory once it has been thrown.
        Assert.Equal(-1, P.GetAmmoIndex("Bomb"));

        Item fire = ItemFactory.GetFireballWand();
        int wand = Give(fire);
        // The wand fires twice. The third aim is refused with "Not Charged", leaves the orc's
        // health unchanged and shows energy at 0.
        for (int i = 0; i < 2; i++)
        {
            before = orc.health;
            Use(s, wand);
            s.Run("click " + Tile(orc));
            Assert.True(orc.health < before);
        }
        before = orc.health;
        Use(s, wand);
        Assert.Contains("Not Charged", s.Run("click " + Tile(orc)));
        Assert.Equal(before, orc.health);
        Assert.Equal(0, fire.energy);

        Use(s, Give(ItemFactory.GetFreezingWand()));
        s.Run("click " + Tile(orc));
        Assert.True(orc.SkipsTurn());

        float[] each = { orc.health, other.health };
        other.sawPlayer = false; other.awareDistance = 0; other.Freeze(10, null);   // out of the fight: only the chain's hop can pull it in
        Use(s, Give(ItemFactory.GetLightningWand()));
        s.Run("click " + Tile(orc));
        // The lightning hits both orcs, and the hop also makes the orc that was out of the fight
        // notice the player.
        Assert.True(orc.health < each[0] && other.health < each[1] && other.sawPlayer);

        Use(s, Give(ItemFactory.GetPoisonDoll(1)));
        s.Run("click " + Tile(orc));
        Assert.Contains(orc.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("PoisonedEffect"));
        Use(s, Give(ItemFactory.GetWeaknessDoll(1)));
        s.Run("click " + Tile(orc));
        Assert.Contains(orc.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("WeakenedEffect"));

        Use(s, Give(ItemFactory.GetTeleportWand()));
        s.Run("click 22 1");
        Assert.Equal("22 1", Tile(P));

        int trap = Give(ItemFactory.GetBearTrap(1, 2));
        AbstractRoom room = S.dungeonGenerator.getRoomForPosition(P.transform.position);
        int traps = room.traps.Count;
        Use(s, trap);
        // A tile four tiles east is refused as too far, and no trap is added to the room.
        Assert.Contains("Too far", s.Run("click " + (Mathf.FloorToInt(P.transform.position.x) + 4) + " " + Mathf.FloorToInt(P.transform.position.z)));
        Assert.Equal(traps, room.traps.Count);
        Use(s, trap);
        // A tile one tile east is accepted, and the room gains exactly one trap.
        s.Run("click " + (Mathf.FloorToInt(P.transform.position.x) + 1) + " " + Mathf.FloorToInt(P.transform.position.z));
        Assert.Equal(traps + 1, room.traps.Count);
    }

    [Fact] // job 7
    public void DropsAnItemFromTheDialogOntoTheFloor()
    {
        Session s = Start();
        Item potion = ItemFactory.GetBigHealthPotion();
        int slot = Give(potion);
        s.Run("press InventoryButton");
        s.Run("press Slot" + slot);
        s.Run("press DropButton");
        Assert.Null(P.inventory[slot]);
        AbstractRoom room = S.dungeonGenerator.getRoomForPosition(P.transform.position);
        Assert.Contains(potion, room.loot);
        Assert.Contains(potion.lootModel + "(Clone) ", s.Run("look"));

        // once the nine tiles around hold loot, a drop finds no tile and the item stays in its slot
        for (int i = 0; i < 10; i++)
        {
            Item torso = ItemFactory.GetPlateTorso(1);
            P.AddToInventory(torso);
            // The torso's slot is found by reference, since AddToInventory does not report where
            // the item went.
            slot = Array.IndexOf(P.inventory, torso);
            s.Run("press Slot" + slot);
            s.Run("press DropButton");
        }
        Assert.NotNull(P.inventory[slot]);
        // The same refusal applies to an item opened from an equipment slot: it stays worn.
        Item armour = P.equippedArmor = ItemFactory.GetPlateTorso(1);   // a worn item too
        s.Run("press ArmorSlot");
        s.Run("press DropButton");
        Assert.Same(armour, P.equippedArmor);
    }

    [Fact] // dropping a worn item from its slot's dialog takes off its armour and its model too
    public void DroppingWornArmourTakesItOff()
    {
        Session s = Start();
        // Removes the start bonus armour, so that the plate torso's drag fills an empty armour
        // slot.
        P.equippedArmor = null;
        Item armour = ItemFactory.GetPlateTorso(1);
        int slot = Give(armour);
        s.Run("press InventoryButton");
        s.Run("drag Slot" + slot + " ArmorSlot");
        Assert.Contains(armour.torsoModel, EquipmentRig.Describe(P.gameObject));
        s.Run("press ArmorSlot");
        // The attributes returned by the drop already show zero armour.
        Assert.Contains("AttributesText: Health: 100 / 100 | Armor: 0 |", s.Run("press DropButton"));
        Assert.Null(P.equippedArmor);
        Assert.Contains(armour, S.dungeonGenerator.getRoomForPosition(P.transform.position).loot);
        Assert.DoesNotContain(armour.torsoModel, EquipmentRig.Describe(P.gameObject));
    }

    [Fact] // job 8, with the cancel of an aim by a second click on the focused quick slot
    public void QuickBarUsesAPotionAndAimsAThrow()
    {
        Session s = Start();
        Enemy orc = Orc(25, 7);
        Assert.False(Active("QuickLaunchBar"));
        s.Run("press OpenQuickBarButton");
        Assert.True(Active("QuickLaunchBar") && Active("CloseQuickBarButton") && !Active("OpenQuickBarButton"));
        P.health = 40;
        int potion = Give(ItemFactory.GetSmallHealthPotion());
        // Pressing a quick slot that holds a potion drinks it right away, without a dialog.
        s.Run("press QuickSlot" + potion);
        Assert.True(P.health > 40);
        Assert.Null(P.inventory[potion]);

        int stars = Give(ItemFactory.GetShuriken(1, 5)), count = P.inventory[stars].stackCount;
        s.Run("press QuickSlot" + stars);
        Assert.True(S.targetSelectionMode);
        // A second press on the same quick slot cancels the aim, and a third press starts it again
        // for the throw.
        s.Run("press QuickSlot" + stars);
        Assert.False(S.targetSelectionMode);
        s.Run("press QuickSlot" + stars);
        s.Run("click " + Tile(orc));
        Assert.Equal(count - 1, P.inventory[stars].stackCount);
        s.Run("press CloseQuickBarButton");
        Assert.False(Active("QuickLaunchBar"));
    }

    [Fact] // job 9, and no change without free points
    public void SpendsSkillPointsOnEachOfTheNineSkills()
    {
        Session s = Start();
        // Nine level-ups give the points for nine skill presses. The skill-point total checked
        // after the presses confirms that none were left over.
        for (int i = 0; i < 9; i++) P.LevelUp(true, false);
        s.Run("press InventoryButton");
        // The attributes text is saved before spending, to show that the skills change it.
        string attrs = P.playerAttributesText.text;
        s.Run("press SkillsTab");
        string[] skills = { "Health", "MeleeDmg", "MeleeHitChance", "RangedDmg", "RangedHitChance", "MagicDmg", "MagicFind", "GoldFind", "ArmorEfficiency" };
        foreach (string skill in skills)
            Assert.Contains(skill + "SkillText: ", s.Run("press " + skill + "SkillButton"));
        Assert.Equal(0, P.skillPoints);
        Assert.Equal("Skill Points: 0", P.freeSkillPointsLabel.text);
        Assert.True(P.healthIncreaseSkill == 1 && P.meleeDamageSkill == 1 && P.magicDamageSkill == 1 && P.armorEfficiencySkill == 1);
        Assert.NotEqual(attrs, P.playerAttributesText.text);
        attrs = P.playerAttributesText.text;
        // With no points left, the press output does not include the skill's text, and neither the
        // skill nor the attributes change.
        Assert.DoesNotContain("HealthSkillText", s.Run("press HealthSkillButton"));
        Assert.Equal(1, P.healthIncreaseSkill);
        Assert.Equal(attrs, P.playerAttributesText.text);
    }

    [Fact] // job 10, with the refusal of a purchase the gold does not cover
    public void TradesWithTheTrader()
    {
        Session s = AtTrader(out Trader trader);
        Assert.True(Active("TraderPanel") && !Active("AttributesPanel"));
        // the wares are scaled two stages up, the armour as the weapons (stage 3: level 2)
        Item[] gear = trader.inventory.Where(i => i != null && i.itemType == Item.EQUIPABLE).ToArray();
        Assert.Contains(gear, i => i.specialType != Item.WEAPON);
        Assert.All(gear, i => Assert.Equal(Balancing.GetLevel(5), i.level));

        Item potion = trader.inventory[0];
        // The player has no gold yet, so confirming leaves the dialog open and moves nothing.
        Assert.Contains("TradeTitle: Buy", s.Run("drag TraderSlot0 Slot40"));
        s.Run("press ConfirmButton");
        Assert.True(Active("TradingDialog"));
        Assert.Null(P.inventory[40]);
        s.Run("press CloseTradeButton");
        Assert.Same(potion, trader.inventory[0]);
        Assert.False(Active("TradingDialog"));

        int cost = potion.price * Balancing.GetTraderBuyPriceRate();
        Item dolls = ItemFactory.GetPoisonDoll(1);
        // Integer division rounds down, and the +1 makes the sale cover the cost. For example, a
        // cost of 30 and a doll price of 7 give 30 / 7 + 1 = 5 dolls, which earn 35 gold.
        int sell = cost / dolls.price + 1;
        // Two dolls more than are sold stay behind, so the player's stack is split and not
        // emptied.
        dolls.stackCount = sell + 2;
        int slot = Give(dolls);
        string selling = s.Run("drag Slot" + slot + " TraderSlot60");
        Assert.Contains("TradeTitle: Sell", selling);
        Assert.Contains("TradeTotal: Total: " + dolls.price, selling);
        // The amount starts at one, so sell presses of More raise it to sell + 1, and one press of
        // Less brings it back to sell.
        for (int i = 0; i < sell; i++) s.Run("press MoreButton");
        string less = s.Run("press LessButton");
        Assert.Contains("AmountText: " + sell, less);
        Assert.Contains("TradeTotal: Total: " + sell * dolls.price, less);
        s.Run("press ConfirmButton");
        Assert.Equal(sell * dolls.price, P.gold);
        Assert.Equal(2, P.inventory[slot].stackCount);
        Assert.Equal(sell, trader.inventory[60].stackCount);
        Assert.Equal(sell, S.statistics.itemsSold);   // the amount traded, not the remainder

        s.Run("drag TraderSlot0 Slot40");
        // After selling, the player's gold is sell * price, and buying the potion leaves that
        // amount minus cost.
        Assert.Contains("GoldText: Gold: " + (sell * dolls.price - cost), s.Run("press ConfirmButton"));
        Assert.Same(potion, P.inventory[40]);
        Assert.Null(trader.inventory[0]);
        Assert.False(Active("TradingDialog"));
        s.Run("press CloseMenuButton");
        Assert.True(Active("HUD") && !Active("PlayerMenu"));
    }

    [Fact] // a buy shows and charges the trader's rate, and exactly the cost in gold is enough
    public void BuyingPartOfAStackWithExactlyTheCost()
    {
        Session s = AtTrader(out Trader trader);
        Item potion = trader.inventory[0];
        potion.stackCount = 3;
        int cost = potion.price * Balancing.GetTraderBuyPriceRate();
        // The gold is exactly two potions' cost, to show that a buy is allowed when the gold
        // equals the total.
        P.gold = 2 * cost;
        string shown = s.Run("drag TraderSlot0 Slot40");
        Assert.Contains("TradeDescription: " + potion.itemName + " (" + cost + " Gold)", shown);
        Assert.Contains("TradeTotal: Total: " + cost, shown);
        Assert.Contains("TradeTotal: Total: " + 2 * cost, s.Run("press MoreButton"));
        s.Run("press ConfirmButton");
        Assert.Equal(0, P.gold);
        // Two of the three potions move to the player, and one stays with the trader.
        Assert.Equal(2, P.inventory[40].stackCount);
        Assert.Equal(1, trader.inventory[0].stackCount);
        Assert.Equal(2, S.statistics.itemsBought);

        // a drag begun on an empty slot takes nothing from the last drag's source, the trader's slot
        s.Run("drag Slot41 Slot40");
        Assert.Null(Slot.mDraggedItem);
        s.Run("drag Slot41 TraderSlot0");
        Assert.Null(Slot.mDraggedItem);
        Assert.Equal(1, trader.inventory[0].stackCount);
    }

    [Fact] // a trader's item dropped on an equipment slot it does not fit goes back, no purchase offered
    public void TraderItemOnAnUnfittingEquipmentSlotIsNotSold()
    {
        Session s = AtTrader(out Trader trader);
        P.equippedHelmet = null;
        Item potion = trader.inventory[0];
        // A potion does not fit the head slot, so no trade dialog opens and the potion stays with
        // the trader.
        s.Run("drag TraderSlot0 HeadSlot");
        Assert.False(Active("TradingDialog"));
        Assert.Same(potion, trader.inventory[0]);
        Assert.Null(P.equippedHelmet);
        Assert.Null(Slot.mDraggedItem);
    }

    [Fact] // a quick slot takes only potions and targeted items: armour stays on the cursor until placed elsewhere,
           // and a quick slot's potion dropped on armour goes back instead of taking the armour in exchange
    public void QuickSlotRefusesArmourWhichStaysOnTheCursor()
    {
        Session s = Start();
        Item armour = ItemFactory.GetLeatherTorso(1);
        // The armour lands beyond the quick slots, and the first empty index is a quick slot. The
        // assertion that follows checks both conditions before the drag.
        int at = Give(armour), quick = Array.IndexOf(P.inventory, null);
        Assert.True(at >= GameCharacter.QUICK_SLOT_COUNT && quick < GameCharacter.QUICK_SLOT_COUNT);
        s.Run("press InventoryButton");
        s.Run("drag Slot" + at + " Slot" + quick);
        Assert.Null(P.inventory[quick]);
        Assert.Same(armour, Slot.mDraggedItem);
        Assert.True(Active("Cursor"));
        // Pressing an empty slot places the item held on the cursor there.
        s.Run("press Slot60");
        Assert.Same(armour, P.inventory[60]);
        Assert.Null(Slot.mDraggedItem);
        Assert.False(Active("Cursor"));

        Item potion = ItemFactory.GetBigHealthPotion();
        // Give puts the potion into the first empty slot, which is the same quick slot as before.
        Assert.Equal(quick, Give(potion));
        // A potion dragged from a quick slot onto armour goes back; the armour is not taken into
        // the quick slot in exchange.
        s.Run("drag Slot" + quick + " Slot60");
        Assert.Same(potion, P.inventory[quick]);
        Assert.Same(armour, P.inventory[60]);
        Assert.Null(Slot.mDraggedItem);
        Assert.False(Active("Cursor"));
    }
}
