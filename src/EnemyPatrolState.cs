/*
 * Walks an enemy back and forth between two edges of its patrol region, or holds it at its
 * starting spot when staticPatrol is set. Once the player is inside the chase region and enemies
 * are not passive, it hands over to EnemyChaseState. While entered it listens for the player
 * falling and may switch to jeering; EnterState subscribes and ExitState unsubscribes, so the two
 * must stay paired.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Enemies/Patrol State")]
public class EnemyPatrolState : EnemyState
{
	public bool staticPatrol;
	
	public float walkSpeed = 0.25f;
	public float tolerance = 1.0f;
	
	Region _patrolRegion;
	Region _chaseRegion;
	
	bool _isHeadingLeft = true;
	
	Vector3 _leftEdge;
	Vector3 _rightEdge;
	
	Vector3 _staticPatrolStandingPosition;
	
	public EnemyPatrolState ()
	{
	
	}
	
	override public void StartState()
	{
		base.StartState();
		
		// A static patrol takes its edges from the chase region instead.
		_patrolRegion = staticPatrol ? _enemy.chaseRegion : _enemy.patrolRegion;
		_chaseRegion = _enemy.chaseRegion;
		
		_staticPatrolStandingPosition = _transform.position;
	}
	
	override public void EnterState()
	{
		// Example: centre x 10 and size.x 6 give _leftEdge at x 13 and _rightEdge at x 7.
		float leftX = _patrolRegion.transform.position.x + _patrolRegion.size.x / 2.0f;
		float rightX = _patrolRegion.transform.position.x - _patrolRegion.size.x / 2.0f;
		
		_leftEdge = new Vector3(leftX, _patrolRegion.transform.position.y, 0);
		_rightEdge = new Vector3(rightX, _patrolRegion.transform.position.y, 0);
		
		_enemyInput.speed = walkSpeed;
		
		if (staticPatrol)
			_enemyInput.targetLocation = _staticPatrolStandingPosition;
		
		GamePlayLevel.instance.PlayerFellDown += OnPlayerFellDown;
	}
	
	override public void UpdateState()
	{
		if (!staticPatrol)
		{
			if (!_patrolRegion.bounds.Contains(_transform.position))
			{
				// Outside the region the heading is reset toward the centre: right of centre picks
				// _rightEdge, which lies at the lower x.
				CalculatePatrolDirection();
			}
			
			// Within tolerance of the previous target the heading flips, so the enemy turns at
			// each edge.
			if (Mathf.Abs(_transform.position.x - _enemyInput.targetLocation.x) < tolerance)
			{
				 _isHeadingLeft = !_isHeadingLeft;
			}
			
			_enemyInput.targetLocation = _isHeadingLeft ? _leftEdge : _rightEdge;
			_enemyInput.targetFaceLocation = _enemyInput.targetLocation;
		}
		
		if (!GamePlayLevel.instance.passiveEnemies && _chaseRegion.isPlayerInRegion)
			OnPlayerEnteredChaseRegion();
	}
	
	override public void ExitState()
	{
		GamePlayLevel.instance.PlayerFellDown -= OnPlayerFellDown;
	}
	
	void OnPlayerEnteredChaseRegion()
	{
		GotoState<EnemyChaseState>();
	}
	
	void OnPlayerFellDown()
	{
		if (GamePlayLevel.instance.passiveEnemies)
			return;
		
		// Comparing squared distances avoids a square root; the default of 10 compares against
		// 100.
		if ((_transform.position - _playerTransform.position).sqrMagnitude < _enemy.maxJeeringDistance * _enemy.maxJeeringDistance) 
			GotoState<EnemyJeeringState>();
	}
	
	void CalculatePatrolDirection()
	{
		_isHeadingLeft = _transform.position.x > _patrolRegion.transform.position.x ? false : true;	
	}
}
