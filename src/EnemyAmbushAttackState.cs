/*
 * Enemy state that hands movement to the ambush attack movement on entry, and when that movement
 * exits, goes to jeering if the player fell down meanwhile or to chasing otherwise. Both handlers
 * are added on entry and removed on exit, so each entry must be matched by an exit or they fire
 * twice.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Enemies/Enemy Ambush Attack State")]
public class EnemyAmbushAttackState : EnemyState {

    EnemyAmbushAttackMovment _enemyAmbushAttackMovement;

    public override void StartState() {
        base.StartState();
        _enemyAmbushAttackMovement = GetComponent<EnemyAmbushAttackMovment>();
    }

    public override void EnterState() {
        base.EnterState();
        _movementStateMachine.GotoState(_enemyAmbushAttackMovement);
        
        _enemyAmbushAttackMovement.ExitedState += OnFinishedAttack;
        
        GamePlayLevel.instance.PlayerFellDown += OnPlayerFellDown;
        // Reset on every entry so a fall during an earlier attack can't send this one to jeering.
        _isPlayerDown = false;
    }

    bool _isPlayerDown;

    public override void ExitState() {
        GamePlayLevel.instance.PlayerFellDown -= OnPlayerFellDown;
        _enemyAmbushAttackMovement.ExitedState -= OnFinishedAttack;
    }

    protected void OnPlayerFellDown() {
            _isPlayerDown = true;
    }

    protected void OnFinishedAttack() {
            if (_isPlayerDown) {
                GotoState<EnemyJeeringState>();
            }
            else {
                GotoState<EnemyChaseState>();
            }
    }

}
