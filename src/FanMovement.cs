using UnityEngine;
using System.Collections;//For IEnumerator
using System.Collections.Generic;//For List
using System;//For Action

/// <summary>
/// Fan updraft state: normal air control plus an upward push toward the fan's strength.
/// </summary>
[AddComponentMenu("Scripts/Characters/Movement/Fan Movement")]
public class FanMovement : MovementState
{
	public AnimationClip fanAnim;
	
	private string _fanAnimName;
	
	private float _originalHeight;
	
	public override void StartState()
	{
		base.StartState();
		
		_fanAnimName = fanAnim.name;
		_animation[_fanAnimName].layer = 2;
	}
	
	public override void EnterState()
	{
		if(_handleDamages.Length > 0)
		{
			for(int i = 0; i < _handleDamages.Length; i++)
			{
				_handleDamages[i].TookDamage += HandleDamage;
				_handleDamages[i].isTargetable = true;
			}
		}
		
		//Set the motor values to the airmotor values, which can be different from the ground movement ones
		_airMotor.acceleration = _airMovement.acceleration;
		_airMotor.speed = _airMovement.speed;
		_airMotor.wallStickForce = _airMovement.wallStickForce;
		_airMotor.rotationSpeed = _airMovement.rotationSpeed;
		_airMotor.maximumSpeedForFacingControl = _airMovement.maximumSpeedForFacingControl;
		
		//Set the input direction to the direction the character is facing
		//We don't want the player to be able to turn around
		_input.UpdateOldFacingDirection(_motor.childTransform);

		// The height is saved so ExitState can restore it after the character switches to air
		// height.
		_originalHeight = _motor.characterHeight;
		
		_motor.characterHeight = _airMovement.airHeight;
		_motor.UpdateCollision();
		
		_animation.CrossFade(_fanAnimName);
	}
	
	public override void FixedUpdateState()
	{
		//Constant air movement.
		_airMotor.inputMoveDirection = _input.direction;
		_airMotor.inputFacingDirection = _input.facingDirection;
		_airMotor.UpdatePhysics();
		
		//Give an upwards boost if that is required to reach strength
		float acceleration = _handleFan.fanStrength - _rigidbody.velocity.y;
		acceleration = Mathf.Clamp(acceleration, 0f, _handleFan.fanAcceleration);
		
		// VelocityChange ignores mass, so the boost is the same for every character.
		_rigidbody.AddForce(acceleration * Vector3.up, ForceMode.VelocityChange);
	}
	
	public override void ExitState()
	{
		//Reset the condition when this is exited
		if(_handleDamages.Length > 0)
		{
			for(int i = 0; i < _handleDamages.Length; i++)
			{
				_handleDamages[i].TookDamage -= HandleDamage;
				// Targetability is left true on exit, matching the value set on entry.
				_handleDamages[i].isTargetable = true;
			}
		}
		
		//Reset the height
		_motor.characterHeight = _originalHeight;
		_motor.UpdateCollision();
	}
}
