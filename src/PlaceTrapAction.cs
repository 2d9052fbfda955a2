/*
 * Places one unit of a trap stack on the floor cell in front of a raycast hit, as a coroutine on
 * the executor. After a range check it splits one unit off the inventory slot. When the stack runs
 * out it clears the slot and the player's use-item UI. It then starts the sessionManager placement
 * while the throw animation plays. Energy is charged and the executor made idle only after both
 * waits. An empty stack does nothing and spends no energy.
 */
using System;
using UnityEngine;
using Fabric.Answers;
using System.Collections;
using System.Collections.Generic;

public class PlaceTrapAction : Action {

	private RaycastHit mHit;
	private int mAmmoIndex;

	public PlaceTrapAction(GameCharacter executor, RaycastHit hit, int ammoIndex) : base(executor) {

		mHit = hit;
		mAmmoIndex = ammoIndex;
	}
	
	public override void Execute() {

		mExecutor.StartCoroutine(PlaceTrap());
	}

	public IEnumerator PlaceTrap() {

		// Half the normal moves the point out of the hit face, so a hit at (3.7, 0.0, 5.2) with
		// normal (0, 1, 0) gives gp (3.7, 0.5, 5.2) and a target of (3, walkableHeight + 1, 5).
		Vector3 gp = mHit.point + (mHit.normal / 2);
		Vector3 targetPosition = new Vector3(Mathf.FloorToInt(gp.x), stageManager.currentRoomSet.walkableHeight + 1, Mathf.FloorToInt(gp.z));
		
		if(Vector3.Distance(mExecutor.transform.position, targetPosition) > inventory[mAmmoIndex].maxTargetSelectionDistance) {
			mExecutor.PushPopup("Too far", DamagePopup.PopupType.message);
			mExecutor.mNextAction = null;
			mExecutor.ClearTargets();
		}
		else if(inventory[mAmmoIndex].stackCount > 0) {
			mExecutor.isIdle = false;
			
			// The placed trap is a new Item built from the slot item's string form, with its count
			// set to 1 however large the stack is.
			Item ammo = new Item();
			ammo.CreateFromString(inventory[mAmmoIndex].ToString());
			ammo.stackCount = 1;
			
			inventory[mAmmoIndex].stackCount -= 1;
			
			Player player = sessionManager.playerCh;
			if(inventory[mAmmoIndex].stackCount == 0) {
				inventory[mAmmoIndex] = null;
				if(mExecutor == player) if(player.useItemSlot != null) {
						Item throwItem = player.useItemSlot.Replace(null);
						player.useItemSlot.ShowDescription(null);
				}
			}
			if(mExecutor == player) {
				//Removes "focus" outline
				if(player.useItemQuickSlot != null) {
					player.useItemQuickSlot.isFocused = false;
					player.useItemQuickSlot = null;
				}
				player.useItemSlot = null;
				sessionManager.targetSelectionMode = false;
			}
			
			sessionManager.StopWalkAnimations();
			
			// Adding 0.5 turns the executor toward the cell centre rather than its corner, at its
			// own height so it only turns about the vertical axis.
			Vector3 lookPosition = new Vector3(Mathf.Floor(targetPosition.x) + 0.5f, mExecutor.transform.position.y, Mathf.Floor(targetPosition.z) + 0.5f);
			mExecutor.transform.LookAt(lookPosition);

			mExecutor.animator.SetBool("ThrowingBomb", true);
			
			// The placement runs as its own coroutine; the animation flag is set back after the
			// first wait, and the waits below pace the turn.
			mExecutor.StartCoroutine(sessionManager.PlaceTrap(targetPosition, ammo));
			
			yield return new WaitForSeconds(0.5f);

			mExecutor.animator.SetBool("ThrowingBomb", false);
			
			mExecutor.ClearTargets();
			
			yield return new WaitForSeconds(0.3f);
			
			mExecutor.energyLevel -= mCost;
			mExecutor.isIdle = true;
			
			if(mExecutor == sessionManager.playerCh) statistics.trapsPlaced++;
			else statistics.enemyTrapsPlaced++;
		}
	}
	
}
