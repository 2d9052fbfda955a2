/*
 * Fires a freezing wand bolt at a target. Execute starts shootFreezeProjectile on the executor,
 * which refuses the shot when it is out of range or lacks a charge. Otherwise it spends a charge,
 * starts the cast animation, waits 0.1 s, re-targets along a line-of-sight raycast and launches
 * the ice projectile. FreezeProjectileArrived freezes the target for wand.chainCount rounds
 * without damaging it, and after 0.5 s it pays the action cost and returns the executor to idle. A
 * frozen target always passes AttackAction's melee hit roll.
 */
using System;
using System.Collections;
using Random = UnityEngine.Random;
using UnityEngine;

public class FreezeShotAction : Action {
 
	/// <summary>
	/// The selection hit, used for the fallback aim and, when no character is set, to recognise the
	/// intended collider.
	/// </summary>
	private RaycastHit mHit;
	private Item mWand;
	
	public FreezeShotAction(GameCharacter executor, RaycastHit hit, Item wand) : base(executor)
	{
		mHit = hit;
		mWand = wand;
	}
	
	public override void Execute()
	{
		if(targetCharacter != null && !targetCharacter.isDead)
		{
			mExecutor.StartCoroutine(shootFreezeProjectile());
		}
	}
	
	public IEnumerator shootFreezeProjectile()
	{
		Vector3 targetPosition = mHit.point + (mHit.normal / 2);
		// Cell-centre snap of the hit point after pushing it half a unit off the surface; (2.2, 0,
		// 4.9) with an upward normal gives (2.5, 1, 4.5).
		targetPosition = new Vector3(Mathf.FloorToInt(targetPosition.x)+0.5f, Mathf.FloorToInt(targetPosition.y)+1, Mathf.FloorToInt(targetPosition.z)+0.5f);
		Vector3 launchPos = new Vector3(transform.position.x, stageManager.currentRoomSet.walkableHeight + 2, transform.position.z);
		
		if(!ReferenceEquals(targetCharacter, null))
		{
			Vector3 targetCharPos = targetCharacter.transform.position;
			targetPosition = targetCharPos;
			targetPosition = new Vector3(targetCharPos.x, targetCharPos.y+1, targetCharPos.z);
		}
		
		// A refused shot leaves the wand charge, isIdle and energy level unchanged, and the
		// coroutine ends without yielding.
		if(Vector3.Distance(launchPos, targetPosition) > mWand.maxTargetSelectionDistance)
		{
			mExecutor.PushPopup("Too far", DamagePopup.PopupType.message);
			mExecutor.mNextAction = null;
			mExecutor.ClearTargets();
		}
		else if(mWand.energy < mWand.maxEnergy / (mWand.maxCharges + (mExecutor.mageSetParts >= 3 ? 1 : 0)))
		{
			// A charge is maxEnergy / (maxCharges, plus 1 with three or more mage set parts). With
			// maxEnergy 90, maxCharges 3 and no bonus, a cast needs and spends 30.
			mExecutor.PushPopup("Not Charged", DamagePopup.PopupType.message);
			mExecutor.mNextAction = null;
			mExecutor.ClearTargets();
		}
		else
		{
			mExecutor.isIdle = false;			
			mWand.energy -= mWand.maxEnergy / (mWand.maxCharges + (mExecutor.mageSetParts >= 3 ? 1 : 0));
			
			Player player = sessionManager.playerCh;
			if(mExecutor == player)
			{
				//Quickly use the wand
				//Set wand focus to false
				if(!ReferenceEquals(player.useItemQuickSlot, null))
				{
					player.useItemQuickSlot.isFocused = false;
					player.useItemQuickSlot = null;
				}
				sessionManager.targetSelectionMode = false;
				//Selected item is kept in player for manual selection
				player.useItemSlot = null;
			}
			
			sessionManager.StopWalkAnimations();
			
			Vector3 lookPosition = new Vector3(Mathf.Floor(targetPosition.x)+0.5f, transform.position.y, Mathf.Floor(targetPosition.z)+0.5f);
			
			transform.LookAt(lookPosition);
			
			mExecutor.StartCoroutine(mExecutor.showCastAnim(mWand));
			// The short wait lets the cast animation begin before the line-of-sight check and the
			// launch.
			yield return new WaitForSeconds(0.1f);
			
			
			Vector3 checkDir = (targetPosition - shotCheckPosition.transform.position).normalized;
			RaycastHit checkHit = new RaycastHit();
			if(Physics.Raycast(shotCheckPosition.transform.position, checkDir, out checkHit, Vector3.Distance(shotCheckPosition.transform.position, targetPosition)))
			{
				// A character in the way replaces the target. Any other blocker stops the bolt at
				// the hit point and clears the target, which makes the arrival skip the freeze.
				if(checkHit.transform != (targetCharacter != null ? targetCharacter.transform : mHit.collider.transform))
				{
					//Check if we hit another character
					GameCharacter newTargetChar = (GameCharacter)checkHit.collider.gameObject.GetComponent("GameCharacter");
					if(newTargetChar != null)
					{
						//Target char is fine
						targetCharacter = newTargetChar;
						Vector3 targetCharPos = targetCharacter.transform.position;
						targetPosition = new Vector3(targetCharPos.x, targetCharPos.y + 1, targetCharPos.z);
					}
					else
					{
						//Just a wall
						targetPosition = checkHit.point;
						targetCharacter = null;
					}
				}
			}
			
			if(targetCharacter != null)
			{
				//Get aim center
				targetPosition = targetCharacter.getCharacterNode().GetAimPosition();
			}
			
			// The pool shows the ice ball and ice explosion, then calls FreezeProjectileArrived
			// when the bolt lands.
			mExecutor.StartCoroutine(pool.ShootMagicProjectile(launchPos, 
				targetPosition, 
				pool.particleEffects.iceBall,
				pool.particleEffects.iceExplosion,
				FreezeProjectileArrived, targetCharacter, mWand));
			
			//LevelStatistics
			if(mExecutor == sessionManager.playerCh)
			{
				//Increase player magic attack number
				statistics.magicAttacks += 1;	
			}
			else
			{
				//Increase enemy magic attack number
				statistics.enemyMagicAttacks += 1;	
			}
		}
	}
	
	public IEnumerator FreezeProjectileArrived(GameCharacter hitCharacter, Item wand, float gravity)
	{
		// Freezes only when the bolt reports a live hit, a target remains and that target isn't
		// the caster.
		if(hitCharacter && !ReferenceEquals(targetCharacter, null) && targetCharacter != mExecutor)
		{
			
			//LevelStatistics
			if(mExecutor == sessionManager.playerCh)
			{
				//Increase player magic hit number
				statistics.magicHits += 1;	
			}
			else
			{
				//Increase enemy magic hit number
				statistics.enemyMagicHits += 1;	
			}
			
			if(targetCharacter is Enemy)
			{
				((Enemy)targetCharacter).PullAggro();
			}
			
			// A target that is already frozen keeps its current freeze; no new one is started or
			// stacked.
			if(!targetCharacter.IsFreezed())
			{
				// The number of rounds comes from the wand's chainCount. The block is spawned on
				// hitCharacter, while the freeze goes to targetCharacter.
				targetCharacter.Freeze(wand.chainCount, pool.spawnFreezeBlock(hitCharacter));
			}
		}
		
		//Cleanup
		yield return new WaitForSeconds(0.5f);
		// Cleanup runs after the 0.5 s wait whether or not the freeze was applied.
		mExecutor.ClearTargets();
		//Attacking takes away "energy level"
		mExecutor.energyLevel -= Action.mCost;
		mExecutor.isIdle = true;
	}
}
