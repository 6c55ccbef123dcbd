using UnityEngine;

[AddComponentMenu("Scripts/Characters/Enemies/Enemy Ambush Idle State")]
public class EnemyAmbushIdleState : EnemyState {

    /// <summary>
    /// Region in which player can trigger the ambush
    /// </summary>
	public Region ambushRegion;


	public override void StartState () {
		base.StartState ();
	}


    /// <summary>
    /// If the player is in the ambush region specified and passive enemies is not toggled we want the enemy to ambush.
    /// </summary>
	public override void UpdateState () {
        // passiveEnemies holds the enemy in ambush idle even with the player in the region.
        if (ambushRegion.isPlayerInRegion && !GamePlayLevel.instance.passiveEnemies) {
            GotoState<EnemyAmbushAttackState>();
            return;
        }
		
	}
}
