/*
 * Keeps a ranged enemy at a band of horizontal distance from the player. Each update either holds
 * position, backs away or closes in while facing the player. It switches to EnemyRangedAttackState
 * when the player is inside the band, roughly level and faced, and the enemy is conscious.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Enemies/Ranged Chase State")]
public class EnemyRangedChaseState : EnemyChaseState 
{
	public float minimumDistanceFromPlayer = 3.0f;
	public float maximumDistanceFromPlayer = 5.0f;
	public float maximumYDistanceFromPlayer = 2.0f;
	
	float _comfortableDistance;

	public EnemyRangedChaseState ()
	{
	}
	
	protected override void InitialiseState()
	{
		// Midpoint of the band, used as the retreat distance: the defaults 3 and 5 give 4.
		_comfortableDistance = (maximumDistanceFromPlayer + minimumDistanceFromPlayer) / 2;
	}
	
	protected override void DeterminePosition()
	{
		// Too great a height difference means holding position while still facing the player.
		if ((_playerTransform.position.y - _transform.position.y).Abs() > maxYDistanceFromPlayer)
		{
			UseCurrentPosition();
			return;
		}
		
		// X is the only valuable
		float distanceFromPlayer = (_playerTransform.position.x - _transform.position.x).Abs();
		
		// A distance exactly equal to the minimum or maximum matches none of the branches, so the
		// target is left as it was.
		if (distanceFromPlayer > minimumDistanceFromPlayer 
			&& distanceFromPlayer < maximumDistanceFromPlayer)
		{
			UseCurrentPosition();
			return;
		}
		
		if (distanceFromPlayer < minimumDistanceFromPlayer)
		{
			MoveFurtherAway(distanceFromPlayer);
			return;
		}

		if (distanceFromPlayer > maximumDistanceFromPlayer) 
		{
			MoveCloser();
			return;
		}
	}
	
	protected override void DetermineAttackViability()
	{
		float distanceFromPlayer = (_playerTransform.position.x - _transform.position.x).Abs();
		
		// Facing means the player's side matches the sign of the motor's facing x.
		bool isFacingPlayer = (_playerTransform.position.x > _transform.position.x) == (_motor.facingVector.x > 0);
		bool isInRange = distanceFromPlayer > minimumDistanceFromPlayer && distanceFromPlayer < maximumDistanceFromPlayer;
		bool isOnSameEyeLine = (_playerTransform.position.y - _transform.position.y).Abs() < maximumYDistanceFromPlayer;
		
		if (isInRange && isOnSameEyeLine && _consciousness.isConscious && isFacingPlayer)
		{
			GotoState<EnemyRangedAttackState>();
		}
	}
	
	void UseCurrentPosition()
	{
		_enemyInput.targetLocation = _transform.position;
		_enemyInput.targetFaceLocation = _playerTransform.position;
	}
	
	void MoveFurtherAway(float distanceFromPlayer)
	{
		// 1 = right
		float direction = (_transform.position.x > _playerTransform.position.x ? -1 : 1);
		
		// Example: player at x 0 and enemy at x 2 give a direction of -1, so newX is 4, a spot on
		// the enemy's side of the player.
		float newX = _playerTransform.position.x - direction * _comfortableDistance;
		Vector3 targetPosition = new Vector3(newX, _enemy.chaseRegion.position.y, 0);
		
		// When that spot falls outside the chase region's bounds, the mirrored spot on the
		// player's other side is used without a further check.
		if (!_enemy.chaseRegion.bounds.Contains(targetPosition))
		{
			newX = _playerTransform.position.x + direction * _comfortableDistance;
			targetPosition = new Vector3(newX, _enemy.chaseRegion.position.y, 0);
		}
		
		_enemyInput.targetLocation = targetPosition;
		_enemyInput.targetFaceLocation = _playerTransform.position;
	}
	
	void MoveCloser()
	{
		_enemyInput.targetLocation = _playerTransform.position;
		_enemyInput.targetFaceLocation = _playerTransform.position;
	}
}
