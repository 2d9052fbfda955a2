using System;
using UnityEngine;

public class SkipTurnAction : Action {
	
	public SkipTurnAction(GameCharacter executor) : base(executor){
	}
	
	public override void Execute() {

		// With no enemies, only the normal cost is paid.
		if(mExecutor.enemies.Count == 0) {//No need to speed up once all enemies are dead
			mExecutor.energyLevel -= mCost;
		}
		else {
			// The wait is capped at 100 turns; the shortest wait of any enemy wins.
			int minTurns = 100;//can't wait longer as this
			foreach(GameCharacter ch in mExecutor.enemies)
			{
				// Turns until that enemy regains mCost energy at its total speed: cost 100, energy
				// 40, speed 20 gives 3.
				int turnsToWait = Mathf.CeilToInt((mCost - ch.energyLevel) / (ch.speed + ch.speedBonus + ch.rageSpeedBonus));
				if(turnsToWait < minTurns) minTurns = turnsToWait;
			}
			
			// Energy is set so the executor needs the same number of turns to recover as the
			// fastest enemy.
			mExecutor.energyLevel = -(minTurns * (mExecutor.speed + mExecutor.speedBonus + mExecutor.rageSpeedBonus));
		}
		mExecutor.cantDoTurn = true;

		if(mExecutor == sessionManager.playerCh) statistics.turnsSkipped++;
	}
}
