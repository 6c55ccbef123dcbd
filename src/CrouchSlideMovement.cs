using UnityEngine;

[AddComponentMenu("Scripts/Characters/Movement/Crouch Slide Movement")]
public class CrouchSlideMovement : MovementState
{
    public float slideDeceleration = 0.05f; // The deceleration at which the characters speed will decrease over time.
    public UnityEngine.AnimationClip slideAnim; // The animation the character should play during this state.
    public float slideAnimEnterTime = 0.1f; // The crossfade time between animations.

    public string crouchSlideSendDamageBoneName; // The bone name which has the crouch slide attack.
    public string[] handleDamageNamesToDisable; // The name of handle damages which should be disabled during the crouch slide.
    
    CrouchCharacter _croucher; // The crouch character component.
    CrouchMovement _crouchMovement; // The crouch movement component.
    SendDamage _crouchSlideAttack; // The crouching attack of the character.
    HandleDamage[] _handleDamagesToDisable; // Handle damage states which we want to disable for the duration of the attack.

    /* Properties */
    public SendDamage crouchSlideSendDamage // Gets the send damage state which should be used for the crouching slide attack.
    {
        get
        {
            if(_crouchSlideAttack == null)
                _crouchSlideAttack = meshSpawner.GetSendDamage(crouchSlideSendDamageBoneName);
            return _crouchSlideAttack;
        }
    }

    /* MonoBehaviour Interfaces */

    public override void StartState()
    {
        base.StartState();

        _crouchMovement = GetComponent<CrouchMovement>();

        _croucher = gameObject.GetOrSpawnComponent<CrouchCharacter>();

        // Names are resolved once; GetHandleDamage throws for a name with no match.
        _handleDamagesToDisable = new HandleDamage[handleDamageNamesToDisable.Length];
        for(int i = 0; i < handleDamageNamesToDisable.Length; i++)
            _handleDamagesToDisable[i] = meshSpawner.GetHandleDamage(handleDamageNamesToDisable[i]);

        if(slideAnim)
            _animation[slideAnim.name].layer = 2;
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

        // Runs after the general loop so these specific hit areas end up untargetable even though
        // it set them all targetable.
        for(int i = 0; i < _handleDamagesToDisable.Length; i++)
            _handleDamagesToDisable[i].isTargetable = false;

        _groundMotor.speed = _crouchMovement.speed;
        // The same small value is used for speed up and braking so the slide runs down slowly from
        // its entry speed.
        _groundMotor.acceleration = slideDeceleration;
        _groundMotor.braking = slideDeceleration;
        _groundMotor.rotationSpeed = _groundMovement.rotationSpeed;

        if(crouchSlideSendDamage)
        {
            crouchSlideSendDamage.Activate();
            // The hit faces left or right by the direction of travel at entry and does not change
            // during the slide.
            crouchSlideSendDamage.direction = _rigidbody.velocity.RoundToLeftOrRightVector();
        }

        // Crossfade the animation.
        _animation.CrossFade(slideAnim.name, slideAnimEnterTime);

        _croucher.Crouch();
    }

    public override void UpdateState()
    {
        _groundSensor.UpdateSensor();
        _groundMotor.UpdatePhysics();

        if(_groundSensor.isSliding)
        {
            // Uncrouch is also called on some exits, but the exit to CrouchMovement skips it so
            // the collider stays small.
            _croucher.Uncrouch();
            GotoState<SlidingMovement>(); // Go to sliding if the collider hits a surface higher than the step up height
            // while crouching.
            return;
        }

        if(!_input.isPressingSlide)
        {
            // Check if it's okay for the character to stop crouching.
            _headClearanceSensor.UpdateSensor();

            if(_headClearanceSensor.isHeadClear)
            {
                _croucher.Uncrouch();
                GotoState<GroundMovement>();
                return; // Transition to GroundMovement if the player isn't sliding.
            }
        }

        if(!_groundSensor.isGrounded)
        {
            _croucher.Uncrouch();
            GotoState<AirMovement>();
            return; // Transition to air movement if the ground sensor fails.
        }

        // Once speed drops to crawl speed the slide turns into a crawl, so a slide entered below
        // that speed lasts one update.
        if(Mathf.Abs(_rigidbody.velocity.x) <= _crouchMovement.speed)
        {
            GotoState<CrouchMovement>();
            return; // Transition to crouch if we're in walking range.
        }

        if(_selfEsteem && _selfEsteem.value <= 0.0f)
        {
            _croucher.Uncrouch();
            GotoState<DepressedMovement>();
            return;
        }
    }

    public override void ExitState()
    {
        if(_handleBounce)
            _handleBounce.Bounced -= HandleBounce;

        // Re-enables the hit areas turned off on entry, whatever state is next.
        for(int i = 0; i < _handleDamagesToDisable.Length; i++)
            _handleDamagesToDisable[i].isTargetable = true;

        if(_handleDamages.Length > 0)
        {
            for(int i = 0; i < _handleDamages.Length; i++)
                _handleDamages[i].TookDamage -= HandleDamage;
        }

        if(crouchSlideSendDamage)
            crouchSlideSendDamage.DeActivate();
    }
}
