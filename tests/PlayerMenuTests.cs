using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PlayerMenuTests : TestBase
{
    readonly ITestOutputHelper o; public PlayerMenuTests(ITestOutputHelper o) { this.o = o; }
    static Player P => SessionManager.playerCharacter;
    [Fact] public void Probe()
    {
        Session s = Start();
        o.WriteLine("player " + P.transform.position + " walk " + P.stageManager.currentRoomSet.walkableHeight);
        foreach (AbstractRoom r in P.dungeonTerrain.abstractRooms)
            o.WriteLine($"room {r.roomType} {r.position} enemies {string.Join(",", r.enemies.Select(e => e.name + e.transform.position + e.gameObject.activeInHierarchy))} loot {string.Join(",", r.loot.Select(l => l.itemName + l.position))} trader {r.trader}");
        StageManager.currentStage = 3;
        o.WriteLine(s.Run("press GenerateButton"));
        o.WriteLine("player " + P.transform.position);
        o.WriteLine(s.Run("wait 3")); o.WriteLine(s.Run("look"));
        o.WriteLine("player " + P.transform.position + " up " + P.dungeonTerrain.upStairs.position);
        foreach (AbstractRoom r in P.dungeonTerrain.abstractRooms)
            o.WriteLine($"room {r.roomType} {r.position} trader {r.trader?.transform.position} {r.trader?.gameObject.activeInHierarchy}");
        o.WriteLine(string.Join(",", P.inventory.Where(i => i != null).Select(i => i.itemName + "x" + i.stackCount)) + " weapon " + P.equippedWeapon?.itemName);
    }
}
