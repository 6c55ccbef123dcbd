using UnityEngine;

[AddComponentMenu("Scripts/Characters/Movement/Crouch Movement")]
public class CrouchMovement : MovementState
{
    public float speed = 3.0f; // The speed at which the character will move on the ground.
    public float acceleration = 1.0f; // The speed at which the character will accelerate or decelerate.

    public UnityEngine.AnimationClip crawlAnim; // The animation to play when the player is moving.
    public float crawlAnimEnterTime = 0.1f; // The crossfade time between the running animation.

    CrouchCharacter _croucher; // A component which allows the motor to change size and the character to resize
    // to fit the crouching animation.

    /* MonoBehaviour Interfaces */

    public override void StartState()
    {
        base.StartState();

        _croucher = gameObject.GetOrSpawnComponent<CrouchCharacter>();

        if(crawlAnim)
            _animation[crawlAnim.name].layer = 2;
    }

    public override void EnterState()
    {
        if(_handleBounce)
            _handleBounce.Bounced += HandleBounce;

        if(_handleDamages.Length > 0)
        {
            for(int i = 0; i < _handleDamages.Length; i++)
            {
                _handleDamages[i].TookDamage += HandleDamage;
                _handleDamages[i].isTargetable = true;
            }
        }

        // The collider is shrunk for the whole state; ExitState always uncrouches, whatever state
        // comes next.
        _croucher.Crouch();

        _groundMotor.acceleration = acceleration;
        // Braking and turn speed come from GroundMovement so crouching turns and stops like
        // running.
        _groundMotor.braking = _groundMovement.braking;
        _groundMotor.speed = speed;
        _groundMotor.rotationSpeed = _groundMovement.rotationSpeed;

        // Crossfade the animation.
        _animation.Rewind(crawlAnim.name);
        _animation.CrossFade(crawlAnim.name, crawlAnimEnterTime);

        // Sets animation speed from movement: at 1.5 of a 3 speed the crawl plays at half speed,
        // and standing still freezes it.
        float speedToAnimationSpeedRatio = Mathf.InverseLerp(0.0f, speed, Mathf.Abs(_rigidbody.velocity.x));
        _animation[crawlAnim.name].speed = speedToAnimationSpeedRatio;
    }

    public override void UpdateState()
    {
        _groundSensor.UpdateSensor();
        _groundMotor.UpdatePhysics();
        _groundMotor.inputMoveDirection = _input.direction;
        _groundMotor.inputFacingDirection = _input.facingDirection;

        float speedToAnimationSpeedRatio = Mathf.InverseLerp(0.0f, speed, Mathf.Abs(_rigidbody.velocity.x));
        _animation[crawlAnim.name].speed = speedToAnimationSpeedRatio;

        if(_groundSensor.isSliding)
        {
            GotoState<SlidingMovement>(); // Go to sliding if the collider hits a surface higher than the step up height
            // while crouching.
            return;
        }

        if(!_groundSensor.isGrounded && _airMovement)
        {
            GotoState<AirMovement>();
            return; // Transition to air movement if the ground sensor fails.
        }

        // Standing up is only allowed once the head sensor reports room; otherwise the player
        // stays crouched even after releasing slide.
        if(!_input.isPressingSlide)
        {
            // Check if it's okay for the character to stop crouching.
            _headClearanceSensor.UpdateSensor();

            if(_headClearanceSensor.isHeadClear)
            {
                GotoState<GroundMovement>();
                return; // Transition to GroundMovement if the player isn't sliding.
            }
        }

        if(_selfEsteem && _selfEsteem.value <= 0.0f)
        {
            GotoState<DepressedMovement>();
            return;
        }
    }

    public override void ExitState()
    {
        if(_handleBounce)
            _handleBounce.Bounced -= HandleBounce;

        if(_handleDamages.Length > 0)
        {
            for(int i = 0; i < _handleDamages.Length; i++)
                _handleDamages[i].TookDamage -= HandleDamage;
        }

        _croucher.Uncrouch();
    }
}
