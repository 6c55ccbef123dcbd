/*
 * Stands a character back up. Entry plays the optional clip, stops ground movement and makes the
 * character untargetable. After gettingUpTime seconds, UpdateState goes to DepressedMovement when
 * self-esteem is at or below zero; otherwise it calls GetUpAgain and goes to GroundMovement. This
 * timer is independent of the clip's length.
 */
using UnityEngine;
using System.Collections;//For IEnumerator
using System.Collections.Generic;//For List
using System;//For Action

[AddComponentMenu("Scripts/Characters/Movement/Getting up Movement")]
public class GettingUpMovement : MovementState
{
	public AnimationClip gettingUpAnim;
	public float gettingUpAnimBlendInTime = 0.25f;
	public float gettingUpTime = 1f;
	
	private float _gettingUpTimer;
	
	//Original stats of the model
	private float _originalSpeed;
	private float _originalGroundAcceleration;
	
	//Components
	private Consciousness _consciousness;
	
	public override void StartState()
	{
		base.StartState();
		
		if(gettingUpAnim)
		{
			_animation[gettingUpAnim.name].layer = 2;
		}
		
		_consciousness = gameObject.GetOrSpawnComponent<Consciousness>();
	}
	
	public override void EnterState()
	{
		//animation
		if(gettingUpAnim)
		{
			_animation.CrossFade(gettingUpAnim.name, gettingUpAnimBlendInTime, PlayMode.StopAll);
		}
		
		_gettingUpTimer = 0f;
		
		

		//Make it to have no velocity
		_groundMotor.speed = 0f;
		_groundMotor.acceleration = 1f;
		
		if(_handleDamages.Length > 0)
		{
			for(int i = 0; i < _handleDamages.Length; i++)
			{
				_handleDamages[i].isTargetable = false;
			}
		}
	}
	
	public override void UpdateState()
	{
		_groundSensor.UpdateSensor();
		_groundMotor.UpdatePhysics();
		
		_gettingUpTimer += Time.deltaTime;
		if(_gettingUpTimer > gettingUpTime)
		{
			// GetUpAgain is called only on the ground path, so a defeated character stays marked
			// fallen in DepressedMovement.
			if(_selfEsteem && _selfEsteem.value <= 0f)
			{
				//They are defeated, display the prostrate state
				GotoState<DepressedMovement>();
			}
			else
			{
				_consciousness.GetUpAgain();
				GotoState<GroundMovement>();
			}
		}
	}
	
	/// <summary>
	/// Damage is ignored while getting up.
	/// </summary>
	protected override void HandleDamage(DamageInfo damageInfo)
	{
		//Do nothing
	}
}
