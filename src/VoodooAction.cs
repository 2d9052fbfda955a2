/*
 * Uses one voodoo doll on the current target character, as a coroutine on the executor. The doll
 * needs a target within its range and a ray that lands on that target. Otherwise a popup is shown,
 * the queued action is dropped and targets are cleared, and the doll is kept. On success, one doll
 * leaves the stack and an effect spawns under the target; after one second, poison or weakness is
 * applied, then aggro, energy and idle state are settled and the effect is removed.
 */
using System.Collections;
using UnityEngine;

public class VoodooAction : Action
{
	private Item mDoll;
	
	public VoodooAction( GameCharacter executor, Item doll )
		:base( executor )
	{
		mDoll = doll;
	}
	
	public override void Execute()
	{
		mExecutor.StartCoroutine(CastEffect());
	}
		
	public IEnumerator CastEffect()
	{
		
		
		if (targetCharacter != null)
		{
			
			Vector3 targetPosition = targetCharacter.transform.position;
			
			sessionManager.StopWalkAnimations();
			
			Vector3 lookPosition = new Vector3(Mathf.Floor(targetPosition.x) + 0.5f, transform.position.y, Mathf.Floor(targetPosition.z) + 0.5f);
			transform.LookAt(lookPosition);
			
			// check if target is within range
			float distanceToTarget = Vector3.Distance(shotCheckPosition.transform.position, targetPosition);
			// Distance runs from shotCheckPosition to the target's pivot; the ray below reaches
			// the full doll range, so this test is what limits reach.
			if (distanceToTarget <= mDoll.maxTargetSelectionDistance)
			{
				// check if anything is in the way to to mis-target
				Vector3 checkDir = (targetPosition - shotCheckPosition.transform.position).normalized;
				RaycastHit checkHit = new RaycastHit();
				// The ray must reach the target itself; an obstacle, or nothing hit, makes the cast not possible.
				if (Physics.Raycast(shotCheckPosition.transform.position, checkDir, out checkHit, mDoll.maxTargetSelectionDistance) && checkHit.transform == targetCharacter.transform)
				{
					mExecutor.isIdle = false;
					
					// remove voodoo doll from inventory
					int ammoIndex = mExecutor.GetAmmoIndex(mDoll.itemName);
					inventory[ammoIndex].stackCount--;
					Player player = sessionManager.playerCh;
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
					
					// cast the spell 
					targetPosition = new Vector3(targetCharacter.transform.position.x, stageManager.currentRoomSet.walkableHeight + 1, targetCharacter.transform.position.z);
					GameObject effect = null;
					// Only POISON and WEAKNESS apply anything; another specialType still consumes
					// the doll, pulls aggro and costs energy, without the one-second wait.
					if (mDoll.specialType == Item.POISON)
					{					
						effect = (GameObject)Object.Instantiate(pool.particleEffects.GetPoisonEffect(), targetPosition, Quaternion.identity);
					
						yield return new WaitForSeconds(1.0f);
						
						// Strength is maxDamage plus the bonus from the executor's magic skill and
						// bonus points, rounded; maxDamage 4 with a bonus of 1.6 gives 6.
						// chainCount is passed as the first argument.
						float wandDamageBonus = Balancing.GetMagicDamageBonus(mExecutor.magicDamageSkill + mExecutor.getBonusMagicDamageSkillPoints());
						targetCharacter.Poison(mDoll.chainCount, Mathf.RoundToInt(mDoll.maxDamage + wandDamageBonus));
					}
					else if (mDoll.specialType == Item.WEAKNESS)
					{
						effect = (GameObject)Object.Instantiate(pool.particleEffects.GetWeaknessEffect(), targetPosition, Quaternion.identity);
					
						yield return new WaitForSeconds(1.0f);
						
						float wandDamageBonus = Balancing.GetMagicDamageBonus(mExecutor.magicDamageSkill + mExecutor.getBonusMagicDamageSkillPoints());
						targetCharacter.Weaken(mDoll.chainCount, Mathf.RoundToInt(mDoll.maxDamage + wandDamageBonus));
					}
					
					
					if (targetCharacter is Enemy) 
					{
						((Enemy)targetCharacter).PullAggro(); 
					}
					
					mExecutor.ClearTargets();
					
					// Energy is charged and idle is restored 0.3 seconds after the effect applies,
					// and the effect object is destroyed 0.3 seconds after that.
					yield return new WaitForSeconds(0.3f);
					
					mExecutor.energyLevel -= mCost;
					
					mExecutor.isIdle = true;
					
					yield return new WaitForSeconds(0.3f);
					
					if (effect != null) {
						Object.Destroy(effect);
					}
					
					if (mExecutor == sessionManager.playerCh) {
						statistics.vodooHits++;
					}
					else {
						statistics.enemyVodooHits++;
					}
				}
				else
				{
					mExecutor.PushPopup("Not possible", DamagePopup.PopupType.message);
					mExecutor.mNextAction = null;
					mExecutor.ClearTargets();
				}
			}
			else
			{
				mExecutor.PushPopup("Too far", DamagePopup.PopupType.message);
				mExecutor.mNextAction = null;
				mExecutor.ClearTargets();
			}
		}
		else
		{
			mExecutor.PushPopup("Not possible", DamagePopup.PopupType.message);
			mExecutor.mNextAction = null;
			mExecutor.ClearTargets();
		}
		yield return null;
	}
}
