/*
 * Teleports the executor with a wand to a clicked floor cell, as a coroutine. After range and
 * charge checks, the cell must lie on the walkable level and be walkable to the pathfinder. One
 * charge is then spent, the path node is moved and the sessionManager teleport coroutine is
 * started. Any trap on the executor's cell is triggered and removed, and energy is charged after a
 * short wait.
 */
using System;
using UnityEngine;
using Fabric.Answers;
using System.Collections;
using System.Collections.Generic;

public class TeleportAction : Action {
	
	private Item mWand;
	private RaycastHit mHit;
	
	public TeleportAction(GameCharacter executor, Item wand, RaycastHit hit) : base(executor){

		mWand = wand;
		mHit = hit;
	}
	
	public override void Execute() {
		mExecutor.StartCoroutine(Teleport());
	}
	
	public IEnumerator Teleport() {
		
		AstarPathfinding pathfinding = mExecutor.pathfinding;
		
		Vector3 gp = mHit.point + (mHit.normal / 2);
		// The x and z land on the cell centre, so gp (2.3, 1.5, 6.9) gives (2.5, 1, 6.5).
		Vector3 targetPosition = new Vector3(Mathf.FloorToInt(gp.x) + 0.5f, Mathf.FloorToInt(gp.y), Mathf.FloorToInt(gp.z) + 0.5f);
		
		if(Vector3.Distance(mExecutor.transform.position, targetPosition) > mWand.maxTargetSelectionDistance) {
			mExecutor.PushPopup("Too far", DamagePopup.PopupType.message);
			mExecutor.mNextAction = null;
			mExecutor.ClearTargets();
		}
		else if(mWand.energy >= (mWand.maxEnergy / mWand.maxCharges)) {
			
			// Only a floored gp height exactly one above walkableHeight passes, so higher clicks
			// show "Not possible" and spend nothing.
			if(Mathf.FloorToInt(gp.y) == stageManager.currentRoomSet.walkableHeight + 1 &&
			   pathfinding.IsBlockWalkable(Mathf.FloorToInt(gp.x), Mathf.FloorToInt(gp.y), Mathf.FloorToInt(gp.z))) {
				
				mExecutor.isIdle = false;
				
				// A charge is maxEnergy / maxCharges, the amount the check above demands: with 100
				// and 4, each use costs 25, so 30 energy allows it and leaves 5.
				mWand.energy -= mWand.maxEnergy / mWand.maxCharges;
				
				// The int cast drops the 0.5, leaving the cell index for non-negative coordinates.
				mExecutor.pathAI.currentNode.x_pos = (int)targetPosition.x;
				mExecutor.pathAI.currentNode.z_pos = (int)targetPosition.z;
				
				Vector3 lookPosition = new Vector3(Mathf.Floor(targetPosition.x) + 0.5f, transform.position.y, Mathf.Floor(targetPosition.z) + 0.5f);
				transform.LookAt(lookPosition);
				mExecutor.StartCoroutine(mExecutor.showCastAnim(mWand));
				
				Player player = sessionManager.playerCh;
				if(mExecutor == player) {
					//Removes "focus" outline
					if(player.useItemQuickSlot != null) {
						player.useItemQuickSlot.isFocused = false;
						player.useItemQuickSlot = null;
					}
					sessionManager.targetSelectionMode = false;
					player.useItemSlot = null;
				}
				
				sessionManager.StopWalkAnimations();
				
				mExecutor.StartCoroutine(sessionManager.Teleport(transform.position, targetPosition, mExecutor));
				
				// Traps whose position, shifted one z lower, matches the executor's floored cell
				// hit it. They are collected and removed after each room's inner loop, so the list
				// is not changed while it is enumerated.
				if(dungeonTerrain.GetTrapCount() > 0) {
					List<Item> removeTraps = new List<Item>();
					foreach (AbstractRoom room in dungeonTerrain.abstractRooms) {
						foreach (Item trap in room.traps) {
							
							//Trap positions are off by one z position
							Vector3 trapNodePosition = new Vector3 (Mathf.FloorToInt(trap.position.x), Mathf.FloorToInt(trap.position.y), Mathf.FloorToInt(trap.position.z) - 1);
							if (new Vector3 (Mathf.Floor(transform.position.x), Mathf.Floor(transform.position.y), Mathf.Floor(transform.position.z)) == trapNodePosition) {
								mExecutor.GetAttackedByTrap(trap);
								removeTraps.Add(trap);
							}
						}
						foreach(Item trap in removeTraps) {
							room.traps.Remove(trap);
						}
						removeTraps.Clear();
					}
				}

				mExecutor.ClearTargets();
				yield return new WaitForSeconds(0.2f);
				
				mExecutor.energyLevel -= mCost;
				mExecutor.isIdle = true;
				
				if(mExecutor == sessionManager.playerCh) statistics.teleports++;
				else statistics.enemyTeleports++;
			}
			else mExecutor.PushPopup("Not possible", DamagePopup.PopupType.message);
		}
		yield return null;
	}
}
