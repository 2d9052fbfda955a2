/*
 * Throws one unit from the stack named like the weapon, at a character or a clicked cell, as a
 * coroutine. throwBomb picks the landing cell and checks height, range, stack and self-targeting.
 * It spends one unit, plays the throw animation and moves the landing to the first obstacle on a
 * level ray before starting the projectile in pool. BombExploded is the callback that grants EXP,
 * charges energy and restores idleness, so the executor stays busy until it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fabric.Answers;

public class ThrowBombAction : Action {

	private RaycastHit mHit;
	private Item mWeapon;

	public ThrowBombAction(GameCharacter executor, RaycastHit hit, Item weapon) : base(executor) {

		mHit = hit;
		mWeapon = weapon;
	}
	
	public override void Execute() {

		mExecutor.StartCoroutine(throwBomb());
	}

	public IEnumerator throwBomb() {

		int ammoIndex = mExecutor.GetAmmoIndex(mWeapon.itemName);
		
		bool abort = false;
		// Subtracting half the normal moves into the hit block, the reverse of trap placement, so
		// the floored y is that block's own level.
		Vector3 gp = mHit.point - (mHit.normal / 2);
		
		float walkableHeight = stageManager.currentRoomSet.walkableHeight;
		
		Vector3 targetPosition = new Vector3(Mathf.FloorToInt(gp.x) + 0.5f, Mathf.FloorToInt(gp.y), Mathf.FloorToInt(gp.z) + 0.5f);

		if(targetCharacter != null) {
			targetPosition = new Vector3(targetCharacter.transform.position.x, walkableHeight + 1, targetCharacter.transform.position.z);
		}
		else {
			// With walkableHeight 2, a gp.y of 2.5 floors to 2 and is raised to 3. A gp.y of 4.5
			// floors to 4 and aborts without a popup or any energy spent.
			if(targetPosition.y > walkableHeight + 1) {//Where the player throws at should not be too high
					abort = true;
			}
			else {
				targetPosition = new Vector3(targetPosition.x, walkableHeight + 1, targetPosition.z);
			}
		}
		
		if(!abort) {
			if(Vector3.Distance(mExecutor.transform.position, targetPosition) > inventory[ammoIndex].maxTargetSelectionDistance) {
				mExecutor.PushPopup("Too far", DamagePopup.PopupType.message);
				mExecutor.mNextAction = null;
				mExecutor.ClearTargets();
			}
			else if(inventory[ammoIndex].stackCount > 0 && targetCharacter != mExecutor) {
				//only throw if total hight is not toooo high.
				if(targetPosition.y < walkableHeight + 4 || targetCharacter != null) {
					mExecutor.isIdle = false;
					
					Item ammo = new Item();
					ammo.CreateFromString(inventory[ammoIndex].ToString());
					ammo.stackCount = 1;
					
					inventory[ammoIndex].stackCount -= 1;

					Player player = sessionManager.playerCh;
					if(inventory[ammoIndex].stackCount == 0) {
						inventory[ammoIndex] = null;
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
					
					//Look at position needed for accurate shot direction when moving
					Vector3 lookPosition = new Vector3(Mathf.Floor(targetPosition.x) + 0.5f, transform.position.y, Mathf.Floor(targetPosition.z) + 0.5f);
					transform.LookAt(lookPosition);

					// The final aim is read only after this 0.2-second wait, from the target's
					// node if it has one.
					animator.SetBool("ThrowingBomb", true);
					yield return new WaitForSeconds(0.2f);
					
					if(targetCharacter != null && targetCharacter.getCharacterNode() != null) targetPosition = targetCharacter.getCharacterNode().GetAimPosition();//this is x, y(actually always feet level), z
					Vector3 checkDir = (new Vector3(targetPosition.x, shotCheckPosition.transform.position.y, targetPosition.z) - shotCheckPosition.transform.position).normalized;
					RaycastHit checkHit;
					checkHit = new RaycastHit();
					// The ray reaches only as far as the target. If it first meets anything other
					// than the target, or the clicked collider when there is no target, the bomb
					// lands on the cell in front of that face.
					if (Physics.Raycast(shotCheckPosition.transform.position, checkDir, out checkHit, Vector3.Distance(shotCheckPosition.transform.position, targetPosition))) {
						if(checkHit.transform != ((targetCharacter != null) ? targetCharacter.transform : mHit.collider.transform)) {
							Vector3 cp = checkHit.point + (checkHit.normal / 2);
							targetPosition = new Vector3(Mathf.FloorToInt(cp.x) + 0.5f, Mathf.FloorToInt(cp.y), Mathf.FloorToInt(cp.z) + 0.5f);
						}
					}

					mExecutor.StartCoroutine(pool.ThrowBomb(mExecutor.transform.position, targetPosition, mExecutor, ammo, BombExploded));
				
					// The flag is reset as soon as the projectile coroutine starts, without
					// waiting for it to finish.
					animator.SetBool("ThrowingBomb", false);

					if(mExecutor == sessionManager.playerCh) statistics.rangedAttacks++;
					else statistics.enemyRangedAttacks++;
				}
			}
		}
	}

	/// <summary>
	/// Only here are the action cost charged and isIdle restored; both were held back when the
	/// throw began.
	/// </summary>
	public void BombExploded(float exp) {
		pool.sound.PlaySound(audioSource, pool.sound.bombExplodeSound);
		mExecutor.GetEXP(exp);
		mExecutor.ClearTargets();
		mExecutor.energyLevel -= mCost;
		mExecutor.isIdle = true;
	}
}
