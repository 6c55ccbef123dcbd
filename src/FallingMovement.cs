using UnityEngine;
using System.Collections;//For IEnumerator
using System.Collections.Generic;//For List
using System;//For Action

/// <summary>
/// Hard fall that the player cannot steer; landing leads to a recovery or a splat.
/// </summary>
[AddComponentMenu("Scripts/Characters/Movement/FallingMovement")]
public class FallingMovement : MovementState
{
	public float airDrag;
	public AnimationClip fallingBigAnim;
	public float fallingBigAnimEnter = 0.1f;
	
	private float _direction;
	
	//Animations
	string _fallingBigAnimName;
	
	public override void StartState()
	{
		base.StartState();
		
		if(fallingBigAnim)
		{
			_fallingBigAnimName = fallingBigAnim.name;
			_animation[_fallingBigAnimName].layer = 2;
		}
	}
	
	public override void EnterState()
	{
		_airMotor.acceleration = airDrag;
		_airMotor.rotationSpeed = _airMovement.rotationSpeed;
		_airMotor.speed = _airMovement.speed;
		_airMotor.wallStickForce = _airMovement.wallStickForce;
		_airMotor.maximumSpeedForFacingControl = _airMovement.maximumSpeedForFacingControl;
		
		// Facing is captured once on entry and then used as fixed input, which locks horizontal
		// control for the whole fall.
		_direction = _motor.facingVector.x;
		
		if(_handleBounce)
		{
			_handleBounce.Bounced += HandleBounce;
		}
		
		if(_handleDamages.Length > 0)
		{
			for(int i = 0; i < _handleDamages.Length; i++)
			{
				_handleDamages[i].TookDamage += HandleDamage;
				//We set it here because it could get set to true in the AirMovement EnterState method
				_handleDamages[i].isTargetable = true;
			}
		}
		
		if(fallingBigAnim)
		{
			_animation.CrossFade(_fallingBigAnimName, fallingBigAnimEnter, PlayMode.StopAll);
		}
	}
	
	public override void FixedUpdateState()
	{
		//limit horizontal movement, so the player cannot control the sliding
		_groundSensor.UpdateSensor();
		
		_airMotor.inputMoveDirection = _direction;
		_airMotor.inputFacingDirection = _direction;
		_airMotor.UpdatePhysics();
		
		if(_groundSensor.distanceAboveGround < 0.1f)
		{
			//The player was pressing the slide button before hitting the ground, do the slide state
			if(_input.isPressingSlide)
			{
				GotoState<FallingRecoveryMovement>();
				return;
			}
			else
			{
				GotoState<FallingSplatMovement>();
				return;
			}
		}
		
		// Falling slower than maxSafeFallSpeed hands control back to normal air movement.
		if(_rigidbody.velocity.y > -_airMovement.maxSafeFallSpeed)
		{
			GotoState<AirMovement>();
		}
	}
	
	public override void ExitState()
	{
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
