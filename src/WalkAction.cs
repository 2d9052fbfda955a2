/*
 * Moves the executor one path step, then resolves traps on the reached cell, runs the player's
 * pending interaction and lets enemies re-check whether they can see the player. Execute charges
 * energy only when pathAI accepts the step, passing FinishedStep as the callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class WalkAction : Action
{
	public WalkAction( GameCharacter executor )
		:base( executor )
	{
		
	}
	
	public override void Execute()
	{
        // When giveSteps returns false, idle state, energy and animation are left unchanged.
        if (mExecutor.pathAI.giveSteps(1, FinishedStep))
		{
			mExecutor.isIdle = false;
			mExecutor.energyLevel -= mCost;
			
			if (mExecutor.crossFadeWalk) {
				mExecutor.animator.CrossFade("Run", 0.0f);
			}
		}
	}
	
	public void FinishedStep()
	{
		
		if (mExecutor == sessionManager.playerCh) {
			statistics.steps++;
		}
		
		// check for traps
		if (dungeonTerrain.GetTrapCount() > 0) {
			
			List<Item> trapsToDelete = new List<Item>();
			for (int i=0; i < dungeonTerrain.abstractRooms.Count; i++) {
				foreach(Item trap in dungeonTerrain.abstractRooms[i].traps) {
					
					// A trap fires on the node with its floored x and y and its floored z minus
					// one; a trap at (4.7, 1, 6.2) fires at node (4, 1, 5).
					Vector3 currentNode = new Vector3(Mathf.FloorToInt(trap.position.x), Mathf.FloorToInt(trap.position.y), Mathf.FloorToInt(trap.position.z) - 1);
					
					if (mExecutor.getCharacterNode().GetNodePosition() == currentNode) {
						mExecutor.GetAttackedByTrap(trap);
						
						// Fired traps are collected and removed after each room's loop, since
						// removing inside the foreach would break the enumeration.
						trapsToDelete.Add(trap);
					}
				}
				
				// remove triggered trap
				foreach(Item trap in trapsToDelete) {
					dungeonTerrain.abstractRooms[i].traps.Remove(trap);
				}
				trapsToDelete.Clear();
			}			
		}
		
		// Check for interactions
		if ( mExecutor is Player && mExecutor.pathAI.IsIdle() )
		{
			if (!ReferenceEquals(mExecutor.targetLoot, null)) {
				((Player)mExecutor).HandleClickOnLoot();
			}
			else if (!ReferenceEquals(mExecutor.targetStairs, null)) {
				((Player)mExecutor).HandleClickOnStairs();
			}
			else if (!ReferenceEquals(mExecutor.targetDoor, null)) {
				((Player)mExecutor).HandleClickOnDoor();
			}
			else if (!ReferenceEquals(mExecutor.targetChest, null)) {
				((Player)mExecutor).HandleClickOnChest();
			}
			else if (!ReferenceEquals(mExecutor.targetTrader, null)) {
				((Player)mExecutor).HandleClickOnTrader();
			}
		}
		
		mExecutor.scanForLoot = true;
		mExecutor.isIdle = true;
		
		sessionManager.CheckIfEnemiesCanSeePlayer();
	}
}
