/*
 * Plays a splat landing. Entry stops ground movement, deducts selfEsteemLoss, marks the character
 * fallen and plays the clip. After the clip length minus GroundMovement's blend-in time it returns
 * to GroundMovement, and exit calls GetUpAgain and removes the bounce subscription.
 */
using UnityEngine;
using System.Collections;//For IEnumerator
using System.Collections.Generic;//For List
using System;//For Action

[AddComponentMenu("Scripts/Characters/Movement/Falling Splat Movement")]
public class FallingSplatMovement : MovementState
{
	public AnimationClip splatAnim;
	public float splatAnimEnter;
	public float acceleration = 10f;
	public float selfEsteemLoss;
	
	float _timeInState;
	private Consciousness _consciousness;
	
	//Animations
	string _splatAnimName;
	
	public override void StartState()
	{
		base.StartState();
		
		if(splatAnim)
		{
			_splatAnimName = splatAnim.name;
			_animation[_splatAnimName].layer = 2;
		}
		
		_consciousness = gameObject.GetOrSpawnComponent<Consciousness>();
	}
	
	public override void EnterState()
	{
		_groundMotor.acceleration = acceleration;
		_groundMotor.speed = 0f;
		_groundMotor.rotationSpeed = _groundMovement.rotationSpeed;
		_groundMotor.inputFacingDirection = _motor.facingVector.x;
		
		
		_timeInState = 0f;
		
		if(_handleBounce)
		{
			_handleBounce.Bounced += HandleBounce;
		}
		
		if(_selfEsteem)
		{
			// Runs on each entry, so every splat landing costs selfEsteemLoss again. The call is
			// skipped when no SelfEsteem component is referenced.
			_selfEsteem.LoseSelfEsteemCombat(selfEsteemLoss);
		}
		
		_consciousness.FallDown();
		
		_animation.CrossFade(_splatAnimName, splatAnimEnter, PlayMode.StopAll);
	}
	
	public override void FixedUpdateState()
	{
		_groundSensor.UpdateSensor();
		
		_groundMotor.UpdatePhysics();
		
		_timeInState += Time.deltaTime;
		// With a 1.2 s clip and the default 0.25 s blend-in, the character leaves this state after
		// 0.95 s.
		if(_timeInState > splatAnim.length - _groundMovement.groundAnimEnterTime)
		{
			GotoState<GroundMovement>();
		}
	}
	
	public override void ExitState()
	{
		if(_handleBounce)
		{
			_handleBounce.Bounced -= HandleBounce;
		}
		
		_consciousness.GetUpAgain();
	}
}
