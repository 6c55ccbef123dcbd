/*
 * Runs one ranged throw for an enemy. On entry it picks the next of two alternating throw clips
 * and holds the character still; then FixedUpdateState spawns a pooled projectile onto a bone,
 * throws it, and returns to GroundMovement at three configured times. The projectile pool is
 * static, so every instance shares one pool of 10 that is created by whichever instance needs it
 * first.
 */
using UnityEngine;
using System.Collections;//For IEnumerator
using System.Collections.Generic;//For List
using System;//For Action

[AddComponentMenu("Scripts/Characters/Movement/Enemy Ranged Attack Movement")]
public class EnemyRangedAttackMovement : AttackMovement
{
	public GameObject projectilePrefab;
	public string boneToAttachProjectileTo;
	public Vector3 projectileAttachOffset = Vector3.zero;
	public Vector3 projectileForce = Vector3.zero;
	
	public float timeToSpawnProjectile;
	public float timeToReleaseProjectile;
	public float timeToExitState;
	
	public AnimationClip throwAnimation, throwAnimationVariant;
	public float throwAnimEnter = 0.2f;
	
	//Projectile pool
	static GameObjectPool _projectilePool;
	private ProjectileController _projectileController;
	//Animation
	private Transform _attachBone;
	
	private bool _hasSpawned = false;
	private bool _hasReleased = false;
	
	private string _throwAnimationName, _throwAnimationVariantName;
	/// <summary>
	/// Toggles on every entry, so throws alternate: the first entry plays throwAnimation, the next
	/// throwAnimationVariant, and so on.
	/// </summary>
	private bool _isPlayingVariant = false;

	public override void StartState()
	{
		base.StartState();
		
		//Create the pool
		if(_projectilePool == null)
		{
			_projectilePool = new GameObjectPool(projectilePrefab, 10);
		}
		
		_attachBone = meshSpawner.GetBone(boneToAttachProjectileTo).transform;
		
		_throwAnimationName = throwAnimation.name;
		_animation[_throwAnimationName].layer = 2;
		
		_throwAnimationVariantName = throwAnimationVariant.name;
		_animation[_throwAnimationVariantName].layer = 2;
	}
	
	public override void EnterState()
	{
		base.EnterState();
		
		if(_isPlayingVariant)
		{
			_animation.CrossFade(_throwAnimationVariantName, throwAnimEnter, PlayMode.StopAll);
			_isPlayingVariant = false;
		}
		else
		{
			_animation.CrossFade(_throwAnimationName, throwAnimEnter, PlayMode.StopAll);
			_isPlayingVariant = true;
		}
		
		//Make it stop so it stays at the right position
		_groundMotor.inputFacingDirection = _input.facingDirection;
		_groundMotor.inputMoveDirection = _input.direction;

		_groundMotor.acceleration = 10f;
		_groundMotor.speed = 0f;
		
		_hasSpawned = false;
		_hasReleased = false;
		
		_projectileController = null;
		
	}
	
	public override void FixedUpdateState()
	{
		_groundSensor.UpdateSensor();
		_groundMotor.UpdatePhysics();
		
		// Each of the three times is divided by 30 before it is compared with timeInState, so a
		// timeToSpawnProjectile of 15 spawns once more than 0.5 seconds have passed. The flags
		// limit spawning and releasing to once per entry.
		if(!_hasSpawned && timeInState > timeToSpawnProjectile / 30f)
		{
			//Spawn the projectile in the hand
			if(_projectilePool == null) _projectilePool = new GameObjectPool(projectilePrefab, 10);
			_projectileController = _projectilePool.Spawn(Vector3.zero, Quaternion.identity).GetComponent<ProjectileController>();
			_projectileController.AttachToObject(_attachBone, projectileAttachOffset);
			
			_hasSpawned = true;
		}
		
		// Throw uses the controller stored by the spawn step, so the release time must not be
		// earlier than the spawn time.
		if(!_hasReleased && timeInState > timeToReleaseProjectile / 30f)
		{
			// Scales the X force by the facing, so a projectileForce of (5, 3, 0) is thrown as
			// (-5, 3, 0) when facingVector.x is -1.
			Vector3 finalForce = projectileForce.SetX(_motor.facingVector.x * projectileForce.x);
			_projectileController.Throw(finalForce);
			
			_hasReleased = true;
		}
		
		if(timeInState > timeToExitState / 30f)
		{
			GotoState<GroundMovement>();
		}
	}
	
	public override void ExitState()
	{
		base.ExitState();
	}
	
	//Do the cleanup here, because we know the object is already awake
	void OnDestroy()
	{
		// Clears the shared static pool so a later StartState, or a surviving thrower's next spawn,
		// builds a new one.
		if(_projectilePool != null)
		{
			_projectilePool = null;
		}
	}
	
}
