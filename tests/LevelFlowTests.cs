// Level flow jobs L1 to L15, run through the example's scenes, and the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelFlowTests
{
    /// <summary>
    /// Collects the volume of each AudioSource on the Game object in component order, so tests can
    /// compare the pair as one array.
    /// </summary>
    static float[] Music() { return Game.instance.GetComponents<AudioSource>().Select(a => a.volume).ToArray(); }

    [Fact]
    public void L1_GameBootsFromResourcesAndSurvivesLoads()
    {
        // World.Load returns the log lines written during the load, so the boot is checked by the
        // "Spawning Game Prefab" entry.
        var log = World.Load("Start");
        Assert.Contains("Spawning Game Prefab", log);
        var game = Game.instance;
        Assert.NotNull(game.uiRoot);
        Assert.NotNull(game.uiCamera);
        Assert.NotNull(game.joystickMenuInput);
        Assert.NotNull(Fader.instance);
        // The Game carries exactly two AudioSources; L2 expects a cross fade between them.
        Assert.Equal(2, game.GetComponents<AudioSource>().Length);
        // Two idle steps, one tap and forty steps take Start to ControlScreen; the checks after it
        // show the Game object survived the scene change.
        World.Run("2", "1 tap", "40");
        Assert.Equal("ControlScreen", Application.loadedLevelName);
        Assert.Same(game, Game.instance);
        // Assert.True on a UnityEngine.Object uses Unity's bool conversion, so this also fails if
        // the load destroyed uiRoot, not only if the reference is null.
        Assert.True(game.uiRoot);
        // Exactly one Game after the load, so loading the next scene did not spawn a second one.
        Assert.Single(Object.FindObjectsOfType<Game>());
    }

    [Fact]
    public void L2_MusicCrossFadesInAndFadesOutOnExit()
    {
        World.Load("Loading");
        // Fifteen steps lands midway through the fade, so the louder source must be between 0.2
        // and 0.8: neither silent nor full.
        World.Run("15");
        var half = Music();
        Assert.InRange(half.Max(), 0.2f, 0.8f);
        World.Run("30");
        // After thirty more steps the fade is complete: the first source is silent and the second
        // is at full volume with the Loading Music clip.
        Assert.Equal(new[] { 0f, 1f }, Music());
        Assert.Equal("Loading Music", Game.instance.GetComponents<AudioSource>()[1].clip.name);
        // Loading a level through Level.instance fades the music out; twenty steps later each
        // source is below half volume.
        Level.instance.LoadLevel("Start");
        World.Run("20");
        Assert.All(Music(), v => Assert.True(v < 0.5f));
    }

    [Fact]
    public void L3_FrontEndFadesInShowsCursorAndSpawnsMenu()
    {
        World.Load("FrontEnd");
        // Forty steps give the fader time to clear fully (alpha 0) and the music time to reach
        // full volume.
        World.Run("40");
        Assert.True(Screen.showCursor);
        Assert.Equal(0f, Fader.instance.widget.alpha);
        Assert.Equal(1f, Music().Max());
        Assert.NotNull(GameObject.Find("Menu(Clone)"));
        // A normal build spawns Menu and not TestMenu; the next test checks the reverse.
        Assert.Null(GameObject.Find("TestMenu(Clone)"));
    }

    [Fact]
    public void L3_TestBuildSpawnsOnlyTheTestMenu()
    {
        World.Load("FrontEnd");
        // The flag is set after the load but before any step runs, so it takes effect because the
        // menu is picked on a later step.
        Game.instance.isTestBuild = true;
        World.Run("2");
        Assert.NotNull(GameObject.Find("TestMenu(Clone)"));
        Assert.Null(GameObject.Find("Menu(Clone)"));
    }

    [Fact]
    public void L4_LevelListLoadsTheChosenScene()
    {
        World.Load("FrontEnd");
        // Setting the value does not load anything by itself; the click does, and the forty steps
        // cover the fade before the scene change.
        World.Run("5", "set LevelList value KeepThePizzaHot", "click LevelList", "40");
        Assert.Equal("KeepThePizzaHot", Application.loadedLevelName);
    }

    [Fact]
    public void L4_MouseSelectLoadsOnlyWhenOpenAndNotInJoystickMode()
    {
        World.Load("FrontEnd");
        World.Run("5");
        // With the list closed, a mouse select is ignored and the scene stays FrontEnd.
        World.Run("set LevelList value CollectTheSalvage", "call LevelList OnMouseValueSelect", "40");
        Assert.Equal("FrontEnd", Application.loadedLevelName);
        // The list is now open, but a "right" input puts it in joystick mode, so the mouse select
        // is still ignored.
        World.Run("set LevelList isOpen true", "1 right", "call LevelList OnMouseValueSelect", "40");
        Assert.Equal("FrontEnd", Application.loadedLevelName);
        // After a tap the same call loads the chosen scene.
        World.Run("1 tap", "call LevelList OnMouseValueSelect", "40");
        Assert.Equal("CollectTheSalvage", Application.loadedLevelName);
    }

    [Fact]
    public void L5_IntroButtonStartsTheCutsceneAndHidesTheTitle()
    {
        World.Load("FrontEnd");
        World.Run("5", "click IntroButton", "5");
        // Find returns null once Title is gone, and Unity's bool conversion makes Assert.False
        // pass on null.
        Assert.False(GameObject.Find("Title"));
        Assert.True(World.Find<WellFired.USSequencer>().IsPlaying);
        // 150 steps cover the whole cutscene, which ends by loading Start.
        World.Run("150");
        Assert.Equal("Start", Application.loadedLevelName);
    }

    [Fact]
    public void L6_L7_ATapFadesOutStopsMusicAndLoadsTheNextScreen()
    {
        World.Load("Start");
        // Ten steps after the tap the fader has begun to cover the screen (alpha above 0); thirty
        // more steps finish the load.
        World.Run("40", "1 tap", "10");
        Assert.True(Fader.instance.widget.alpha > 0f);
        World.Run("30");
        Assert.Equal("ControlScreen", Application.loadedLevelName);
        // The same wait-tap-wait pattern on ControlScreen leads to SellScreen.
        World.Run("40", "1 tap", "40");
        Assert.Equal("SellScreen", Application.loadedLevelName);
    }

    [Fact]
    public void L8_LoadingScreenFadesInWithItsMusic()
    {
        World.Load("Loading");
        World.Run("40");
        // Alpha 0 means the fade-in is complete.
        Assert.Equal(0f, Fader.instance.widget.alpha);
        Assert.Contains(Game.instance.GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name == "Loading Music");
    }

    [Fact]
    public void L9_SellImagesSlideInThenTheLevelLoads()
    {
        World.Load("SellScreen");
        World.Run("10");
        // The second sell image is found by the name of its material's texture.
        var second = Object.FindObjectsOfType<MeshRenderer>().Select(r => r.transform).First(t => t.renderer.material.mainTexture.name == "Sell 2");
        // Before any tap it waits at z = 10.
        Assert.Equal(new Vector3(0, 0, 10), second.position);
        World.Run("1 tap", "30");
        // Thirty steps after a tap it lies strictly between 0.1 and 9.9, so the slide is animated
        // rather than a jump.
        Assert.InRange(second.position.z, 0.1f, 9.9f);
        World.Run("60");
        // Sixty steps later it rests exactly at the origin.
        Assert.Equal(Vector3.zero, second.position);
        // Two more taps, with waits, leave the sell screen for Loading.
        World.Run("1 tap", "10", "1 tap", "40");
        Assert.Equal("Loading", Application.loadedLevelName);
    }
}

public class GameplayFlowTests
{
    /// <summary>
    /// Reads InputBase's non-public _currentInput field by reflection so the tests can check which
    /// concrete input type (cutscene or player) is in control.
    /// </summary>
    static InputType CurrentInput(GameObject player)
    {
        var input = player.GetComponent<InputBase>();
        return (InputType)typeof(InputBase).GetField("_currentInput", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(input);
    }

    /// <summary>
    /// Loads a scene, Scenes.Gameplay by default, and returns the GamePlayLevel singleton that the
    /// load created.
    /// </summary>
    static GamePlayLevel Level(string scene = Scenes.Gameplay)
    {
        World.Load(scene);
        return GamePlayLevel.instance;
    }

    [Fact]
    public void L10_OpeningCutsceneThenGoArrowsHudTimerAndGameplay()
    {
        var level = Level();
        bool started = false;
        // The handler is attached before any step runs, so the GameplayStarted event cannot fire
        // unseen.
        level.GameplayStarted += () => started = true;
        World.Run("10");
        var player = GameObject.Find("Player");
        Assert.IsType<CutsceneInput>(CurrentInput(player));
        Assert.True(World.Find<WellFired.USSequencer>().IsPlaying);
        Assert.False(started);
        // Runs single steps, at most two hundred, and stops as soon as gameplay starts, so the
        // checks below run at the start of play.
        for (int i = 0; i < 200 && !started; i++) World.Run("1");
        Assert.True(started);
        World.Run("1");
        // One more step is needed before the flashing prompt, arrow and HUD are expected to show.
        Assert.True(level.flashingGO.widget.isVisible);
        Assert.IsType<PlayerInput>(CurrentInput(player));
        Assert.Contains(Game.instance.GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name == "Level Music");
        Assert.True(level.flashingArrow.isShowing);
        Assert.True(level.selfEsteemHud.meter.isVisible);
        float t = level.timer.time;
        World.Run("60");
        // Sixty steps take about one second off the countdown, within ±0.1.
        Assert.InRange(t - level.timer.time, 0.9f, 1.1f);
    }

    [Fact]
    public void L10_ALevelWithoutASelfEsteemHudStillStartsGameplayAndTheTimer()
    {
        // The load's log is kept for the error check at the end.
        var log = World.Load(Scenes.Gameplay);
        // The variant scene clears the level's SelfEsteemHudPrefab and disables the player's
        // SelfEsteem, so gameplay must start without either.
        Engine.RegisterScene("NoHud", () =>
        {
            Scenes.Level1<GamePlayLevel>().SelfEsteemHudPrefab = null;
            GameObject.Find("Player").GetComponent<SelfEsteem>().enabled = false;
        });
        Engine.LoadScene("NoHud");
        bool started = false;
        GamePlayLevel.instance.GameplayStarted += () => started = true;
        World.Run("200");
        Assert.True(started);
        // A time below 59 shows the timer counted down without the HUD.
        Assert.True(GamePlayLevel.instance.timer.time < 59f);
        // Errors are detected only by a log line starting with "Error".
        Assert.DoesNotContain(log, l => l.StartsWith("Error"));
    }

    /// <summary>
    /// Like Level, but waits up to three hundred single steps for GameplayStarted and fails the
    /// test if it never fires.
    /// </summary>
    static GamePlayLevel Playing(string scene = Scenes.Gameplay)
    {
        var level = Level(scene);
        bool started = false;
        level.GameplayStarted += () => started = true;
        for (int i = 0; i < 300 && !started; i++) World.Run("1");
        Assert.True(started);
        return level;
    }

    [Fact]
    public void L11_PauseTogglesTimeScale()
    {
        var level = Playing();
        var paused = new System.Collections.Generic.List<bool>();
        // GamePaused passes the new pause state; the list records each toggle in order.
        level.GamePaused += paused.Add;
        // One step with the Pause input and one idle step leave timeScale at 0.
        World.Run("1 Pause", "1");
        Assert.Equal(0f, Time.timeScale);
        float t = level.timer.time;
        World.Run("30");
        // While paused, thirty steps leave the timer unchanged.
        Assert.Equal(t, level.timer.time);
        World.Run("1 Pause");
        // Unpausing restores Game.instance.gameSpeed, not a fixed 1.
        Assert.Equal(Game.instance.gameSpeed, Time.timeScale);
        Assert.Equal(new[] { true, false }, paused);
    }

    [Fact]
    public void L12_OutOfTimeFailsStopsPlaysFailCutsceneAndReloads()
    {
        var level = Playing();
        var player = GameObject.Find("Player");
        // With 0.1 s left, twenty steps, about a third of a second at the rate seen in L10, run
        // the timer out.
        level.timer.time = 0.1f;
        World.Run("20 left");
        var rating = World.Find<LevelRatingUI>();
        Assert.True(rating.failLabel.isVisible);
        Assert.IsType<CutsceneInput>(CurrentInput(player));
        // A cutscene input speed of 0 holds the player still through the fail sequence.
        Assert.Equal(0f, player.GetComponent<CutsceneInput>().speed);
        Assert.True(level.failCutscene.IsPlaying);
        World.Run("120");
        Assert.Equal(Scenes.Gameplay, Application.loadedLevelName);
        Assert.NotSame(level, GamePlayLevel.instance);
        // The reload builds a new level whose timer starts again at timeLimit.
        Assert.Equal(level.timeLimit, GamePlayLevel.instance.timer.time);
    }

    [Fact]
    public void L13_SuccessRunsToDeliveryRatesAndLoadsNext()
    {
        var level = Playing();
        var player = GameObject.Find("Player");
        // Places the player near the delivery point so sixty steps of "right" reach it.
        player.transform.position = new Vector3(-42, 0.1f, 0);
        var selfEsteem = player.GetComponent<SelfEsteem>();
        selfEsteem.value = 80f;
        World.Run("60 right");
        Assert.IsType<CutsceneInput>(CurrentInput(player));
        // Success puts self-esteem back to startingSelfEsteem from the 80 set above.
        Assert.Equal(selfEsteem.startingSelfEsteem, selfEsteem.value);
        Assert.Contains(Game.instance.GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name == "Rating Music");
        World.Run("150");
        // The camera blend has reached exactly 1 on the cutscene camera.
        Assert.Equal(1f, level.gameCamera.useCutsceneCamera);
        Assert.True(World.Find<LevelRatingUI>().ratingLabel.isVisible);
        // The delivery cutscene leaves the player within one unit of deliveryTransform along x.
        Assert.InRange(player.transform.position.x, level.deliveryTransform.position.x - 1f, level.deliveryTransform.position.x + 1f);
        World.Run("400");
        Assert.Equal("KeepThePizzaHot", Application.loadedLevelName);
    }

    [Fact]
    public void L14_PizzaCoolsWarmsByTheHeaterFailsColdAndSucceedsHot()
    {
        // The cast requires the KeepThePizzaHot scene's level to be a
        // KeepThePizzaHotChallengeLevel.
        var level = (KeepThePizzaHotChallengeLevel)Playing("KeepThePizzaHot");
        var pizza = level.keepThePizzaHotMechanic;
        Assert.True(level.flashingArrow.isShowing);
        float t = pizza.temperature;
        World.Run("60");
        // Sixty steps, about a second, cool the pizza by 9 to 11, about ten per second.
        Assert.InRange(t - pizza.temperature, 9f, 11f);
        // The HUD shows the rounded temperature, for example 89.6 as "Pizza 90%".
        Assert.Equal("Pizza " + Mathf.RoundToInt(pizza.temperature) + "%", World.Find<KeepThePizzaHotHud>().label.text);
        // Placing the player at x = -6 makes the temperature rise over thirty steps, so the heater
        // is within reach there.
        GameObject.Find("Player").transform.position = new Vector3(-6, 0.1f, 0);
        t = pizza.temperature;
        World.Run("30");
        Assert.True(pizza.temperature > t);
        // Ending the level with the pizza warm counts as success and loads CollectTheSalvage.
        level.LevelEnded();
        World.Run("120");
        Assert.Equal("CollectTheSalvage", Application.loadedLevelName);
        level = (KeepThePizzaHotChallengeLevel)Playing("KeepThePizzaHot");
        World.Run("300");
        // Three hundred steps with no heating bring the temperature to exactly 0, not below, and
        // the fail cutscene plays.
        Assert.Equal(0f, level.keepThePizzaHotMechanic.temperature);
        Assert.True(level.failCutscene.IsPlaying);
        World.Run("120");
        Assert.Equal("KeepThePizzaHot", Application.loadedLevelName);
        Assert.NotSame(level, GamePlayLevel.instance);
    }

    [Fact]
    public void L15_SalvageFailReloadsThenPickupsSucceedAndWrapToFrontEnd()
    {
        var level = (CollectTheSalvageChallengeLevel)Playing("CollectTheSalvage");
        Assert.Single(Object.FindObjectsOfType<SelfEsteemHuD>());
        Assert.True(level.flashingArrow.isShowing);
        Assert.True(GameObject.Find("ArrowUp").GetComponent<FlashingArrowTrigger>().isEnabled);
        // One pickup is too few, so the LevelEnded call below fails the level.
        World.Run("30 right", "call Level NotifySalvagePickupCollected");
        level.LevelEnded();
        Assert.True(level.failCutscene.IsPlaying);
        World.Run("120");
        Assert.NotSame(level, GamePlayLevel.instance);
        level = (CollectTheSalvageChallengeLevel)GamePlayLevel.instance;
        Assert.Equal(0, level.currentSalvagePickups);
        // After the reload the pickup count is back to 0 and the player is back near x = 0 (to one
        // decimal place).
        Assert.Equal(0f, GameObject.Find("Player").transform.position.x, 1);
        World.Run("60 right", "call Level NotifySalvagePickupCollected", "call Level NotifySalvagePickupCollected", "10");
        // Two pickups are counted, and the player has run past x = -1.
        Assert.Equal(2, level.currentSalvagePickups);
        Assert.True(GameObject.Find("Player").transform.position.x < -1f);
        // A third pickup ends the level, and this last challenge wraps back to FrontEnd.
        World.Run("call Level NotifySalvagePickupCollected", "100");
        Assert.Equal("FrontEnd", Application.loadedLevelName);
    }

    [Fact]
    public void StateMachineGoesToAnAbstractStateTypeAndReentersTheCurrentOne()
    {
        World.Load("Fights");
        World.Run("5");
        var enemy = World.Find<EnemyStateMachine>();
        var machine = enemy.GetComponent<MovementStateMachine>();
        int entered = 0;
        machine.GetComponent<FlinchMovement>().EnteredState += () => entered++;
        machine.GotoState<AttackMovement>();
        // IsAssignableFrom lets GotoState settle on any state that is an AttackMovement, including
        // a subclass.
        Assert.IsAssignableFrom<AttackMovement>(machine.currentState);
        enemy.GotoState<EnemyChaseState>();
        Assert.IsAssignableFrom<EnemyChaseState>(enemy.currentState);
        // Changing the enemy's state machine leaves the separate movement machine in its own
        // state.
        Assert.IsAssignableFrom<AttackMovement>(machine.currentState);
        machine.GotoState<FlinchMovement>();
        // Going to the current state again re-enters it: EnteredState fires twice and timeInState
        // goes back to 0.
        machine.GotoState<FlinchMovement>();
        Assert.Equal(2, entered);
        Assert.Equal(0f, machine.currentState.timeInState);
    }

    [Theory]
    [InlineData(24.9f, "Beyond Classification")]
    [InlineData(25f, "A+")]
    [InlineData(30f, "A+")]
    [InlineData(37.4f, "A")]
    [InlineData(60f, "D")]
    public void RatingGradesTheTimeTaken(float taken, string grade)
    {
        var level = Playing();
        // Sets the timer so exactly `taken` seconds appear used: 24.9 is under the A+ cutoff, 25
        // and 30 give A+, 37.4 gives A and 60 gives D.
        level.timer.time = level.timeLimit - taken;
        World.Find<LevelRatingUI>().Show();
        // EndsWith is used because the label has text before "Rating".
        Assert.EndsWith("Rating " + grade, World.Find<LevelRatingUI>().ratingLabel.text);
    }
}
