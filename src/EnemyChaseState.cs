using UnityEngine;

/// <summary>
/// Abstract class for determining actions during a chase state.
/// </summary>
public abstract class EnemyChaseState : EnemyState {

    /// <summary>
    /// Actions taken when the enemy first enters the chase state.
    /// It should find necessary scripts used in this class and parent classs.
    /// </summary>
    protected abstract void InitialiseState();

    /// <summary>
    /// Determines where the enemy should try to move,
    /// </summary>
    protected abstract void DeterminePosition();

    /// <summary>
    /// Used to determine if the enemy can attack the player from whereever the enemy is.
    /// </summary>
    protected abstract void DetermineAttackViability();

    /// <summary>
    /// How far away from the player before we can leave the chase state.
    /// </summary>
    public float maxYDistanceFromPlayer = 5;

    /// <summary>
    /// Subclasses find their scripts in InitialiseState, once, at state start-up.
    /// </summary>
    public override void StartState() {
        base.StartState();
        InitialiseState();
    }

    public override void EnterState() {
        GamePlayLevel.instance.PlayerFellDown += OnPlayerFellDown;
        // Chase moves at full input speed, undoing the slower jeering speed.
        _enemyInput.speed = 1;
    }

    public override void UpdateState() {
        DeterminePosition();
        DetermineAttackViability();

        // Leaving the chase region sends the enemy back to patrol.
        if (!_enemy.chaseRegion.isPlayerInRegion) OnPlayerLeftChaseRegion();
    }

    public override void ExitState() {
        GamePlayLevel.instance.PlayerFellDown -= OnPlayerFellDown;
    }

    /// <summary>
    /// A fall during the chase goes straight to jeering.
    /// </summary>
    protected void OnPlayerFellDown() {
        GotoState<EnemyJeeringState>();
    }

    void OnPlayerLeftChaseRegion() {
        GotoState<EnemyPatrolState>();
    }
}
