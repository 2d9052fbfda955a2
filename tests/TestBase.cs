using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state, so all tests run one after another in one collection.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

// Base of every test: a fresh persistent data folder (env PERSISTENT_DATA_PATH), an empty engine, a fixed seed.
[Collection("engine")]
public abstract class TestBase : IDisposable
{
    protected readonly string DataDir;

    protected TestBase()
    {
        DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataDir);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataDir);
        EngineHost.Reset();
        UnityEngine.Random.InitState(1);
    }

    // Starts SCENE as the program does; drive it with session.Run("click 3 4") etc.
    protected Session Start(string scene = "TestGeneratorScene") => new Session(scene);

    protected static T Get<T>(string name) where T : Component => Session.Find(name).GetComponent<T>();

    protected static string Tile(Component c) => Mathf.FloorToInt(c.transform.position.x) + " " + Mathf.FloorToInt(c.transform.position.z);

    // The line of LOOK (the "look" command's output) that starts with NAME.
    protected static string Line(string look, string name) => look.Split('\n').First(l => l.StartsWith(name + " "));

    // What character C wears, as "look" shows it.
    protected static string Worn(Session s, Component c) => Line(s.Run("look"), c.name + " " + Tile(c));

    // Puts ITEM into the player's inventory as a pickup does; returns its slot.
    protected static int Give(Item item)
    {
        Player player = SessionManager.playerCharacter;
        player.AddToInventory(item);
        return Array.FindIndex(player.inventory, i => i != null && i.itemName == item.itemName);
    }

    // Opens the menu, inspects SLOT and presses the dialog's use button.
    protected static string Use(Session s, int slot) => s.Run("press InventoryButton") + s.Run("press Slot" + slot) + s.Run("press UseButton");

    // An orc spawned at x, z as InteriourGenerator spawns them, tough enough to take every item.
    protected static Enemy Orc(int x, int z)
    {
        SessionManager session = SessionManager.playerCharacter.sessionManager;
        Enemy orc = session.enemyFactory.GetOrcEnemy(new Node(x, 1, z, null, null, 0));
        AbstractRoom room = session.dungeonGenerator.getRoomForPosition(SessionManager.playerCharacter.transform.position);
        orc.transform.parent = room.chunk.transform;
        room.enemies.Add(orc);
        orc.parent = room;
        session.newCharacters.Add(orc);
        orc.health = orc.maxHealth = 100;
        return orc;
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        try { Directory.Delete(DataDir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
    }
}
