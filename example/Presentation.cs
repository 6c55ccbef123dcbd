// The host's part: the presentation jobs' scene "Show" (V1..V7), the gameplay level's builder with a
// cutscene trigger and its cutscene (camera blend, balloons, talking head, comic panel, pauser), bloom and
// rain, animation blends, a character built by MeshSpawner and a few extras; Readout prints what a screen
// would show of them.
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using WellFired;

/// <summary>
/// Builds the Show scene and its cutscene, and the bloom settings the level's camera uses.
/// </summary>
public static class Presentation
{
    /// <summary>Bloom on a camera, with one bloom setting for each emotion state.</summary>
    public static DRAVOLINBloom Bloom(Camera cam)
    {
        var bloom = cam.gameObject.GetOrSpawnComponent<DRAVOLINBloom>();
        cam.gameObject.GetOrSpawnComponent<DRAVOLINBloomFinalBlit>();
        bloom.fastBloomShader = Shader.Find("FastBloom");
        bloom.rainShader = Shader.Find("Rain");
        // Each emotion gets a one-element array: depressed has threshold 0.2 and intensity 0.4, on
        // fire 1 and 2, and neutral keeps the BloomSettings defaults.
        bloom.bloomDepressed = new[] { new BloomSettings { threshhold = 0.2f, intensity = 0.4f, intensityAlpha = 0.2f, blurSizeX = 0.5f, blurSizeY = 0.5f } };
        bloom.bloomNeutral = new[] { new BloomSettings() };
        bloom.bloomOnFire = new[] { new BloomSettings { threshhold = 1f, intensity = 2f, intensityAlpha = 1f, blurSizeX = 2f, blurSizeY = 2f } };
        return bloom;
    }

    public static void Show()
    {
        var level = Scenes.Level1<GamePlayLevel>(40f);
        level.openingCutscene = null;
        var cam = level.mainCamera;
        cam.name = "MainCamera";
        // The bloom is read from the level's main camera with GetComponent, so the level builder
        // must already have put one there.
        cam.GetComponent<DRAVOLINBloom>().useWeather = true;
        var player = GameObject.Find("Player");
        var bySpeed = player.GetComponent<AnimationBlendBySpeed>();
        // These thresholds, 2, 4 and 5.5, replace the player's for this scene only.
        bySpeed.walkSpeed = 2f;
        bySpeed.jogSpeed = 4f;
        bySpeed.runSpeed = 5.5f;
        // Readout sits in the scene as its own object, so its methods can be called on it.
        Build.Add<Readout>("Readout");
        var shotCam = Build.Add<Camera>("ShotCam", null, new Vector3(-20, 6, 15));
        shotCam.fieldOfView = 30f;
        var cutCam = Build.Add<Camera>("CutCam", null, new Vector3(-8, 3, 7));
        cutCam.fieldOfView = 40f;
        cutCam.transform.rotation = Quaternion.Euler(10, 180, 0);
        // Both extra cameras start disabled: CutCam is handed to the game camera at time 0 of the
        // cutscene, and ShotCam is there for Readout.Screenshot.
        shotCam.enabled = cutCam.enabled = false;

        // V2, V3: the cutscene the trigger plays.
        var seq = Scenes.Cutscene("ShowCutscene", 3f, level);
        // The trigger at x -8 is 1 wide and 4 high and deep, and plays the 3-long cutscene.
        var trigger = Build.Add<CutsceneTrigger>("CutsceneTrigger", null, new Vector3(-8, 1, 0));
        trigger.cutscene = seq;
        trigger.triggerSize = new Vector3(1, 4, 4);
        // Readout.Cutscene prints whether this gate's collider and its TriggerEvent are enabled.
        var gate = Build.Add<BoxCollider>("Gate", null, new Vector3(-14, 1, 0));
        gate.isTrigger = true;
        gate.gameObject.AddComponent<TriggerEvent>();
        gate.gameObject.AddComponent<DisableOnCutscenePlay>();
        var balloons = Build.Add<CutsceneBalloonManager>("Balloons");
        // A pool of 2 matches the two balloons the cutscene spawns.
        balloons.objectPoolSize = 2;
        Engine.BuildPrefab(() =>
        {
            // Large balloons get a 400-wide sprite, small ones 200.
            balloons.largeNormalSpeechBalloonPrefab = Balloon("BigNormal", 400);
            balloons.largeAngrySpeechBalloonPrefab = Balloon("BigAngry", 400);
            balloons.smallNormalSpeechBalloonPrefab = Balloon("SmallNormal", 200);
            balloons.smallAngrySpeechBalloonPrefab = Balloon("SmallAngry", 200);
        });
        var head = Build.Go("TalkingHead", null, Vector3.zero, typeof(UIPanel), typeof(TalkingHead)).GetComponent<TalkingHead>();
        head.transitionTime = 0.4f;
        Build.Add<UISprite>("HeadSprite", head.transform).width = 200;
        var comic = Build.Go("ComicPanel", null, Vector3.zero, typeof(UIPanel), typeof(ComicPanel)).GetComponent<ComicPanel>();
        Build.Add<UISprite>("PanelSprite", comic.transform);
        var pauser = Build.Add<CutscenePauser>("Pauser");
        var gameCamera = cam.GetComponent<GameCamera>();
        // Events are keyed by time, not by order added. The camera is set at 0, blended to 0.5 at
        // 0.2 and 1 at 0.4, and back to 0 at 2.5; "set_" names call property setters.
        seq.AddEvent(0f, gameCamera, "set_cutsceneCamera", cutCam);
        seq.AddEvent(0.2f, gameCamera, "set_useCutsceneCamera", 0.5f);
        seq.AddEvent(0.4f, gameCamera, "set_useCutsceneCamera", 1f);
        // Two balloons spawn at 0.1 and 0.3, and the two removals at 1.2 and 1.6 each take the
        // last spawned one, so both leave.
        seq.AddEvent(0.1f, balloons, "SpawnBalloon", BalloonType.bigNormal, ScreenPosition.left, 0.4f, "Hi!");
        seq.AddEvent(0.3f, balloons, "SpawnBalloon", BalloonType.smallAngry, ScreenPosition.right, 0.4f, "Move!");
        seq.AddEvent(0.5f, head, "MoveOnScreen", ScreenPosition.left, false);
        seq.AddEvent(0.6f, comic, "MoveOnScreen", 90f, 0.4f);
        // At 1.0 the pauser waits for a screen tap, given 2.
        seq.AddEvent(1f, pauser, "WaitForScreenTap", 2f);
        seq.AddEvent(1.2f, balloons, "MoveLastSpawnedBalloonOff", 0.4f);
        seq.AddEvent(1.6f, balloons, "MoveLastSpawnedBalloonOff", 0.4f);
        // At 1.6 the second balloon, the head and the panel all move off together.
        seq.AddEvent(1.6f, head, "MoveOffScreen", false);
        seq.AddEvent(1.6f, comic, "MoveOffScreen", 0.4f, false);
        seq.AddEvent(2.5f, gameCamera, "set_useCutsceneCamera", 0f);

        // V4: rain layers and the shader globals.
        var rain = Build.Add<RainEffect>("Rain");
        // The rain effect and the bloom both use the "Rain" shader.
        rain.rainShader = Shader.Find("Rain");
        var globals = Build.Add<GlobalShaderVariables>("ShaderGlobals");
        // Readout.Bloom prints _OverBright and _NearCol back through the global shader getters.
        globals._OverBright = 1.5f;
        globals._NearCol = new Color(1, 0.9f, 0.8f, 1);
        globals._FarCol = new Color(0.3f, 0.4f, 0.6f, 0.25f);

        // V5: a cue that overrides the idle and blends the slope clips in, as a character's controller
        // would; a flag whose wave fires an AnimEvent.
        var bored = Build.Clip(player.GetComponentInChildren<Animation>(), "idleBored");
        var bySlope = player.GetComponent<AnimationBlendBySlope>();
        // A 0.1-long cue whose three events all fire at 0: idleBored overrides the idle, slope
        // facing becomes 0.75 and the slope blend activates; AddEvent returns the sequencer, which
        // lets the calls chain.
        var animCue = Build.Add<USSequencer>("AnimCue");
        animCue.Duration = 0.1f;
        animCue.AddEvent(0f, bySpeed, "OverrideIdle", bored).AddEvent(0f, bySlope, "set_facing", 0.75f).AddEvent(0f, bySlope, "Activate");
        // The flag's wave clip loops as its default clip, and AnimEvent plays the Cloth tween, to
        // (0, 2, 0) over 0.25, at frame 15 of that clip.
        var flag = Build.Go("Flag", null, new Vector3(3, 0, 0), typeof(Animation), typeof(AnimEvent));
        var wave = Build.Clip(flag.animation, "wave", 1f, WrapMode.Loop);
        flag.animation.clip = wave;
        var animEvent = flag.GetComponent<AnimEvent>();
        animEvent.animationClip = wave;
        animEvent.frameNumber = 15;
        var cloth = Build.Add<TweenPos>("Cloth", flag.transform);
        cloth.to = new Vector3(0, 2, 0);
        cloth.duration = 0.25f;
        animEvent.tweensToPlay = new TweenBase[] { cloth };

        // V6, V7: a character built by MeshSpawner facing left, its pizzas, an eye on the player.
        var dummy = Build.Add<MeshSpawner>("Dummy", null, new Vector3(6, 0, 0));
        // The bones are Root, then Pelvis, then Hand, Head and Foot, the names the collision infos
        // below and Readout.Meshes use.
        Engine.BuildPrefab(() =>
        {
            var model = Build.Go("DummyModel");
            var pelvis = Build.Go("Pelvis", Build.Go("Root", model.transform).transform, new Vector3(0, 1, 0)).transform;
            // The two renderers carry the names given to PizzaHider below; Readout prints whether
            // each is enabled.
            Build.Add<SkinnedMeshRenderer>("PelvisPizza", pelvis);
            Build.Add<SkinnedMeshRenderer>("HandsPizza", Build.Go("Hand", pelvis, new Vector3(0.4f, 0.2f, 0)).transform);
            Build.Go("Head", pelvis, new Vector3(0, 0.7f, 0));
            Build.Go("Foot", pelvis, new Vector3(0, -0.9f, 0));
            dummy.meshToSpawn = model.transform;
            var cape = Build.Go("Cape");
            // CapeBone has a Rigidbody without gravity and KinematicVelocityCopy.
            Build.Go("CapeBone", cape.transform, Vector3.zero, typeof(Rigidbody), typeof(KinematicVelocityCopy)).rigidbody.useGravity = false;
            // The cape joins from CapeBone to Pelvis, 0.3 back and turned 180 about y; the hat
            // goes on Head, 0.2 up and tilted 10 about z. Readout looks for "Hat(Clone)", the name
            // Unity gives an instantiated copy.
            dummy.attachMeshes = new[] { new AttachMeshInfo { prefabToAttach = cape, attachFromName = "CapeBone", attachToName = "Pelvis",
                positionOffset = new Vector3(0, 0, -0.3f), rotationOffset = new Vector3(0, 180, 0) } };
            dummy.prefabsToAttach = new[] { new AttachPrefabInfo { prefabToAttach = Build.Go("Hat"), attachToName = "Head",
                positionOffset = new Vector3(0, 0.2f, 0), rotationOffset = new Vector3(0, 0, 10) } };
        });
        // Three hurt shapes, a box on Pelvis, a capsule on Head and a sphere on Foot, all with
        // mask 1 << 10 = 1024.
        dummy.handleDamageCollisionInfos = new[]
        {
            new CollisionInfo { boneToAttach = "Pelvis", size = new Vector3(0.6f, 1, 0.5f), layer = 1 << Build.Enemy },
            new CollisionInfo { boneToAttach = "Head", collisionType = CollisionType.capsule, size = new Vector3(0.2f, 0, 0.5f), layer = 1 << Build.Enemy },
            new CollisionInfo { boneToAttach = "Foot", collisionType = CollisionType.sphere, size = new Vector3(0.2f, 0, 0), layer = 1 << Build.Enemy },
        };
        // The Hand sphere deals 5 damage with force 4, the same as the enemy projectile.
        dummy.sendDamageCollisionInfos = new[] { new SendDamageCollisionInfo { boneToAttach = "Hand", collisionType = CollisionType.sphere,
            size = new Vector3(0.3f, 0, 0), damage = 5, force = 4, layer = 1 << Build.EnemyAttack } };
        dummy.useRootMotion = true;
        // Readout prints the pelvis, the root motion bone and the facing that these settings give.
        dummy.faceRight = false;
        var hider = dummy.gameObject.AddComponent<PizzaHider>();
        hider.pelvisPizzaMeshName = "PelvisPizza";
        hider.handsPizzaMeshName = "HandsPizza";
        // The eye at (-4, 3, 0) is aimed at the player; Readout prints its rotation.
        Build.Add<LookatConstraint>("Eye", null, new Vector3(-4, 3, 0)).lookatTarget = player.transform;
        var controls = Build.Add<PlayerControlsUI>("Controls");
        // Readout prints the x scale of these two parents.
        controls.directionalsParent = Build.Go("Directionals", controls.transform).transform;
        controls.buttonsParent = Build.Go("Buttons", controls.transform).transform;
        // Readout reports Sparkles on only while GameObject.Find finds it, which it does only for
        // active objects.
        Build.Add<DeactivateOnLowPowerDevices>("Sparkles");
    }

    /// <summary>A speech balloon prefab: it tweens itself; a sprite of the given width and a label.</summary>
    static GameObject Balloon(string name, int width)
    {
        // Each balloon prefab carries its own TweenPos with the balloon component, and sits at y
        // 150.
        var b = Build.Go(name, null, Vector3.zero, typeof(Poollable), typeof(TweenPos), typeof(CutsceneSpeechBalloon));
        b.GetComponent<CutsceneSpeechBalloon>().yPos = 150f;
        Build.Add<UISprite>("Sprite", b.transform).width = width;
        Build.Label("Text", b.transform);
        return b;
    }
}

/// <summary>
/// The host's read-out of the presentation jobs: each method prints one line of what the screen would
/// show (positions, material and global shader values, weights), as `call Readout ...` from an input file.
/// </summary>
public class Readout : MonoBehaviour
{
    /// <summary>
    /// Always two decimals with a dot: 1.5 prints "1.50" whatever the machine's culture.
    /// </summary>
    static string F(float f) { return f.ToString("0.00", CultureInfo.InvariantCulture); }
    /// <summary>
    /// Local position of the first active object with that name; if there is none, Find returns
    /// null and the access throws.
    /// </summary>
    static string P(string name) { return GameObject.Find(name).transform.localPosition.ToString(); }

    /// <summary>Sets the game camera's screenshot camera, as a screenshot tool would.</summary>
    public void Screenshot(Camera cam) { FindObjectOfType<GameCamera>().screenshotCamera = cam; }

    public void Cutscene()
    {
        // Not playing with RunningTime below Duration prints "held": stopped at 1.00 of 3 gives
        // "held t1.00", and at 3.00 or more gives "ended".
        var seq = GameObject.Find("ShowCutscene").GetComponent<USSequencer>();
        var gate = GameObject.Find("Gate");
        // Each balloon shows as its first child label's text and its local position; they are
        // joined with " | ".
        var balloons = FindObjectsOfType<CutsceneSpeechBalloon>().Select(b => b.GetComponentInChildren<UILabel>().text + " " + b.transform.localPosition);
        Debug.Log("cutscene " + (seq.IsPlaying ? "playing" : seq.RunningTime >= seq.Duration ? "ended" : "held") + " t" + F(seq.RunningTime) + "  gate collider " + gate.collider.enabled
            + " trigger event " + gate.GetComponent<TriggerEvent>().enabled + "  balloons [" + string.Join(" | ", balloons) + "]  head "
            + P("HeadSprite") + "  panel " + P("PanelSprite") + " " + GameObject.Find("PanelSprite").GetComponent<UISprite>().color);
    }

    public void Bloom()
    {
        var b = FindObjectOfType<DRAVOLINBloom>();
        var m = b.fastBloomMaterial;
        // The rain material comes from RainEffect's non-public instance field "rainMaterial"
        // through reflection; if that field is absent, GetField returns null and the call throws.
        var rain = (Material)typeof(RainEffect).GetField("rainMaterial", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(FindObjectOfType<RainEffect>());
        var capture = Shader.GetGlobalTexture("_CaptureTexScaled");
        // The high state colour is stored as a vector and cast to Color to print; the texture
        // sizes print as width x height.
        Debug.Log("bloom emotion " + F(b.emotionstate) + " threshold " + F(b.threshhold) + " intensity " + F(b.intensity) + " blur " + F(b.blurSizeX)
            + " high " + (Color)m.GetVector("_emStateColorHigh") + " vignette " + m.GetColor("_vignetteBlend") + "  parameter " + m.GetVector("_Parameter")
            + "  capture " + capture.width + "x" + capture.height + " lighting " + Shader.GetGlobalTexture("_LightingTex").width + "x" + Shader.GetGlobalTexture("_LightingTex").height
            + " rain " + m.GetTexture("_weatherTex").width + "x" + m.GetTexture("_weatherTex").height + "  rain layer1 " + rain.GetTextureOffset("_texLayer1")
            + "  fog " + Shader.GetGlobalFloat("_FogNear") + "/" + Shader.GetGlobalFloat("_FogMid") + "/" + Shader.GetGlobalFloat("_FogFar")
            + " overbright " + Shader.GetGlobalFloat("_OverBright") + " near " + Shader.GetGlobalColor("_NearCol"));
    }

    public void Anim()
    {
        // Each of the seven names must be a clip on the player's Animation; idleBored is added
        // only in Show.
        var a = GameObject.Find("Player").GetComponentInChildren<Animation>();
        var flag = GameObject.Find("Flag").animation["wave"];
        // With a 1-long loop, time % 1 is the phase: time 2.3 prints 0.30.
        Debug.Log("anim " + string.Join(" ", new[] { "idle", "walk", "jog", "run", "idleBored", "slopeUp", "slopeDown" }.Select(n => n + " " + F(a[n].weight)))
            + " run speed " + F(a["run"].speed) + " walk speed " + F(a["walk"].speed) + "  flag wave " + F(flag.time % 1) + " cloth " + P("Cloth"));
    }

    public void Meshes()
    {
        var d = GameObject.Find("Dummy").GetComponent<MeshSpawner>();
        // The three hurt colliders are found by bone, and the hand collider is appended last; each
        // prints as parent/name:type/layer.
        var colliders = new[] { "Pelvis", "Head", "Foot" }.Select(n => d.GetBone(n).collider).Append(d.GetSendDamage("Hand").collider);
        var cape = GameObject.Find("CapeBone").transform;
        Debug.Log("mesh " + string.Join(" ", colliders.Select(c => c.transform.parent.name + "/" + c.name + ":" + c.GetType().Name + "/" + LayerName(c.gameObject.layer)))
            + " damage " + F(d.GetSendDamage("Hand").damage) + "  cape " + cape.position + " " + cape.rotation.eulerAngles + "  hat on " + GameObject.Find("Hat(Clone)").transform.parent.name
            + "  pelvis " + d.pelvis.name + " root " + d.rootMotionBone.name + "  facing " + d.transform.localRotation.eulerAngles
            + "  eye " + GameObject.Find("Eye").transform.rotation.eulerAngles);
        // Every SkinnedMeshRenderer under the dummy is listed with on or off by its enabled flag.
        var pizzas = d.GetComponentsInChildren<SkinnedMeshRenderer>();
        Debug.Log("extras pizza " + string.Join(" ", pizzas.Select(p => p.name + " " + (p.enabled ? "on" : "off"))) + "  controls scale "
            + F(GameObject.Find("Directionals").transform.localScale.x) + "/" + F(GameObject.Find("Buttons").transform.localScale.x)
            + "  sparkles " + (GameObject.Find("Sparkles") ? "on" : "off"));
    }

    /// <summary>
    /// Only 10 and 11 get names; any other layer prints its number, so 13 prints "13".
    /// </summary>
    static string LayerName(int layer) { return layer == Build.Enemy ? "Enemy" : layer == Build.EnemyAttack ? "EnemyAttack" : layer.ToString(); }
}
