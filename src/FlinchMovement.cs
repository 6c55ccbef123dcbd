/*
 * Plays a short flinch. Entry marks the character fallen, makes it untargetable, restarts the
 * flinch clip and lets the ground motor brake with shovedDeceleration. UpdateState returns to
 * GroundMovement once timeInState passes the precomputed clip length, and exit calls GetUpAgain to
 * undo FallDown.
 */
using UnityEngine;
using System.Collections;//For IEnumerator
using System.Collections.Generic;//For List
using System;//For Action

[AddComponentMenu("Scripts/Characters/Movement/Flinch Movement")]
public class FlinchMovement : MovementState
{
	public AnimationClip flinchAnim;
	public float flinchEnter = 0.1f;
	public float shovedDeceleration = 0.5f;
	
	private float _animLength;
	private string _flinchAnimName;
	
	private Consciousness _consciousness;
	
	public override void StartState()
	{
		base.StartState();
		
		_flinchAnimName = flinchAnim.name;
		_animation[_flinchAnimName].layer = 2;
		
		// Computed once, as the clip length minus GroundMovement's blend-in time, e.g. 0.8 - 0.25
		// = 0.55 s.
		_animLength = flinchAnim.length - _groundMovement.groundAnimEnterTime;
		
		_consciousness = gameObject.GetOrSpawnComponent<Consciousness>();
	}
	
	public override void EnterState()
	{
		//Make it temporarily unconscious
		_consciousness.FallDown();
		
		if(_handleDamages.Length > 0)
		{
			for(int i = 0; i < _handleDamages.Length; i++)
			{
				_handleDamages[i].isTargetable = false;
			}
		}
		
		_animation.Rewind(_flinchAnimName);
		_animation.CrossFade(_flinchAnimName, flinchEnter, PlayMode.StopAll);
		_groundMotor.speed = 0f;
		_groundMotor.acceleration = shovedDeceleration;
		_groundMotor.braking = shovedDeceleration;
		_groundMotor.rotationSpeed = _groundMovement.rotationSpeed;
		_groundMotor.inputMoveDirection = 0f;
	}
	
	public override void UpdateState()
	{
		_groundSensor.UpdateSensor();
		
		_groundMotor.UpdatePhysics();
		
		if(timeInState > _animLength)
		{
			GotoState<GroundMovement>();
		}
	}
	
	public override void ExitState()
	{
		_consciousness.GetUpAgain();
	}
	
	/// <summary>
	/// Damage is ignored for the whole flinch, in line with isTargetable being cleared on entry.
	/// </summary>
	protected override void HandleDamage(DamageInfo damageInfo)
	{
		//Do nothing
	}
}
