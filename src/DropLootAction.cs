using System;
using UnityEngine;

/// <summary>
/// Drops the item in the slot to the ground. The energy cost applies even if the slot is empty.
/// </summary>
public class DropLootAction : Action {
 
	private int mItemIndex;
	
	public DropLootAction(GameCharacter executor, int itemIndex) : base(executor)
	{
		mItemIndex = itemIndex;
	}
	
	public override void Execute()
	{
		if(mExecutor != null && !mExecutor.isDead)
		{
			Item item = mExecutor.inventory[mItemIndex];
			if(item != null)
			{
				//Drop from inventory, which clears the slot only when a tile around is free
				mExecutor.DropLoot(mItemIndex);
			}
			
			sessionManager.StopWalkAnimations();
			
			mExecutor.energyLevel -= Action.mCost;
		}
	}
}
