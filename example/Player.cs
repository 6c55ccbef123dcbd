// The host's part: the player prefab as the editor would have saved it (fields set; the engine wakes instances).
// The mesh is a bone hierarchy with blank placeholder clips on the "Mesh" child's Animation.
using System.Linq;
using UnityEngine;

/// <summary>
/// The player is built in one pass: a Mesh child with its bones and damage boxes, then motor,
/// input, movements, transitions, blends and handlers on the root, each given clips through the
/// local C helper.
/// </summary>
public static class Player
{
    public static GameObject Prefab()
    {
        // The object is named and tagged "Player"; the scene builders find it by name with
        // GameObject.Find("Player").
        var go = Build.Go("Player");
        go.tag = "Player";
        go.layer = Build.Player;
        var mesh = Build.Add<MeshSpawner>("Mesh", go.transform);
        var anim = mesh.gameObject.AddComponent<Animation>();
        // Loop here is the default that clips made with WrapMode.Default fall back to in Unity.
        anim.wrapMode = WrapMode.Loop;
        // With once true a clip gets WrapMode.Once; with false it keeps WrapMode.Default, leaving
        // it to the Animation's Loop above, so the looping clips below pass false.
        AnimationClip C(string name, float length = 1f, bool once = true) => Build.Clip(anim, name, length, once ? WrapMode.Once : WrapMode.Default);
        mesh.gameObject.AddComponent<SnapToGround>();
        mesh.meshToSpawn = Model();
        // The hurt box reaches past the body in depth, so a thrown projectile meets it before the body (which counts as level).
        mesh.handleDamageCollisionInfos = new[] { new CollisionInfo { boneToAttach = "Hips", size = new Vector3(0.5f, 1.5f, 1f), layer = 1 << Build.Player } };
        // Two kick boxes, each picked by bone name elsewhere: the right foot, 0.6 wide with force
        // 6, and the left foot, 0.8 wide with force 8 and knockDown.
        mesh.sendDamageCollisionInfos = new[]
        {
            new SendDamageCollisionInfo { boneToAttach = "bone_Foot_R", layer = 1 << Build.PlayerAttack, size = new Vector3(0.6f, 0.6f, 0.6f), damage = 10, force = 6 },
            new SendDamageCollisionInfo { boneToAttach = "bone_Foot_L", layer = 1 << Build.PlayerAttack, size = new Vector3(0.8f, 0.6f, 0.6f), damage = 10, force = 8, knockDown = true },
        };

        var input = go.AddComponent<InputBase>();
        input.defaultInput = go.AddComponent<PlayerInput>();
        // Unlike the enemies, the player also has a cutscene input beside its default one.
        input.cutsceneInput = go.AddComponent<CutsceneInput>();
        var motor = go.AddComponent<TwoDPhysicsMotor>();
        motor.levelCollisionLayer = motor.levelCollisionNoDynamicsLayer = 1 << Build.Level;
        motor.childTransform = mesh.transform;
        motor.springForce = 20000f;
        motor.springDamping = 2000f;
        // Only the player's motor gets a step-down height, 0.5.
        motor.stepDownHeight = 0.5f;
        go.AddComponent<MovementStateMachine>();
        go.AddComponent<GroundMovement>().speed = 6f;
        var air = go.AddComponent<AirMovement>();
        air.fallAnim = C("fall", 1f, false);
        air.wallSlideLeftAnim = C("wallSlideLeft", 1f, false);
        air.wallSlideRightAnim = C("wallSlideRight", 1f, false);
        go.AddComponent<FallingMovement>().fallingBigAnim = C("fallingBig", 1f, false);
        var splat = go.AddComponent<FallingSplatMovement>();
        splat.splatAnim = C("splat", 1.5f);
        // A splat costs 10 self-esteem out of the starting 50 set further down.
        splat.selfEsteemLoss = 10f;
        go.AddComponent<FallingRecoveryMovement>().fallingRecoveryAnim = C("fallingRecovery");
        go.AddComponent<EdgeClimbMovement>().climbingEdgeAnim = C("climbEdge");
        go.AddComponent<CrouchMovement>().crawlAnim = C("crawl", 1f, false);
        var crouchSlide = go.AddComponent<CrouchSlideMovement>();
        crouchSlide.slideAnim = C("crouchSlide");
        // The crouch slide uses the left foot box and the air attack the right one, by the same
        // bone names as the send-damage entries above.
        crouchSlide.crouchSlideSendDamageBoneName = "bone_Foot_L";
        // "Hips" is the bone the only hurt box sits on, so this names that box.
        crouchSlide.handleDamageNamesToDisable = new[] { "Hips" };
        var sliding = go.AddComponent<SlidingMovement>();
        sliding.slidingDownSlope = C("slideDown", 1f, false);
        sliding.slidingUpSlope = C("slideUp", 1f, false);
        var swing = go.AddComponent<SwingingMovement>();
        swing.swingAnim = C("swing", 1f, false);
        swing.attachSpeed = 2f;
        swing.SwingingJumpAnim = C("swingJump", 0.5f);
        swing.swinging180ClockwiseAnim = C("swingTurnCW", 1.2f);
        swing.swinging180AntiClockwiseAnim = C("swingTurnACW", 1.2f);
        go.AddComponent<FanMovement>().fanAnim = C("fan", 1f, false);
        var airAttack = go.AddComponent<AirAttackMovement>();
        airAttack.diveKickAnim = C("diveKick", 0.5f);
        airAttack.diveKickRecoverAnim = C("diveKickRecover", 0.5f);
        airAttack.sendDamageBoneName = "bone_Foot_R";
        airAttack.handleDamageNamesToDisable = new[] { "Hips" };
        // The target mask is 1 << 10 = 1024, the Enemy layer, the same layer as the Moves scene's
        // target.
        airAttack.targetLayer = 1 << Build.Enemy;
        airAttack.airAttackAngle = -30f;
        go.AddComponent<MeleeAttackMovement>().meleeAttackAnim = C("punch", 0.6f);
        go.AddComponent<FlinchMovement>().flinchAnim = C("flinch", 0.6f);
        go.AddComponent<FallingOverMovement>().fallingOverAnim = C("fallingOver");
        go.AddComponent<UnconsciousMovement>().unconciousAnim = C("unconscious", 1f, false);
        go.AddComponent<GettingUpMovement>().gettingUpAnim = C("gettingUp");
        var depressed = go.AddComponent<DepressedMovement>();
        depressed.depressedGroundEnterAnim = C("depressedEnter");
        depressed.depressedRecoveryAnim = C("depressedRecovery");
        depressed.depressedAffirmationAnim = C("depressedAffirmation");
        // The FoV tween and the mash prompt label are made as separate root objects in the scene,
        // not as children of the player.
        depressed.tweenFoVPrefab = Build.Add<TweenFloat>("FoV Tween");
        depressed.mashButtonPrompt = Build.Label("MashPrompt", null, "Mash!").gameObject;
        go.AddComponent<DepressedAirMovement>().depressedAirAnim = C("depressedAir", 1f, false);

        var jump = go.AddComponent<JumpTransition>();
        jump.jumpAnim = C("jump", 0.5f);
        var wallJump = go.AddComponent<WallJumpTransition>();
        wallJump.wallJumpLeftAnim = C("wallJumpLeft", 0.5f);
        wallJump.wallJumpRightAnim = C("wallJumpRight", 0.5f);
        go.AddComponent<SlideJumpTransition>();
        var bySpeed = go.AddComponent<AnimationBlendBySpeed>();
        bySpeed.idleAnim = C("idle", 1f, false);
        bySpeed.walkAnim = C("walk", 1f, false);
        bySpeed.jogAnim = C("jog", 0.8f, false);
        bySpeed.runAnim = C("run", 0.6f, false);
        var bySlope = go.AddComponent<AnimationBlendBySlope>();
        bySlope.steepSlopeAnim = C("slopeSteep", 1f, false);
        bySlope.mediumSlopeDownAnim = C("slopeDown", 1f, false);
        bySlope.shallowSlopeAnim = C("slopeShallow", 1f, false);
        bySlope.mediumSlopeUpAnim = C("slopeUp", 1f, false);
        go.AddComponent<RootMotionExtraction>();
        go.AddComponent<TwoDPhysicsMotor_Seeking>();
        // The air attack hitbox is a sphere 0.5 up under the Mesh child, on PlayerAttack (9); its
        // SendDamage is what Player_AirAttack is handed.
        var hitbox = Build.Add<SphereCollider>("AirAttackHitbox", mesh.transform, new Vector3(0, 0.5f, 0));
        hitbox.gameObject.layer = Build.PlayerAttack;
        go.AddComponent<Player_AirAttack>().airAttackHitbox = hitbox.gameObject.AddComponent<SendDamage>();
        go.AddComponent<HandleBounce>();
        go.AddComponent<HandleFan>();
        go.AddComponent<HandleSwing>();
        go.AddComponent<Consciousness>();
        go.AddComponent<CrouchCharacter>();
        go.AddComponent<Teleport>();
        go.AddComponent<SelfEsteem>().startingSelfEsteem = 50f;
        go.AddComponent<OnFireEffect>().OnFireEffectPrefab = Trail("OnFire");
        go.AddComponent<SprintingEffect>().sprintingEffectPrefab = Trail("Sprint");
        // The rotation component is added to the sprint trail object after it is assigned, reached
        // back through GetComponent.
        go.GetComponent<SprintingEffect>().sprintingEffectPrefab.AddComponent<RotateDrivenBySpeed>();
        // Four jeering spots at x -2, 2, -3.5 and 3.5, in that order, each built with only its
        // xPosition set.
        go.AddComponent<JeeringSpotManager>().jeeringSpots = new[] { -2f, 2f, -3.5f, 3.5f }
            .Select(x => new JeeringSpotManager.JeeringSpot { xPosition = x }).ToArray();
        return go;
    }

    /// <summary>A trail effect prefab the self-esteem events switch on.</summary>
    static GameObject Trail(string name)
    {
        var go = Build.Go(name);
        var trail = Build.Add<TrailRenderer>("Trail", go.transform);
        trail.sharedMaterial = new Material((Shader)null);
        // The trail tint is (1, 0.5, 0, 0.8), set on the shared material made just above.
        trail.sharedMaterial.SetColor("_TintColor", new Color(1f, 0.5f, 0f, 0.8f));
        return go;
    }

    /// <summary>The mesh prefab: a bone hierarchy; Root carries the climb's root motion.</summary>
    static Transform Model()
    {
        var model = Build.Go("PlayerModel");
        // Root's curve names "climbEdge", the clip given to EdgeClimbMovement, so the bone rises
        // 2.05 up and 0.5 along z while that clip plays.
        var root = Build.Add<RootCurve>("Root", model.transform);
        root.clip = "climbEdge";
        root.rise = new Vector3(0, 2.05f, 0.5f);
        var hips = Build.Go("Hips", root.transform, new Vector3(0, 1, 0)).transform;
        // The bone names match those the send-damage entries and the movements use: bone_Foot_R,
        // bone_Foot_L and Hips.
        Build.Go("bone_Foot_R", hips, new Vector3(0.1f, -0.9f, 0.2f));
        Build.Go("bone_Foot_L", hips, new Vector3(-0.1f, -0.9f, 0.2f));
        Build.Go("bone_Hand_R", hips, new Vector3(0.3f, 0.3f, 0));
        Build.Go("bone_Hand_L", hips, new Vector3(-0.3f, 0.3f, 0));
        Build.Go("bone_Head", hips, new Vector3(0, 0.7f, 0));
        return model.transform;
    }
}

/// <summary>Stands in for a clip's root curve: moves the bone by rise over riseTime while the clip plays, by its weight.</summary>
public class RootCurve : MonoBehaviour
{
    /// <summary>
    /// Must name a clip on the Animation found in Start, since Update looks it up by this name
    /// every frame.
    /// </summary>
    public string clip;
    public Vector3 rise;
    /// <summary>
    /// Time in the clip at which the full rise is reached; earlier times give a share of it.
    /// </summary>
    public float riseTime = 0.7f;
    Animation _animation;

    /// <summary>
    /// The Animation is found once: the first one anywhere under the hierarchy's topmost object.
    /// </summary>
    void Start() { _animation = transform.root.GetComponentInChildren<Animation>(); }

    void Update()
    {
        var s = _animation[clip];
        // With the clip enabled at time 0.35 and weight 1, the share is 0.35 / 0.7 = 0.5, giving
        // (0, 1.025, 0.25); times past 0.7 clamp to the full rise, weight 0.5 halves it, and a
        // disabled clip puts the bone back at zero.
        transform.localPosition = s.enabled ? rise * Mathf.Clamp01(s.time / riseTime) * s.weight : Vector3.zero;
    }
}
