using UnityEngine;

[AddComponentMenu("Scripts/Characters/Movement/Air Movement")]
public class AirMovement : MovementState
{
    public float speed = 7.5f;
    public float acceleration = 0.1f;
    public float lockedAcceleration = 0.01f; // the acceleration when stateLock is true.
    public float rotationSpeed = 500.0f;
    public float wallStickForce = 10.0f;
    public float lockedRotationSpeed = 350.0f;
    public float maximumSpeedForFacingControl = 1.0f; // The velocity in x at which the facing vector is updated to velocity.
    public float stateLockTimer = 0.0f; // The amount of time the state will be locked for. Set to 0 to have no lock time.
    public float accelerationLockTimer {get; set; } // The amount of time the acceleration will be locked for. This makes wall jumping more severe.
    public float rotationLockTimer {get; set; } // The amount of time the rotation will be locked for. This makes wall jumping more severe.
    public float animationLockTimer {get; set; } // The amount of time the animation will be locked for. This makes wall jumping less severe.
    public UnityEngine.AnimationClip fallAnim; // The animation this state will play for falling.
    public float fallAnimEnter = 0.2f; // The time to crossfade between the current animation and the falling animation.
    public UnityEngine.AnimationClip wallSlideLeftAnim; // The animation this state will play for falling to the left.
    public UnityEngine.AnimationClip wallSlideRightAnim; // The animation this state will play for falling to the right.
    public float wallSlideAnimEnter = 0.2f; // The time to crossfade between the current animation and the wall slide animations.
    public float wallSlideDrag = 5.0f; // The drag applied when sliding down a wall.
    public float maxSafeFallSpeed = 10.0f; // The speed in -y you can have before you do a hitting the ground animation.
    public float airHeight = 1.4f; // The height distance between the collider height and the actual height.
    // when the character can sense the ground.
    public float maxTimeSliding; // The amount of time the player can move on a slope and be in AirMovement
    private string _fallAnimName; // The ID of the falling animation.
    private string _wallSlideLeftAnimName; // The fall left animation ID.
    private string _wallSlideRightAnimName; // The fall right animation name.
    private WallJumpTransition _wallJump; // If the player should wall jump, this field will be set to non-null.
    private WallSensor _wallSensor; // Detects walls on either side of the player.
    private ClimbableEdgeSensor _climbableEdgeSensor; // Detects nearby edges we can climb up.
    private EdgeClimbMovement _edgeClimbMovement; // If we can climb a ledge, this will be non-null.
    private AirAttackMovement _airAttackMovement; // If we can air attack, this will be non-null.
    private AirAttackTargetSensor _airAttackSensor; // Detects enemies we can air attack.
    private FallingMovement _fallingMovement; // If this is not null, the player will play a hitting the ground animation when falling fast enough.
    private bool stateLocked; // Controls whether the state can be locked or not.
    private float _timeSpentSliding; // How long we've been sliding.
    private HandleSwing _handleSwing; // If the player is swinging on something, transition this state to the swing state.
    private float _originalHeight; // Storage for the original height of the character motor.

    /* MonoBehaviour Interfaces */

    public override void StartState()
    {
        base.StartState();

        // Optional abilities are detected once here; their sensors are only spawned when the
        // matching state exists, so later checks test the sensor or state for null first.
        _edgeClimbMovement = GetComponent<EdgeClimbMovement>();
        if(_edgeClimbMovement)
            _climbableEdgeSensor = gameObject.GetOrSpawnComponent<ClimbableEdgeSensor>();

        _wallJump = GetComponent<WallJumpTransition>();
        if(_wallJump)
            _wallSensor = gameObject.GetOrSpawnComponent<WallSensor>();

        if(fallAnim)
        {
            _fallAnimName = fallAnim.name; // Grab the animation ID.
            _animation[_fallAnimName].layer = 2;
        }
        // Only the left clip is tested, so a left wall slide clip without a right one throws here.
        if(wallSlideLeftAnim)
        {
            _wallSlideLeftAnimName = wallSlideLeftAnim.name;
            _wallSlideRightAnimName = wallSlideRightAnim.name;
            _animation[_wallSlideLeftAnimName].layer = 2;
            _animation[_wallSlideRightAnimName].layer = 2;
        }

        _airAttackMovement = GetComponent<AirAttackMovement>();
        if(_airAttackMovement)
            _airAttackSensor = gameObject.GetOrSpawnComponent<AirAttackTargetSensor>();

        _fallingMovement = GetComponent<FallingMovement>();

        _handleSwing = GetComponent<HandleSwing>();

        // Kept so ExitState can restore the collider after EnterState swaps in airHeight.
        _originalHeight = _motor.characterHeight;
    }

    public override void EnterState()
    {
        // Every subscription here has a matching removal in ExitState; adding one without the
        // other leaves handlers firing from a state that is no longer active.
        if(_wallJump)
            _input.PressedJump += OnPressedJump;

        if(_jump)
            _input.ReleasedJump += OnReleasedJump;

        if(_handleBounce)
            _handleBounce.Bounced += HandleBounce;

        if(_handleSwing)
            _handleSwing.Swung += OnSwung;

        if(_handleDamages.Length > 0)
        {
            for(int i = 0; i < _handleDamages.Length; i++)
            {
                _handleDamages[i].TookDamage += HandleDamage;
                _handleDamages[i].isTargetable = true;
            }
        }

        _input.PressedSlide += OnPressedCrouch;
        _input.ReleasedSlide += OnReleasedCrouch;

        _airMotor.acceleration = acceleration;
        _airMotor.speed = speed;
        _airMotor.wallStickForce = wallStickForce;
        _airMotor.rotationSpeed = rotationSpeed;
        _airMotor.maximumSpeedForFacingControl = maximumSpeedForFacingControl;

        // Snapshots the facing direction on entry so air steering starts from where the character
        // was looking.
        _input.UpdateOldFacingDirection(_motor.childTransform);

        // The collider is resized to airHeight for the whole time in the air; ExitState puts back
        // the height stored in StartState.
        _motor.characterHeight = airHeight;
        _motor.UpdateCollision();
    }

    public override void FixedUpdateState()
    {
        _groundSensor.UpdateSensor();

        if(_wallSensor)
            _wallSensor.UpdateSensor(); // Update wall sensing if specified.

        if(_climbableEdgeSensor)
            _climbableEdgeSensor.UpdateSensor();

        if(_airAttackSensor)
            _airAttackSensor.UpdateSensor();

        // While a lock timer is above zero the weaker locked values apply, so a wall jump cannot
        // be steered straight back into the wall.
        _airMotor.acceleration = (accelerationLockTimer > 0.0f) ? lockedAcceleration : acceleration; // Lock the acceleration if we have to.
        _airMotor.rotationSpeed = (rotationLockTimer > 0.0f) ? lockedRotationSpeed : rotationSpeed; // Lock the rotation if we have to.
        _airMotor.inputMoveDirection = _input.direction;
        _airMotor.inputFacingDirection = _input.facingDirection;
        _airMotor.UpdatePhysics();

        // Timers count down before stateLocked is worked out, so a lock of exactly one step has
        // already expired by the ground check below.
        stateLockTimer = UpdateTimer(stateLockTimer);
        accelerationLockTimer = UpdateTimer(accelerationLockTimer);
        rotationLockTimer = UpdateTimer(rotationLockTimer);
        animationLockTimer = UpdateTimer(animationLockTimer);

        stateLocked = (stateLockTimer > 0.0f) ? true : false; // Should the state be locked?

        if(_fallingMovement)
        {
            // maxSafeFallSpeed is a positive magnitude; with 10 a downward speed of -10.5 triggers
            // the falling state.
            if(_rigidbody.velocity.y < (maxSafeFallSpeed * -1.0f))
            {
                GotoState<FallingMovement>(); // Play the falling animation.
                return;
            }
        }

        if(_rigidbody.velocity.x.Abs() > maximumSpeedForFacingControl) // If we're moving fast in x, update the facing direction.
            _input.UpdateOldFacingDirection(_motor.childTransform);

        // The wall slide branch reads _wallSensor without a null check, so the wall slide clips
        // need a WallJumpTransition on the object.
        if(wallSlideLeftAnim && fallAnim)
        {
            if(_wallSensor.isTouchingWall)
            {
                if(_rigidbody.velocity.y < 0.0f) // Falling down?
                {
                    // Upward drag grows with the square of fall speed: at -4 with drag 5 it adds
                    // 80 upward, so wall slides settle at a capped speed.
                    Vector3 drag = Vector3.up * _rigidbody.velocity.y * _rigidbody.velocity.y * wallSlideDrag;
                    _rigidbody.AddForce(drag, ForceMode.Acceleration);

                    // Facing right means the wall is to the right, and the left-named clip is the
                    // one played for that side.
                    if(_motor.facingVector.x > 0.0f)
                    {
                        // Checking for zero weight stops the crossfade from restarting every
                        // physics step while the clip is already showing.
                        if(_animation[_wallSlideLeftAnimName].weight == 0.0f && animationLockTimer == 0.0f)
                            _animation.CrossFade(_wallSlideLeftAnimName, wallSlideAnimEnter, PlayMode.StopAll); // Play the falling animation.
                    }
                    else
                    {
                        if(_animation[_wallSlideRightAnimName].weight == 0.0f && animationLockTimer == 0.0f)
                            _animation.CrossFade(_wallSlideRightAnimName, wallSlideAnimEnter, PlayMode.StopAll); // Play the fall right animation
                    }
                }
                else
                {
                    if(_animation[_fallAnimName].weight == 0.0f && animationLockTimer == 0.0f)
                        _animation.CrossFade(_fallAnimName, fallAnimEnter, PlayMode.StopAll); // Play the falling animation.
                }
            }
            else
            {
                if(_animation[_fallAnimName].weight == 0.0f && animationLockTimer == 0.0f)
                    _animation.CrossFade(_fallAnimName, fallAnimEnter, PlayMode.StopAll); // Play the falling animation.
            }
        }
        else if(fallAnim && _animation[_fallAnimName].weight == 0.0f && animationLockTimer == 0.0f)
            _animation.CrossFade(_fallAnimName, fallAnimEnter, PlayMode.StopAll); // Play the falling animation.

        // Lands when the ground is nearer than one step of fall: at -10 and a 0.02 step, within
        // 0.2. The y limit keeps upward jumps from landing straight away.
        if(!stateLocked && _groundSensor.distanceAboveGround < (-_rigidbody.velocity.y * Time.deltaTime) && _rigidbody.velocity.y < 0.1f)
        {
            GotoState<GroundMovement>();
            return; // Transition to the GroundMovement if stateLock was false and we're touching the ground and
            // not shooting upwards in y.
        }

        // Update the time spent sliding
        _timeSpentSliding = _groundSensor.isSliding ? (_timeSpentSliding + Time.deltaTime) : 0.0f;

        // Transition to Ground Movement if the player moves around on slopes too long.
        if(!stateLocked && _timeSpentSliding > maxTimeSliding)
        {
            GotoState<GroundMovement>();
            return; // Transition to the GroundMovement if we're done sliding.
        }

        if(_edgeClimbMovement && _climbableEdgeSensor.isTouchingClimbableEdge)
        {
            GotoState<EdgeClimbMovement>();
            return;
        }
        if(_selfEsteem && _selfEsteem.value <= 0.0f)
        {
            GotoState<DepressedAirMovement>();
            return;
        }
    }

    /**
    * \fn UpdateTimer
    * \brief Decrements the timer by Time.deltaTime, and then clamps it to 0.0f -> infinity.
    */
    float UpdateTimer(float timer)
    {
        timer -= Time.deltaTime;
        timer = Mathf.Max(0.0f, timer);
        return timer;
    }

    public override void ExitState()
    {
        // Locks are cleared so a wall jump lock cannot carry into the next time the state is
        // entered.
        stateLockTimer = 0.0f;
        accelerationLockTimer = 0.0f;
        rotationLockTimer = 0.0f;
        animationLockTimer = 0.0f;

        if(_wallJump)
            _input.PressedJump -= OnPressedJump;

        if(_jump)
            _input.ReleasedJump -= OnReleasedJump;

        if(_handleBounce)
            _handleBounce.Bounced -= HandleBounce;

        if(_handleSwing)
            _handleSwing.Swung -= OnSwung;

        _input.PressedSlide -= OnPressedCrouch;
        _input.ReleasedSlide -= OnReleasedCrouch;

        if(_handleDamages.Length > 0)
        {
            for(int i = 0; i < _handleDamages.Length; i++)
                _handleDamages[i].TookDamage -= HandleDamage;
        }

        _motor.characterHeight = _originalHeight; // Reset the height of the collider to what it was before.
        _motor.UpdateCollision();
    }

    /* Event Handlers */

    private void OnPressedJump()
    {
        // Wall jumps take priority over air attacks when against a wall.
        if(_wallSensor.isTouchingWall)
        {
            _wallJump.WallJump();
            return;
        }

        // Near a wall's top or bottom edge the air attack is suppressed so an edge climb can
        // happen instead.
        bool ignoreEdgeClimb = _wallSensor.isTouchingWallHigh || _wallSensor.isTouchingWallLow;

        // Only one air attack is allowed until hasAlreadyAirAttacked is cleared elsewhere.
        if(_airAttackMovement && !stateLocked && !_airAttackMovement.hasAlreadyAirAttacked && !ignoreEdgeClimb
            && _airAttackSensor.isTargetInRange)
        {
            GotoState<AirAttackMovement>();
            return;
        }
    }

    private void OnReleasedJump()
    {
        _jump.StopJumping();
    }

    private void OnPressedCrouch()
    {
    }

    private void OnReleasedCrouch(bool isTap)
    {

    }

    private void OnSwung()
    {
        GotoState<SwingingMovement>();
    }
}
