using System;
using UnityEngine;
using Fabric.Answers;
using System.Collections.Generic;
using System.Collections;

public class OpenDoorAction : Action {

	private Transform mDoor;

	private DungeonGeneratorV2 mDungeonGenerator;

	public OpenDoorAction(GameCharacter executor, Transform door, DungeonGeneratorV2 dungeonGenerator) : base(executor) {
		mDungeonGenerator = dungeonGenerator;
		mDoor = door;
	}

	public override void Execute() {		
		mExecutor.StartCoroutine(OpenDoorAsync());
	}

	public IEnumerator OpenDoorAsync() {
		sessionManager.StopWalkAnimations();
		
		// Energy is spent and the turn ends only when OpenDoor reports success; on failure the
		// executor just goes idle and may act again.
		if (mDungeonGenerator.OpenDoor(mDoor) == true) {
			
			//Swap char lists if characters where loaded
			if(sessionManager.newCharacters.Count > 0) {
				// Characters loaded by the reveal join the main list only here, so they take part
				// in turns from this point on.
				sessionManager.characters.AddRange(sessionManager.newCharacters);
				sessionManager.newCharacters.Clear();
			}
			
			//Check if enemies can actually see the player after reveal edge and open doorway as it would otherwise use old fog information
			sessionManager.CheckIfEnemiesCanSeePlayer();
			
			mExecutor.energyLevel -= mCost;
			mExecutor.cantDoTurn = true;
			mExecutor.ClearTargets();

			statistics.normalDoorOpened++;
		}
		
		mExecutor.isIdle = true;

		yield return null;
	}

	
}
