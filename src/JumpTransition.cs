/*
 * Applies one-shot velocity changes to the character's rigidbody for jumps, slide jumps and
 * bounces, and can cut a rising jump short. The public methods set a request flag, switch the
 * movement state where needed and enable the component. The next FixedUpdate consumes each flag
 * once and applies its velocity change. While a jump is rising it stays cancellable, so
 * StopJumping halves the upward speed; once vertical speed turns negative the component disables
 * itself until the next request.
 */
using UnityEngine;

/// <summary>
/// This script and component allows the rigidbody to jump.
/// It will add a force to the rigidbody to counteract the y velocity, making it appear frozen for a split second, then
/// jump up forming a parabola
/// </summary>
[AddComponentMenu("Scripts/Characters/Movement/Jump")]
public class JumpTransition : MonoBehaviour
{
	public AnimationClip jumpAnim;
    public float minimumJumpTime = 0.1f;
	public float jumpForce = 6.5f;
    public float jumpUseNormal = 1.0f;
    public float jumpBlendTime = 0.1f;
    public float slideJumpDuration = 1f;
    public float slideJumpUseGroundNormal = 1f;
    public float slideJumpUseCharacterXVelocity = 0.5f;

    /// <summary>
    /// These request flags are set by the public methods and cleared by FixedUpdate, so each
    /// request acts on one physics step.
    /// </summary>
    private bool _hasCalledJump;
    private bool _hasCalledStopJumping;
    /// <summary>
    /// This is true from the step a jump or slide jump is applied until vertical velocity goes
    /// negative or a stop is processed. StopJumping is ignored whenever it is false.
    /// </summary>
    private bool _isJumpCancellable;

	private MovementStateMachine _movement;
	private TwoDPhysicsMotor _motor;
    private AirMovement _airMovement;
    private GroundSensor _groundSensor;
	private Rigidbody _rigidbody;
	private Animation _animation;

    /// <summary>
    /// This holds the target velocity for the pending bounce. A later call overwrites an earlier
    /// one if both arrive before the same physics step.
    /// </summary>
    private Vector3 _externalForce;
	private bool _hasCalledBounceStraightUp;
	private bool _hasCalledBounce;

    private bool _hasCalledSlideJump;

    void Awake()
    {
        _animation = GetComponentInChildren<Animation>();
        _motor = GetComponent<TwoDPhysicsMotor>();
        _movement = GetComponent<MovementStateMachine>();
        _airMovement = GetComponent<AirMovement>();
        _groundSensor = gameObject.GetOrSpawnComponent<GroundSensor>();
        _rigidbody = gameObject.GetOrSpawnComponent<Rigidbody>();

        if (jumpAnim)
        {
            // Putting the clip on layer 2 lets the StopSameLayer cross-fade in PlayJumpAnim stop
            // only other layer-2 clips.
            _animation[jumpAnim.name].layer = 2;
        }

		// The component starts disabled, so FixedUpdate does nothing until a jump or bounce
		// request enables it.
		this.enabled = false;
    }

	/// <summary>
	/// this funciton can be called in any state to make the rigidbody jump.
    /// It makes sure it goes into the air state.
	/// </summary>
	public void Jump()
	{
		_movement.GotoState<AirMovement>();
        _hasCalledJump = true;
		this.enabled = true;
        
        PlayJumpAnim();

        _airMovement.stateLockTimer = minimumJumpTime;
	}

    public void SlideJump()
    {
        _movement.GotoState<AirMovement>();
        _hasCalledSlideJump = true;
        this.enabled = true;

        PlayJumpAnim();

        _airMovement.stateLockTimer = minimumJumpTime;
        _airMovement.accelerationLockTimer = slideJumpDuration;
    }

    public void StopJumping()
    {
        // Only a jump that is still rising can be cut short; a stop request made after that is
        // dropped.
        if (_isJumpCancellable)
        {
            _hasCalledStopJumping = true;
        }
    }


    /// <summary>
    /// This can be called by external scripts to make it bounce straight up.
    /// </summary>
    public void BounceStraightUp(Vector3 force)
    {
        _hasCalledBounceStraightUp = true;
        _externalForce = force;
        this.enabled = true;
    }

    /// <summary>
    /// This can be called by external scripts to make it bounce in a specific direction.
    /// </summary>
    public void Bounce(Vector3 force)
    {
        _hasCalledBounce = true;
        _externalForce = force;
        this.enabled = true;
    }


    private void FixedUpdate()
    {
        // This ends the cancellable window once the body starts falling. With y velocity below
        // zero, the pending stop request is discarded and the component disables itself, though
        // the rest of this step still runs.
        if (_isJumpCancellable)
        {
            if (_rigidbody.velocity.y < 0)
            {
                _isJumpCancellable = false;
            }
            else
            {
                _isJumpCancellable = true;
            }

            if (_isJumpCancellable == false)
            {
                _hasCalledStopJumping = false;
                this.enabled = false;
            }
        }

        if (_hasCalledJump)
        {
            // This is set after the check above, so a fresh jump is first judged on the next step,
            // against the velocity it produced.
            _isJumpCancellable = true;

            _hasCalledJump = false;
            // Subtracting the current vertical speed cancels any fall in progress. With jumpForce
            // 6.5 and y velocity -2 the change is 8.5, leaving 6.5 upward when the normal is
            // straight up.
            float force = jumpForce - rigidbody.velocity.y;
            Vector3 normal;
            // The jump tilts toward the ground normal, by the jumpUseNormal fraction, only when
            // moving faster than 1 unit per second horizontally; slow or standing jumps go
            // straight up.
            if (Mathf.Abs(rigidbody.velocity.x) > 1f)
            {
                normal = Vector3.Lerp(Vector3.up, _groundSensor.groundNormal, jumpUseNormal);
            }
            else
            {
                normal = Vector3.up;
            }

            if (_groundSensor.groundNormal != Vector3.up)
            {
                if (Mathf.Abs(rigidbody.velocity.x) > 0)
                {
                    // On a slope, moving against the normal's x adds height: x velocity 4 with
                    // normal.x -0.5 adds 1, while moving the same way as the normal subtracts.
                    float extraForceJumpOffSlope = -rigidbody.velocity.x * _groundSensor.groundNormal.x * 0.5f;
                    force += extraForceJumpOffSlope;
                }
            }

            // VelocityChange ignores mass, so force is a speed added along normal.
            rigidbody.AddForce(force * normal, ForceMode.VelocityChange);

            if (_groundSensor.affectedRigidbody)
            {
                // A body under the character gets the opposite push, scaled by the character's
                // mass, as an impulse at the contact point.
                _groundSensor.affectedRigidbody.AddForceAtPosition(force * -normal * _motor.characterMass, _groundSensor.groundPoint, ForceMode.Impulse);
            }
        }

        if (_hasCalledSlideJump)
        {
            _isJumpCancellable = true;

            _hasCalledSlideJump = false;
            // The target velocity is jumpForce along a blend of up and the ground normal, plus a
            // share of the current horizontal speed. For example, 6.5 on flat ground with x
            // velocity 10 and share 0.5 gives (5, 6.5, 0).
            Vector3 jumpForce = (this.jumpForce * Vector3.Lerp(Vector3.up, _groundSensor.groundNormal, slideJumpUseGroundNormal)) + (Vector3.right * rigidbody.velocity.x * slideJumpUseCharacterXVelocity);
            // Subtracting the current velocity turns the target into a velocity change, so the
            // body ends up with exactly the target velocity.
            jumpForce -= rigidbody.velocity;
            rigidbody.AddForce(jumpForce, ForceMode.VelocityChange);
        }

        if (_hasCalledStopJumping)
        {
            _hasCalledStopJumping = false;
            _isJumpCancellable = false;
            // This halves the upward speed: at y velocity 6 the change is -3.
            _rigidbody.AddForce(0, -rigidbody.velocity.y * 0.5f, 0, ForceMode.VelocityChange);
            this.enabled = false;
        }

		if(_hasCalledBounceStraightUp)
		{
			_hasCalledBounceStraightUp = false;

			// Only the vertical velocity is replaced with the bounce's y; horizontal motion is
			// kept.
			Vector3 newForce = new Vector3(0, _externalForce.y - _rigidbody.velocity.y, 0);
			_rigidbody.AddForce(newForce, ForceMode.VelocityChange);
		}
		if(_hasCalledBounce)
		{
			_hasCalledBounce = false;

			// The whole velocity is replaced with the bounce vector.
			Vector3 newForce = _externalForce - _rigidbody.velocity;
			_rigidbody.AddForce(newForce, ForceMode.VelocityChange);
		}
    }

    private void PlayJumpAnim()
    {
        if (jumpAnim)
        {
            _animation.Rewind(jumpAnim.name);
            _animation.CrossFade(jumpAnim.name, jumpBlendTime, PlayMode.StopSameLayer);
            // This tells AirMovement how long the jump clip plays before its fall animation takes
            // over; a 0.8 s clip with fallAnimEnter 0.2 gives 0.6.
            _airMovement.animationLockTimer = jumpAnim.length - _airMovement.fallAnimEnter;
        }
    }
}
