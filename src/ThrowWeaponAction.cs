/*
 * Throws one unit of a stacked ammo item at a clicked point or at the current target character, as
 * a coroutine run on the executor. throwWeapon snaps the aim to a cell, checks range and stock,
 * and takes one unit from the inventory. It then rolls the hit, re-aims at whatever the
 * line-of-sight ray actually meets, and hands the flight to pool.ThrowWeapon with WeaponThrown as
 * the callback. WeaponThrown applies damage on a hit or drops the ammo as loot, then charges
 * energy, frees the executor and counts the attack.
 */
using System.Collections;
using UnityEngine;

public class ThrowWeaponAction : Action
{
	private RaycastHit mHit;
	private Item mWeapon;
	
	public ThrowWeaponAction( GameCharacter executor, RaycastHit hit, Item weapon )
		:base( executor )
	{
		mHit = hit;
		mWeapon = weapon;
	}
	
	public override void Execute()
	{
		mExecutor.StartCoroutine(throwWeapon());
	}
	
	public IEnumerator throwWeapon()
	{
		bool abort = false;
		
		// Stepping half the normal off the hit point lands in the cell in front of the surface,
		// and flooring plus 0.5 centres the aim there. For example, point (3.2, 0, 4.9) with
		// normal (0, 0, -1) gives (3.2, 0, 4.4) and a target of (3.5, 0, 4.5).
		Vector3 p = mHit.point + mHit.normal / 2.0f;
		Vector3 targetPosition = new Vector3(
					Mathf.FloorToInt(p.x) + 0.5f,
					Mathf.FloorToInt(p.y),
					Mathf.FloorToInt(p.z) + 0.5f
			);
		
		
		if( ReferenceEquals(targetCharacter, null) ) 
		{
			// A throw at a point is refused when its cell lies more than one unit above the room's
			// walkable height.
			if (targetPosition.y > stageManager.currentRoomSet.walkableHeight + 1)
			{
				abort = true;
			}
		}
		else 
		{
			targetPosition = targetCharacter.transform.position;
		}
		
		if (abort == false)
		{
		
			// find ammo index
			int ammoIndex = mExecutor.GetAmmoIndex(mWeapon.itemName);
			
			// Range is measured from the launch point against the stack's
			// maxTargetSelectionDistance. When out of range, the queued action is dropped and
			// targets are cleared, and no ammo is spent.
			if (Vector3.Distance(mExecutor.shotLaunchPosition.transform.position, targetPosition) > inventory[ammoIndex].maxTargetSelectionDistance)
			{
				mExecutor.PushPopup("Too far", DamagePopup.PopupType.message);
				mExecutor.mNextAction = null;
				
				mExecutor.ClearTargets();
				
			}
			else if(inventory[ammoIndex].stackCount > 0 && targetCharacter != mExecutor)
			{
				// Reached only with ammo in stock and a target other than the executor; idle is
				// cleared here and set back in WeaponThrown.
				mExecutor.isIdle = false;
															
				//Ammo
				Item ammo = new Item();
				// The projectile is a new Item rebuilt from the stack's string form with a count
				// of 1, so it is a separate object from the stack it came from.
				ammo.CreateFromString(inventory[ammoIndex].ToString());
				ammo.stackCount = 1;
				
				inventory[ammoIndex].stackCount--;
				
				Player player = sessionManager.playerCh;
				// When the stack empties, its inventory slot is nulled and, for the player, the
				// use slot is emptied and its description cleared.
				if (inventory[ammoIndex].stackCount == 0)
				{
					inventory[ammoIndex] = null;
					
					if (mExecutor == player)
					{
						if (player.useItemSlot != null)
						{
							Item throwItem = player.useItemSlot.Replace(null);
							
							player.useItemSlot.ShowDescription(null);
						}
					}
					
				}
				
				// For the player, any focused quick slot and the use slot are released and target
				// selection ends, whether or not stock remains.
				if (mExecutor == player)
				{
					if (!ReferenceEquals(player.useItemQuickSlot, null))
					{
						player.useItemQuickSlot.isFocused = false;
						player.useItemQuickSlot = null;
					}
					
					player.useItemSlot = null;
					
					sessionManager.targetSelectionMode = false;
				}
				
				// hit or miss ?
				bool destroyArrow = false;
				// A throw starts as a miss; with a target the roll of 1..100 can turn it into a
				// hit, and a floor throw never misses.
				bool miss = true;
				if(  targetCharacter != null )
				{
					// Range(1, 101) excludes its upper bound for integers, so the roll is 1 to
					// 100; a hit chance of 70 hits on rolls 1 through 70.
					int attackChanceRoll = UnityEngine.Random.Range(1, 101);
					if (attackChanceRoll <= mExecutor.CalculateHitChance(ammo))
					{
						miss = false; 
					}
				}
				else
				{
					miss = false;
				}
				
				if (!ReferenceEquals(targetCharacter, null))
				{
					// if not miss calculate destroy ammo chance and set new target position
					if( miss == false )
					{
						// A hit aims at the target's character node and marks the ammo to be
						// consumed. A miss aims at pathAI.currentNode, and destroyArrow stays
						// false, so WeaponThrown drops the ammo as loot.
						targetPosition = targetCharacter.getCharacterNode().GetAimPosition();
						destroyArrow = true;
					}
					else 
					{
						targetPosition = targetCharacter.pathAI.currentNode.GetAimPosition();
					}
				}
				
				sessionManager.StopWalkAnimations();
				
				Vector3 lookPosition = new Vector3(Mathf.Floor(targetPosition.x) + 0.5f, mExecutor.transform.position.y, Mathf.Floor(targetPosition.z) + 0.5f);
				mExecutor.transform.LookAt(lookPosition);
							
				mExecutor.animator.SetBool("ThrowingShuriken", true);
				
				// The 0.2 second wait lets the throw animation start before the line of sight is
				// checked and the projectile launched.
				yield return new WaitForSeconds(0.2f);
								
				// The check ray runs level at the height of shotCheckPosition and is capped at the
				// ammo's range.
				Vector3 checkDir = (new Vector3(targetPosition.x, shotCheckPosition.transform.position.y, targetPosition.z) - shotCheckPosition.transform.position);
				RaycastHit checkHit = new RaycastHit();
				float distance = Vector3.Distance(shotCheckPosition.transform.position, targetPosition);
				distance = distance > ammo.maxTargetSelectionDistance ? ammo.maxTargetSelectionDistance : distance; 
				if (Physics.Raycast(shotCheckPosition.transform.position, checkDir, out checkHit, distance))
				{
					// If the ray first meets something other than the intended character, or the
					// collider clicked originally, the throw is redirected. A character found
					// there becomes the new target; otherwise the aim moves to the cell in front
					// of the obstacle, with no target and no consumption.
					if (checkHit.transform != (targetCharacter != null ? targetCharacter.transform : mHit.collider.transform))
					{
						// recalc target
						GameCharacter newTargetChar = (GameCharacter)checkHit.collider.gameObject.GetComponent("GameCharacter");
						if (newTargetChar != null)
						{
							targetCharacter = newTargetChar;
							
							Vector3 targetCharPos = targetCharacter.transform.position;
							targetPosition = new Vector3(targetCharPos.x, targetCharPos.y + 1.0f, targetCharPos.z);
						}
						else
						{
							Vector3 cp = checkHit.point + checkHit.normal / 2.0f;
							targetPosition = new Vector3(
								Mathf.FloorToInt(cp.x) + 0.5f, 
								Mathf.FloorToInt(cp.y), 
								Mathf.FloorToInt(cp.z) + 0.5f
							);
							targetCharacter = null;
							destroyArrow = false;
						}
					}
				}
				pool.sound.PlaySound(mExecutor.audioSource,pool.sound.throwShurikenSound);
				
				GameObject projectile = pool.GetAmmoModel(mWeapon.itemName) as GameObject;
				
				// Any remaining target, including one found by the check ray, is aimed at its
				// node's aim position, replacing the position set above; the earlier miss roll
				// still applies.
				if(  targetCharacter != null )
				{
					targetPosition = targetCharacter.getCharacterNode().GetAimPosition();
				}				
				
				// The throw animation flag is cleared right after the flight starts, not when the
				// projectile lands.
				mExecutor.StartCoroutine(pool.ThrowWeapon(mExecutor.shotLaunchPosition.transform.position, targetPosition, projectile, WeaponThrown, miss, destroyArrow, ammo, targetCharacter));
				
				mExecutor.animator.SetBool("ThrowingShuriken", false);
			}
		}
	}
	
	/// <summary>
	/// Called when the projectile arrives; the outcome follows only from the miss and destroyAmmo
	/// flags passed through pool.ThrowWeapon.
	/// </summary>
	private IEnumerator WeaponThrown(bool miss, bool destroyAmmo, Vector3 targetPosition, Item dropAmmo, GameCharacter hitCharacter)
	{
		// weapon hitted
		if (!miss && destroyAmmo)
		{
			// Damage is the ammo's maxDamage as a ranged attack, and any experience returned above
			// zero goes to the executor.
			if (hitCharacter != null && hitCharacter != mExecutor)
			{
				if (hitCharacter is Enemy) 
				{
					((Enemy)hitCharacter).PullAggro(); 
				}
				
				float exp = hitCharacter.GetAttacked(Action.RANGED_ATTACK, mExecutor, dropAmmo.maxDamage, false, false, false);
				if (exp > 0)
				{
					mExecutor.GetEXP(exp);
				}				
			}
		}
		else
		{
			// Any outcome other than a consumed hit, including a redirect onto an obstacle, drops
			// the ammo at the target cell 1.2 above walkable height and makes the executor rescan
			// for loot.
			if (miss)
			{
				mExecutor.PushPopup("Miss", DamagePopup.PopupType.message);
			}
			
			//spawn loot equal to weapon
            Vector3 spawnPosition = new Vector3(targetPosition.x, mExecutor.stageManager.currentRoomSet.walkableHeight + 1 + 0.2f, targetPosition.z);
            sessionManager.DropLoot(spawnPosition, dropAmmo,audioSource);
			mExecutor.scanForLoot = true;
		}
		
		mExecutor.animator.SetBool("Attacking", false);
		mExecutor.ClearTargets();
		
		// Energy is charged only here, after the projectile resolves, so a refused or out-of-range
		// throw costs nothing.
		mExecutor.energyLevel -= mCost;
		
		mExecutor.isIdle = true;
		
		if (hitCharacter != null)
		{
			hitCharacter.scanForLoot = true;
		}
		
		if (mExecutor == sessionManager.playerCh) {
			statistics.rangedAttacks++;
		}
		else {
			statistics.enemyRangedAttacks++;
		}
		
		yield return null;
	}
}
