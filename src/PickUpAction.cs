/*
 * Picking up hands the item to the executor's PickUpLoot, charges the action cost, clears targets
 * and accepts clicks again, then counts the pickup by rarity.
 */
using System;
using UnityEngine;
using Fabric.Answers;

public class PickUpAction : Action {

	private Item mItem;

	public PickUpAction(GameCharacter executor, Item item) : base(executor) {
		mItem = item;

	}
	
	public override void Execute() {

		sessionManager.StopWalkAnimations();

		mExecutor.PickUpLoot(mItem);
		mExecutor.energyLevel -= mCost;
		mExecutor.ClearTargets();
		mExecutor.ignoreClick = false;
		
		// Any rarity other than uncommon, rare or legendary counts as a normal pickup.
		switch(mItem.rarity) {
		case Item.UNCOMMON: statistics.uncommonLootPickup++; break;
		case Item.RARE: statistics.rareLootPickup++; break;
		case Item.LEGENDARY: statistics.legendaryLootPickup++; break;
		default: statistics.normalLootPickup++; break;
		}
	}
	
}
