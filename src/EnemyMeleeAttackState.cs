/*
 * Each update points the enemy's input at the player's current position, faces that point and
 * presses the first attack; the other overrides only defer to the base attack state.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Enemies/Melee Attack State")]
public class EnemyMeleeAttackState : EnemyAttackState
{
	public EnemyMeleeAttackState ()
	{
	}
	
	override public void StartState()
	{
		base.StartState();
	}
	
	override public void EnterState()
	{
		base.EnterState();
	}
	
	override public void UpdateState()
	{
		_enemyInput.targetLocation = GamePlayLevel.instance.playerCharacter.position;
		_enemyInput.targetFaceLocation = _enemyInput.targetLocation;
		
		_enemyInput.PressAttackOne();
	}
	
	override public void ExitState()
	{
		base.ExitState();
	}
}
