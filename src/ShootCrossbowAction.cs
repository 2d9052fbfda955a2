/*
 * Fires a crossbow bolt at the executor's target character as a coroutine and settles the turn in
 * a callback. Execute starts nothing unless the target exists and is alive. shootCrossbow checks
 * ammo and range, spends one bolt and rolls to hit. It then re-aims at whatever a level
 * line-of-sight ray meets first and starts the projectile in pool with CrossBowShotFired as its
 * callback. Energy and idleness are settled only in that callback.
 */
using System;
using UnityEngine;
using Fabric.Answers;
using System.Collections;

public class ShootCrossbowAction : Action {

	public ShootCrossbowAction(GameCharacter executor) : base(executor) {
	}
	
	public override void Execute() {

		if(targetCharacter != null && !targetCharacter.isDead) {
			mExecutor.StartCoroutine(shootCrossbow());
		}
	}

	public IEnumerator shootCrossbow() {

		// An index of -1 means no slot holds crossbow ammo; that and an empty stack both end the
		// action with a popup and no energy spent.
		int ammoIndex = mExecutor.GetAmmoIndex(pool.CROSSBOW_AMMO_NAME);
		if(ammoIndex == -1 || inventory[ammoIndex].stackCount <= 0) {
			mExecutor.PushPopup("No ammo", DamagePopup.PopupType.message);
			mExecutor.ClearTargets();
			mExecutor.isIdle = true;
		}
		else {
			float distanceToTargetCharacter = Vector3.Distance(transform.position, targetCharacter.transform.position);

			if (distanceToTargetCharacter <= mExecutor.equippedWeapon.maxTargetSelectionDistance) {
				
				mExecutor.isIdle = false;

				mExecutor.pathAI.SetIdle(true);
				mExecutor.animator.SetFloat("Speed",0f);
				mExecutor.animator.SetBool("Attacking", true);
				
				Item ammo = new Item();
				ammo.CreateFromString(inventory[ammoIndex].ToString());
				ammo.stackCount = 1;
				
				inventory[ammoIndex].stackCount -= 1;
				if(inventory[ammoIndex].stackCount == 0) {
					inventory[ammoIndex] = null;
				}
				
				bool destroyArrow = true;
				bool miss = true;

				// Integer Range(1, 101) yields 1 to 100, so a hit chance of 75 hits on rolls 1 to
				// 75, three times in four.
				int attackChanceRoll = UnityEngine.Random.Range(1,101);
				
				if(attackChanceRoll <= mExecutor.CalculateHitChance()) {
					miss = false;
				}

				Vector3 targetPosition = targetCharacter.transform.position;
				
				Vector3 lookPosition = new Vector3(Mathf.Floor(targetPosition.x) + 0.5f, transform.position.y, Mathf.Floor(targetPosition.z) + 0.5f);
				transform.LookAt(lookPosition);
				
				// The ray stays level at the check point's height and aims at the target's x and
				// z.
				Vector3 checkDir = new Vector3(targetPosition.x, shotCheckPosition.transform.position.y, targetPosition.z) - shotCheckPosition.transform.position;
				
				RaycastHit hit;
				hit = new RaycastHit();
				if (Physics.Raycast(shotCheckPosition.transform.position, checkDir, out hit, 1000)) {
					// If another character is hit first, it becomes the target and keeps the same
					// hit roll. Any other object makes the bolt land in front of that face,
					// counted as neither a miss nor destroyed, so the callback drops it as loot. A
					// ray that meets nothing keeps the original target.
					if(hit.transform != targetCharacter.transform) {
						
						GameCharacter newTargetChar = (GameCharacter)hit.collider.gameObject.GetComponent("GameCharacter");
						if(newTargetChar != null) {
							targetCharacter = newTargetChar;
							Vector3 targetCharPos = targetCharacter.transform.position;
							targetPosition = new Vector3(targetCharPos.x, targetCharPos.y + 1, targetCharPos.z);
						}
						else {
							Vector3 gp = hit.point + (hit.normal / 2);
							targetPosition = new Vector3(Mathf.FloorToInt(gp.x) + 0.5f, Mathf.FloorToInt(gp.y) + 0.2f, Mathf.FloorToInt(gp.z) + 0.5f);
							destroyArrow = false;
							targetCharacter = null;
							mExecutor.ClearTargets();
							miss = false;
						}
					}
				}
				
				sessionManager.StopWalkAnimations();
				
				pool.sound.PlaySound(audioSource, pool.sound.shootCrossbowSound);
				
				if(targetCharacter != null) targetPosition = targetCharacter.getCharacterNode().GetAimPosition();//this is x, y(actually always feet level), z
				mExecutor.StartCoroutine(pool.ShootCrossBow(shotLaunchPosition.transform.position, targetPosition, CrossBowShotFired, miss, destroyArrow, ItemFactory.GetCrossbowArrow(1), targetCharacter));

				if(mExecutor == sessionManager.playerCh) statistics.rangedAttacks++;
				else statistics.enemyRangedAttacks++;
			}
			else {
				// Being out of range leaves isIdle unchanged and charges no energy.
				mExecutor.PushPopup("Too far", DamagePopup.PopupType.message);
				mExecutor.mNextAction = null;
				mExecutor.ClearTargets();
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// A hit on another character deals damage and may award EXP. A miss or a kept bolt drops
	/// dropAmmo at the landing cell. A hit with no character, or on the executor, does neither.
	/// Every path then waits 0.3 seconds and charges the action cost plus any weapon energy drain.
	/// </summary>
	private IEnumerator CrossBowShotFired(bool miss, bool destroyAmmo, Vector3 targetPosition, Item dropAmmo, GameCharacter hitCharacter) {
		
		SessionManager sessionManager = mExecutor.sessionManager;
		
		if(!miss && destroyAmmo) {
			if(hitCharacter != null && hitCharacter != mExecutor) {
				
				if(hitCharacter is Enemy) {
					((Enemy)hitCharacter).PullAggro();
				}

				// The float roll is cut to an int, so MaxDamage itself comes only from a roll of
				// exactly the maximum.
				float exp = hitCharacter.GetAttackedByCrossbow(mExecutor, (int)UnityEngine.Random.Range(mExecutor.CalculateMinDamage(), mExecutor.CalculateMaxDamage()));
				if(exp > 0) mExecutor.GetEXP(exp);
			}
		}
		else {
			
			if(miss) mExecutor.PushPopup("Miss", DamagePopup.PopupType.message);
			
			// This snaps to the cell centre just above the floor, so (4.3, 2.0, 7.8) with
			// walkableHeight 0 drops at (4.5, 1.2, 7.5).
			Vector3 spawnPosition = new Vector3(Mathf.FloorToInt(targetPosition.x) + 0.5f, mExecutor.stageManager.currentRoomSet.walkableHeight + 1 + 0.2f, Mathf.FloorToInt(targetPosition.z) + 0.5f);
			sessionManager.DropLoot(spawnPosition, dropAmmo, mExecutor.audioSource);
			mExecutor.scanForLoot = true;
		}		

		mExecutor.animator.SetBool("Attacking", false);
		yield return new WaitForSeconds(0.3f);
		
		mExecutor.ClearTargets();
		mExecutor.mNextAction = null;
		
		mExecutor.energyLevel -= mCost;
		mExecutor.energyLevel -= (mExecutor.equippedWeapon != null) ? mExecutor.equippedWeapon.energyDrain : 0;
		mExecutor.isIdle = true;
		
		if(hitCharacter != null) hitCharacter.scanForLoot = true;
	}
}
