/*
 * Spawns a trader at a node's target position and stocks its inventory: a big health potion in
 * slot 0, then items for the level of two stages ahead from slot 1 on.
 */
using System;
using UnityEngine;
public class NpcFactory : MonoBehaviour
{

    public Trader traderFab;

    public Trader GetTrader(Node targetNode)
    {
        Trader trader = Instantiate(traderFab, targetNode.GetTargetPosition(), Quaternion.identity) as Trader;
        trader.inventory[0] = ItemFactory.GetBigHealthPotion();
        // The bound is redrawn on every pass, so the loop ends at the first index that is not
        // below a fresh draw of 5 to 9.
        for (int i = 0; i < UnityEngine.Random.Range(5, 10); i++)
        {
            trader.inventory[i + 1] = ItemFactory.GetTraderItem(Balancing.GetLevel(StageManager.currentStage + 2));
        }
        return trader;

    }

}
