using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ZzEquipProbe : TestBase
{
    readonly ITestOutputHelper o; public ZzEquipProbe(ITestOutputHelper o) { this.o = o; }
    [Fact] public void Probe()
    {
        Session s = Start();
        o.WriteLine(string.Join("\n", s.Run("look").Split('\n').Where(l => !l.StartsWith("Chunk"))));
        foreach (var c in new[]{"click 24 7","click 22 12","click 22 14", "click 20 16"}) { o.WriteLine(c + " => " + s.Run(c)); o.WriteLine(string.Join("\n", s.Run("look").Split('\n').Where(l => !l.StartsWith("Chunk")))); }
        foreach (GameObject go in EngineHost.AllGameObjects.ToList())
            if (go != null && go.GetComponent<GameCharacter>() != null)
            {
                var g = go.GetComponent<GameCharacter>();
                o.WriteLine(go.name + " " + go.activeInHierarchy + " " + go.transform.position + " hasHair=" + g.hasHair + " skin=" + g.skinColor + " w=" + g.equippedWeapon?.itemName + " a=" + g.equippedArmor?.itemName + " h=" + g.equippedHelmet?.itemName + " :: " + EquipmentRig.Describe(go));
            }
    }
}
