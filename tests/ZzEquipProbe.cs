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
        for (int i = 0; i < 6; i++) o.WriteLine(s.Run("click 26 22"));
        o.WriteLine(s.Run("look"));
        foreach (GameObject go in EngineHost.AllGameObjects.ToList())
            if (go != null && go.GetComponent<GameCharacter>() != null)
            {
                var g = go.GetComponent<GameCharacter>();
                o.WriteLine(go.name + " " + go.activeInHierarchy + " " + go.transform.position + " hasHair=" + g.hasHair + " skin=" + g.skinColor + " w=" + g.equippedWeapon?.itemName + " a=" + g.equippedArmor?.itemName + " h=" + g.equippedHelmet?.itemName + " :: " + EquipmentRig.Describe(go));
            }
    }
}
