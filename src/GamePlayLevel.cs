/*
 * Runs a gameplay level from load to exit. Awake finds the player, takes the GameCamera from the
 * MainCamera-tagged object, and instantiates the HUD prefabs and the timer. Start then runs the
 * opening coroutine, which fades in, optionally plays the opening cutscene, flashes Go, activates
 * the timer and raises GameplayStarted. A level ends in one of two ways. LevelEnded or
 * EndLevelSuccess walks the player to the delivery point, blends to the delivery camera and shows
 * the rating before loading the next level. The timer running out shows the fail UI, waits for the
 * player to stop and optionally plays the fail cutscene before reloading. Other objects listen
 * through the C# events and report back through the Notify methods.
 */
using UnityEngine;
using System;
using System.Collections;
using WellFired;

[AddComponentMenu("Scripts/Game/Gameplay Level")]
public class GamePlayLevel : Level
{
    public event Action PlayerFellDown;

    public event Action PlayerGotUpAgain;

    public event Action CutsceneStarted;

    public event Action CutsceneEnded;

    public event Action GameplayStarted;

    public event Action<bool> GamePaused;

    public event Action ThrillPickupCollected;

    public event Action SalvagePickupCollected;

    private static GamePlayLevel _instance;

    public static GamePlayLevel instance
    {
        get
        {
            // Unity's object test treats a destroyed instance as false, so a stale reference
            // triggers a fresh scene search; with no GamePlayLevel in the scene this returns null.
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(GamePlayLevel)) as GamePlayLevel;
            }
    
            return _instance;
        }
    }

    /// <summary>
    /// Each cutscene is optional and only plays when assigned and
    /// Game.instance.isGamePlayingCutscenes is true.
    /// </summary>
    public USSequencer openingCutscene;

    public USSequencer endCutscene;

    public USSequencer failCutscene;

    /// <summary>
    /// Holds the prefab until SetupHuD overwrites it with the instantiated copy, so after Awake it
    /// refers to the scene object.
    /// </summary>
    public FlashingGO flashingGO;

    public FlashingArrow flashingArrow;

    public Timer timerPrefab;

    public SelfEsteemHuD SelfEsteemHudPrefab;
    
    /// <summary>
    /// SetupHuD instantiates every entry once.
    /// </summary>
    public GameObject[] uiPrefabs;

    /// <summary>
    /// Checked at runtime in PlayGo, where it skips the arrow triggers and the self-esteem HUD
    /// show.
    /// </summary>
    public bool hideUiInEditor = false;

    public bool passiveEnemies = false;

    /// <summary>
    /// Seconds used by NotifyExitCutscene to crossfade back to levelMusic.
    /// </summary>
    public float audioFadePostCutsceneLength = 0.3f;

    /// <summary>
    /// Set only by the PlaybackFinished handlers and polled once per frame by the coroutine waiting
    /// on that cutscene.
    /// </summary>
    private bool _isOpeningCutsceneFinished = false;

    private bool _isFailCutsceneFinished = false;

    private bool _isEndCutsceneFinished = false;

    protected SelfEsteemHuD _selfEsteemHuD;

    private Timer _timer;

    private CutsceneInput _playerCutsceneInput;

    private LevelRatingUI _levelRatingUI;

    private GroundMovement _playerGroundMovement;

    private GameCamera _gameCamera;

    protected SelfEsteem _playerSelfEsteem;

    /// <summary>
    /// Seconds written into the timer by InitialiseTimer; when the timer raises RanOutOfTime,
    /// EndLevelFailure runs.
    /// </summary>
    public float timeLimit = 120f;

    public float APlusTime = 60f;

    public float BeyondClassificationMargin = 5f;

    public bool playGo = true;

    public Transform deliveryTransform;

    public Camera deliveryCamera;

    /// <summary>
    /// Handed to CutsceneInput.brakingDistance when the player is sent to the delivery point.
    /// </summary>
    public float deliveryPlayerBrakingDistance = 5f;

    /// <summary>
    /// Seconds of the camera blend in TweenCamera; a value of zero or less skips the loop, so the
    /// blend weight is never set.
    /// </summary>
    public float deliveryTransitionLength = 2f;

    public LevelRatingUI levelRatingUIPrefab;

    public AudioClip levelRatingMusic;

    public float levelRatingMusicFadeTime = 0.5f;

    /// <summary>
    /// Creates the timer on demand when Awake has not already done so through SetupHuD.
    /// </summary>
    public Timer timer
    {
        get
        {
            if (_timer == null)
            {
                InitialiseTimer();
            }
            
            return _timer;
        }
    }

    /// <summary>
    /// Instantiates from SelfEsteemHudPrefab on first access. With no prefab assigned, it stays
    /// null.
    /// </summary>
    public SelfEsteemHuD selfEsteemHud
    {
        get
        {
            if (_selfEsteemHuD == null && SelfEsteemHudPrefab != null)
            {
                _selfEsteemHuD = Instantiate(SelfEsteemHudPrefab) as SelfEsteemHuD;
            }

            return _selfEsteemHuD;
        }
    }

    /// <summary>
    /// Re-runs SetupCamera whenever the cached camera is missing or destroyed.
    /// </summary>
    public GameCamera gameCamera
    {
        get
        {
            if (!_gameCamera)
            {
                SetupCamera();
            }

            return _gameCamera;
        }
    }

    /// <summary>
    /// Assigned by SetupPlayer; stays null when the scene has no PlayerInput.
    /// </summary>
    public Transform playerCharacter
    {
        get;
        private set;
    }

    public Camera currentCamera
    {
        get;
        set;
    }

    /// <summary>
    /// base.Awake runs first so the Game object exists before anything below reads Game.instance.
    /// The static slot is only claimed if it is empty.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        
        if (!_instance)
        {
            _instance = this;
        }

        SetupPlayer();
        SetupCamera();
        SetupHuD();
    }

    /// <summary>
    /// Replaces Level.Start without calling it, so the music crossfade there is skipped;
    /// OpeningSequence chooses the music instead.
    /// </summary>
    protected override void Start()
    {
        Screen.showCursor = false;
        
        StartCoroutine(OpeningSequence());
    }

    /// <summary>
    /// Each call starts a separate coroutine, so calling it twice runs the success sequence twice.
    /// </summary>
    public virtual void EndLevelSuccess()
    {
        StartCoroutine(EndLevelSuccessCoroutine());
    }

    public void EndLevelFailure()
    {
        StartCoroutine(EndLevelFailureCoroutine());
    }

    /// <summary>
    /// Sends the generic end-of-level call into the success path instead of loading the next level
    /// straight away.
    /// </summary>
    public override void LevelEnded()
    {
        EndLevelSuccess();
    }

    public void NotifyEnterCutscene()
    {
        if (CutsceneStarted != null)
        {
            CutsceneStarted();
        }
    }

    public void NotifyExitCutscene()
    {
        // The music crossfades back before listeners hear that the cutscene has ended.
        Game.CrossFade(levelMusic, audioFadePostCutsceneLength);
    
        if (CutsceneEnded != null)
        {
            CutsceneEnded();
        }
    }

    public void NotifyThrillPickupCollected()
    {
        if (ThrillPickupCollected != null)
        {
            ThrillPickupCollected();
        }
    }
    
	public virtual void NotifySalvagePickupCollected()
    {
        if (SalvagePickupCollected != null)
        {
            SalvagePickupCollected();
        }
    }

    /// <summary>
    /// A timeScale of zero freezes scaled time; resuming restores Game's gameSpeed, not 1.
    /// </summary>
    public void NotifyGamePause(bool isPaused)
    {
        if (isPaused)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = Game.instance.gameSpeed;
        }
        
        if (GamePaused != null)
        {
            GamePaused(isPaused);
        }
    }

    protected void NotifyGamePlayStarted()
    {
        if (GameplayStarted != null)
        {
            GameplayStarted();
        }
    }

    protected virtual IEnumerator OpeningSequence()
    {
        // A short wait in scaled seconds before the fade-in starts.
        yield return new WaitForSeconds(0.034f);

        // Fade from loading screen into level.
        Fader.instance.FadeIn();

        // Play the opening cutscene.
        if (openingCutscene && Game.instance.isGamePlayingCutscenes)
        {
            // When the cutscene plays, level music is not started here; NotifyExitCutscene
            // crossfades to it if something calls it.
            yield return StartCoroutine(PlayOpeningCutscene());
        }
        else if (levelMusic)
        {
            Game.CrossFade(levelMusic, Fader.instance.fadeInTime);  
        }
        else
        {
            Debug.LogWarning("Eerily quiet level detected. You should probably assign an audioclip to the level");
        }

        PlayGo();
        
        // Uses the field directly, which relies on SetupHuD having created the timer during Awake.
        _timer.Activate();
        
        NotifyGamePlayStarted();
    }

    /// <summary>
    /// Subscribes, starts playback and polls the flag once per frame, then yields one more frame
    /// after the finish before control returns to OpeningSequence.
    /// </summary>
    protected virtual IEnumerator PlayOpeningCutscene()
    {
        openingCutscene.PlaybackFinished += OnFinishOpeningCutscene;
        openingCutscene.Play();

        while (!_isOpeningCutsceneFinished)
        {
            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// Uses the same condition as the selfEsteemHud property, so whichever runs first creates the
    /// only instance.
    /// </summary>
    protected virtual void SetupHuD()
    {
        // Setup the persistent HuD elements that have an impact on gameplay.
        if (SelfEsteemHudPrefab != null && _selfEsteemHuD == null)
        {
            _selfEsteemHuD = Instantiate(SelfEsteemHudPrefab) as SelfEsteemHuD;
        }

        if (flashingGO) 
        {
            flashingGO = Instantiate(flashingGO) as FlashingGO;
        }

        if (flashingArrow)
        {
            flashingArrow = Instantiate(flashingArrow) as FlashingArrow;
        }

        if (levelRatingUIPrefab)
        {
            _levelRatingUI = Instantiate(levelRatingUIPrefab) as LevelRatingUI;
        }

        foreach (GameObject uiPrefab in uiPrefabs)
        {
            Instantiate(uiPrefab);
        }

        // Runs on every SetupHuD call, so the timer is created, subscribed and set to timeLimit
        // during Awake.
        InitialiseTimer();
    }

    /// <summary>
    /// Takes the GameCamera component from the object tagged MainCamera and logs an error when that
    /// object has none.
    /// </summary>
    protected virtual void SetupCamera()
    {
        _gameCamera = GameObject.FindGameObjectWithTag("MainCamera").transform.GetComponent<GameCamera>();
        if (!_gameCamera)
        {
            Debug.LogError("No game camera found in scene.");
        }
    }

    protected virtual void SetupPlayer()
    {
        // Find the player in the level.
        PlayerInput player = FindObjectOfType(typeof(PlayerInput)) as PlayerInput;
        if (player)
        {
            playerCharacter = player.transform;
            
            // Make sure the player has a Consciousness attached.
            Consciousness playerConsciousness = player.gameObject.GetOrSpawnComponent<Consciousness>();
            playerConsciousness.fellDown += OnPlayerFellDown;
            playerConsciousness.gotUpAgain += OnPlayerGotUpAgain;

            _playerCutsceneInput = playerCharacter.GetComponent<CutsceneInput>();  

            // Find the self esteem script.
            _playerSelfEsteem = playerCharacter.GetComponent<SelfEsteem>();

            _playerGroundMovement = player.GetComponent<GroundMovement>();
        }
        else
        {
            Debug.LogWarning("No player found in scene.");
        }
    }

    /// <summary>
    /// The Go flash also needs playGo set. The arrow and the self-esteem HUD are skipped when
    /// hideUiInEditor is set.
    /// </summary>
    protected virtual void PlayGo()
    {
        if (flashingGO != null && playGo)
        {
            flashingGO.Flash();
        }
        
        if (flashingArrow && !hideUiInEditor)
        {
            flashingArrow.ActivateArrowTriggers();

            if (flashingArrow.startingTrigger)
            {
                flashingArrow.startingTrigger.ManuallyTrigger();
            }
        }

        if (selfEsteemHud && !hideUiInEditor)
        {
            selfEsteemHud.Show();
        }
    }

    /// <summary>
    /// Reuses an existing timer; every call adds another EndLevelFailure subscription and resets
    /// the time to timeLimit.
    /// </summary>
    protected virtual void InitialiseTimer()
    {
        if (_timer == null)
        {
            _timer = Instantiate(timerPrefab) as Timer;
        }

        _timer.RanOutOfTime += EndLevelFailure;
        _timer.time = timeLimit;
    }

    /// <summary>
    /// In order it shows the fail UI, stops cutscene movement, raises CutsceneStarted, waits for
    /// the player to stop, optionally plays the fail cutscene, hides the UI and reloads the same
    /// level.
    /// </summary>
    private IEnumerator EndLevelFailureCoroutine()
    {
        _levelRatingUI.ShowFail();

        _playerCutsceneInput.speed = 0f;

        NotifyEnterCutscene();

        // Wait to land.
        yield return StartCoroutine(WaitForPlayerToLand());

        if (failCutscene && Game.instance.isGamePlayingCutscenes)
        {
            failCutscene.PlaybackFinished += OnFinishFailCutscene;
            failCutscene.Play();
            
            while (!_isFailCutsceneFinished)
            {
                yield return null;
            }

            // Unsubscribes once the wait ends, so the handler does not stay attached across plays.
            failCutscene.PlaybackFinished -= OnFinishFailCutscene;
        }

        _levelRatingUI.HideFail();
      
        ReloadLevel();
    }

    /// <summary>
    /// Keeps the timer visible, raises CutsceneStarted, resets self-esteem, switches to rating
    /// music and sends the player toward the delivery point. It then waits for the camera blend,
    /// the rating UI and an optional end cutscene before loading the next level.
    /// </summary>
    private IEnumerator EndLevelSuccessCoroutine()
    {
        _timer.autoHide = false;
      
        NotifyEnterCutscene();

        // Lose your self esteem.
        _playerSelfEsteem.Reset();

        // Fade out the current level music and fade in the level rating music.
        Game.CrossFade(levelRatingMusic, levelRatingMusicFadeTime);

        // Set the player to run towards the delivery point.
        _playerCutsceneInput.targetLocation = deliveryTransform.position;
        // Target and facing point are the same spot, so the player faces the delivery point while
        // running to it.
        _playerCutsceneInput.targetFaceLocation = deliveryTransform.position;
        _playerCutsceneInput.autoFacing = true;
        _playerCutsceneInput.speed = 1f;
        _playerCutsceneInput.brakingDistance = deliveryPlayerBrakingDistance;

        // Tween from regular cam to delivery cam.
        yield return StartCoroutine(TweenCamera());

        _levelRatingUI.Show();

        // Wait for level rating to finish.
        while (_levelRatingUI.isPlaying)
        {
            yield return null;
        }

        if (endCutscene && Game.instance.isGamePlayingCutscenes)
        {
            endCutscene.PlaybackFinished += OnFinishEndCutscene;
            endCutscene.Play();
            
            while (!_isEndCutsceneFinished)
            {
                yield return null;
            }
            
            endCutscene.PlaybackFinished -= OnFinishEndCutscene;
        }

        LoadNextLevel();
    }

    /// We may not be on the ground so keep running until we touch
    /// something that's nice and put the input into a suitable 
    /// state when that happens.     
    private IEnumerator WaitForPlayerToLand()
    {
        while (true)
        {
            _playerCutsceneInput.facingDirection = _playerGroundMovement.GetComponent<TwoDPhysicsMotor>().facingVector.x;
      
            if (playerCharacter.rigidbody.velocity.magnitude < 0.1f)
            {
                break;
            }
            yield return null;
        }
    }

    // Change cameras and tween the transiton.
    IEnumerator TweenCamera()
    {
        // Stop and reset the camera.
        gameCamera.FreezeCamera();
        
        float time = 0f;
        float normalisedTime = 0f;

        gameCamera.cutsceneCamera = deliveryCamera;
        
        while (time < deliveryTransitionLength)
        {
            time += Time.deltaTime;
            time = Mathf.Min(time, deliveryTransitionLength);
            normalisedTime = time / deliveryTransitionLength;
            
            // Lerp from previous angle transition to new.
            gameCamera.useCutsceneCamera = Mathf.Sin(normalisedTime * Mathf.PI * 0.5f);
        
            yield return null;
        }
    }

    private void OnFinishOpeningCutscene(USSequencer ussequencer)
    {
        _isOpeningCutsceneFinished = true;
    }

    private void OnFinishEndCutscene(USSequencer ussequencer)
    {
        _isEndCutsceneFinished = true;
    }

    private void OnFinishFailCutscene(USSequencer ussequencer)
    {
        _isFailCutsceneFinished = true;
    }

    private void OnPlayerFellDown()
    {
        if (PlayerFellDown != null)
        {
            PlayerFellDown();
        }
    }

    private void OnPlayerGotUpAgain()
    {
        if (PlayerGotUpAgain != null)
        {
            PlayerGotUpAgain();
        }
    }

    /// <summary>
    /// Clears the static slot without checking that it points to this object, and removes the
    /// Consciousness handlers that SetupPlayer added.
    /// </summary>
    private void OnDestroy()
    {
        _instance = null;

        if (playerCharacter)
        {
            Consciousness playerConsciousness = playerCharacter.GetComponent<Consciousness>();
            playerConsciousness.fellDown -= OnPlayerFellDown;
            playerConsciousness.gotUpAgain -= OnPlayerGotUpAgain;
        }
    }
}
