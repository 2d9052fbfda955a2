/*
 * Resolves one character's melee attack on its target over time. Execute turns toward the target
 * and rolls hit or miss, then starts delayedAttack on the executor. After attackDelay,
 * delayedAttack applies a miss, melee damage or the weapon's legendary effect. A lightning effect
 * hands the end of the attack to ChainLightning, which hops between nearby enemies and does the
 * final cleanup and energy cost in place of delayedAttack. chainTargets is shared by those hops,
 * so a character is struck once at most per attack.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class AttackAction : Action
{
	/// <summary>
	/// Characters already struck by this action's lightning chain. Entries are only added, so the
	/// nearest-enemy search skips anyone hit earlier by the same instance.
	/// </summary>
	private List<GameCharacter> chainTargets;
	
	public AttackAction(GameCharacter executor) : base(executor)
	{
		chainTargets = new List<GameCharacter>();
	}
	
	public override void Execute()
	{
		if(targetCharacter != null && !targetCharacter.isDead)
		{
			mExecutor.isIdle = false;
			mExecutor.pathAI.SetIdle(true);
			Vector3 targetPos = targetCharacter.transform.position;
			// Faces the centre of the target's grid cell at the executor's own height, so the turn
			// is horizontal only; a target at (3.8, 0, 7.2) gives (3.5, y, 7.5).
			Vector3 charPos = new Vector3(Mathf.Floor(targetPos.x)+0.5f, mExecutor.transform.position.y, Mathf.Floor(targetPos.z)+0.5f);
			mExecutor.transform.LookAt(charPos);
			
			// Integer roll from 1 to 100 inclusive. The hit lands when roll <= hitChance, so a hit
			// chance of 75 succeeds on rolls 1 to 75.
			int random = UnityEngine.Random.Range(1, 101);
			
			float hitChance = mExecutor.CalculateHitChance();
			
			if(targetCharacter.IsFreezed())
			{
				// Every roll of 1 to 100 is <= 100, so a frozen target cannot be missed.
				hitChance = 100;
			}
			
			//LevelStatistics
			if(mExecutor == sessionManager.playerCh)
			{
				//Increase player melee attack number
				statistics.meleeAttacks++;	
			}
			else
			{
				//Increase enemy melee attack number
				statistics.enemyMeleeAttacks++;	
			}
			
			// Hit or miss is settled now, but damage, effects and the energy cost all wait inside
			// the coroutine, which runs on the executor.
			mExecutor.StartCoroutine(delayedAttack(mExecutor.attackDelay, random <= hitChance));
		}
	}
	
	public IEnumerator delayedAttack(float delay, bool success)
	{
		targetCharacter.forgetPath = true;
		// Damage is rolled before the delay, from the executor's minimum and maximum, and rounded
		// to a whole number.
		int baseDamage = Mathf.RoundToInt(UnityEngine.Random.Range(mExecutor.CalculateMinDamage(), mExecutor.CalculateMaxDamage()));

		//Pirat boots/hat bonus
		bool critical = false;
		bool chaining = false;
		// ignoreArmor is never set to true in this coroutine, so every hit applied here passes
		// false for it.
		bool ignoreArmor = false;
		// With four or more set parts, a second 1 to 100 roll against the crit chance multiplies
		// the damage; 12 damage with a multiplier of 1.5 would round to 18.
		if(mExecutor.rougeSetParts >= 4)
		{
			critical = UnityEngine.Random.Range(1, 101) <= Balancing.GetRougeCritChance();
			if(critical)
			{
				baseDamage = Mathf.RoundToInt(baseDamage * Balancing.GetRougeCritMultiplier());
			}
		}
		
		sessionManager.StopWalkAnimations();
		
		if(mExecutor.animator != null)
		{
			mExecutor.animator.SetBool("Attacking", true);
		}
		// The Attacking bool stays set for the whole delay and is cleared only after the outcome
		// is applied.
		yield return new WaitForSeconds(delay);
		
		if(success)
		{
			float exp = 0.0f;
			
			//Check if chainattack (second magic effect)
			if(mExecutor.equippedWeapon != null && mExecutor.equippedWeapon.rarity == Item.LEGENDARY && mExecutor.equippedWeapon.legendaryEffect != Item.NO_EFFECT && 
			   mExecutor.equippedWeapon.legendaryEffectChance > UnityEngine.Random.Range(0, 101))
			{
				// Reached when legendaryEffectChance is above an integer roll of 0 to 100; a
				// chance of 30 fires on rolls 0 to 29, which is 30 of 101 outcomes.
				float strength = mExecutor.equippedWeapon.legendaryEffectStrength;
				int rounds = mExecutor.equippedWeapon.legendaryEffectRounds;
				
				switch (mExecutor.equippedWeapon.legendaryEffect)
				{
					
				case Item.FIREBALL:
					pool.ShowFireEffect(new Vector3(targetCharacter.transform.position.x, 1.5f, targetCharacter.transform.position.z));
					// The weapon's effect strength is added as flat damage on top of the base,
					// which may already be crit-multiplied. The fifth argument here is false even
					// when critical is true.
					exp = targetCharacter.GetAttacked(Action.MAGIC_ATTACK, mExecutor, baseDamage + strength, ignoreArmor, false, true);
					break;
				case Item.FREEZE:
					// The freeze is started before the damage lands, and this hit still carries
					// the crit flag.
					targetCharacter.Freeze(rounds, pool.spawnFreezeBlock(targetCharacter));
					exp = targetCharacter.GetAttacked(Action.MAGIC_ATTACK, mExecutor, baseDamage, ignoreArmor, critical);
					break;
				case Item.LIGHTNING:
					// Chaining deals no damage here; ChainLightning does it when the projectile
					// arrives, and its last hop pays the cost and resets idle. Exp stays 0 in this branch.
					chaining = true;
					mExecutor.StartCoroutine(pool.shootChainingProjectile(mExecutor.shotLaunchPosition.transform.position, new Vector3(targetCharacter.transform.position.x, 1.5f, targetCharacter.transform.position.z),  ChainLightning, targetCharacter, mExecutor.equippedWeapon));
					break;
				}
			}
			else
			
			{
				exp = targetCharacter.GetAttacked(Action.MELEE_ATTACK, mExecutor, baseDamage, ignoreArmor, critical);
			}
			
			if(exp > 0)
			{
				mExecutor.GetEXP(exp);
			}
		}
		else
		{
			// A miss still pays Action.mCost below and can still drain weapon energy.
			mExecutor.PushPopup("Miss", DamagePopup.PopupType.message);
			mExecutor.PlaySound(mExecutor.missSound);
		}
		
		if(mExecutor.animator != null)
		{
			mExecutor.animator.SetBool("Attacking", false);
		}
		yield return new WaitForSeconds(0.4f);
		if(!chaining)
		{
			mExecutor.ClearTargets();
			mExecutor.isIdle = true;
			
			//Attacking takes away "energy level"
			mExecutor.energyLevel -= Action.mCost;
		}
		// energyDrain is charged after every attack while rageSpeedBonus is 0, whether the attack
		// hit, missed or started a chain. Without a weapon the drain is 0.
		if(mExecutor.rageSpeedBonus == 0)
		{
			mExecutor.energyLevel -= (mExecutor.equippedWeapon != null ? mExecutor.equippedWeapon.energyDrain : 0);
		}
	}
	
	/// <summary>
	/// The pool calls this when a chain projectile lands on hitCharacter. Each call damages that
	/// character and then either launches the next hop, which calls back here, or ends the chain.
	/// </summary>
	public IEnumerator ChainLightning(GameCharacter hitCharacter, Item wand, float gravity)
	{
		bool endOfChain = true;
		
		// The chain goes on only while hitCharacter still exists (Unity's bool conversion), a
		// target is set and the target isn't the attacker. Otherwise it falls straight through to
		// cleanup.
		if(hitCharacter && !ReferenceEquals(targetCharacter, null) && targetCharacter != mExecutor)
		{
			chainTargets.Add(hitCharacter);
			if(targetCharacter is Enemy)
			{
				((Enemy)targetCharacter).PullAggro();
			}
			
			/************************************************
			 * Do damage on first hit
			 * *************************************************/
			int baseDamage = Mathf.RoundToInt(UnityEngine.Random.Range(mExecutor.CalculateMinDamage(), mExecutor.CalculateMaxDamage()));
			// Every hop, the first included, rolls fresh weapon damage and ignores armor.
			float exp = hitCharacter.GetAttacked(Action.MAGIC_ATTACK, mExecutor, baseDamage, ignoreArmor: true);
			if(exp > 0)
			{
				mExecutor.GetEXP(exp);
			}
			
			Vector3 chainCenter = hitCharacter.transform.position;
			
			//find next target
			GameCharacter nearestTarget = null;
			// Starting one above the radius lets any enemy inside the radius win the first
			// comparison. With radius 3 and unhit enemies at 1.2 and 2.5, the one at 1.2 is
			// picked; an enemy at 3.5 is ignored.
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
			
			if(!ReferenceEquals(nearestTarget, null))
			{
				// The next hop starts from the struck character's position and re-enters this
				// method when it arrives. endOfChain is therefore false here, and cleanup runs
				// once, on the last hop.
				mExecutor.StartCoroutine(pool.shootChainingProjectile(chainCenter, nearestTarget.transform.position, ChainLightning, nearestTarget, wand));
				endOfChain = false;
			}
		}
		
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
