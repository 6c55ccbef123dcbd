// Player movement jobs P1 to P13, run through the example's movement scenes (the Horizontal axis is
// mirrored in the world: "right" runs toward -x), and the rules they rest on.
using UnityEngine;
using Xunit;

public class MovementTests
{
    /// <summary>
    /// Each Load call replaces this with the Player of the newly loaded scene, so later checks in
    /// the same test read the new player.
    /// </summary>
    GameObject _player;
    Vector3 Pos { get { return _player.transform.position; } }
    Vector3 V { get { return _player.rigidbody.velocity; } }
    T Get<T>() where T : Component { return _player.GetComponent<T>(); }
    /// <summary>
    /// Facing is -1 after running right and +1 after running left, per P1.
    /// </summary>
    float Facing { get { return Get<TwoDPhysicsMotor>().facingVector.x; } }

    void Load(string scene, params string[] steps)
    {
        World.Load(scene);
        _player = GameObject.Find("Player");
        World.Run(steps);
    }

    /// <summary>
    /// IsType needs the exact state type, so a subclass of T fails this check.
    /// </summary>
    void Is<T>() where T : State { Assert.IsType<T>(Get<MovementStateMachine>().currentState); }

    [Fact]
    public void P1_AxisAcceleratesBrakesAndTurnsTheMeshOnTheGroundSpring()
    {
        // Twenty steps of "right" reach a velocity between -4 and -2; twenty more steps reach the
        // top speed of -6.
        Load("Moves", "10", "20 right");
        Assert.InRange(V.x, -4f, -2f);
        World.Run("20 right");
        Is<GroundMovement>();
        Assert.Equal(-6f, V.x, 2);
        Assert.Equal(-1f, Facing);
        // On the ground the body floats 0.02 to 0.12 above the floor on the ground spring.
        Assert.InRange(Pos.y, 0.02f, 0.12f);
        World.Run("40");
        // Forty steps with no input brake the player to a stop.
        Assert.Equal(0f, V.x, 2);
        World.Run("20 left");
        Assert.Equal(1f, Facing);
    }

    [Fact]
    public void P2_Fire1JumpsAReleaseCutsTheRiseAndLandingReturnsToGroundWithTheBodyAtRest()
    {
        Load("Moves", "10", "30 Fire1");
        Is<AirMovement>();
        // Thirty steps holding Fire1 reach a height of about 2.
        Assert.InRange(Pos.y, 1.8f, 2.2f);
        World.Run("60");
        Is<GroundMovement>();
        World.Run("12 Fire1");
        var held = V.y;
        World.Run("3");
        // Releasing after twelve held steps halves the rising speed within three steps; the 0.6
        // margin allows for gravity.
        Assert.InRange(V.y, held / 2f - 0.6f, held / 2f);
        World.Run("60");
        Is<GroundMovement>();
        // The hurtbox's height above the body is measured while standing, then compared after a
        // jump, so landing must restore the body's rest pose to one decimal place.
        float hurtBox = _player.GetComponentInChildren<HandleDamage>().transform.position.y - Pos.y;
        World.Run("30 left", "5 left Fire1", "40 left");
        Is<GroundMovement>();
        Assert.Equal(hurtBox, _player.GetComponentInChildren<HandleDamage>().transform.position.y - Pos.y, 1);
    }

    [Fact]
    public void P3_HardFallSplatsOrRecoversWithFire2()
    {
        // Walking off the Fall ledge and falling for 62 steps reaches FallingMovement; ten more
        // steps splat the player, leaving 40 self-esteem.
        Load("Fall", "10", "70 right", "62");
        Is<FallingMovement>();
        World.Run("10");
        Is<FallingSplatMovement>();
        Assert.Equal(40f, Get<SelfEsteem>().value);
        World.Run("80");
        Is<GroundMovement>();

        // The same fall with Fire2 held for the last 72 steps recovers instead, and self-esteem
        // stays at 50 or above.
        Load("Fall", "10", "70 right", "72 Fire2");
        Is<FallingRecoveryMovement>();
        Assert.True(Get<SelfEsteem>().value >= 50f);

        // Reaching the ground already slowed, with Fire2 held, still recovers.
        Load("Moves", "10", "1 Fire2");
        // Forcing FallingMovement while already standing still lets the held Fire2 recover within
        // two steps.
        Get<MovementStateMachine>().GotoState<FallingMovement>();
        World.Run("2 Fire2");
        Is<FallingRecoveryMovement>();
    }

    [Fact]
    public void P4_WallSlideIsDraggedAndFire1JumpsOffTheWall()
    {
        // Jumping into a wall while holding left leaves the player in AirMovement while touching
        // the wall, sliding down at 1 to 1.5 per second.
        Load("Walls", "10", "40 left", "10 left Fire1", "30 left");
        Is<AirMovement>();
        Assert.True(Get<WallSensor>().isTouchingWall);
        Assert.InRange(V.y, -1.5f, -1f);
        bool jumped = false;
        Get<WallJumpTransition>().WallJumped += () => jumped = true;
        World.Run("1 left Fire1", "2");
        Assert.True(jumped);
        // The wall jump pushes to an x velocity between -5.3 and -4.5 and a y velocity above 6.
        Assert.InRange(V.x, -5.3f, -4.5f);
        Assert.True(V.y > 6f);
    }

    [Fact]
    public void P5_EdgeClimbStandsOnTheLedge()
    {
        // The body is kinematic while the climb animation moves it.
        Load("Walls", "10", "80 right", "20 right Fire1");
        Is<EdgeClimbMovement>();
        Assert.True(_player.rigidbody.isKinematic);
        World.Run("60");
        Is<GroundMovement>();
        Assert.InRange(Pos.x, -2f, 0f);
        // The climb finishes standing on the ledge top at a height of 3 to 3.15.
        Assert.InRange(Pos.y, 3f, 3.15f);
    }

    [Fact]
    public void P6_CrouchShrinksCrawlsAndStandsOnlyWithHeadRoom()
    {
        Load("Moves", "10", "5 Fire2");
        Is<CrouchMovement>();
        // Crouching shrinks the box collider to 0.55 high; standing height is 1.75.
        Assert.Equal(0.55f, Get<BoxCollider>().size.y, 3);
        // After Fire2 is released under the low ceiling, the player stays crouched because
        // isHeadClear is false, and crawls at -3.
        World.Run("250 right Fire2", "30 right");
        Is<CrouchMovement>();
        Assert.InRange(Pos.x, 20f, 26f);
        Assert.Equal(-3f, V.x, 1);
        Assert.False(Get<HeadClearanceSensor>().isHeadClear);
        World.Run("100 right");
        Is<GroundMovement>();
        // Only after crawling out below x = 20 does the player stand back up to full height.
        Assert.True(Pos.x < 20f);
        Assert.Equal(1.75f, Get<BoxCollider>().size.y, 3);
    }

    [Fact]
    public void P7_CrouchSlideHitsWithItsSenderAndEndsInACrawl()
    {
        Load("Moves", "10", "40 right", "20 right Fire2");
        // Pressing Fire2 at running speed slides rather than crouches, and the slide's damage
        // sender is on.
        Is<CrouchSlideMovement>();
        var sender = Get<CrouchSlideMovement>().crouchSlideSendDamage;
        Assert.True(sender.enabled);
        Assert.InRange(V.x, -5.5f, -4f);
        World.Run("50 right Fire2");
        Is<CrouchMovement>();
        Assert.False(sender.enabled);
        // The slide ends with the sender off and self-esteem at 51.
        Assert.Equal(51f, Get<SelfEsteem>().value);

        // The meter emptied in the slide: depressed, standing height.
        Load("Moves", "10", "40 right", "5 right Fire2");
        // Sixty points of combat loss empty the meter mid-slide, so the next step goes to
        // DepressedMovement instead of a crawl.
        Get<SelfEsteem>().LoseSelfEsteemCombat(60);
        World.Run("1 right Fire2");
        Is<DepressedMovement>();
        Assert.Equal(1.75f, Get<BoxCollider>().size.y, 3);
    }

    [Fact]
    public void P8_SteepSlopeSlidesAndFire1SlideJumps()
    {
        Load("Slopes", "20");
        Is<SlidingMovement>();
        Assert.True(Get<GroundSensor>().isSliding);
        // The Slopes scene starts the player on a steep slope, so the player slides along +x and
        // downward without any input.
        Assert.True(V.x > 1f && V.y < 0f);
        World.Run("10 Fire1");
        Is<AirMovement>();
        // A slide jump keeps the downhill push: x velocity above 5, y velocity above 2.
        Assert.True(V.x > 5f && V.y > 2f);
    }

    [Fact]
    public void P9_PoleSwingsTurnsAndJumpsOffInTheWindow()
    {
        // The player slides, jumps and lands, then runs left and jumps to the pole, ending
        // kinematic and snapped to (4, 1.7, 0), facing +1.
        Load("Slopes", "20", "10 Fire1", "100", "10 left", "20 left Fire1", "10");
        Is<SwingingMovement>();
        Assert.True(_player.rigidbody.isKinematic);
        Assert.Equal(new Vector3(4, 1.7f, 0), Pos, new Vec(0.01f));
        Assert.Equal(1f, Facing);
        World.Run("20 right", "70");
        // Holding right turns the swing around to face -1.
        Assert.Equal(-1f, Facing);
        World.Run("1 Fire1");
        // Fire1 pressed too early in the swing is ignored.
        Is<SwingingMovement>();
        // Twenty-eight steps later Fire1 falls inside the window and launches the player with x
        // velocity below -5 and y velocity above 1.
        World.Run("28", "1 Fire1", "2");
        Is<AirMovement>();
        Assert.True(V.x < -5f && V.y > 1f);

        // Fire2 while still being pulled onto the pole: the pull stops and the player falls.
        Load("Slopes", "20", "10 Fire1", "100", "10 left", "20 left Fire1", "1");
        Is<SwingingMovement>();
        // Fire2 one step after the grab stops the pull; thirty steps later the player has dropped
        // below y = 1.
        World.Run("1 Fire2", "30");
        Assert.True(Pos.y < 1f);

        // Standing on a ledge in the pole's trigger, too high to grip: another body passing through the
        // trigger leaves the player's offer, so dropping past the pole still catches it.
        Load("Slopes", "1");
        var ledge = Build.Box("Ledge", new Vector3(4, 2, 0), new Vector3(2, 1, 4));
        // The player is teleported onto the ledge at (4, 2.6, 0).
        World.Run("call Player ToDestination 4,2.6,0 0,90,0 true", "20");
        var crate = Build.Add<Rigidbody>("Crate", null, new Vector3(4, 3.3f, 0));
        crate.isKinematic = true;
        crate.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        World.Run("2");
        // The crate sits in the pole's trigger for two steps, then is moved far away so it leaves
        // the trigger before the ledge is removed.
        crate.transform.position = new Vector3(10, 10, 0);
        World.Run("2");
        Object.Destroy(ledge.gameObject);
        World.Run("40");
        Is<SwingingMovement>();
    }

    [Fact]
    public void P10_FanLiftsTowardItsStrengthAndLeavingReturnsToAir()
    {
        // Entering a fan of strength 3 for forty steps lifts the player at about 2.8, still short
        // of the fan's strength.
        Load("Moves", "10", "call Player EnterFan true 3", "40");
        Is<FanMovement>();
        Assert.Equal(2.8f, V.y, 1);
        World.Run("call Player EnterFan false 0", "1");
        Is<AirMovement>();
    }

    [Fact]
    public void P11_BounceSetsTheVelocityAndGoesToAir()
    {
        // A bounce with false sets the whole velocity to (-4, 6, 0) and locks air steering for 0.4
        // to 0.5 s.
        Load("Moves", "10", "call Player Bounce -4,6,0 false", "1");
        Is<AirMovement>();
        Assert.Equal(new Vector3(-4, 6, 0), V, new Vec(0.3f));
        Assert.InRange(Get<AirMovement>().accelerationLockTimer, 0.4f, 0.5f);
        World.Run("call Player Bounce 0,8,0 true", "1");
        // With true, only the vertical part is replaced: x stays -4 and y becomes 8.
        Assert.Equal(new Vector3(-4, 8, 0), V, new Vec(0.3f));
        // The jump's own bounces turn it on for the next physics step.
        Get<JumpTransition>().Bounce(new Vector3(2, 7, 0));
        World.Run("2");
        Assert.Equal(new Vector3(2, 7, 0), V, new Vec(0.3f));
        // BounceStraightUp still takes effect after the JumpTransition is disabled, setting y to 9
        // and keeping x at 2.
        Get<JumpTransition>().enabled = false;
        Get<JumpTransition>().BounceStraightUp(new Vector3(0, 9, 0));
        World.Run("2");
        Assert.Equal(new Vector3(2, 9, 0), V, new Vec(0.5f));
    }

    [Fact]
    public void P12_AirAttackDivesAtTheTargetAndAHitBouncesAndAllowsAnother()
    {
        Load("Moves", "10", "30 right", "20 right Fire1", "6 right", "1 right Fire1", "2");
        Is<AirAttackMovement>();
        Assert.True(Get<AirAttackMovement>().hasAlreadyAirAttacked);
        // The dive velocity (-6.06, -3.5, 0) has a speed of about 7, since the square root of
        // 6.06² + 3.5² is about 7.0.
        Assert.Equal(new Vector3(-6.06f, -3.5f, 0), V, new Vec(0.01f));
        World.Run("24 right");
        Is<AirMovement>();
        Assert.True(V.y > 4f);
        // A hit bounces the player up above 4, clears hasAlreadyAirAttacked so another dive is
        // allowed, and leaves self-esteem at 50.5.
        Assert.False(Get<AirAttackMovement>().hasAlreadyAirAttacked);
        Assert.Equal(50.5f, Get<SelfEsteem>().value);

        // With no self-esteem meter reading the dive's hitbox first, the dive still hits and bounces.
        World.Load("Moves");
        _player = GameObject.Find("Player");
        Get<SelfEsteem>().enabled = false;
        World.Run("10", "30 right", "20 right Fire1", "6 right", "1 right Fire1", "26 right");
        Assert.True(V.y > 4f);

        // A destroyed target is not dived at.
        Load("Moves", "10", "30 right");
        Object.Destroy(GameObject.Find("Target"));
        World.Run("20 right Fire1", "6 right", "1 right Fire1", "2");
        // With the target gone, Fire1 in the air starts no dive.
        Is<AirMovement>();
    }

    [Fact]
    public void P13_TeleportMovesAndStopsAndAirAttackSeeksTheNearestOther()
    {
        // The rotation (0, 270, 0) turns the player to face -1, and the teleport zeroes the x
        // velocity.
        Load("Moves", "10", "call Player ToDestination 33,3,0 0,270,0 true");
        Assert.Equal(new Vector3(33, 3, 0), Pos, new Vec(0.05f));
        Assert.Equal(0f, V.x);
        Assert.Equal(-1f, Facing);
        World.Run("call Player AirAttack");
        Assert.Equal(GameObject.Find("Target").transform.position, Get<TwoDPhysicsMotor_Seeking>().target);
        // AirAttack aims the seeking motor at the Target's position and turns on the dive's
        // hitbox.
        Assert.True(Get<Player_AirAttack>().airAttackHitbox.enabled);
    }

    [Fact]
    public void Rule_GroundSensorGroundsWithinReachAndSlidesPastMaxSlopeAngle()
    {
        Load("Moves", "10");
        var sensor = Get<GroundSensor>();
        Assert.True(sensor.isGrounded && !sensor.isSliding);
        Assert.Equal(Vector3.up, sensor.groundNormal);
        // This is the same 0.02 to 0.12 band as the spring height checked in P1.
        Assert.InRange(sensor.distanceAboveGround, 0.02f, 0.12f);
        World.Run("20 Fire1");
        Assert.False(sensor.isGrounded);
        // In the air the sensor reports an infinite distance rather than a finite one.
        Assert.Equal(float.PositiveInfinity, sensor.distanceAboveGround);

        Load("Slopes", "2");
        sensor = Get<GroundSensor>();
        Assert.True(sensor.isGrounded && sensor.isSliding);
        // A normal of (0.707, 0.707, 0) is a 45° slope.
        Assert.Equal(new Vector3(0.707f, 0.707f, 0), sensor.groundNormal, new Vec(0.01f));
        var motor = Get<TwoDPhysicsMotor>();
        motor.maxSlopeAngle = 46f;
        sensor.UpdateSensor();
        // Raising maxSlopeAngle to 46, above 45, stops the sliding once UpdateSensor runs again.
        Assert.False(sensor.isSliding);
        motor.maxGroundAngle = 44f;
        sensor.UpdateSensor();
        // Lowering maxGroundAngle to 44, below 45, means the slope no longer counts as ground.
        Assert.False(sensor.isGrounded);
    }

    [Fact]
    public void Rule_AirLandsOnlyFallingWithinOneStepAndUnlocked()
    {
        Load("Moves", "10");
        Get<MovementStateMachine>().GotoState<AirMovement>();
        // The sensor reads grounded, but the upward velocity of 2 keeps the state in AirMovement
        // until the player falls back down.
        _player.rigidbody.velocity = new Vector3(0, 2, 0);
        World.Run("2");
        Assert.True(Get<GroundSensor>().isGrounded);
        Is<AirMovement>();
        World.Run("40");
        Is<GroundMovement>();
        Get<JumpTransition>().Jump();
        // Jumping sets a 0.1 s state lock, so the next step stays in AirMovement even though the
        // player is still on the ground.
        Assert.Equal(0.1f, Get<AirMovement>().stateLockTimer);
        World.Run("1");
        Is<AirMovement>();
    }

    [Fact]
    public void Rule_JumpCancelsOnlyAfterItIsAppliedAndWhileRising()
    {
        Load("Moves", "10");
        var jump = Get<JumpTransition>();
        jump.Jump();
        // A StopJumping call before the jump is applied does nothing, so the full rise of about 6
        // still happens.
        jump.StopJumping();
        World.Run("3");
        var rise = V.y;
        Assert.InRange(rise, 5.5f, 6.5f);
        jump.StopJumping();
        World.Run("2");
        // Called while rising, StopJumping halves the vertical speed.
        Assert.InRange(V.y, rise / 2f - 0.5f, rise / 2f);
        jump.StopJumping();
        World.Run("2");
        // A third call does not halve the speed again; the range allows only for two steps of
        // gravity.
        Assert.InRange(V.y, rise / 2f - 1f, rise / 2f - 0.3f);
    }

    [Fact]
    public void Rule_WallJumpLocksSteeringUntilItsTimersRunOut()
    {
        Load("Walls", "10", "40 left", "10 left Fire1", "30 left", "1 left Fire1", "2");
        var air = Get<AirMovement>();
        // The wall jump locks steering for about one second.
        Assert.InRange(air.accelerationLockTimer, 0.9f, 1f);
        var vx = V.x;
        World.Run("15 left");
        // During the lock, fifteen steps of "left" change x velocity by at most 0.5.
        Assert.InRange(V.x - vx, 0f, 0.5f);
        World.Run("50");
        Assert.Equal(0f, air.accelerationLockTimer);
        vx = V.x;
        World.Run("15 left");
        // Once the timer reaches 0, the same input changes x velocity by more than 1.
        Assert.True(V.x - vx > 1f);
    }

    [Fact]
    public void Rule_HeadClearanceBlocksJumping()
    {
        Load("Moves", "10");
        var head = Get<HeadClearanceSensor>();
        head.UpdateSensor();
        Assert.True(head.isHeadClear);
        // x = 41.5 lies under a low ceiling, where Fire1 does not jump and the player stays on the
        // ground spring.
        _player.transform.position = new Vector3(41.5f, 0.06f, 0);
        World.Run("5", "1 Fire1", "10");
        Is<GroundMovement>();
        Assert.False(head.isHeadClear);
        Assert.InRange(Pos.y, 0f, 0.12f);
    }

    /// <summary>
    /// Treats two vectors as equal when they lie within a distance of _d; the constant hash code
    /// forces every comparison through Equals.
    /// </summary>
    class Vec : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        readonly float _d;
        public Vec(float d) { _d = d; }
        public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude <= _d; }
        public int GetHashCode(Vector3 v) { return 0; }
    }
}
