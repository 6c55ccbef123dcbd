/*
 * Chases the player for a melee enemy by setting the target and facing point to the player's
 * position. A trigger box under the enemy is widened along Z as the horizontal speeds of enemy and
 * player differ. When that box reports contact with the player and the enemy is conscious, the
 * state switches to EnemyMeleeAttackState.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Enemies/Melee Chase State")]
public class EnemyMeleeChaseState : EnemyChaseState
{
	CollideWithPlayer _collideWithPlayer;
	Rigidbody _playerRigidBody;
	
	Rigidbody _rigidbody;
	BoxCollider _boxCollider;
	
	public float minimumCollisionWidth = 1.5f;
	public float maximumCollisionWidth = 4.0f;
	public float maximumRelativeVelocity = 10.0f;
	
	public EnemyMeleeChaseState ()
	{
	
	}
	
	override protected void InitialiseState()
	{
		_collideWithPlayer = GetComponentInChildren<CollideWithPlayer>();
		_playerRigidBody = _playerTransform.gameObject.GetOrSpawnComponent<Rigidbody>();
		
		_boxCollider = _collideWithPlayer.GetComponent<BoxCollider>();
		_rigidbody = rigidbody;
	}
	
	override protected void DeterminePosition()
	{		
		_enemyInput.targetLocation = GamePlayLevel.instance.playerCharacter.position;
		_enemyInput.targetFaceLocation = _enemyInput.targetLocation;
	}
	
	override protected void DetermineAttackViability()
	{
		float relativeVelocity = (_playerRigidBody.velocity.x - _rigidbody.velocity.x).Abs();
		
		Vector3 boxSize = _boxCollider.size;
		// Only the box's z size changes, and Mathf.Lerp clamps the fraction: with the defaults, a
		// relative x speed of 0 gives 1.5, 5 gives 2.75, and 10 or more gives 4.
		boxSize.z = Mathf.Lerp(minimumCollisionWidth, maximumCollisionWidth, relativeVelocity / maximumRelativeVelocity);
		_boxCollider.size = boxSize;
		
		if (_collideWithPlayer.isTouchingPlayer && _consciousness.isConscious)
		{
			GotoState<EnemyMeleeAttackState>();
		}
	}
}
