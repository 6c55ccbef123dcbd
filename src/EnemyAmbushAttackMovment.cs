using UnityEngine;
using System.Collections;//For IEnumerator
using System.Collections.Generic;//For List
using System;//For Action

/// <summary>
/// Ambush strike state: turns the named SendDamage hitboxes on and off on a timer, then returns to
/// GroundMovement.
/// </summary>
[AddComponentMenu("Scripts/Characters/Movement/Enemy Ambush Attack Movement")]
public class EnemyAmbushAttackMovment : MovementState
{
	public string[] sendDamageNamesToActivate;
	public float ambushAttackAnimEnterTime = 0.1f;
	public AnimationClip ambushAttackAnim;
	
	public float attackStartTime = 0.5f;
	public float attackEndTime = 1.0f;

	private SendDamage[] _sendDamagesToActivate;
	private string _ambushAttackAnimName;

	private float _timer = 0;
	private bool _hasStartedAttack = false;
	private bool _hasFinishedAttack = false;
	
	private float _animLength;
	
	public override void StartState()
	{
		base.StartState();
		
		//Get the SendDamages from the names
		_sendDamagesToActivate = new SendDamage[sendDamageNamesToActivate.Length];
		// The resolved array has the same length and order as sendDamageNamesToActivate, so an
		// empty name list means no hitboxes are ever activated.
		for(int i = 0; i < _sendDamagesToActivate.Length; i++)
		{
			_sendDamagesToActivate[i] = meshSpawner.GetSendDamage(sendDamageNamesToActivate[i]);
		}
		
		_ambushAttackAnimName = ambushAttackAnim.name;
		_animation[_ambushAttackAnimName].layer = 2;
		
		// Exits early by the ground blend time, so the ground animation's cross-fade overlaps the
		// end of this clip.
		_animLength = _animation[_ambushAttackAnimName].length - _groundMovement.groundAnimEnterTime;
	}
	
	public override void EnterState()
	{
		//Make sure it is damagable when it is done, account for IFrames
		//We subscribe to TookDamage instead of IsDamaged because indirect damage does not create velocity and thus doesn't work
		//That means that this is not robust agains indirect damage.
		for(int i = 0; i < _handleDamages.Length; i++)
		{
			_handleDamages[i].TookDamage += HandleDamage;
			_handleDamages[i].isTargetable = true;
		}
		
		// Timer and flags are reset on every entry so the hitboxes activate and deactivate once
		// per ambush.
		_timer = 0f;
		_hasStartedAttack = false;
		_hasFinishedAttack = false;
		
		_animation.CrossFade(_ambushAttackAnimName, ambushAttackAnimEnterTime, PlayMode.StopAll);
	}
	
	public override void ExitState()
	{
		for(int i = 0; i < _handleDamages.Length; i++)
		{
			_handleDamages[i].TookDamage -= HandleDamage;
		}
	}
	
	public override void FixedUpdateState()
	{
		_timer += Time.deltaTime;
		
		// Activation and deactivation are guarded by flags, so each happens once even though the
		// timer keeps running past both thresholds.
		if(!_hasStartedAttack && _timer > attackStartTime)
		{
			for(int i = 0; i < _sendDamagesToActivate.Length; i++)
			{
				_sendDamagesToActivate[i].Activate();
			}
			_hasStartedAttack = true;
		}
		
		if(_timer > attackEndTime && !_hasFinishedAttack)
		{
			for(int i = 0; i < _sendDamagesToActivate.Length; i++)
			{
				_sendDamagesToActivate[i].DeActivate();
			}
			_hasFinishedAttack = true;
		}
		
		
		
		// Hitbox direction follows the player's velocity each step, rounded to left or right.
		for(int i = 0; i < _sendDamagesToActivate.Length; i++)
		{
			//Face the player
			_sendDamagesToActivate[i].direction = GamePlayLevel.instance.playerCharacter.rigidbody.velocity.RoundToLeftOrRightVector();
		}
		
		if(_timer > _animLength)
		{
			GotoState<GroundMovement>();
		}
	}
}
