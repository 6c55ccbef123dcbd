/*
 * Base class for the character's movement states. StartState gathers the shared components the
 * states drive (motors, sensors, input, damage handlers), and subclasses call it before using
 * them. It also supplies default reactions that states hook to events. Damage shoves the character
 * into flinching or falling over, bounces set velocity and enter the air state, and fan triggers
 * are counted to switch between the fan and air states.
 */
using UnityEngine;

public abstract class MovementState : State
{
    protected MovementStateMachine _movement;
    protected GroundMovement _groundMovement;
    protected AirMovement _airMovement;
    protected TwoDPhysicsMotor_Ground _groundMotor;
    protected TwoDPhysicsMotor_Air _airMotor;
	protected TwoDPhysicsMotor _motor;
	protected Rigidbody _rigidbody;
	protected Transform _transform;
	protected Animation _animation;
    protected GroundSensor _groundSensor;
    protected HeadClearanceSensor _headClearanceSensor;
    protected InputBase _input;
    protected HandleDamage[] _handleDamages;
	protected TwoDPhysicsMotor_Shoved _shovedMotor;
	protected HandleBounce _handleBounce;
	protected JumpTransition _jump;
    protected SelfEsteem _selfEsteem;
    protected SnapToGround _snapToGround;

    private MeshSpawner _meshSpawner;

    protected HandleFan _handleFan;
    private int _fanTriggers;
    
	/// <summary>
	/// This looks up a MeshSpawner in the children on first use if StartState found none.
	/// </summary>
	protected MeshSpawner meshSpawner
    {
        get
        {
            if (!_meshSpawner)
            {
                _meshSpawner = GetComponentInChildren<MeshSpawner>();
                
            }
            return _meshSpawner;
        }
    }

    public override void StartState()
    {
		_motor = GetComponent<TwoDPhysicsMotor>();
        // GetOrSpawnComponent guarantees the motors, sensors and rigidbody exist. Plain
        // GetComponent results are null when a component is absent, which is why states test
        // _jump, _handleBounce and _selfEsteem before use.
        _groundMotor = gameObject.GetOrSpawnComponent<TwoDPhysicsMotor_Ground>();
        _airMotor = gameObject.GetOrSpawnComponent<TwoDPhysicsMotor_Air>();
		_jump = GetComponent<JumpTransition>();
		_shovedMotor = gameObject.GetOrSpawnComponent<TwoDPhysicsMotor_Shoved>();
		_headClearanceSensor = gameObject.GetOrSpawnComponent<HeadClearanceSensor>();
        _meshSpawner = GetComponentInChildren<MeshSpawner>();
        _rigidbody = gameObject.GetOrSpawnComponent<Rigidbody>();
		_movement = GetComponent<MovementStateMachine>();
		_groundMovement = GetComponent<GroundMovement>();
		_airMovement = GetComponent<AirMovement>();
		_input = GetComponent<InputBase>();
        _selfEsteem = GetComponent<SelfEsteem>();
        _snapToGround = GetComponentInChildren<SnapToGround>();

		_transform = transform;
		_animation = GetComponentInChildren<Animation>();
		_groundSensor = gameObject.GetOrSpawnComponent<GroundSensor>();
        // The sensor takes the motor's level layer, so a TwoDPhysicsMotor must be present.
        _groundSensor.levelCollision = _motor.levelCollisionLayer;
        _handleDamages = GetComponentsInChildren<HandleDamage>();
        _handleBounce = GetComponent<HandleBounce>();
        _handleFan = GetComponent<HandleFan>();

        if (_handleFan)
        {
            // This is subscribed per state instance, so each state keeps its own _fanTriggers
            // count.
            _handleFan.EnteredFan += HandleFan;
        }
    }

    /// <summary>
    /// The virtual function handle damage, this is virtual so that states can overwrite it.
    /// It shoves the character and makes it flinch or fall over.
    /// </summary>
	protected virtual void HandleDamage(DamageInfo damageInfo)
	{
		// The shove comes first; then every damage receiver is made untargetable until a state
		// turns them back on, as SlidingMovement does on entry.
		_shovedMotor.Shoved(damageInfo.force, damageInfo.direction);

		if (_handleDamages.Length > 0)
		{
			for (int i = 0; i < _handleDamages.Length; i++)
			{
				_handleDamages[i].isTargetable = false;
			}
		}

        if(damageInfo.knockDown)
        {
            this.GotoState<FallingOverMovement>();
        }
        else
        {
            this.GotoState<FlinchMovement>();
        }
		
	}

    protected virtual void HandleBounce(Vector3 force, bool isStraightUp)
    {
        // The jump clip is replayed from its start with JumpTransition's blend and lock settings.
        _animation.Rewind(_jump.jumpAnim.name);
        _animation.CrossFade(_jump.jumpAnim.name, _jump.jumpBlendTime, PlayMode.StopSameLayer);
        _airMovement.stateLockTimer = _jump.minimumJumpTime;
        _airMovement.animationLockTimer = _jump.jumpAnim.length - _airMovement.fallAnimEnter;

        if (isStraightUp)
        {
            // A straight-up bounce replaces only the vertical velocity: at y velocity -3 and
            // force.y 8, the change is 11.
            Vector3 newForce = new Vector3(0, force.y - _rigidbody.velocity.y, 0);

            _rigidbody.AddForce(newForce, ForceMode.VelocityChange);
        }
        else
        {
            // Other bounces replace the whole velocity and lock air rotation and acceleration for
            // the bounce's lock time.
            Vector3 newForce = force - _rigidbody.velocity;

            _rigidbody.AddForce(newForce, ForceMode.VelocityChange);

            _airMovement.rotationLockTimer = _handleBounce.lockAccelerationTime;
            _airMovement.accelerationLockTimer = _handleBounce.lockAccelerationTime;
        }

        if (stateMachine.currentState != _airMovement)
        {
            this.GotoState<AirMovement>();
        }
    }

    protected virtual void HandleFan(bool isEntering)
    {
        if (isEntering)
        {
            _fanTriggers++;
        }
        else
        {
            _fanTriggers--;
        }

        // The count lets overlapping fans work: leaving one of two fans keeps FanMovement, and
        // only at zero does the state drop to AirMovement.
        if (_fanTriggers == 0)
        {
            this.GotoState<AirMovement>();
        }
        else
        {
            this.GotoState<FanMovement>();
        }
    }
}
