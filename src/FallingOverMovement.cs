/*
 * Knocks a character over. Entry marks it fallen through Consciousness, plays the fall clip,
 * brakes the ground motor to a halt, makes it untargetable and sets its box collider depth to
 * fallingOverCharacterWidth. UpdateState then hands over to UnconsciousMovement before the clip
 * ends, and ExitState restores the collider depth from the motor's characterWidth.
 */
using UnityEngine;
using System.Collections;//For IEnumerator
using System.Collections.Generic;//For List
using System;//For Action

[AddComponentMenu("Scripts/Characters/Movement/Falling Over Movement")]
public class FallingOverMovement : MovementState
{
	public AnimationClip fallingOverAnim;
	public float fallingOverEnterTime = 0.1f;
	public float shovedDeceleration = 0.5f;
	public float fallingOverCharacterWidth = 1.5f;
	
	private float _fallingOverTimer;
	private float _fallingOverTime;
	
	//Components
	private UnconsciousMovement _unconsciousMovement;
	private Consciousness _consciousness;
	private BoxCollider _boxCollider;
	
	//Animation
	private CrouchCharacter _crouchCharacter;
	
	public override void StartState()
	{
		base.StartState();
		
		if(fallingOverAnim)
		{
			_animation[fallingOverAnim.name].layer = 2;
		}
		
		_unconsciousMovement = GetComponent<UnconsciousMovement>();
		
		_consciousness = gameObject.GetOrSpawnComponent<Consciousness>();
		
		_boxCollider = gameObject.GetOrSpawnComponent<BoxCollider>();
	}
	
	public override void EnterState()
	{
		_consciousness.FallDown();
		
		if(fallingOverAnim)
		{
			// Rewinding first makes a repeated fall play the clip from its start instead of
			// continuing where it left off.
			_animation.Rewind(fallingOverAnim.name);
			_animation.CrossFade(fallingOverAnim.name, fallingOverEnterTime, PlayMode.StopAll);
			// Subtracts the unconscious blend-in so that state's blend overlaps the end of this
			// clip; a 2 s clip with a 0.3 s blend-in switches after 1.7 s.
			_fallingOverTime = fallingOverAnim.length - _unconsciousMovement.unconsciousBlendIn;
		}
		
		_groundMotor.speed = 0f;
		_groundMotor.acceleration = shovedDeceleration;
		_groundMotor.braking = shovedDeceleration;
		_groundMotor.rotationSpeed = _groundMovement.rotationSpeed;
		_groundMotor.inputMoveDirection = 0f;
		
		_fallingOverTimer = 0f;
		
		if(_handleDamages.Length > 0)
		{
			for(int i = 0; i < _handleDamages.Length; i++)
			{
				_handleDamages[i].isTargetable = false;
			}
		}
		
		//Squash the character's width by changing the box collider
		_boxCollider.size = _boxCollider.size.SetZ(fallingOverCharacterWidth);
	}
	
	public override void UpdateState()
	{
		_groundSensor.UpdateSensor();
		_groundMotor.UpdatePhysics();
		
		_fallingOverTimer+= Time.deltaTime;
		if(_fallingOverTimer > _fallingOverTime)
		{
			GotoState<UnconsciousMovement>();
		}
	}
	
	public override void ExitState()
	{
		//Reset the box collider's width
		_boxCollider.size = _boxCollider.size.SetZ(_motor.characterWidth);
	}
	
	/// <summary>
	/// Damage is ignored here, and entry also clears isTargetable on every handler.
	/// </summary>
	protected override void HandleDamage(DamageInfo damageInfo)
	{
		//Do nothing
	}
}
