using UnityEngine;

/// <summary>
/// Actions taken when the enemy is attacking the player
/// </summary>
public abstract class EnemyAttackState : EnemyState {
	
	/// <summary>
	/// The enemy attack movement script - needed to determine if enemy is still attacking
	/// </summary>
	protected AttackMovement _attackMovement;

    public override void StartState() {
        base.StartState();
        _attackMovement = GetComponent<AttackMovement>();
    }

    /// <summary>
    /// Any fall during the attack is remembered until the attack movement ends.
    /// </summary>
    public override void EnterState() {
        GamePlayLevel.instance.PlayerFellDown += OnPlayerFellDown;
        _attackMovement.ExitedState += OnFinishedAttack;
        _isPlayerDown = false;
    }

    bool _isPlayerDown;

    public override void ExitState() {
        GamePlayLevel.instance.PlayerFellDown -= OnPlayerFellDown;
        _attackMovement.ExitedState -= OnFinishedAttack;
    }

    protected void OnPlayerFellDown() {
        _isPlayerDown = true;
    }

    /// <summary>
    /// Runs when the attack movement exits and picks the follow-up state.
    /// </summary>
    protected void OnFinishedAttack() {
        if (_isPlayerDown) GotoState<EnemyJeeringState>();
        else GotoState<EnemyChaseState>();
    }
}
