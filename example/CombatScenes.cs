// The host's part: the scene for the combat, self-esteem and enemy jobs (C1..C11), the gameplay level's
// builder with a wall, the three enemies and their regions, the insult balloons and the player's effects.
using UnityEngine;

public static class CombatScenes
{
    /// <summary>
    /// The player at 0, a wall at -8, the melee enemy at 45, the ranged one at 70 and the ambush at 95,
    /// each with a patrol and a chase region; the level ends at 105.
    /// </summary>
    public static void Fights()
    {
        var level = Scenes.Level1<GamePlayLevel>(120f);
        level.openingCutscene = null;
        var bloom = level.mainCamera.gameObject.GetOrSpawnComponent<DRAVOLINBloom>();
        if (bloom.bloomNeutral == null || bloom.bloomNeutral.Length == 0)
            bloom.bloomDepressed = bloom.bloomNeutral = bloom.bloomOnFire = new[] { new BloomSettings() };
        Build.Box("Wall", new Vector3(-8.5f, 4, 0), new Vector3(1, 8, 4));
        var player = GameObject.Find("Player");
        // The hurt box reaches past the body, so a thrown projectile meets it before the body (which counts as level).
        player.GetComponentInChildren<MeshSpawner>().handleDamageCollisionInfos[0].size.z = 1f;
        Effects(player);
        Enemies.Balloons();
        Enemies.Place("MeleeEnemy", "Melee", 45, Enemies.Region("MeleePatrol", 42, 48), Enemies.Region("MeleeChase", 35, 53));
        Enemies.Place("RangedEnemy", "Ranged", 70, Enemies.Region("RangedPatrol", 68, 72), Enemies.Region("RangedChase", 61, 79));
        var ambush = Enemies.Place("AmbushEnemy", "Ambush", 95, Enemies.Region("AmbushPatrol", 94, 96), Enemies.Region("AmbushChase", 86, 102));
        ambush.GetComponent<EnemyAmbushIdleState>().ambushRegion = Enemies.Region("AmbushRegion", 93, 97);
    }

    /// <summary>The fire and sprint trails the self-esteem events drive.</summary>
    static void Effects(GameObject player)
    {
        GameObject fire = null, sprint = null;
        Engine.BuildPrefab(() =>
        {
            fire = Trail("OnFire");
            sprint = Trail("Sprint");
            sprint.AddComponent<RotateDrivenBySpeed>();
        });
        player.AddComponent<OnFireEffect>().OnFireEffectPrefab = fire;
        player.AddComponent<SprintingEffect>().sprintingEffectPrefab = sprint;
    }

    static GameObject Trail(string name)
    {
        var go = Build.Go(name);
        var trail = Build.Add<TrailRenderer>("Trail", go.transform);
        trail.sharedMaterial = new Material((Shader)null);
        trail.sharedMaterial.SetColor("_TintColor", new Color(1f, 0.5f, 0f, 0.8f));
        return go;
    }
}
