// The host's part: the enemy prefabs (melee, ranged, ambush) as the editor would have saved them, and the
// scene pieces they need (regions, the insult balloons). The mesh is a bone hierarchy with blank placeholder
// clips on the "Mesh" child's Animation.
using UnityEngine;

public static class Enemies
{
    /// <summary>
    /// Passing true to Body gives this enemy the hand damage box, the attack trigger, the punch
    /// movement and the melee chase and attack states, and nothing more is changed afterwards.
    /// </summary>
    public static GameObject Melee() { return Body("MeleeEnemy", true).gameObject; }

    public static GameObject Ranged()
    {
        // Passing false leaves out the hand damage box, the attack trigger and the punch movement,
        // so the thrower and the ranged chase and attack states added below are this enemy's only
        // attack.
        var machine = Body("RangedEnemy", false);
        var go = machine.gameObject;
        var thrower = go.AddComponent<EnemyRangedAttackMovement>();
        // The throw clips go onto the Mesh child's Animation through the local Clip helper, which
        // needs Body to have added that Animation first.
        thrower.throwAnimation = Clip(go, "throw", 1f);
        thrower.throwAnimationVariant = Clip(go, "throwVariant", 1f);
        thrower.boneToAttachProjectileTo = "Hand_R";
        thrower.projectileForce = new Vector3(7f, 2.5f, 0);
        // The three times rise from 6 to 12 to 27; how EnemyRangedAttackMovement reads them is up
        // to that component.
        thrower.timeToSpawnProjectile = 6;
        thrower.timeToReleaseProjectile = 12;
        thrower.timeToExitState = 27;
        // Each call to Ranged builds a new projectile object through Projectile() and stores it
        // here.
        thrower.projectilePrefab = Projectile();
        go.AddComponent<EnemyRangedChaseState>();
        go.AddComponent<EnemyRangedAttackState>();
        return go;
    }

    /// <summary>A melee enemy that waits hidden in ambush idle and strikes (knocking down) when the player comes.</summary>
    public static GameObject Ambush()
    {
        var machine = Body("AmbushEnemy", true);
        var go = machine.gameObject;
        // Body with melee true made exactly one send-damage entry, the Hand_R box, so index 0 is
        // that entry; here it gets knockDown and its z size goes from 1 to 2.
        var lunge = go.GetComponentInChildren<MeshSpawner>().sendDamageCollisionInfos[0];
        lunge.knockDown = true;
        lunge.size.z = 2f;
        var idle = go.AddComponent<EnemyAmbushIdleMovement>();
        idle.AmbushIdleAnim = Clip(go, "ambushIdle", 1f, WrapMode.Loop);
        // Both machines are pointed at ambush idle: the movement machine here, and the enemy
        // machine through EnemyAmbushIdleState a few lines below.
        go.GetComponent<MovementStateMachine>().startingState = idle;
        var strike = go.AddComponent<EnemyAmbushAttackMovment>();
        strike.ambushAttackAnim = Clip(go, "ambushAttack", 1.5f);
        // The strike picks its damage box by the name "Hand_R", the same bone Body's melee entry
        // attaches to.
        strike.sendDamageNamesToActivate = new[] { "Hand_R" };
        machine.startingState = go.AddComponent<EnemyAmbushIdleState>();
        go.AddComponent<EnemyAmbushAttackState>();
        return go;
    }

    /// <summary>What every enemy carries: motor, input, movement and enemy machines, mesh, insults.</summary>
    static EnemyStateMachine Body(string name, bool melee)
    {
        // The root goes on layer 10, Enemy, as a layer index, while the collision infos below take
        // bit masks.
        var go = Build.Go(name);
        go.layer = Build.Enemy;
        var mesh = Build.Add<MeshSpawner>("Mesh", go.transform);
        // The Mesh child is turned 270 degrees about y, and the attack trigger built under it
        // keeps identity local rotation, so the trigger turns with it.
        mesh.transform.localRotation = Quaternion.Euler(0, 270, 0);
        var anim = mesh.gameObject.AddComponent<Animation>();
        anim.wrapMode = WrapMode.Once;
        mesh.meshToSpawn = Model();
        // The one hurt box sits on Hips with mask 1 << 10 = 1024, the Enemy layer as a bit.
        mesh.handleDamageCollisionInfos = new[] { new CollisionInfo { boneToAttach = "Hips", size = new Vector3(0.6f, 1.6f, 0.6f), layer = 1 << Build.Enemy } };
        if (melee)
        {
            // This hand box uses mask 1 << 11 = 2048, EnemyAttack, and deals 10 damage with force
            // 5.
            mesh.sendDamageCollisionInfos = new[] { new SendDamageCollisionInfo { boneToAttach = "Hand_R", layer = 1 << Build.EnemyAttack,
                size = new Vector3(0.5f, 0.5f, 1f), damage = 10, force = 5 } };
            // The attack trigger lies along the mesh's local z, the facing; the chase state sets its width.
            var touch = Build.Add<BoxCollider>("AttackTrigger", mesh.transform, new Vector3(0, 1, 0));
            touch.transform.localRotation = Quaternion.identity;
            touch.size = new Vector3(0.5f, 1.5f, 1.5f);
            touch.isTrigger = true;
            // The trigger's own layer is ByPlayer (13), set as an index, and CollideWithPlayer is
            // added to the same object.
            touch.gameObject.layer = Build.ByPlayer;
            touch.gameObject.AddComponent<CollideWithPlayer>();
        }
        Build.Add<ParticleSystem>("Laugh", go.transform, new Vector3(0, 2, 0));

        var motor = go.AddComponent<TwoDPhysicsMotor>();
        // Both motor masks hold only the Level layer, 1 << 14 = 16384, the layer Build.Box puts
        // level geometry on.
        motor.levelCollisionLayer = motor.levelCollisionNoDynamicsLayer = 1 << Build.Level;
        motor.childTransform = mesh.transform;
        motor.springForce = 20000f;
        motor.springDamping = 2000f;
        var input = go.AddComponent<InputBase>();
        // Only a default input is set; unlike the player, the enemy gets no cutscene input.
        input.defaultInput = go.AddComponent<EnemyInput>();
        go.AddComponent<MovementStateMachine>();
        // Ground speed 4, against 6 for the player.
        go.AddComponent<GroundMovement>().speed = 4f;
        if (melee)
        {
            var hit = go.AddComponent<MeleeAttackMovement>();
            hit.meleeAttackAnim = Clip(go, "punch", 0.6f);
            // attackEnd 0.3 is half the 0.6 length given to the punch clip.
            hit.attackEnd = 0.3f;
        }
        go.AddComponent<FlinchMovement>().flinchAnim = Clip(go, "flinch", 0.6f);
        go.AddComponent<FallingOverMovement>().fallingOverAnim = Clip(go, "fallingOver", 1f);
        go.AddComponent<UnconsciousMovement>().unconciousAnim = Clip(go, "unconscious", 1f, WrapMode.Loop);
        go.AddComponent<GettingUpMovement>().gettingUpAnim = Clip(go, "gettingUp", 1f);
        // The blend thresholds rise 1, 2, 3 for walk, jog and run.
        var bySpeed = go.AddComponent<AnimationBlendBySpeed>();
        bySpeed.idleAnim = Clip(go, "idle", 1f, WrapMode.Loop);
        bySpeed.walkAnim = Clip(go, "walk", 1f, WrapMode.Loop);
        bySpeed.jogAnim = Clip(go, "jog", 0.8f, WrapMode.Loop);
        bySpeed.runAnim = Clip(go, "run", 0.6f, WrapMode.Loop);
        bySpeed.walkSpeed = 1f;
        bySpeed.jogSpeed = 2f;
        bySpeed.runSpeed = 3f;
        go.AddComponent<Consciousness>();
        // Each enemy gets a 24 by 10 by 10 active region.
        go.AddComponent<ActivateWhenNearPlayer>().activeRegionSize = new Vector3(24, 10, 10);

        // This is the component Body returns and Place looks up; its patrol and chase regions stay
        // unset until Place fills them.
        var machine = go.AddComponent<EnemyStateMachine>();
        go.AddComponent<EnemyPatrolState>();
        if (melee)
        {
            go.AddComponent<EnemyMeleeChaseState>();
            go.AddComponent<EnemyMeleeAttackState>();
        }
        // Jeering is added whatever melee is, with two insults, a self-esteem loss of 10 and a
        // speed multiplier of 0.5.
        var jeer = go.AddComponent<EnemyJeeringState>();
        jeer.jeeringAnim = Clip(go, "jeer", 1f, WrapMode.Loop);
        jeer.insults = new[] { "Loser!", "Ha ha, pizza boy!" };
        jeer.selfesteemLoss = 10f;
        jeer.speedMultiplier = 0.5f;
        return machine;
    }

    /// <summary>A blank placeholder clip added to the enemy's Animation.</summary>
    static AnimationClip Clip(GameObject enemy, string name, float length, WrapMode mode = WrapMode.Once)
    {
        // The lookup takes the first Animation under the enemy, the Mesh child's one, so it finds
        // none if it is called before Body adds it.
        return Build.Clip(enemy.GetComponentInChildren<Animation>(), name, length, mode);
    }

    /// <summary>
    /// The model is a separate root object, not parented to the enemy; Body hands it to
    /// MeshSpawner. Hips sit 1 up, Hand_R 0.3 above and 0.5 ahead of Hips along z.
    /// </summary>
    static Transform Model()
    {
        var model = Build.Go("EnemyModel");
        var hips = Build.Go("Hips", model.transform, new Vector3(0, 1, 0)).transform;
        Build.Go("Hand_R", hips, new Vector3(0, 0.3f, 0.5f));
        Build.Go("Head", hips, new Vector3(0, 0.7f, 0));
        return model.transform;
    }

    /// <summary>The thrown projectile: pooled, damaging the player, despawned on the level.</summary>
    static GameObject Projectile()
    {
        // The projectile sits on EnemyAttack (11), with a 0.2 sphere, a Rigidbody, and damage 5
        // with force 4, below the hand box's 10 and 5.
        var go = Build.Go("Projectile");
        go.layer = Build.EnemyAttack;
        go.AddComponent<SphereCollider>().radius = 0.2f;
        go.AddComponent<Rigidbody>();
        var send = go.AddComponent<SendDamage>();
        send.damage = 5;
        send.force = 4;
        go.AddComponent<Poollable>();
        go.AddComponent<ProjectileController>();
        return go;
    }

    // Scene pieces.

    /// <summary>An enemy from its prefab, placed with its regions.</summary>
    public static EnemyStateMachine Place(string prefab, string name, float x, Region patrol, Region chase)
    {
        // The copy is placed at (x, 0, 0) with no rotation and renamed, so "MeleeEnemy" becomes
        // "Melee" in the combat scene.
        var go = (GameObject)Object.Instantiate(Engine.Prefab(prefab), new Vector3(x, 0, 0), Quaternion.identity);
        go.name = name;
        var machine = go.GetComponent<EnemyStateMachine>();
        machine.patrolRegion = patrol;
        machine.chaseRegion = chase;
        return machine;
    }

    /// <summary>A region along x, met only by the player's layer.</summary>
    public static Region Region(string name, float from, float to)
    {
        // The region is centred between its ends: from 42 to 48 gives centre x 45, 1 up, and size
        // 6 by 4 by 4.
        var region = Build.Add<Region>(name, null, new Vector3((from + to) / 2, 1, 0));
        region.size = new Vector3(to - from, 4, 4);
        // ByPlayer (13) is the same layer the melee attack trigger uses.
        region.gameObject.layer = Build.ByPlayer;
        return region;
    }

    /// <summary>The on-screen balloon manager the jeering enemies spawn their insults from.</summary>
    public static void Balloons()
    {
        // The manager is made at once; the balloon prefab is built inside the BuildPrefab
        // callback, which assigns it to the captured manager.
        var manager = Build.Add<OnScreenBalloonManager>("Balloons");
        Engine.BuildPrefab(() =>
        {
            // The balloon carries Poollable and OnScreenCutsceneBalloon, with a sprite and a text
            // label as children.
            var balloon = Build.Go("Balloon", null, Vector3.zero, typeof(Poollable), typeof(OnScreenCutsceneBalloon));
            Build.Add<UISprite>("Sprite", balloon.transform);
            Build.Label("Text", balloon.transform);
            manager.OnScreenBalloonPrefab = balloon;
        });
    }
}
