/*
 * Fires a wand bolt that chains between enemies. Execute starts shootChainingProjectile on the
 * executor, which refuses the shot when it is out of range or the wand lacks a charge. Otherwise
 * it spends a charge, turns toward the aim point, re-targets along a line-of-sight raycast and
 * launches the projectile. Each arrival runs ChainingProjectileArrived, which damages the struck
 * character and sends the next hop to the nearest enemy not yet in chainTargets. Only the hop that
 * finds no further enemy pays the action cost and sets the executor idle again.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class ChainingProjectileAction : Action
{
	/// <summary>
	/// The hit from target selection. Its point and normal give the fallback aim, and its collider
	/// marks the intended target when no character is set.
	/// </summary>
	private RaycastHit mHit;
	private Item mWand;
	/// <summary>
	/// Characters struck by this cast's chain; each one is hit once at most per instance.
	/// </summary>
	private List<GameCharacter> chainTargets;
	
	public ChainingProjectileAction(GameCharacter executor, RaycastHit hit, Item wand) : base(executor)
	{
		mHit = hit;
		mWand = wand;
		chainTargets = new List<GameCharacter>();
	}
	
	public override void Execute()
	{
		if(targetCharacter != null && !targetCharacter.isDead)
		{
			mExecutor.StartCoroutine(shootChainingProjectile());
		}
	}
	
	public IEnumerator shootChainingProjectile()
	{
		Vector3 targetPosition = mHit.point + (mHit.normal / 2);
		// Snaps the aim to the centre of the cell half a unit off the hit surface, one unit up. A
		// point of (3.7, 0, 5.2) with normal (0, 1, 0) becomes (3.5, 1, 5.5).
		targetPosition = new Vector3(Mathf.FloorToInt(targetPosition.x)+0.5f, Mathf.FloorToInt(targetPosition.y)+1, Mathf.FloorToInt(targetPosition.z)+0.5f);
		// The bolt leaves from the transform's x/z at walkable height plus 2, and the range check
		// below measures from this point.
		Vector3 launchPos = new Vector3(transform.position.x, stageManager.currentRoomSet.walkableHeight + 2, transform.position.z);
		
		if(!ReferenceEquals(targetCharacter, null))
		{
			Vector3 targetCharPos = targetCharacter.transform.position;
			targetPosition = targetCharPos;
			// A selected character overrides the cell aim with its own position one unit up.
			targetPosition = new Vector3(targetCharPos.x, targetCharPos.y+1, targetCharPos.z);
		}
		
		// A refused shot changes neither the wand's energy nor isIdle, and it costs no energy
		// level.
		if(Vector3.Distance(launchPos, targetPosition) > mWand.maxTargetSelectionDistance)
		{
			mExecutor.PushPopup("Too far", DamagePopup.PopupType.message);
			mExecutor.mNextAction = null;
			mExecutor.ClearTargets();
		}
		else if(mWand.energy < mWand.maxEnergy / (mWand.maxCharges + (mExecutor.mageSetParts >= 3 ? 1 : 0)))
		{
			// One charge is maxEnergy divided by maxCharges, plus one extra slice when the caster
			// has three or more mage set parts. With maxEnergy 100, maxCharges 4 and the set
			// bonus, a charge is 100 / 5 = 20, so 19 energy is refused.
			mExecutor.PushPopup("Not Charged", DamagePopup.PopupType.message);
			mExecutor.mNextAction = null;
			mExecutor.ClearTargets();
		}
		else
		{
			mExecutor.isIdle = false;			
			// The same slice used in the check is subtracted, so a charge is spent only when that
			// much energy is available.
			mWand.energy -= mWand.maxEnergy / (mWand.maxCharges + (mExecutor.mageSetParts >= 3 ? 1 : 0));
			
			Player player = sessionManager.playerCh;
			// For the player, committing the cast here ends quick-slot focus and target selection
			// mode.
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
			
			// Looks at the centre of the aim cell at the caster's own height, so the turn stays
			// horizontal.
			transform.LookAt(lookPosition);
			
			// The cast animation runs alongside; this method doesn't wait for it before the
			// raycast.
			mExecutor.StartCoroutine(mExecutor.showCastAnim(mWand));
			
			Vector3 checkDir = (targetPosition - shotCheckPosition.transform.position).normalized;
			RaycastHit checkHit = new RaycastHit();
			// Line of sight from shotCheckPosition, capped at the distance to the aim point, so
			// only something in between or the target itself can be hit.
			if(Physics.Raycast(shotCheckPosition.transform.position, checkDir, out checkHit, Vector3.Distance(shotCheckPosition.transform.position, targetPosition)))
			{
				// When the first collider hit isn't the intended target, a character standing in
				// the way becomes the new target. Any other collider stops the bolt at that point
				// and leaves no target.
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
						// With no target left, ChainingProjectileArrived skips the damage and goes
						// straight to cleanup, so the cost is still paid and the executor still
						// returns to idle.
						targetCharacter = null;
					}
				}
			}
			
			// Characters are aimed at their node's aim position, not at the one-unit-up point used
			// for range and facing.
			if(targetCharacter != null)
			{
				//Get aim center
				targetPosition = targetCharacter.getCharacterNode().GetAimPosition();
			}
			
			// The pool passes the character it hit to ChainingProjectileArrived. The statistics
			// below count the cast, not the hits.
			mExecutor.StartCoroutine(pool.shootChainingProjectile(launchPos, targetPosition, ChainingProjectileArrived, targetCharacter, mWand));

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

            yield return null;
		}
	}
	
	/// <summary>
	/// Runs once per hop. The guard tests targetCharacter, which stays the cast's first target
	/// rather than the current hop's.
	/// </summary>
	public IEnumerator ChainingProjectileArrived(GameCharacter hitCharacter, Item wand, float gravity)
	{
		bool endOfChain = true;
		
		if(hitCharacter && !ReferenceEquals(targetCharacter, null) && targetCharacter != mExecutor)
		{
			chainTargets.Add(hitCharacter);
			
			if(hitCharacter is Enemy)
			{
				((Enemy)hitCharacter).PullAggro();
			}
			
			/************************************************
			 * Do damage on first hit
			 * *************************************************/
			float wandDamageBonus = Balancing.GetMagicDamageBonus(mExecutor.magicDamageSkill + mExecutor.getBonusMagicDamageSkillPoints());
			// Damage is the wand's range shifted by the skill bonus and truncated by the int cast.
			// A range of 4 to 8 with a 1.5 bonus rolls between 5.5 and 9.5, and a roll of 7.9
			// becomes 7.
			int wandDamage = (int) Random.Range(wand.minDamage + wandDamageBonus, wand.maxDamage + wandDamageBonus);
			float exp = hitCharacter.GetAttacked(Action.MAGIC_ATTACK, mExecutor, wandDamage, ignoreArmor: true);
			if(exp > 0)
			{
				mExecutor.GetEXP(exp);
			}
			
			Vector3 chainCenter = hitCharacter.transform.position;

			//find next target
			GameCharacter nearestTarget = null;
			// Starting one above the radius lets any enemy inside the radius win, and closer unhit
			// enemies replace farther ones.
			float nearestTargetDistance = wand.radius + 1;
			
			//Check all characters for next target
			foreach(GameCharacter character in sessionManager.characters)
			{
				float distanceToCenter = Vector3.Distance(character.transform.position, chainCenter);
				if(character is Enemy && distanceToCenter <= wand.radius)
				{		
					if(!chainTargets.Contains(character) && distanceToCenter < nearestTargetDistance)
					{
						nearestTarget = character;
						nearestTargetDistance = distanceToCenter;
					}
				}
			}
			
			// Every hop that passes the guard also records one magic hit below, so a chain through
			// three enemies counts three hits.
			if(!ReferenceEquals(nearestTarget, null))
			{
				// The next hop re-enters this method from the struck character's position, so
				// endOfChain is false and cleanup waits for the last hop.
				mExecutor.StartCoroutine(pool.shootChainingProjectile(chainCenter, nearestTarget.transform.position, ChainingProjectileArrived, nearestTarget, wand));
				endOfChain = false;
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
		
		// Reached on the last hop, or when the guard fails. It waits 0.5 s, then pays Action.mCost
		// and frees the executor, once per cast.
		if(endOfChain)
		{
			//Cleanup
			yield return new WaitForSeconds(0.5f);
			mExecutor.ClearTargets();
			//Attacking takes away "energy level"
			mExecutor.energyLevel -= Action.mCost;
			mExecutor.isIdle = true;
		}
		
		yield return null;
	}
}
