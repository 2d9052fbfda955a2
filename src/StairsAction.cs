/*
 * Moves between floors through StageManager, going down only for DOWN stairs and up otherwise. It
 * logs the move as an Answers custom event and counts it only for the player. It then idles the
 * executor's pathing and clears its targets.
 */
using System;
using UnityEngine;

public class StairsAction : Action {

	private Stairs mStairs;
	private StageManager mStageManager;
	
	public StairsAction(GameCharacter executor, Stairs stairs, StageManager stageManager) : base(executor) {
		mStairs = stairs;
		mStageManager = stageManager;


	}
	
	public override void Execute() {
		
		
		sessionManager.StopWalkAnimations();
		
		if(mStairs.type == Stairs.stairType.DOWN) {
			mStageManager.GoDownStairs(true);
			Fabric.Answers.Answers.LogCustom("Go Downstairs", null);
			if(mExecutor == sessionManager.playerCh) statistics.goDownStairs++;
		}
		else {
			mStageManager.GoUpStairs();
			Fabric.Answers.Answers.LogCustom("Go Upstairs", null);
			if(mExecutor == sessionManager.playerCh) statistics.goUpStairs++;
		}
		
		mExecutor.pathAI.SetIdle(true);
		mExecutor.ClearTargets();
	}
}
