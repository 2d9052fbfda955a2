/*
 * Fires a damaging wand bolt shown as a fireball. Execute starts shootMagicProjectile on the
 * executor, which refuses the shot when it is out of range or lacks a charge. Otherwise it spends
 * a charge, starts the cast animation, waits 0.1 s, re-targets along a line-of-sight raycast and
 * launches the projectile through the pool. MagicProjectileArrived deals wand damage that ignores
 * armor and grants any experience. It then pays the action cost and sets the executor idle at
 * once, without the 0.5 s pause that the freeze and chaining arrivals use.
 */
using System;
using System.Collections;
using Random = UnityEngine.Random;
using UnityEngine;

public class MagicProjectileAction : Action {
 
	/// <summary>
	/// The selection hit, used for the fallback aim and, when no character is set, to recognise the
	/// intended collider.
	/// </summary>
	private RaycastHit mHit;
	private Item mWand;
	
	public MagicProjectileAction(GameCharacter executor, RaycastHit hit, Item wand) : base(executor)
	{
		mHit = hit;
		mWand = wand;

	}
	
	public override void Execute()
	{
		if(targetCharacter != null && !targetCharacter.isDead)
		{
			mExecutor.StartCoroutine(shootMagicProjectile());
		}
	}
	
	public IEnumerator shootMagicProjectile()
	{
		Vector3 targetPosition = mHit.point + (mHit.normal / 2);
		// A hit point of (6.4, 0, 1.1) with normal (0, 0, -1) is pushed to (6.4, 0, 0.6) and snaps
		// to (6.5, 1, 0.5).
		targetPosition = new Vector3(Mathf.FloorToInt(targetPosition.x)+0.5f, Mathf.FloorToInt(targetPosition.y)+1, Mathf.FloorToInt(targetPosition.z)+0.5f);
		Vector3 launchPos = new Vector3(transform.position.x, stageManager.currentRoomSet.walkableHeight + 2, transform.position.z);
		
		if(!ReferenceEquals(targetCharacter, null))
		{
			Vector3 targetCharPos = targetCharacter.transform.position;
			targetPosition = targetCharPos;
			targetPosition = new Vector3(targetCharPos.x, targetCharPos.y+1, targetCharPos.z);
		}
		
		// Range runs from the launch point to the aim point and is checked before any raycast
		// re-targeting.
		if(Vector3.Distance(launchPos, targetPosition) > mWand.maxTargetSelectionDistance)
		{
			mExecutor.PushPopup("Too far", DamagePopup.PopupType.message);
			mExecutor.mNextAction = null;
			mExecutor.ClearTargets();
		}
		else if(mWand.energy < mWand.maxEnergy / (mWand.maxCharges + (mExecutor.mageSetParts >= 3 ? 1 : 0)))
		{
			// The wand lacks energy for one charge. With maxEnergy 60, maxCharges 2 and three mage
			// set parts, a charge is 60 / 3 = 20.
			mExecutor.PushPopup("Not Charged", DamagePopup.PopupType.message);
			mExecutor.mNextAction = null;
			mExecutor.ClearTargets();
		}
		else
		{
			// isIdle stays false until MagicProjectileArrived runs.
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
			// The short wait lets the cast animation begin before line of sight is checked.
			yield return new WaitForSeconds(0.1f);
			
			
			Vector3 checkDir = (targetPosition - shotCheckPosition.transform.position).normalized;
			RaycastHit checkHit = new RaycastHit();
			// The ray stops at the aim distance, so only colliders between the check point and the
			// aim count.
			if(Physics.Raycast(shotCheckPosition.transform.position, checkDir, out checkHit, Vector3.Distance(shotCheckPosition.transform.position, targetPosition)))
			{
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
						// With no target left, the arrival skips the damage but still frees the
						// executor.
						targetCharacter = null;
					}
				}
			}
			
			// Characters are aimed at their node's aim position instead of the one-unit-up point.
			if(targetCharacter != null)
			{
				//Get aim center
				targetPosition = targetCharacter.getCharacterNode().GetAimPosition();
			}
			
			// The pool shows the fireball and fire explosion, then reports the character it hit to
			// MagicProjectileArrived.
			mExecutor.StartCoroutine(pool.ShootMagicProjectile(launchPos, 
				targetPosition, 
				pool.particleEffects.fireball,
				pool.particleEffects.fireExplosion,
				MagicProjectileArrived, targetCharacter, mWand));
			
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
	
	public IEnumerator MagicProjectileArrived(GameCharacter hitCharacter, Item wand, float gravity)
	{
		if(hitCharacter && !ReferenceEquals(targetCharacter, null) && targetCharacter != mExecutor)
		{
			
			if(targetCharacter is Enemy)
			{
				((Enemy)targetCharacter).PullAggro();
			}
			
			float wandDamageBonus = Balancing.GetMagicDamageBonus(mExecutor.magicDamageSkill + mExecutor.getBonusMagicDamageSkillPoints());
			int wandDamage = (int) Random.Range(wand.minDamage + wandDamageBonus, wand.maxDamage + wandDamageBonus);
			// Damage lands on targetCharacter, which the raycast may have changed. It is the
			// wand's range plus the skill bonus, truncated; a range of 3 to 5 with a 0.5 bonus
			// rolls 3.5 to 5.5 and gives 3 to 5.
			float exp = targetCharacter.GetAttacked(Action.MAGIC_ATTACK, mExecutor, wandDamage, ignoreArmor: true);
			if(exp > 0)
			{
				mExecutor.GetEXP(exp);
			}
			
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
		}
		
		// Cleanup runs at once, even when the guard above fails.
		mExecutor.ClearTargets();
		mExecutor.energyLevel -= Action.mCost;
		mExecutor.isIdle = true;
		
		yield return null;
	}
}
