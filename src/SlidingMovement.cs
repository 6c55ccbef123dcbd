/*
 * Slope-sliding state. Each physics step it updates the ground sensor and feeds input to the
 * sliding motor. It leaves for the air state when ungrounded, for ground movement when the sensor
 * stops reporting sliding, and for the depressed state at zero self-esteem. Entry subscribes to
 * damage, bounce and jump events, which exit removes. Entry also fades other clips out while
 * blending down-slope and up-slope clips by facing and slope direction.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Movement/Sliding Movement")]
public class SlidingMovement : MovementState
{
    public float speed = 15f;
    public float speedWhileBraking = 8f;
    public float slidingAcceleration = 0.15f;
    public float slidingBraking = 0.45f;
    public float rotationSpeed = 500f;
    public float slideAnimEnter = 0.1f;
    public AnimationClip slidingDownSlope;
    public AnimationClip slidingUpSlope;

    private SlideJumpTransition _slideJump;
    private TwoDPhysicsMotor_Sliding _slideMotor;

    private float _blend;
    private string _slidingDownSlopeAnimName;
    private string _slidingUpSlopeAnimName;

    #region base class overrides
    public override void StartState()
    {
        base.StartState();

        _slideMotor = gameObject.GetOrSpawnComponent<TwoDPhysicsMotor_Sliding>();

        // The animation code runs only when both slide clips are assigned.
        if (slidingDownSlope && slidingUpSlope)
        {
            _slidingDownSlopeAnimName = slidingDownSlope.name;
            _animation[_slidingDownSlopeAnimName].layer = 2;

            _slidingUpSlopeAnimName = slidingUpSlope.name;
            _animation[_slidingUpSlopeAnimName].layer = 2;
        }
    }

    public override void EnterState()
    {
        if (_handleBounce)
        {
            _handleBounce.Bounced += HandleBounce;
        }


        if (_handleDamages.Length > 0)
        {
            for (int i = 0; i < _handleDamages.Length; i++)
            {
                _handleDamages[i].TookDamage += new Action<DamageInfo>(HandleDamage);
                // Damage receivers become targetable again here, after the base damage handler
                // turned them off.
                _handleDamages[i].isTargetable = true;
            }
        }

        _slideMotor.slidingAcceleration = slidingAcceleration;
        _slideMotor.slidingBraking = slidingBraking;
        _slideMotor.rotationSpeed = rotationSpeed;
        
        if(_jump)
        {
            // A jump press while sliding goes to JumpTransition.SlideJump.
            _input.PressedJump += OnPressedJump;
        }
        _input.UpdateOldFacingDirection(_motor.childTransform);

        _blend = 0f;

        if (slidingDownSlope && slidingUpSlope)
        {
            // Every clip except the two slide clips fades to weight zero over slideAnimEnter.
            foreach (AnimationState state in _animation)
            {
                if (state != _animation[_slidingUpSlopeAnimName] && state != _animation[_slidingDownSlopeAnimName])
                {
                    _animation.Blend(state.name, 0, slideAnimEnter);
                }
            }
        }
    }

    public override void FixedUpdateState()
    {
        _groundSensor.UpdateSensor();
        _slideMotor.inputFacingDirection = _input.facingDirection;
        _slideMotor.inputMoveDirection = _input.direction;
        _slideMotor.UpdatePhysics();

        if (!_groundSensor.isGrounded)
        {
            this.GotoState<AirMovement>();
            return;
        }
        else if (!_groundSensor.isSliding)
        {
            this.GotoState<GroundMovement>();
            return;
        }

        if (slidingDownSlope && slidingUpSlope)
        {
            float x = _motor.childTransform.localRotation.RoundToLeftOrRightVector().x;

            // This ramps the slide weight from 0 to 1 over slideAnimEnter seconds; with 0.1 and a
            // 0.02 s step it rises 0.2 per step and is full after five steps.
            _blend = Mathf.MoveTowards(_blend, 1f, 1f / slideAnimEnter * Time.deltaTime);

            // The child's yaw maps to 0..1: 90 degrees gives 1 and 270 gives 0.
            x = Mathf.InverseLerp(270f, 90f, _motor.childTransform.rotation.eulerAngles.y);

            // t is the up-slope share. Facing 90 on ground whose normal points to +x gives t 0, so
            // only the down-slope clip plays; the same facing with normal.x of 0 or less gives t
            // 1.
            float t = _groundSensor.groundNormal.x > 0 ? 1f - x : x;
            // The two weights always sum to _blend.
            _animation.Blend(_slidingDownSlopeAnimName, (1f - t) * _blend, 0f);
            _animation.Blend(_slidingUpSlopeAnimName, (t) * _blend, 0f);
        }

		// This is checked last, so leaving the ground or the slope takes precedence.
		if(_selfEsteem && _selfEsteem.value <= 0)
		{
			this.GotoState<DepressedMovement>();
			return;
		}
    }

    public override void ExitState()
    {
        if (_handleBounce)
        {
            _handleBounce.Bounced -= HandleBounce;
        }

        if (_handleDamages.Length > 0)
        {
            for (int i = 0; i < _handleDamages.Length; i++)
            {
                // A new delegate for the same method and target compares equal, so this removes
                // the one added on entry.
                _handleDamages[i].TookDamage -= new Action<DamageInfo>(HandleDamage);
            }
        }

        if (_jump)
        {
            _input.PressedJump -= OnPressedJump;
        }
    }
    #endregion

	#region input event callbacks
    private void OnPressedJump()
    {
        _jump.SlideJump();
    }
	#endregion
}
