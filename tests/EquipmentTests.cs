using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Records what a character wears, each change once, marked once the character is dead.
public class WornWatch : MonoBehaviour
{
    public readonly List<string> seen = new List<string>();
    void Update()
    {
        string now = (GetComponent<GameCharacter>().isDead ? "dead: " : "") + EquipmentRig.Describe(gameObject);
        if (seen.Count == 0 || seen[seen.Count - 1] != now) seen.Add(now);
    }
}

// The worn models (EquipmentController), the character customiser and the equipment test screen.
public class EquipmentTests : TestBase
{
    static EquipmentController Controller(string name) => Session.Find(name).GetComponent<EquipmentController>();
    static Player P => SessionManager.playerCharacter;

    // A mage-kind enemy at (x, z) in the player's room, as InteriourGenerator spawns them (EnemyFactory arms it).
    static Enemy Mage(int x, int z)
    {
        Enemy e = P.sessionManager.enemyFactory.GetMageEnemy(new Node(x, 1, z, null, null, 0), 1);
        AbstractRoom room = P.dungeonGenerator.getRoomForPosition(P.transform.position);
        e.transform.parent = room.chunk.transform;
        room.enemies.Add(e);
        e.parent = room;
        P.sessionManager.newCharacters.Add(e);
        return e;
    }

    public override void Dispose()
    {
        CharacterCustomizer.hairColor = 1; CharacterCustomizer.skinColor = 3; CharacterCustomizer.female = false;
        base.Dispose();
    }

    [Fact] // job 1: the menu's equip and unequip change the player's models; armed enemies carry theirs; the dead drop them
    public void WornModelsFollowEquipmentAndDeath()
    {
        Session s = Start();
        s.Run("click 26 3");
        int torso = Give(ItemFactory.GetPlateTorso(1));
        s.Run("press InventoryButton");
        s.Run("drag Slot" + torso + " ArmorSlot");
        Assert.Contains("hair 66401F, hands A6734C, feet A6734C, m_plate_torso FFFFFF", Worn(s, P));
        s.Run("drag ArmorSlot Slot50");
        Assert.StartsWith("Player 26 3 wears torso A6734C, hair 66401F, hands A6734C, feet A6734C", Worn(s, P));
        Assert.DoesNotContain("plate", Worn(s, P));
        s.Run("press CloseMenuButton");

        Enemy mage = Mage(27, 6);
        s.Run("press SkipButton");
        string wand = mage.inventory.First(i => i != null).attachObjectRightModel;
        Assert.Contains("hand_r/" + wand + " FFFFFF", Worn(s, mage));

        // the generated enemy InteriourGenerator gave its gear: the player stands beside it
        Enemy armed = P.dungeonTerrain.abstractRooms.SelectMany(r => r.enemies).OfType<Enemy>().First(e => e.equippedArmor != null);
        Node next = new Node(Mathf.Floor(armed.transform.position.x) + 1, 1, Mathf.Floor(armed.transform.position.z), null, null, 0);
        P.transform.position = next.GetTargetPosition();
        P.pathAI.currentNode = next;
        s.Run("press SkipButton");
        string model = armed.equippedArmor.torsoModel;
        Assert.Contains(model + " FFFFFF", Worn(s, armed));
        WornWatch watch = armed.gameObject.AddComponent<WornWatch>();
        armed.health = 1;
        for (int i = 0; i < 20 && !armed.isDead; i++) s.Run("click " + Tile(armed));
        Assert.True(armed.isDead);
        string dead = watch.seen.Last(w => w.StartsWith("dead: "));
        Assert.StartsWith("dead: torso", dead);
        Assert.DoesNotContain(model, dead);
    }

    [Fact] // job 2: the toggles cycle and show on the model; a new game's player takes that look
    public void CustomiserLookShowsOnModelAndOnNewGamesPlayer()
    {
        Session s = Start("CharacterCustomizer");
        Assert.Contains("torso A6734C, hair 66401F", Line(s.Run("look"), "Player"));
        s.Run("press HairColorButton"); s.Run("press SkinColorButton"); s.Run("press GenderButton");
        string model = Line(s.Run("look"), "Player");
        Assert.Contains("torso_female 614029, hair_female E6CC73", model);
        Assert.DoesNotContain("torso ", model.Replace("torso_female", ""));
        s.Run("press SkinColorButton");   // 4 -> 0
        Assert.Contains("hands FFDEC4", s.Run("look"));

        s.Run("scene TestGeneratorScene");
        string player = Line(s.Run("look"), "Player");   // the start bonus here is a torso
        Assert.Contains("hands FFDEC4, feet FFDEC4, hair_female E6CC73, f_leather_torso", player);
    }

    [Fact] // job 3: each button gives all six models their next part; die sets the boss's Dying
    public void TestScreenButtonsDressAllSixModels()
    {
        Session s = Start("EquipmentTest");
        foreach (string b in new[] { "Head", "Torso", "Hands", "Feet", "Weapon", "Die" }) s.Run("press " + b + "Button");
        string look = s.Run("look");
        foreach (string m in new[] { "orc", "skeleton", "beast", "vampire", "mage", "player" })
            foreach (string part in new[] { "s_legionary_hat", "m_legionary_torso", "s_legionary_hands", "s_legionary_feet", "hand_r/weapon_sword" })
                Assert.Contains(part + " FFFFFF", Line(look, m));
        Assert.True(Session.Find("skeleton_boss").GetComponent<Animator>().GetBool("Dying"));
        s.Run("press HeadButton");   // next helmet: the leather one takes the legionary one's place
        Assert.Contains("m_leather_hat FFFFFF", Line(s.Run("look"), "orc"));
        Assert.DoesNotContain("legionary_hat", s.Run("look"));
    }

    [Fact] // job 4: casting a wand shows the wand in the hand while the cast lasts, then the weapon again
    public void WandShowsInHandWhileCasting()
    {
        Session s = Start();
        s.Run("click 26 3");
        Enemy target = Mage(27, 6);
        int sword = Give(ItemFactory.GetRandomSword(1)), wand = Give(ItemFactory.GetFireballWand());
        s.Run("press InventoryButton");
        s.Run("drag Slot" + sword + " WeaponSlot");
        s.Run("press Slot" + wand);
        s.Run("press UseButton");
        WornWatch watch = P.gameObject.AddComponent<WornWatch>();
        s.Run("click " + Tile(target));
        List<string> hand = watch.seen.Select(w => string.Join(" + ", w.Split(", ").Where(p => p.StartsWith("hand_r/")).Select(p => p.Split(' ')[0]))).ToList();
        Assert.Equal("hand_r/weapon_sword", hand[0]);
        Assert.Contains("hand_r/artifact_wand_fire", hand);
        Assert.Equal("hand_r/weapon_sword", hand.Last());
        Assert.Contains("hand_r/weapon_sword FFFFFF", Worn(s, P));
    }

    [Fact] // taking a part off brings the bare part back; taking off what is not worn keeps the bare part
    public void UnequipShowsBarePartAgain()
    {
        Session s = Start("EquipmentTest");
        EquipmentController orc = Controller("orc");
        orc.equipTorso(null); orc.equipRightHand(null, 5f);
        Assert.Contains("orc 0 0 wears torso FFDEC4, hair", s.Run("look"));
        s.Run("press TorsoButton"); s.Run("press WeaponButton"); s.Run("press WeaponButton");
        Assert.Equal(1, Line(s.Run("look"), "orc").Split("hand_r/").Length - 1);   // one weapon in the hand
        orc.equipTorso(null); orc.equipRightHand(null, 5f);
        s.Run("wait 0.1");
        string look = Line(s.Run("look"), "orc");
        Assert.Contains("torso FFDEC4", look);
        Assert.DoesNotContain("m_legionary_torso", look);
        Assert.DoesNotContain("hand_r", look);
    }

    [Fact] // a bald character (hair exchanged for nothing) keeps its helmet, and no hair comes back without it
    public void RemovedHairStaysGoneButHelmetStays()
    {
        Session s = Start("EquipmentTest");
        s.Run("press HeadButton");
        EquipmentController orc = Controller("orc");
        EquipmentController.exchangeGameObjects(orc.GetHair(), null, 0);
        s.Run("wait 0.1");
        Assert.True(orc.GetHair() == null);
        Assert.Contains("s_legionary_hat", Line(s.Run("look"), "orc"));
        orc.equipHair(null);
        s.Run("wait 0.1");
        Assert.Equal("orc 0 0 wears torso FFDEC4, hands FFDEC4, feet FFDEC4", Line(s.Run("look"), "orc").TrimEnd());
    }

    [Fact] // the rogue four-set doubles a bolt stack once it is taken, not on each try with a full inventory
    public void RogueSetDoublesBoltsOnlyWhenTaken()
    {
        Session s = Start();
        int torso = Give(ItemFactory.GetLeatherTorso(1)), feet = Give(ItemFactory.GetLeatherFeet(1));
        int hands = Give(ItemFactory.GetLeatherHands(1)), helmet = Give(ItemFactory.GetLeatherHelmet(1));
        s.Run("press InventoryButton");
        s.Run("drag Slot" + torso + " ArmorSlot"); s.Run("drag Slot" + feet + " FeetSlot");
        s.Run("drag Slot" + hands + " HandsSlot"); s.Run("drag Slot" + helmet + " HeadSlot");
        s.Run("press CloseMenuButton");
        Assert.Equal(4, P.rougeSetParts);
        while (P.AddToInventory(ItemFactory.GetPlateTorso(1))) { }
        Item bolts = ItemFactory.GetCrossbowArrow(20);
        P.DropLoot(bolts);
        s.Run("wait 1");
        s.Run("press LootButton");
        s.Run("press LootButton");
        Assert.Equal(20, bolts.stackCount);
        P.inventory[30] = null;
        s.Run("press LootButton");
        Assert.Same(bolts, P.inventory[30]);
        Assert.Equal(40, bolts.stackCount);
    }

    [Fact] // the gender switch puts on the female model the worn items name (mithril: m_mithril_hat / s_mithril_hat)
    public void GenderSwitchPutsOnTheItemsFemaleModels()
    {
        Session s = Start("CharacterCustomizer");
        Player player = Session.Find("Player").GetComponent<Player>();
        player.equippedArmor = ItemFactory.GetPlateTorso(1);
        player.equippedHelmet = ItemFactory.GetMithrilHelmet(1);
        player.equipmentController.equipTorso(ResourceUtils.LoadModel("m_plate_torso"));
        player.equipmentController.equipHair(ResourceUtils.LoadModel("m_mithril_hat"));
        s.Run("press GenderButton");
        string look = Line(s.Run("look"), "Player");
        Assert.Contains("f_plate_torso", look);
        Assert.Contains("s_mithril_hat", look);
        Assert.DoesNotContain("m_", look);
        player.equippedArmor = null;
        player.equipmentController.equipTorso(null);
        s.Run("press GenderButton");
        look = Line(s.Run("look"), "Player");
        Assert.Contains("m_mithril_hat", look);
        Assert.Contains("torso A6734C", look);
        Assert.DoesNotContain("female", look);
    }
}
