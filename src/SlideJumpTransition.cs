/*
 * Performs a slide jump in one call. It sets the rigidbody's velocity to a launch along the ground
 * normal plus part of its horizontal speed and pushes any body underneath back. It then configures
 * AirMovement's locks and the jump clip and enters the air state, using jumpForce, the minimum
 * jump time and the clip from JumpTransition.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Movement/Slide Jump")]
public class SlideJumpTransition : MonoBehaviour
{
    public float slideJumpDuration = 1f;
    public float useCharacterXVelocity = 0.5f;
    public float useGroundNormal = 1f;

    private GroundSensor _groundSensor;
    private JumpTransition _jump;
	private TwoDPhysicsMotor _motor;
    private AirMovement _airMovement;
	private MovementStateMachine _movement;
    private Animation _animation;

	// Use this for initialization
	void Start ()
    {
        // These lookups happen in Start, so Jump needs Start to have run.
        _jump = GetComponent<JumpTransition>();
        _groundSensor = gameObject.GetOrSpawnComponent<GroundSensor>();
        _motor = GetComponent<TwoDPhysicsMotor>();
        _airMovement = GetComponent<AirMovement>();
		_movement = GetComponent<MovementStateMachine>();
        _animation = GetComponentInChildren<Animation>();
	}

    public void Jump()
    {
        // For example, jumpForce 6.5 on flat ground with x velocity 10 and useCharacterXVelocity
        // 0.5 gives the target (5, 6.5, 0).
        Vector3 jumpForce = (_jump.jumpForce * Vector3.Lerp(Vector3.up, _groundSensor.groundNormal, useGroundNormal)) + (Vector3.right * rigidbody.velocity.x * useCharacterXVelocity);
        // Subtracting the current velocity makes the change land the body exactly on the target.
        jumpForce -= rigidbody.velocity;
        rigidbody.AddForce(jumpForce, ForceMode.VelocityChange);

        if (_groundSensor.affectedRigidbody)
        {
            // The reaction is the applied change, reversed and scaled by character mass, delivered
            // as an impulse at the contact point.
            _groundSensor.affectedRigidbody.AddForceAtPosition(-jumpForce * _motor.characterMass, _groundSensor.groundPoint, ForceMode.Impulse);
        }

        _airMovement.stateLockTimer = _jump.minimumJumpTime;
        _airMovement.accelerationLockTimer = slideJumpDuration;
        _airMovement.animationLockTimer = _jump.jumpAnim.length - _airMovement.fallAnimEnter;

        _animation.Rewind(_jump.jumpAnim.name);
        _animation.CrossFade(_jump.jumpAnim.name, _jump.jumpBlendTime);

        _movement.GotoState<AirMovement>();
    }
}
