/*
 * Presses the first attack once on entering the state, after the base attack state's entry; the
 * other overrides just defer to the base.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Enemies/Ranged Attack State")]
public class EnemyRangedAttackState : EnemyAttackState
{
	public EnemyRangedAttackState ()
	{
	}
	
	override public void StartState()
	{
		base.StartState();
	}
	
	override public void EnterState()
	{
		base.EnterState();	
		_enemyInput.PressAttackOne();
	}
	
	override public void ExitState()
	{
		base.ExitState();
	}
}
