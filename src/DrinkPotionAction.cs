using System;

/// <summary>
/// Uses the potion at mItemIndex. The slot is read without a null check, so it must hold an item.
/// </summary>
public class DrinkPotionAction : Action {
 
	private int mItemIndex;
	
	public DrinkPotionAction(GameCharacter executor, int itemIndex) : base(executor)
	{
		mItemIndex = itemIndex;
	}
	
	public override void Execute()
	{
		//Drink a potion
		if(mExecutor != null && !mExecutor.isDead)
		{
			Item item = mExecutor.inventory[mItemIndex];
			
			//Apply health bonus
			if(item.healthValue != 0)
			{
				//Add health
				mExecutor.health += ((mExecutor.maxHealth + mExecutor.maxHealthBonus) / 100f) * item.healthValue;
				if(mExecutor.health > (mExecutor.maxHealth + mExecutor.maxHealthBonus))
				{
					mExecutor.health = (mExecutor.maxHealth + mExecutor.maxHealthBonus);
				}
				
				//LevelStatistics
				if(mExecutor == sessionManager.playerCh)
				{
					//Increase player potions used number
					statistics.healthPotionsUsed += 1;
				}
			}
			
			//Apply exp bonus
			if(item.expValue != 0)
			{
				//Add exp
				mExecutor.GetEXP(item.expValue);
			}
			
			//Apply levelup bonus
			if(item.levelupValue > 0)
			{
				//Level up player or quest giver
				mExecutor.LevelUp(sound: true);
				
				//LevelStatistics
				if(mExecutor == sessionManager.playerCh)
				{
					//Increase player levelup potion used number
					statistics.LevelUpPotionsUsed += 1;
				}
			}
			
			//Remove item
			if(item.stackable == 1 && item.stackCount > 1)
			{
				//Reduce stack count
				item.stackCount = item.stackCount - 1;
			}
			else
			{
				//Remove from inventory
				mExecutor.inventory[mItemIndex] = null;
			}
			
			//Apply stat changes (f.E. max-health bonus)
			mExecutor.RefreshAttributes();
			
			//Drinking takes away "energy level"
			mExecutor.energyLevel -= Action.mCost;
			
			mExecutor.ClearTargets();
			
			sessionManager.StopWalkAnimations();
		}	
	}
}
