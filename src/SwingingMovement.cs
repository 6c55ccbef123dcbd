/*
 * Pole-swinging state. On entry the rigidbody is stopped and made kinematic, a coroutine draws the
 * character onto the pole, and the swing clip loops. Pressing against the facing starts a
 * coroutine that plays a 180-degree turn clip and rotates the mesh through it. A jump inside a
 * narrow swing phase launches into the air state, and pressing slide drops the character there.
 * Exit restores physics, stops the coroutines and has HandleSwing disable pole collision
 * temporarily.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Movement/Swinging Movement")]
public class SwingingMovement : MovementState
{
    public AnimationClip swingAnim;
    public AnimationClip SwingingJumpAnim;
    public AnimationClip swinging180ClockwiseAnim;
    public AnimationClip swinging180AntiClockwiseAnim;
    public float swingAnimEnter = 0.2f;
    public float startingSwingTime = -0.1f;
    public float forwardSwingMinTime = 0.12f;
    public float forwardSwingMaxTime = 0.18f;
    public float swingingJumpAnimEnter = 0.1f;
    public float horizontalJumpForce = 1f;
    public float verticalJumpForce = 1f;
    public float swingJumpDuration = 1f;
    
    public float swinging180AnimEnter = 0.1f;
    public float swinging180AnimExit = 0.35f;
    public float swinging180StartRotationEvent = 6f;
    public float swinging180EndRotationEvent = 30f;

    public float attachSpeed = 0.1f;

    private HandleSwing _handleSwing;
    private string _swingAnimName;
    private string _swingJumpAnimName;
    private string _swinging180ClockwiseAninName;
    private string _swinging180AntiClockwiseAnimName;
    /// <summary>
    /// _isTurning and _isAttaching block jumps during a turn or the attach; _isTurning also stops a
    /// second turn from starting.
    /// </summary>
    private bool _isTurning;
    private bool _isAttaching;


	#region base class overrides
    public override void StartState()
    {
        base.StartState();

        _handleSwing = GetComponent<HandleSwing>();
        _swingAnimName = swingAnim.name;
        // Layer 2 lets the StopSameLayer cross-fades swap one swing clip for another.
        _animation[_swingAnimName].layer = 2;

        _swingJumpAnimName = SwingingJumpAnim.name;
        _animation[_swingJumpAnimName].layer = 2;

        _swinging180ClockwiseAninName = swinging180ClockwiseAnim.name;
        _animation[_swinging180ClockwiseAninName].layer = 2;

        _swinging180AntiClockwiseAnimName = swinging180AntiClockwiseAnim.name;
        _animation[_swinging180AntiClockwiseAnimName].layer = 2;
    }

    public override void EnterState()
    {
        // The body is stopped and taken off physics; AttachCharacter then moves the transform
        // directly.
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.isKinematic = true;

        // The swing clip starts at the normalized phase startingSwingTime.
        _animation[_swingAnimName].normalizedTime = startingSwingTime;
        _animation.CrossFade(_swingAnimName, swingAnimEnter, PlayMode.StopSameLayer);

        _input.PressedJump += OnPressJump;
        _input.UpdateOldFacingDirection(_motor.childTransform);
        _isTurning = false;

        StartCoroutine(AttachCharacter());
    }

    public override void UpdateState()
    {
        if (!_isTurning)
        {
            // Facing right (x 1) with input -0.7 gives sign -1, which equals -1, so a turn starts;
            // zero input never matches.
            if (Math.Sign(_input.direction) == -_motor.facingVector.x)
            {
                // Both turn directions use the clockwise clip's length as the turn duration.
                StartCoroutine(TurnCharacter(new Vector3(_input.direction, 0, 0), swinging180ClockwiseAnim.length));
            }
        }

		if(_input.isPressingSlide)
		{
			this.GotoState<AirMovement>();
			return;
		}
    }

    public override void ExitState()
    {
        _input.PressedJump -= OnPressJump;
        _rigidbody.isKinematic = false;
        // Stopping the coroutines keeps an attach or turn from moving or rotating the character in
        // the next state.
        StopAllCoroutines();

        _handleSwing.DeactivatePoleCollisionTemporarily();
    }

    #endregion

	#region InputEventCallbacks
    private void OnPressJump()
    {
        if (!_isTurning && !_isAttaching)
        {
            // This is the phase within the current loop: normalized time 2.15 gives 0.15, inside
            // the default 0.12 to 0.18 window.
            float normalizedTime = _animation[_swingAnimName].normalizedTime % 1f;
            if (normalizedTime > forwardSwingMinTime && normalizedTime < forwardSwingMaxTime)
            {
                // Physics is restored before the force so that AddForce acts on a dynamic body.
                _rigidbody.isKinematic = false;
                // For example, 6.5 with both factors at 1 while facing right gives (6.5, 6.5, 0).
                Vector3 jumpForce = _jump.jumpForce * ((Vector3.up * verticalJumpForce) + (_motor.facingVector * horizontalJumpForce));

                _rigidbody.AddForce(jumpForce, ForceMode.VelocityChange);
                _animation.CrossFade(_swingJumpAnimName, swingingJumpAnimEnter, PlayMode.StopSameLayer);

                _airMovement.stateLockTimer = _jump.minimumJumpTime;
                _airMovement.rotationLockTimer = swingJumpDuration;
                _airMovement.accelerationLockTimer = swingJumpDuration;
                _airMovement.animationLockTimer = SwingingJumpAnim.length - _airMovement.fallAnimEnter;

                this.GotoState<AirMovement>();
            }
        }
    }
    #endregion
	#region coroutines

    private IEnumerator TurnCharacter(Vector3 targetRotation, float turnLength)
    {
        _isTurning = true;

        if(targetRotation.x > 0)
        {
            _animation.CrossFade(_swinging180ClockwiseAninName, swinging180AnimEnter, PlayMode.StopSameLayer);
        }
        else
        {
            _animation.CrossFade(_swinging180AntiClockwiseAnimName, swinging180AnimEnter , PlayMode.StopSameLayer);
        }

		
        float turnTime = 0f;
        // Event times are in frames at 30 per second, so the defaults 6 and 30 are 0.2 s and 1 s.
        while (turnTime < (swinging180StartRotationEvent/30))
        {
            turnTime += Time.deltaTime;

            yield return null;
        }

        Quaternion startRotation = _motor.childTransform.rotation;
		// The target yaw follows the current input side: 90 for positive, 270 otherwise.
		Quaternion endRotation = _input.facingDirection > 0 ? Quaternion.Euler(0, 90, 0) : Quaternion.Euler(0, 270, 0);

		bool tweeningIntoSwingAnim = false;

        while (turnTime < (swinging180EndRotationEvent/30))
        {
            turnTime += Time.deltaTime;

			// With the defaults, turnTime 0.6 gives 0.5, the point where the rotation passes yaw 0
			// and switches to the second slerp.
			float normalisedTurnTime = Mathf.InverseLerp((swinging180StartRotationEvent/30), (swinging180EndRotationEvent/30), turnTime);

            // Start and end yaw are 180 degrees apart, where a single slerp has no unique shortest
            // path; going through yaw 0 in two halves fixes which way the mesh turns.
            if (normalisedTurnTime < 0.5f)
            {
				_motor.childTransform.rotation = Quaternion.Slerp(startRotation, Quaternion.Euler(0, 0, 0), normalisedTurnTime * 2);
            }
            else
            {
				_motor.childTransform.rotation = Quaternion.Slerp(Quaternion.Euler(0, 0, 0), endRotation, normalisedTurnTime * 2 - 1);
            }

			// This starts the fade back to the swing clip swinging180AnimExit plus 0.01 seconds
			// before turnLength, once only; a 1.2 s clip with exit 0.35 starts it after 0.84 s.
			if(turnTime > turnLength - (swinging180AnimExit + 0.01f) && !tweeningIntoSwingAnim)
			{
				_animation.CrossFade(_swingAnimName, swinging180AnimExit, PlayMode.StopSameLayer);
				tweeningIntoSwingAnim = true;
			}

            yield return null;
        }

        // This waits out the rest of the clip, repeating the once-only fade check in case the fade
        // point falls after the rotation ends. The loop is skipped when the clip is shorter than
        // the end event.
        while(turnTime < turnLength)
        {
            turnTime += Time.deltaTime;

			if(turnTime > turnLength - (swinging180AnimExit + 0.01f) && !tweeningIntoSwingAnim)
			{
				_animation.CrossFade(_swingAnimName, swinging180AnimExit, PlayMode.StopSameLayer);
				tweeningIntoSwingAnim = true;
			}

            yield return null;
        }
        _isTurning = false;
    }

    private IEnumerator AttachCharacter()
    {
        _isAttaching = true;

        // Vector3 != compares approximately, and MoveTowards lands exactly on its target, so the
        // loop ends once the pole sits attachHeight above the transform. attachSpeed is in units
        // per second.
        while (_handleSwing.polePosition != _transform.position + (_handleSwing.attachHeight * Vector3.up))
        {
            _transform.position = Vector3.MoveTowards(_transform.position, _handleSwing.polePosition - (_handleSwing.attachHeight * Vector3.up), attachSpeed*Time.deltaTime);
            yield return null;
        }

        _isAttaching = false;
    }
	#endregion
}
