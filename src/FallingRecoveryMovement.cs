/*
 * Turns a landing made while holding slide into a crouched roll. Entry crouches the character and
 * drives the ground motor forward in its current facing direction, and FixedUpdateState counts
 * time. Once the clip is nearly done it returns to GroundMovement, or to CrouchSlideMovement if
 * something is overhead. Exit uncrouches and drops the bounce and damage subscriptions added on
 * entry.
 */
using UnityEngine;
using System.Collections;//For IEnumerator
using System.Collections.Generic;//For List
using System;//For Action

[AddComponentMenu("Scripts/Characters/Movement/Falling Recovery Movement")]
public class FallingRecoveryMovement : MovementState
{
	public AnimationClip fallingRecoveryAnim;
	public float fallingRecoveryAnimEnter = 0.1f;
	public float acceleration = 10f;
	public float speed = 7f;
	
	private string _fallingRecoveryAnimName;
	
	private float _timeInState;
	
	private CrouchCharacter _crouchCharacter;
	
	public override void StartState()
	{
		base.StartState();
		
		if(fallingRecoveryAnim)
		{
			_fallingRecoveryAnimName = fallingRecoveryAnim.name;
			_animation[_fallingRecoveryAnimName].layer = 2;
		}
		
		_crouchCharacter = GetComponent<CrouchCharacter>();
	}
	
	public override void EnterState()
	{
		_crouchCharacter.Crouch();
		
		_groundMotor.acceleration = acceleration;
		_groundMotor.speed = speed;
		_groundMotor.rotationSpeed = _groundMovement.rotationSpeed;
		_groundMotor.inputFacingDirection = _motor.facingVector.x;
		// Move direction copies facing, so the character keeps rolling forward at speed without
		// steering input.
		_groundMotor.inputMoveDirection = _groundMotor.inputFacingDirection;
		
		_timeInState = 0f;
		
		if(_handleBounce)
		{
			_handleBounce.Bounced += HandleBounce;
		}
		
		if(_handleDamages.Length > 0)
		{
			for(int i = 0; i < _handleDamages.Length; i++)
			{
				_handleDamages[i].TookDamage += HandleDamage;
				_handleDamages[i].isTargetable = true;
			}
		}
		
		_animation.CrossFade(_fallingRecoveryAnimName, fallingRecoveryAnimEnter, PlayMode.StopAll);
	}
	
	public override void FixedUpdateState()
	{
		_groundSensor.UpdateSensor();
		_groundMotor.UpdatePhysics();
		
		
		// The exit point is the clip length minus GroundMovement's blend-in time, e.g. 1.0 - 0.25
		// = 0.75 s, so the ground clip can blend in over the end of this one.
		_timeInState += Time.deltaTime;
		
		//Go to normal ground movement
		if(_timeInState > fallingRecoveryAnim.length - _groundMovement.groundAnimEnterTime)
		{
			//Only do it when there's no objects in the way
			//We can't use groundsensor, because the grounded flag gets updated in the hierarchy
			_headClearanceSensor.UpdateSensor();
			if(_headClearanceSensor.isHeadClear)
			{
				GotoState<GroundMovement>();
			}
			else
			{
				GotoState<CrouchSlideMovement>();
			}
		}
	}
	
	public override void ExitState()
	{
		// Uncrouch runs on every exit, whichever state follows.
		_crouchCharacter.Uncrouch();
		
		if(_handleBounce)
		{
			_handleBounce.Bounced -= HandleBounce;
		}
		
		if(_handleDamages.Length > 0)
		{
			for(int i = 0; i < _handleDamages.Length; i++)
			{
				_handleDamages[i].TookDamage -= HandleDamage;
			}
		}
	}
}
