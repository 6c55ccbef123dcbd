/*
 * Runs an airborne attack as one movement state. EnterState launches the body at a fixed velocity
 * set by airAttackAngle and facing, arms the damage hitbox, plays the dive-kick clip and changes
 * which damage receivers can be targeted; ExitState undoes each of these. While the state is
 * active, FixedUpdateState keeps the seeking motor holding that velocity. It moves to ground
 * movement once grounded long enough, or to air movement when time runs out. A hit bounces the
 * body, locks air movement and leaves at once. StartState must run before EnterState, since it
 * creates the seeking motor and receiver list.
 */
using UnityEngine;

/// <summary>
/// Attacking in the air movement.
/// </summary>
[AddComponentMenu("Scripts/Characters/Movement/Air Attack Movement")]
public class AirAttackMovement : MovementState 
{
    public float speed = 7f;
    public float acceleration = 1f;
    public string targetBoneName = "bone_Foot_R";
    public float frontRange = 5f;
    public float backRange;
    public float verticalRange = 5f;
    public LayerMask targetLayer;
    public AnimationClip diveKickAnim;
    public float diveKickAnimEnterTime = .1f;
    public AnimationClip diveKickRecoverAnim;
    public float diveKickRecoverEnterTime = .1f;
    public float diveKickRecoverExitTime = .1f;
    public string sendDamageBoneName;
    public string[] handleDamageNamesToDisable;
    /// <summary>
    /// Launch angle in degrees about z, measured from the right: -45 with speed 7 gives (4.95,
    /// -4.95), and facing then mirrors only x.
    /// </summary>
    public float airAttackAngle;

    public float jumpAttackBounce = 5f;
    public float jumpAttackForward = 4f;

    /// <summary>
    /// Grounded seconds before switching to ground movement, summed over the whole state and reset
    /// only on entry.
    /// </summary>
    public float timeUntilGroundTransition = .66f;
    
    public SendDamage airAttackHitbox
    {
        get
        {
            if (_airAttackSendDamage == null)
            {
                // Found the first time it is read and cached after that. EnterState reads it
                // first; the rest of EnterState and ExitState use the field directly.
                _airAttackSendDamage = meshSpawner.GetSendDamage(sendDamageBoneName);
            }

            return _airAttackSendDamage;
        }
    }

    public float maxTimeInState = 1f;

    /// <summary>
    /// Set on entry; cleared by StartState, by a hit and whenever ground movement is entered.
    /// </summary>
    public bool hasAlreadyAirAttacked { get; private set; }

    private TwoDPhysicsMotor_Seeking _seekingMotor;
    private AirAttackTargetSensor _airAttackSensor;
    private SendDamage _airAttackSendDamage;
    private HandleDamage[] _handleDamagesToDisable;

    private Vector3 _airAttackVelocity;

    private float _groundTimer = 0f;

    private WallSensor _wallsensor;

    public override void StartState()
    {
        base.StartState();

        _seekingMotor = gameObject.GetOrSpawnComponent<TwoDPhysicsMotor_Seeking>();

        _handleDamagesToDisable = new HandleDamage[handleDamageNamesToDisable.Length];
        for (var i = 0; i < handleDamageNamesToDisable.Length; i++)
        {
            _handleDamagesToDisable[ i ] = meshSpawner.GetHandleDamage( handleDamageNamesToDisable[ i ] );   
        }

        // Both clips go on layer 2 of the legacy Animation component, where higher layers take
        // priority over lower ones.
        if (diveKickAnim && diveKickRecoverAnim)
        {
            _animation[diveKickAnim.name].layer = 2;
            _animation[diveKickRecoverAnim.name].layer = 2;
        }

        _wallsensor = GetComponent<WallSensor>();
        hasAlreadyAirAttacked = false;
        // Kept for the object's lifetime and removed in OnDestroy, not ExitState, so landing
        // clears the flag while any state is active.
        _groundMovement.EnteredState += OnEnteredGroundMovement;
    }

    private void OnDestroy()
    {
        // Unity's bool check also fails for a component already destroyed during teardown.
        if(_groundMovement)
            _groundMovement.EnteredState -= OnEnteredGroundMovement;
    }

    public override void EnterState()
    {
        _airAttackVelocity = Quaternion.Euler(0f, 0f, airAttackAngle) * Vector3.right * speed;
        // Only x is mirrored, so the angle is authored for facing right and the vertical part is
        // the same either way.
        _airAttackVelocity.x *= _motor.facingVector.x;
        _seekingMotor.velocity = _airAttackVelocity;

        // Reading the property finds and caches the hitbox; the handler is removed in ExitState.
        airAttackHitbox.HitSomeone += HitSomeone;
        _airAttackSendDamage.direction = _airAttackVelocity.normalized;
        _airAttackSendDamage.Activate();

        if (diveKickAnim)
        {
            _animation.CrossFade(diveKickAnim.name, diveKickAnimEnterTime);
        }

        if (_handleBounce)
        {
            _handleBounce.Bounced += this.HandleBounce;
        }

        if (_handleDamages.Length > 0)
        {
            for (var i = 0; i < _handleDamages.Length; i++)
            {
                _handleDamages[i].TookDamage += this.HandleDamage;
                _handleDamages[ i ].isTargetable = true;
            }
        }

        // These receivers cannot be targeted during the attack and are made targetable again in
        // ExitState.
        for (var i = 0; i < _handleDamagesToDisable.Length; i++)
        {
            _handleDamagesToDisable[ i ].isTargetable = false;
        }

        _groundTimer = 0f;
        hasAlreadyAirAttacked = true;
    }

    public override void FixedUpdateState()
    {
        _seekingMotor.UpdatePhysics();
        _groundSensor.UpdateSensor();

        // Wall updating must happen after ground updating, since wall sensing affects angle
        _wallsensor.UpdateSensor();

        if (_groundSensor.isGrounded)
        {
            _groundTimer += Time.deltaTime;

            if (_groundTimer > timeUntilGroundTransition)
            {
                GotoState<GroundMovement>();
                return;
            }
        }

        // Checked after the ground timer, so ground movement wins when both limits pass in one
        // step.
        if (timeInState > maxTimeInState)
        {
            GotoState<AirMovement>();
            return;
        }
    }

    public override void ExitState()
    {
        _airAttackSendDamage.DeActivate();
        _airAttackSendDamage.HitSomeone -= HitSomeone;

        for (var i = 0; i < _handleDamagesToDisable.Length; i++)
        {
            _handleDamagesToDisable[ i ].isTargetable = true;
        }

        if (_handleBounce)
        {
            _handleBounce.Bounced -= this.HandleBounce;
        }

        if (_handleDamages.Length > 0)
        {
            for (var i = 0; i < _handleDamages.Length; i++)
            {
                _handleDamages[i].TookDamage -= this.HandleDamage;
            }
        }
    }


    #region event responses
    private void HitSomeone()
    {

        hasAlreadyAirAttacked = false;
        // Keeps z and sets x and y through a velocity change: from (-4.95, -4.95), with bounce 5,
        // forward 4 and input direction 1, the change is (8.95, 9.95).
        Vector3 targetJumpVelocity = _rigidbody.velocity;
        targetJumpVelocity.y = jumpAttackBounce;
        
        targetJumpVelocity.x = jumpAttackForward * _input.direction;

        var impulseVelocity = targetJumpVelocity - _rigidbody.velocity;
        _rigidbody.AddForce(impulseVelocity, ForceMode.VelocityChange);

        // Lock time is 0.5 s by default, or the recover clip's length minus its exit fade (0.8 -
        // 0.1 = 0.7 s). The same time goes to both air-movement locks.
        float stateLockTimer = .5f;

        if (diveKickRecoverAnim)
        {
            _animation.CrossFade(diveKickRecoverAnim.name, diveKickRecoverEnterTime);
            stateLockTimer = diveKickRecoverAnim.length - diveKickRecoverExitTime;
        }

        _airMovement.stateLockTimer = stateLockTimer;
        _airMovement.animationLockTimer = stateLockTimer;

        GotoState<AirMovement>();
    }

    private void OnEnteredGroundMovement()
    {
        hasAlreadyAirAttacked = false;
    }
    #endregion

}
