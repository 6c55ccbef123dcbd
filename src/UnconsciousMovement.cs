/*
 * Knocked-out state: it plays the unconscious clip and makes the ground motor brake to a stop at
 * FallingOverMovement's shove deceleration. Damage receivers stay untargetable and damage is
 * ignored. After timeSpentUnconscious seconds the state goes to GettingUpMovement.
 */
using UnityEngine;

/// <summary>
/// This is the state for when the character is knocked out
/// </summary>
[AddComponentMenu("Scripts/Characters/Movement/Unconscious")]
public class UnconsciousMovement : MovementState
{
	public AnimationClip unconciousAnim;
    public float unconsciousBlendIn = 0.1f;
	public float timeSpentUnconscious = 1f;
	private float _counter;
	private FallingOverMovement _fallingOverMovement;
	

    public override void StartState()
    {
        base.StartState();
		if (unconciousAnim)
		{
			_animation[unconciousAnim.name].layer = 2;
		}
		_fallingOverMovement = GetComponent<FallingOverMovement>();
    }
	public override void EnterState ()
	{
		if (unconciousAnim)
		{
			_animation.Rewind(unconciousAnim.name);
			_animation.Play(unconciousAnim.name);
		}
		_counter = 0f;
		// Zero speed with no move input leaves the motor only decelerating.
		_groundMotor.speed = 0f;
        _groundMotor.acceleration = _fallingOverMovement.shovedDeceleration;
		_groundMotor.braking = _fallingOverMovement.shovedDeceleration;
		_groundMotor.rotationSpeed = this._groundMovement.rotationSpeed;
		_groundMotor.inputMoveDirection = 0;

		if(_handleDamages.Length > 0)
		{
			for (int i = 0; i < _handleDamages.Length; i++) 
			{
				_handleDamages[i].isTargetable = false;
			}
		}
	}
	public override void UpdateState ()
	{
		// This runs in UpdateState, so the counter advances by frame time.
		_groundSensor.UpdateSensor();
        _groundMotor.UpdatePhysics();
		_counter += Time.deltaTime;
		if (_counter > timeSpentUnconscious)
		{
			// With the default 1 s, the first frame past one second switches states.
			this.GotoState<GettingUpMovement>();
			return;
		}

	}
	public override void ExitState ()
	{
	}

	/// <summary>
	/// The empty override means damage neither shoves the character nor changes state here.
	/// </summary>
	protected override void HandleDamage(DamageInfo damageInfo)
	{
		//You cant get damaged while you are unconscious
	}
}
