/*
 * Opens a chest for a character and refuses a locked chest when the character has no key. On
 * success, the player's clicks are blocked and the session manager's OpenChest coroutine runs with
 * ChestOpened as its completion callback. ChestOpened unblocks clicks, pays the action cost and
 * returns the executor to idle.
 */
using System;
using UnityEngine;

public class OpenChestAction : Action {
 
	Chest mChest;
	SessionManager mSessionManager;
	
	public OpenChestAction(GameCharacter executor, Chest chest, SessionManager sessionManager) : base(executor)
	{
		mChest = chest;
		mSessionManager = sessionManager;
	}
	
	public override void Execute()
	{
		mExecutor.pathAI.SetIdle(true);
		
		//1. check locked
		if(mChest.locked && !mExecutor.HasKeyForChest(mChest))
		{
			// A refused chest costs no energy and leaves isIdle unchanged.
			mExecutor.PushPopup("Locked", DamagePopup.PopupType.message);
		}
		else
		{
			//LevelStatistics
			if(mChest.locked)
			{
				statistics.lockedChestOpened++;
			}
			else
			{
				statistics.normalChestOpened++;
			}
			
			// Blocks the player's clicks even when the executor is some other character, until
			// ChestOpened runs.
			sessionManager.playerCh.ignoreClick = true;
			//Kill movements
			sessionManager.StopWalkAnimations();
			
			mExecutor.StartCoroutine(mSessionManager.OpenChest(mChest, mExecutor, ChestOpened));
			
			mExecutor.isIdle = false;
		}
	}
	
	public void ChestOpened()
	{
		sessionManager.playerCh.ignoreClick = false;
		mExecutor.ClearTargets();
		mExecutor.energyLevel -= Action.mCost;
		mExecutor.isIdle = true;
	}
}
