/*
 * Base for enemy states: StartState caches the transforms, input, consciousness, motor and state
 * machine that subclasses read, so subclasses call base.StartState before using those fields.
 */
using UnityEngine;

public class EnemyState : State
{
	protected EnemyInput _enemyInput;
	protected Transform _transform;
	protected Transform _playerTransform;
	protected EnemyStateMachine _enemy;
	protected Consciousness _consciousness;
	protected TwoDPhysicsMotor _motor;
	protected ActivateWhenNearPlayer _activateNearPlayer;
	protected MovementStateMachine _movementStateMachine;
	
	public EnemyState()
	{
		
	}
	
	override public void StartState()
	{
		_transform = transform;
		_playerTransform = GamePlayLevel.instance.playerCharacter;
		
		_enemyInput = GetComponent<EnemyInput>();
		
		// Adds an EnemyInput when the enemy lacks one.
		if (!_enemyInput)
			_enemyInput = gameObject.AddComponent<EnemyInput>();
		
		_activateNearPlayer = GetComponent<ActivateWhenNearPlayer>();
		
		_consciousness = gameObject.GetOrSpawnComponent<Consciousness>();
		_motor = GetComponent<TwoDPhysicsMotor>();
		
		// This is null when the owning machine is not an EnemyStateMachine.
		_enemy = stateMachine as EnemyStateMachine;
		
		_movementStateMachine = GetComponent<MovementStateMachine>();
	}
	
	protected virtual void OnDeactivation()
	{
		Debug.Log("Enemy deactivated");
		GotoState<EnemyPatrolState>();
	}
}
