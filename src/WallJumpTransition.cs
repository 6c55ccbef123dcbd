/*
 * When WallJump is called while the wall sensor reports contact, raises WallJumped and, if both
 * clips are set, plays the wall-jump animation for the current facing. It also sets the
 * rigidbody's velocity to a jump pointing up and away from the facing direction, and locks parts
 * of AirMovement for set times. Start must run first to fetch the motor, jump, air movement,
 * sensor and rigidbody.
 */
using UnityEngine;
using System;

[AddComponentMenu("Scripts/Characters/Movement/Wall Jump")]
public class WallJumpTransition : MonoBehaviour 
{
    public event Action WallJumped;

	private TwoDPhysicsMotor _motor;
	private AirMovement _airMovement;
	private JumpTransition _jump;
	private WallSensor _wallSensor;
	private Rigidbody _rigidbody;
	private Animation _animation;

	public AnimationClip wallJumpRightAnim;
	public AnimationClip wallJumpLeftAnim;

	public float jumpForceVerticalMultiplier = 1.1f;		
	public float jumpForceHorizontalMultiplier = .8f;
	public float wallJumpDuration = 1.0f;
	public float wallJumpBlendTime = .1f;

	// Use this for initialization
	void Start () 
	{
		_motor = GetComponent<TwoDPhysicsMotor>();
		_jump = GetComponent<JumpTransition>();
		_airMovement = GetComponent<AirMovement>();
		_wallSensor = gameObject.GetOrSpawnComponent<WallSensor>();
		_rigidbody = rigidbody;

		// Animation setup happens only when both clips are assigned. The same check guards their
		// playback in WallJump.
		if(wallJumpLeftAnim && wallJumpRightAnim)
		{
			_animation = GetComponentInChildren<Animation>();
			_animation[wallJumpLeftAnim.name].layer = 2;
			_animation[wallJumpRightAnim.name].layer = 2;
		}
	}

	public void WallJump()
	{
		if(_wallSensor.isTouchingWall)
		{
            if (WallJumped != null)
                WallJumped();

			if(wallJumpLeftAnim && wallJumpRightAnim)
			{
				// Any facing other than exactly Vector3.right plays the left clip.
				if(_motor.facingVector == Vector3.right)
				{
					_animation.CrossFade(wallJumpRightAnim.name,wallJumpBlendTime);
					// The animation lock is the clip length minus AirMovement's fallAnimEnter.
					_airMovement.animationLockTimer = wallJumpRightAnim.length - _airMovement.fallAnimEnter;
				}
				else
				{
					_animation.CrossFade(wallJumpLeftAnim.name,wallJumpBlendTime);
					_airMovement.animationLockTimer = wallJumpLeftAnim.length - _airMovement.fallAnimEnter;
				}

			}

			// For example, with jumpForce 10 and facing right, 10 × ((0, 1.1, 0) − (0.8, 0, 0))
			// gives (−8, 11, 0), pushing up and away from the wall.
			var jumpVector = _jump.jumpForce * (Vector3.up * jumpForceVerticalMultiplier 
			                                    - _motor.facingVector * jumpForceHorizontalMultiplier);

			// Subtracting the current velocity before a VelocityChange force makes the resulting
			// velocity equal the jump vector, whatever the prior motion was.
			jumpVector -= _rigidbody.velocity;

			_rigidbody.AddForce(jumpVector,ForceMode.VelocityChange);
			// State changes are locked for the jump's minimum time, while rotation and steering
			// acceleration stay locked for wallJumpDuration.
			_airMovement.stateLockTimer = _jump.minimumJumpTime;
			_airMovement.rotationLockTimer = wallJumpDuration;
			_airMovement.accelerationLockTimer = wallJumpDuration;
			_motor.childTransform.rotation = _motor.childTransform.rotation.RoundToLeftOrRight();
		}
	}
}
