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
				//Drop from inventory; it stays there when no tile around is free
				if(mExecutor.DropLoot(item))
				{
					//Remove from inventory
					mExecutor.inventory[mItemIndex] = null;
				}
			}
			
			sessionManager.StopWalkAnimations();
			
			mExecutor.energyLevel -= Action.mCost;
		}
	}
}
