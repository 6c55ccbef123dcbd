// Combat, self-esteem and enemy jobs (C1..C11) in the "Fights" scene, then the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    static GameObject Player => GameObject.Find("Player");
    static SelfEsteem Esteem => World.Find<SelfEsteem>();
    static string Moving(Component c) => c.GetComponent<MovementStateMachine>().currentState.GetType().Name;

    /// <summary>Fights loaded; the enemies by name (taken before any is switched off).</summary>
    static Dictionary<string, EnemyStateMachine> Fights()
    {
        World.Load("Fights");
        return Object.FindObjectsOfType<EnemyStateMachine>().ToDictionary(e => e.name);
    }

    /// <summary>Moves the player there (after the first frame), as the input files' teleport does.</summary>
    static void Go(float x)
    {
        if (Time.frameCount == 0) World.Run("1");
        Program.Call(Player, "ToDestination", new[] { x + ",0,0", "0,90,0", "true" });
    }

    /// <summary>Runs frames, collecting the states an object's machine (or the player's movement) passes.</summary>
    static List<string> Watch(int frames, StateMachine machine, string held = "")
    {
        var seen = new List<string>();
        for (int i = 0; i < frames; i++)
        {
            World.Run("1 " + held);
            var s = machine.currentState.GetType().Name;
            if (seen.LastOrDefault() != s) seen.Add(s);
        }
        return seen;
    }

    static string Labels => string.Join("|", Object.FindObjectsOfType<UILabel>().Where(l => l.enabled).Select(l => l.text));

    [Fact]
    public void C1_DamageFlinchesAndShovesThePlayer_AProjectileOnTheGroundHitsTheLevel()
    {
        Fights();
        Go(38);
        World.Run("10 left");
        for (int i = 0; i < 200 && Moving(Player.transform) != "FlinchMovement"; i++) World.Run("1");
        World.Run("3");
        Assert.Equal("FlinchMovement", Moving(Player.transform));
        Assert.True(Player.rigidbody.velocity.x < -1f);
        Assert.Equal(40f, Esteem.value);
        var projectile = (GameObject)Object.Instantiate(Engine.Prefab("RangedEnemy").GetComponent<EnemyRangedAttackMovement>().projectilePrefab, new Vector3(0, 2, 0), Quaternion.identity);
        bool level = false;
        projectile.GetComponent<SendDamage>().HitLevel += () => level = true;
        projectile.GetComponent<ProjectileController>().Throw(new Vector3(0, -3, 0));
        World.Run("30");
        Assert.True(level);
    }

    [Fact]
    public void C1_C10_AmbushKnocksThePlayerDownAndAHitAfterItIsHandledOnce()
    {
        var enemies = Fights();
        Go(90);
        World.Run("40 left");
        Assert.Contains("EnemyAmbushAttackState", Watch(10, enemies["Ambush"]));
        var player = Watch(260, Player.GetComponent<MovementStateMachine>());
        Assert.Equal(new[] { "FallingOverMovement", "UnconsciousMovement", "GettingUpMovement", "GroundMovement" }, player.Skip(1));
        // Knocked out again with no unconscious clip: out for the full time again.
        Player.GetComponent<UnconsciousMovement>().unconciousAnim = null;
        Player.GetComponent<MovementStateMachine>().GotoState<UnconsciousMovement>();
        World.Run("30");
        Assert.Equal("UnconsciousMovement", Moving(Player.transform));
        // A hit after the ambush is handled once: one shove (about 0.4 m), not two (1.7 m).
        var enemy = enemies["Ambush"];
        float x = enemy.transform.position.x;
        enemy.GetComponentInChildren<HandleDamage>().Damage(new DamageInfo(1, 5, Vector3.right, enemy.transform.position, false));
        World.Run("20");
        Assert.InRange(enemy.transform.position.x - x, 0.2f, 1f);
    }

    [Fact]
    public void C2_WallJumpFlightAndCrouchSlideHitGain()
    {
        Fights();
        World.Run("50 right", "12 right Fire1", "30 right", "10 right Fire1", "90 left");
        Assert.True(Esteem.value > 65f, "air distance gain " + Esteem.value);
        Assert.Contains("athletic!", Labels);
        Fights();
        Go(36);
        World.Run("52 left", "20 left Fire2", "10");
        Assert.Equal(51f, Esteem.value);
        Assert.Contains("+1 combat", Labels);
    }

    [Fact]
    public void C3_C9_TheJeeringEnemyBulliesFromItsSpotWithAnInsult()
    {
        var enemies = Fights();
        Go(90);
        World.Run("40 left", "170");
        Assert.Equal(40f, Esteem.value);
        Assert.IsType<EnemyJeeringState>(enemies["Ambush"].currentState);
        World.Run("50");
        Assert.True(Esteem.value < 35f);
        Assert.Contains("bullied", Labels);
        Assert.Contains("Loser!", Labels);
        Assert.True(enemies["Ambush"].GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.Equal(96.4f, enemies["Ambush"].transform.position.x, 0);
        Assert.Contains("EnemyMeleeChaseState", Watch(60, enemies["Ambush"]));
    }

    [Fact]
    public void C9_AnEnemyWithoutLaughParticlesStillJeersThenChases()
    {
        var ambush = Fights()["Ambush"];
        ambush.GetComponentInChildren<ParticleSystem>().gameObject.SetActive(false);
        Go(90);
        World.Run("40 left", "170");
        Assert.IsType<EnemyJeeringState>(ambush.currentState);
        World.Run("50");
        Assert.True(Esteem.value < 35f);
        Assert.Contains("EnemyMeleeChaseState", Watch(60, ambush));
    }

    [Fact]
    public void C4_OnFireRunsFasterAndGoesOutAfterTheSprint()
    {
        Fights();
        World.Run("1 O", "40 left", "15 left Fire1", "80 left");
        Assert.Equal(9f, Player.rigidbody.velocity.x, 1);
        Assert.Equal(100f, Esteem.value);
        World.Run("200");
        Assert.Equal(50f, Esteem.value);
    }

    [Fact]
    public void C5_DepressionZoomsInAndMashingRecovers()
    {
        Fights();
        World.Run("10", "5 Fire1");
        Esteem.LoseSelfEsteemCombat(60);
        World.Run("5");
        Assert.Equal("DepressedAirMovement", Moving(Player.transform));
        World.Run("200");
        Assert.Equal("DepressedMovement", Moving(Player.transform));
        Assert.Equal(20f, Camera.main.GetComponent<GameCamera>().gamePlayCameraFoV);
        Assert.Contains("Mash!", Labels);
        World.Run(Enumerable.Range(0, 16).Select(i => i % 2 == 0 ? "1 Fire1 Fire2 " + (i % 4 == 0 ? "left" : "right") : "1").ToArray());
        World.Run("60");
        Assert.Equal("GroundMovement", Moving(Player.transform));
        Assert.Equal(20f, Esteem.value);
        Assert.True(Esteem.isInvulnerable);
        Assert.DoesNotContain("Mash!", Labels);

        // Blown off the ground by a fan: the depression's recovery and prompt stop with it.
        Fights();
        World.Run("10");
        Esteem.LoseSelfEsteemCombat(60);
        World.Run("150");
        Assert.Contains("Mash!", Labels);
        World.Run("call Player EnterFan true 3", "100");
        Assert.Equal("FanMovement", Moving(Player.transform));
        Esteem.GainSelfEsteemCombat(30);
        World.Run("10");
        Assert.Equal(30f, Esteem.value);
        Assert.DoesNotContain("Mash!", Labels);
    }

    [Fact]
    public void C6_C11_PatrolChaseAndSwitchedOffAwayFromThePlayer()
    {
        var enemies = Fights();
        World.Run("70");
        Assert.False(enemies["Ranged"].gameObject.activeSelf);
        Go(30);
        World.Run("50 left");
        Assert.True(enemies["Melee"].gameObject.activeSelf);
        var seen = Watch(60, enemies["Melee"]).Concat(Watch(40, enemies["Melee"], "right")).ToList();
        Assert.Equal(new[] { "EnemyPatrolState", "EnemyMeleeChaseState" }, seen.Take(2));
        Assert.Equal("EnemyPatrolState", seen.Last());
        // Only the player's body counts: at 34.6 the hurt box reaches into MeleeChase (35..53), the body does not.
        Go(34.6f);
        World.Run("5");
        Assert.False(enemies["Melee"].chaseRegion.isPlayerInRegion);
    }

    /// <summary>Fights, the player at 38, the melee enemy chasing it; frames run (holding a key) until it attacks.</summary>
    static EnemyStateMachine MeleeAttacks(string held, out float distance)
    {
        var melee = Fights()["Melee"];
        Go(38);
        World.Run("10 left");
        for (int i = 0; i < 200 && !(melee.currentState is EnemyMeleeAttackState); i++) World.Run("1 " + held);
        distance = Mathf.Abs(melee.transform.position.x - Player.transform.position.x);
        return melee;
    }

    [Fact]
    public void C7_MeleeAttacksFartherWhenClosingFasterJeersAndChasesAgain()
    {
        var melee = MeleeAttacks("", out float still);
        World.Run("20");
        Assert.Equal(40f, Esteem.value);
        Assert.Equal(new[] { "EnemyMeleeAttackState", "EnemyJeeringState", "EnemyMeleeChaseState" }, Watch(150, melee).Take(3));
        MeleeAttacks("left", out float closing);
        Assert.True(closing > still + 0.4f, still + " m standing, " + closing + " m running at it");
    }

    [Fact]
    public void C8_RangedKeepsItsDistanceAndThrowsAProjectileThatHits()
    {
        var enemies = Fights();
        Go(61);
        World.Run("25 left");
        var ranged = enemies["Ranged"];
        for (int i = 0; i < 100 && !(ranged.currentState is EnemyRangedAttackState); i++) World.Run("1");
        float distance = Mathf.Abs(ranged.transform.position.x - Player.transform.position.x);
        Assert.InRange(distance, 3f, 5f);
        World.Run("60");
        Assert.Equal(45f, Esteem.value);
        // The next throw takes the same projectile from the pool: held again, it rides the hand from rest.
        ProjectileController held = null;
        for (int i = 0; i < 200 && !held; i++) { World.Run("1"); held = Object.FindObjectsOfType<ProjectileController>().FirstOrDefault(p => p.transform.parent); }
        Assert.Equal((true, Vector3.zero), (held.rigidbody.isKinematic, held.rigidbody.velocity));
    }

    [Fact]
    public void C8_RangedKeepsChasingAPlayerOnALedgeAboveItsEyeLine()
    {
        var ranged = Fights()["Ranged"];
        Build.Box("Ledge", new Vector3(66, 2, 0), new Vector3(2, 1, 4));
        World.Run("1");
        Program.Call(Player, "ToDestination", new[] { "66,2.6,0", "0,90,0", "true" });
        Assert.Equal(new[] { "EnemyRangedChaseState" }, Watch(100, ranged));
    }

    [Fact]
    public void C8_ARangedEnemyStillThrowsAfterAnotherIsDestroyed()
    {
        var ranged = Fights()["Ranged"];
        Object.Destroy(Enemies.Place("RangedEnemy", "Ranged2", 75, ranged.patrolRegion, ranged.chaseRegion).gameObject, 0.05f);
        Go(61);
        World.Run("25 left");
        for (int i = 0; i < 100 && !(ranged.currentState is EnemyRangedAttackState); i++) World.Run("1");
        World.Run("60");
        Assert.Equal(45f, Esteem.value);
    }

    // The rules the jobs rest on.

    [Fact]
    public void SelfEsteem_BullyingGathersPastTheThreshold_AndTheValueIsClamped()
    {
        Fights();
        World.Run("1");
        Esteem.LoseSelfEsteemBullying(3);
        Assert.Equal(50f, Esteem.value);
        Esteem.LoseSelfEsteemBullying(3);
        Assert.Equal(44f, Esteem.value);
        Assert.Equal("-6 bullied", World.Find<SelfEsteemHuD>().changeLabel.text);
        Esteem.value = 150;
        Assert.Equal(100f, Esteem.value);
        Esteem.LoseSelfEsteemCombat(120);
        Assert.Equal(0f, Esteem.value);
    }

    [Fact]
    public void Fire_StartsAtMax_HoldsForTheMinimumTime_EndsWhenTheMeterDropsOrTheSprintStops()
    {
        Fights();
        int caught = 0, lost = 0;
        Esteem.CaughtOnFire += () => caught++;
        Esteem.LostHerFire += () => lost++;
        World.Run("1");
        Esteem.value = 99.9f;
        World.Run("2");
        Assert.Equal(0, caught);
        Esteem.value = 100;
        World.Run("2");
        Assert.Equal(1, caught);
        Esteem.value = 90;
        World.Run("200");
        Assert.Equal(0, lost);
        World.Run("60");
        Assert.True(lost >= 1);
        Assert.Equal(50f, Esteem.value);
    }

    [Fact]
    public void JeeringSpots_TheNearestFreeOneInTheRegion_BalloonsKeepTheirDistance()
    {
        var enemies = Fights();
        World.Run("1");
        var spots = Player.GetComponent<JeeringSpotManager>();
        var region = enemies["Melee"].chaseRegion;
        Player.transform.position = new Vector3(40, 0, 0);
        Transform a = Build.Go("A", null, new Vector3(41, 0, 0)).transform, b = Build.Go("B", null, new Vector3(44, 0, 0)).transform;
        Assert.Equal(42f, spots.SafeJeeringSpot(a, region, out bool balloonA).x);
        Assert.True(balloonA);
        Assert.Equal(43.5f, spots.SafeJeeringSpot(b, region, out bool balloonB).x);
        Assert.False(balloonB);
        spots.ClearJeeringSpot(b);
        b.position = new Vector3(37, 0, 0);
        Assert.Equal(36.5f, spots.SafeJeeringSpot(b, region, out balloonB).x);
        Assert.True(balloonB);
        b.position = new Vector3(50, 0, 0);
        Assert.Equal(50f, spots.SafeJeeringSpot(b, region, out balloonB).x);
        Assert.False(balloonB);
    }
}
