// Presentation jobs V1 to V7, run through the example's scene "Show", and the rules they rest on.
using System.Linq;
using UnityEngine;
using WellFired;
using Xunit;

public class PresentationTests
{
    /// <summary>
    /// Looks up the object named "Player" by name on each call, so every helper built on it reads
    /// the live scene rather than a cached reference.
    /// </summary>
    static Transform Player() { return GameObject.Find("Player").transform; }
    static T On<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
    /// <summary>
    /// Compares by the length of the difference vector rather than per component, so the default
    /// tolerance of 0.05 is a distance in world or local units; the message shows both vectors when
    /// it fails.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float within = 0.05f) { Assert.True((expected - actual).magnitude < within, expected + " != " + actual); }
    /// <summary>
    /// The offset is the world-space camera position minus the player position, so the follow
    /// checks below hold wherever the player has walked.
    /// </summary>
    static Vector3 Offset() { return Camera.main.transform.position - Player().position; }
    /// <summary>
    /// Reads the blend weight of one named clip from the first Animation found under the player,
    /// which is the value the blending tests assert on.
    /// </summary>
    static float Weight(string clip) { return Player().GetComponentInChildren<Animation>()[clip].weight; }

    [Fact]
    public void V1_CameraFollowsBlendsToCutsceneFreezesAndYieldsToScreenshot()
    {
        World.Load("Show");
        var cam = Camera.main;
        World.Run("5");
        // At rest the camera sits 1.5 up and 8.5 back from the player, the same offset the speed
        // theory expects for an axis of 0.
        Near(new Vector3(0, 1.5f, 8.5f), Offset());
        World.Run("75 right");
        // After holding right the camera is expected both further back, with z above 11.5, and
        // shifted the other way, with x below -2.
        Assert.True(Offset().z > 11.5f && Offset().x < -2f, "zoomed out, looking ahead: " + Offset());
        World.Run("100");
        // By this point the cutscene camera has taken over, with a fixed world position and a 40
        // degree field of view instead of following the player.
        Near(new Vector3(-8, 3, 7), cam.transform.position);
        Assert.Equal(40f, cam.fieldOfView);
        // A tap followed by 180 more steps ends the cutscene, and the field of view is expected
        // back at 60.
        World.Run("1 tap", "180");
        Assert.Equal(60f, cam.fieldOfView);
        cam.GetComponent<GameCamera>().FreezeCamera();
        var frozen = cam.transform.position;
        World.Run("30 left");
        // While frozen the camera keeps its position even though the player walks left for 30
        // steps.
        Near(frozen, cam.transform.position);
        cam.GetComponent<GameCamera>().screenshotCamera = On<Camera>("ShotCam");
        World.Run("1");
        // Once a screenshot camera is assigned, one step is enough for the main camera to take
        // that camera's exact position and its 30 degree field of view, so exact equality is
        // asserted here instead of Near.
        Assert.Equal(new Vector3(-20, 6, 15), cam.transform.position);
        Assert.Equal(30f, cam.fieldOfView);
    }

    [Fact]
    public void V2_TriggerPlaysCutsceneAndGateIsOffUntilItEnds()
    {
        World.Load("Show");
        var seq = On<USSequencer>("ShowCutscene");
        World.Run("90 right");
        Assert.True(seq.IsPlaying);
        // While the sequencer plays, both the gate's collider and its trigger component are
        // expected to be disabled.
        Assert.False(On<Collider>("Gate").enabled);
        Assert.False(On<TriggerEvent>("Gate").enabled);
        World.Run("70", "1 tap", "130");
        Assert.False(seq.IsPlaying);
        Assert.True(On<Collider>("Gate").enabled);
        Assert.True(On<TriggerEvent>("Gate").enabled);
        // What was already off when a cutscene starts stays off after it.
        On<TriggerEvent>("Gate").enabled = false;
        GamePlayLevel.instance.NotifyEnterCutscene();
        // The enter and exit notifications are called directly, without playing a cutscene.
        // Afterwards the collider comes back on, because it was on when the cutscene started,
        // while the trigger that was switched off beforehand is expected to stay off.
        GamePlayLevel.instance.NotifyExitCutscene();
        Assert.True(On<Collider>("Gate").enabled);
        Assert.False(On<TriggerEvent>("Gate").enabled);
    }

    [Fact]
    public void V3_CutsceneEventsMoveBalloonsHeadAndPanelAndPauseUntilTap()
    {
        World.Load("Show");
        var seq = On<USSequencer>("ShowCutscene");
        World.Run("90 right", "70");
        Assert.False(seq.IsPlaying);
        // The sequence is stopped at a running time of exactly 1, which is the point where it
        // waits for a tap.
        Assert.Equal(1f, seq.RunningTime);
        // Balloons are keyed by their label text, so each one's local position can be checked
        // whatever order FindObjectsOfType returns them in.
        var balloons = Object.FindObjectsOfType<CutsceneSpeechBalloon>().ToDictionary(b => b.GetComponentInChildren<UILabel>().text, b => b.transform.localPosition);
        Assert.Equal(new Vector3(-312, 150, 0), balloons["Hi!"]);
        Assert.Equal(new Vector3(412, 150, 0), balloons["Move!"]);
        Assert.Equal(new Vector3(-112, -384, 0), GameObject.Find("HeadSprite").transform.localPosition);
        Near(Vector3.zero, GameObject.Find("PanelSprite").transform.localPosition);
        // One tap and one more step are enough for the sequence to resume.
        World.Run("1 tap", "1");
        Assert.True(seq.IsPlaying);
        World.Run("60");
        Assert.Empty(Object.FindObjectsOfType<CutsceneSpeechBalloon>());
        Near(new Vector3(-512, -384, 0), GameObject.Find("HeadSprite").transform.localPosition);
        Near(new Vector3(0, 1536, 0), GameObject.Find("PanelSprite").transform.localPosition);
        // The panel's green channel is compared to 4 decimal places after the colour change.
        Assert.Equal(0.5f, On<UISprite>("PanelSprite").color.g, 4);
    }

    [Fact]
    public void V3_PauserLetsGoAfterItsTimeLimit()
    {
        World.Load("Show");
        var seq = On<USSequencer>("ShowCutscene");
        World.Run("90 right", "70", "100");
        Assert.False(seq.IsPlaying);
        // Without any tap the pause still ends: the sequence is expected to be stopped 100 steps
        // after pausing and playing again 30 steps later.
        World.Run("30");
        Assert.True(seq.IsPlaying);
    }

    [Fact]
    public void V4_BloomFollowsSelfEsteemAndRendersItsPasses()
    {
        World.Load("Show");
        World.Run("10");
        var bloom = World.Find<DRAVOLINBloom>();
        // A self-esteem level of 0.5 gives an intensity of 0.6, the middle point of the
        // three-point blend checked in Bloom_BlendsThreePoints.
        Assert.Equal(0.5f, bloom.emotionstate);
        Assert.Equal(0.6f, bloom.intensity, 4);
        Assert.Equal(512, Shader.GetGlobalTexture("_CaptureTexScaled").width);
        Assert.Equal(8, Shader.GetGlobalTexture("_LightingTex").height);
        Assert.Equal(256, bloom.fastBloomMaterial.GetTexture("_weatherTex").height);
        Assert.Equal(10f, Shader.GetGlobalFloat("_FogNear"));
        Assert.Equal(0f, Shader.GetGlobalColor("_NearCol").a);
        // Losing 40 points is expected to drive the bloom's emotion state from 0.5 down to 0.1
        // within 20 steps, along with a new threshold and a new high colour.
        Player().GetComponent<SelfEsteem>().LoseSelfEsteemCombat(40);
        World.Run("20");
        Assert.Equal(0.1f, bloom.emotionstate, 4);
        Assert.Equal(0.28f, bloom.threshhold, 4);
        Assert.Equal(new Vector4(0.2f, 0.2f, 1.8f, 2f), bloom.fastBloomMaterial.GetVector("_emStateColorHigh"));
    }

    [Fact]
    public void V4_RainLayersScroll()
    {
        World.Load("Show");
        World.Run("5");
        // The rain material is a private instance field, so it is read through reflection to
        // compare the layer's texture offset before and after one step.
        var rain = (Material)typeof(RainEffect).GetField("rainMaterial", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(World.Find<RainEffect>());
        var before = rain.GetTextureOffset("_texLayer1");
        World.Run("1");
        Assert.NotEqual(before, rain.GetTextureOffset("_texLayer1"));
    }

    [Fact]
    public void V5_BlendsBySpeedSlopeAndFiresAnimEvent()
    {
        World.Load("Show");
        World.Run("20");
        Assert.Equal(1f, Weight("idle"));
        Assert.Equal(Vector3.zero, GameObject.Find("Cloth").transform.localPosition);
        World.Run("12 right");
        Assert.True(Weight("walk") > 0.4f);
        Assert.True(GameObject.Find("Cloth").transform.localPosition.y > 0f);
        World.Run("48 right");
        Assert.True(Weight("run") > 0.8f);
        World.Run("8 left");
        // After turning left the run clip is expected to play at speed -1, so it plays backwards
        // rather than switching to another clip.
        Assert.Equal(-1f, Player().GetComponentInChildren<Animation>()["run"].speed);
        On<USSequencer>("AnimCue").Play();
        World.Run("60");
        Assert.True(Weight("idleBored") > 0.9f);
        // The two slope clips share the weight, 0.75 up and 0.25 down, and together they add up to
        // 1.
        Assert.Equal(0.75f, Weight("slopeUp"));
        Assert.Equal(0.25f, Weight("slopeDown"));
        // Without a medium clip the other still blends.
        var bySlope = Player().GetComponent<AnimationBlendBySlope>();
        bySlope.mediumSlopeUpAnim = null;
        // The medium clip is set to null before Deactivate, and the slopeDown weight is then
        // expected to fall to 0 within 20 steps.
        bySlope.Deactivate();
        World.Run("20");
        Assert.Equal(0f, Weight("slopeDown"));
    }

    [Fact]
    public void V5_AnAnimEventOnAThreeSecondLoopFiresOncePerLoopAtItsFrame()
    {
        World.Load("Show");
        // The flag's clip is set to 3 seconds before any step runs. The event must stay silent for
        // the first 25 steps and fire exactly once during the next 150.
        GameObject.Find("Flag").animation.clip.length = 3f;
        int fired = 0;
        On<AnimEvent>("Flag").animEvent += () => fired++;
        World.Run("25");
        Assert.Equal(0, fired);
        World.Run("150");
        Assert.Equal(1, fired);
    }

    [Fact]
    public void V6_MeshSpawnerBuildsCollidersSendersAttachmentsAndConstraints()
    {
        World.Load("Show");
        World.Run("2");
        var d = On<MeshSpawner>("Dummy");
        Assert.IsType<BoxCollider>(d.GetBone("Pelvis").collider);
        var capsule = Assert.IsType<CapsuleCollider>(d.GetHandleDamage("Head").collider);
        // The capsule's radius, height and axis are checked together; in Unity a direction of 2 is
        // the Z axis.
        Assert.Equal((0.2f, 0.5f, 2), (capsule.radius, capsule.height, capsule.direction));
        Assert.IsType<SphereCollider>(d.GetBone("Foot").collider);
        Assert.Equal(Build.Enemy, d.GetBone("Foot").layer);
        var sender = d.GetSendDamage("Hand");
        Assert.Equal((5f, Build.EnemyAttack, "Hand"), (sender.damage, sender.gameObject.layer, sender.transform.parent.name));
        var cape = GameObject.Find("CapeBone").transform;
        Near(new Vector3(5.7f, 1, 0), cape.position);
        Assert.Equal(270f, cape.rotation.eulerAngles.y, 3);
        // The dummy is moved 0.1 along x between steps, and the cape's rigidbody is expected to
        // report an x velocity of 5 after a single step.
        d.transform.position += new Vector3(0.1f, 0, 0);
        World.Run("1");
        Assert.Equal(5f, cape.rigidbody.velocity.x, 2);
        Assert.Equal("Head", GameObject.Find("Hat(Clone)").transform.parent.name);
        Assert.Equal(("Pelvis", "Root"), (d.pelvis.name, d.rootMotionBone.name));
        Assert.Equal(90f, d.transform.localRotation.eulerAngles.y, 3);
        var eye = GameObject.Find("Eye").transform;
        // The eye's forward vector must point at the player within 0.01, after both are
        // normalised.
        Near((Player().position - eye.position).normalized, eye.forward, 0.01f);
    }

    [Fact]
    public void V7_PizzaHiderControlsScaleAndLowPowerObjectsStayOn()
    {
        World.Load("Show");
        World.Run("2");
        var pelvis = On<SkinnedMeshRenderer>("PelvisPizza");
        var hands = On<SkinnedMeshRenderer>("HandsPizza");
        Assert.Equal((true, false), (pelvis.enabled, hands.enabled));
        On<PizzaHider>("Dummy").SwitchFromPelvisToHands();
        // Switching hides the pelvis mesh and shows the hands mesh, so exactly one of the two is
        // enabled at a time.
        Assert.Equal((false, true), (pelvis.enabled, hands.enabled));
        On<PizzaHider>("Dummy").HandOverPizza();
        // Handing over the pizza hides the hands mesh as well, which leaves neither mesh visible.
        Assert.False(hands.enabled);
        Assert.Equal(1.25f, GameObject.Find("Directionals").transform.localScale.x, 4);
        Assert.True(GameObject.Find("Sparkles").activeSelf);
    }

    // The rules.

    [Theory]
    [InlineData(0f, 0f, 8.5f)]
    [InlineData(2f / 3, -1.75f, 10.25f)]
    [InlineData(1f, -3.5f, 12f)]
    public void Camera_ZoomAndLookAheadFollowSpeed(float axis, float lookAhead, float zoom)
    {
        World.Load("Show");
        // Smoothing is turned off before the axis is held for 60 frames, and the offset is then
        // compared with the expected look-ahead and zoom. The cases are not proportional to the
        // axis: at 2/3 the look-ahead is -1.75, half of the -3.5 at full speed, and the zoom is
        // 10.25, halfway from 8.5 to 12.
        Camera.main.GetComponent<GameCamera>().smoothCombinedCameras = false;
        for (int i = 0; i < 60; i++)
        {
            Input.SetAxis("Horizontal", axis);
            Engine.Frame();
        }
        Near(new Vector3(lookAhead, 1.5f, zoom), Offset());
    }

    [Theory]
    [InlineData(0f, 0.4f)]
    [InlineData(0.25f, 0.5f)]
    [InlineData(0.5f, 0.6f)]
    [InlineData(0.75f, 1.3f)]
    [InlineData(1f, 2f)]
    public void Bloom_BlendsThreePoints(float emotion, float intensity)
    {
        World.Load("Show");
        World.Run("1");
        // SelfEsteem is disabled first, and emotionstate is then set by hand. Each case sits on or
        // halfway between the points 0 to 0.4, 0.5 to 0.6 and 1 to 2. For example, 0.75 gives 1.3,
        // the midpoint of 0.6 and 2.
        Player().GetComponent<SelfEsteem>().enabled = false;
        World.Find<DRAVOLINBloom>().emotionstate = emotion;
        World.Run("1");
        Assert.Equal(intensity, World.Find<DRAVOLINBloom>().intensity, 4);
    }

    [Theory]
    [InlineData(1024, 768, 512, 256)]
    [InlineData(1920, 1080, 512, 512)]
    [InlineData(2048, 1536, 512, 256)]
    [InlineData(800, 600, 256, 256)]
    public void Bloom_BuffersArePowersOfTwoFromTheScreen(int width, int height, int captureWidth, int captureHeight)
    {
        World.Load("Show");
        // The screen size is set before any step runs. The expected buffers are powers of two, not
        // a fixed fraction of the screen: 1024×768 gives 512×256, while 800×600 gives 256×256. The
        // weather texture width matches the capture width, and the lighting texture stays 8 wide.
        Screen.width = width;
        Screen.height = height;
        World.Run("2");
        var capture = Shader.GetGlobalTexture("_CaptureTexScaled");
        Assert.Equal((captureWidth, captureHeight), (capture.width, capture.height));
        Assert.Equal(captureWidth, World.Find<DRAVOLINBloom>().fastBloomMaterial.GetTexture("_weatherTex").width);
        Assert.Equal(8, Shader.GetGlobalTexture("_LightingTex").width);
    }

    [Fact]
    public void Balloons_LeaveLastSpawnedFirst()
    {
        World.Load("Show");
        World.Run("1");
        var manager = World.Find<CutsceneBalloonManager>();
        manager.SpawnBalloon(BalloonType.bigNormal, ScreenPosition.left, 0.1f, "A");
        manager.SpawnBalloon(BalloonType.smallNormal, ScreenPosition.right, 0.1f, "B");
        manager.SpawnBalloon(BalloonType.bigAngry, ScreenPosition.left, 0.1f, "C");
        World.Run("10");
        // The labels are sorted, so the comparison does not depend on the order in which
        // FindObjectsOfType returns the balloons.
        string[] Shown() { return Object.FindObjectsOfType<CutsceneSpeechBalloon>().Select(b => b.GetComponentInChildren<UILabel>().text).OrderBy(t => t).ToArray(); }
        // Balloons leave in reverse spawn order: C goes first, then B, and A stays.
        manager.MoveLastSpawnedBalloonOff(0.1f);
        World.Run("10");
        Assert.Equal(new[] { "A", "B" }, Shown());
        manager.MoveLastSpawnedBalloonOff(0.1f);
        World.Run("10");
        Assert.Equal(new[] { "A" }, Shown());
    }
}
