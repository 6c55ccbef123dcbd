/*
 * Ground attack state: on entry it sets the character's velocity to a horizontal push along its
 * facing. It then opens a damage window between attackStart and attackEnd seconds, and returns to
 * GroundMovement once the attack clip, shortened by the ground enter time, has played. A hit
 * closes the window early.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Movement/Melee Attack Movement")]
public class MeleeAttackMovement : AttackMovement
{
    public float attackAcceleration = 1f;
    public float attackSpeed;
    public float startingPushingVelocity = 4f;
    public float attackStart = 0.1f;
    public float attackEnd = 0.25f;
    public AnimationClip meleeAttackAnim;
    public float meleeAnimBlendTime = 0.1f;
    private float _animLength = 1f;

	private SendDamage _sendDamage;

    private Vector3 startPosition;
	private float _timer;

    private bool _hasStartedAttack;


    public override void StartState()
    {
        base.StartState();

        _animation[meleeAttackAnim.name].layer = 2;

		_sendDamage = GetComponentInChildren<SendDamage>();
		_sendDamage.HitSomeone += OnHitSomeone;

        // The clip length is shortened by GroundMovement's enter time; a 0.6 s clip with 0.1 enter
        // time ends the state after 0.5 s.
        _animLength = meleeAttackAnim.length - _groundMovement.groundAnimEnterTime;
    }

    public override void EnterState()
    {
		base.EnterState();

        _animation.CrossFade(meleeAttackAnim.name, meleeAnimBlendTime);

        _groundMotor.inputFacingDirection = _input.facingDirection;
        _groundMotor.inputMoveDirection = _input.direction;
        _groundMotor.acceleration = attackAcceleration;
        _groundMotor.speed = attackSpeed;

        Vector3 startingVelocity = Vector3.zero;
        startingVelocity.x = _motor.facingVector.x * startingPushingVelocity;
        // Changing velocity by the difference leaves the body moving at exactly startingVelocity:
        // pushed along the facing, with vertical and depth speed zeroed.
        _rigidbody.AddForce(startingVelocity - _rigidbody.velocity, ForceMode.VelocityChange);

        _hasStartedAttack = false;
        _timer = 0f;
    }

    public override void FixedUpdateState()
    {
        _groundSensor.UpdateSensor();
        _groundMotor.UpdatePhysics();
        _sendDamage.direction = _motor.facingVector;

        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the timer counts physics
        // time.
        _timer += Time.deltaTime;

        // _hasStartedAttack lets the sender activate at most once per entry, so a window closed by
        // a hit does not reopen.
        if (!_hasStartedAttack && _timer > attackStart)
        {
            _sendDamage.Activate();
            _hasStartedAttack = true;
        }
        if (_timer > attackEnd && _sendDamage.enabled)
        {
            _sendDamage.DeActivate();
        }

		if(_timer > _animLength)
		{
			this.GotoState<GroundMovement>();
			return;
		}
    }

    public override void ExitState()
    {
        // Deactivating here covers leaving the state before attackEnd.
        _sendDamage.DeActivate();
        base.ExitState();
    }

    #region damagable
    private void OnHitSomeone()
    {
        _sendDamage.DeActivate();
    }
    #endregion
}
