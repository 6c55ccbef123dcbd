using UnityEngine;
using System.Collections;//For IEnumerator
using System.Collections.Generic;//For List
using System;//For Action

/// <summary>
/// Default state on the ground; it handles walking, jump, slide and attack input and hands off to
/// air, sliding or depressed states.
/// </summary>
[AddComponentMenu("Scripts/Characters/Movement/Ground Movement")]
public class GroundMovement : MovementState
{
	public float speed = 5f;
	public float speedRandomiser = 0.0f;
	public float braking = 0.5f;
	public float acceleration = 0.2f;
	public float rotationSpeed = 500f;
	
	public float gravity = 10f;

	public float groundAnimEnterTime = 0.25f;
	
	protected CrouchMovement _crouchMovement;
	protected CrouchSlideMovement _crouchSlideMovement;
	private SlidingMovement _slidingMovement;
	
	//Temp references
	private AnimationBlendBySpeed _animationBlendBySpeed;
	
	public override void StartState()
	{
		base.StartState();
		
		_slidingMovement = GetComponent<SlidingMovement>();
		_crouchMovement = GetComponent<CrouchMovement>();
		_crouchSlideMovement = GetComponent<CrouchSlideMovement>();
		
		//Temp reference
		_animationBlendBySpeed = GetComponent<AnimationBlendBySpeed>();
		
		// Applied once in StartState, so each instance keeps its own speed within plus or minus
		// speedRandomiser.
		speed += UnityEngine.Random.Range(-speedRandomiser, speedRandomiser);
	}
	
	public override void EnterState()
	{
		//Set the required parameters on the movement script		
		//These parameters can be set differently for different states
		_groundMotor.acceleration = acceleration;
		_groundMotor.braking = braking;
		_groundMotor.speed = speed;
		_groundMotor.rotationSpeed = rotationSpeed;
		
		_input.UpdateOldFacingDirection(_motor.childTransform);
		
		//Temp test
		_animationBlendBySpeed.Activate();
		
		//Set all temp movement stuff
		if(_jump)
		{
			// Every event subscribed here must be removed under the same condition in ExitState,
			// or handlers build up across re-entries.
			_input.PressedJump += OnPressedJump;
		}
		
		if(_crouchMovement || _crouchSlideMovement)
		{
			_input.PressedSlide += OnPressedSlide;
		}
		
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
		
		_input.PressedAttackOne += OnPressedAttackOne;
	}
	
	public override void FixedUpdateState()
	{
		//Update the ground sensor
		_groundSensor.UpdateSensor();

		//Update the input stuff
		_groundMotor.inputMoveDirection = _input.direction;
		_groundMotor.inputFacingDirection = _input.facingDirection;

		_groundMotor.UpdatePhysics();

		//This shouldn't ever happen, but if something goes wrong it is nice to have this
		//Might not happen because we need to check the ground sensor for this
		if(!_groundSensor.isGrounded && _airMovement)
		{
			GotoState<AirMovement>();
		}
		else if(_groundSensor.isSliding && _slidingMovement)
		{
			GotoState<SlidingMovement>();
		}
		else
		{
			//Hack, sometimes the player keeps sliding, do this again, it looks like it has to do with launchpads
			if(_input.isPressingSlide)
			{
				// Re-checks the held slide button every physics step, not only on the press event.
				OnPressedSlide();
			}
			
			if(_selfEsteem && _selfEsteem.value <= 0f)
			{
				//They are defeated, display the prostrate state
				GotoState<DepressedMovement>();
				// Return skips the animation speed update after the state has changed.
				return;
			}
			
			//Temp stuff
			_animationBlendBySpeed.speed = UnityExtensions.Abs(_groundMotor.relativeGroundVelocity);
		}
	}
	
	public override void ExitState()
	{
		//Temp stuff, change this later on
		_animationBlendBySpeed.Deactivate();
		
		//Disable snap to ground to make sure that the player can jump off of platforms
		if(_snapToGround)
		{
			// Clears snap-to-ground on every exit so the character is not pulled back down after
			// leaving the ground.
			_snapToGround.ResetToZero();
		}
		
		if(_jump)
		{
			_input.PressedJump -= OnPressedJump;
		}
		
		if(_crouchMovement || _crouchSlideMovement)
		{
			_input.PressedSlide -= OnPressedSlide;
		}
		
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
		
		_input.PressedAttackOne -= OnPressedAttackOne;
	}
	
	////End of main states
	//Events
	void OnPressedJump()
	{
		// A jump happens only when nothing is overhead; otherwise the press is ignored.
		_headClearanceSensor.UpdateSensor();
		if(_headClearanceSensor.isHeadClear)
		{
			_jump.Jump();
		}
	}
	
	void OnPressedSlide()
	{
		//To crouch, velocity needs to below the crouch threshold.
		//If the slide cap is active, velocity needs to below the crouchslidespeed threshold.
		//What should happen when the slide cap is active and velocity is between the crouchslide and crouchspeed threshold?
		
		//Invariables to this branch: velocity.x < crouchspeed
		if(_crouchMovement)
		{
			//Use the slide thingy
			if(Mathf.Abs(_rigidbody.velocity.x) > _crouchMovement.speed && _crouchSlideMovement)
			{
				GotoState<CrouchSlideMovement>();
			}
			else
			{
				GotoState<CrouchMovement>();
			}
		}
	}
	
	void OnPressedAttackOne()
	{
		GotoState<AttackMovement>();
	}
}
