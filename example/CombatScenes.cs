// The host's part: the scene for the combat, self-esteem and enemy jobs (C1..C11), the gameplay level's
// builder with a wall, the three enemies and their regions and the insult balloons.
using UnityEngine;

public static class CombatScenes
{
    /// <summary>
    /// The player at 0, a wall at -8, the melee enemy at 45, the ranged one at 70 and the ambush at 95,
    /// each with a patrol and a chase region.
    /// </summary>
    public static void Fights()
    {
        var level = Scenes.Level1<GamePlayLevel>(120f);
        level.openingCutscene = null;
        Build.Box("Wall", new Vector3(-8.5f, 4, 0), new Vector3(1, 8, 4));
        Enemies.Balloons();
        Enemies.Place("MeleeEnemy", "Melee", 45, Enemies.Region("MeleePatrol", 42, 48), Enemies.Region("MeleeChase", 35, 53));
        Enemies.Place("RangedEnemy", "Ranged", 70, Enemies.Region("RangedPatrol", 68, 72), Enemies.Region("RangedChase", 61, 79));
        var ambush = Enemies.Place("AmbushEnemy", "Ambush", 95, Enemies.Region("AmbushPatrol", 94, 96), Enemies.Region("AmbushChase", 86, 102));
        ambush.GetComponent<EnemyAmbushIdleState>().ambushRegion = Enemies.Region("AmbushRegion", 93, 97);
    }
}
