/*
 * Holds the global game settings and services behind a static instance that Awake assigns, so the
 * static members must not be used before this object wakes. Awake spawns the UI root and joystick
 * menu input, kept across scene loads, then the fader, and two looping music sources each paired
 * with a volume tween. CrossFade treats whichever source is currently louder as active, fades it
 * to zero and fades the other in with the new clip, so successive calls alternate between the two
 * sources. Start applies the frame rate and time scale and keeps this object across scene loads.
 */
using UnityEngine;

public enum UIType
{
    desktop,
    touch
}

public enum CutsceneStatus
{
    dontPlayAtAll, //Used for testing gameplay. View gameplay with camera fixed at starting position
    dontPlayInEditor, //Easiest way to test level end while in the editor
    play
}

[System.Serializable]
public class MaterialOverride
{
    public Material material;
    public Shader originalShader { get; set; }
    public Shader fallBackShader;
}

public class Game : MonoBehaviour
{
    public static Game instance;

    public MaterialOverride[] materialOverrides;
    public UIRoot uiRootPrefab;
    public bool muteAudio;
    public JoystickMenuInput joystickMenuInputPrefab;
    public Fader fader;
    public bool simulateLowPowerDevice;
    public LayerMask playerLayer;
    public LayerMask playerAttackHitboxLayer;
    public LayerMask enemyLayer;
    public LayerMask enemyAttackHitboxLayer;
    public LayerMask triggeredByEnemiesLayer;
	public LayerMask triggeredByPlayerLayer;
    public LayerMask LevelCollisionLayer;
    public bool isTestBuild;
    public CutsceneStatus playCutscenes;

    private AudioSource _gameMusicA;
    private AudioSource _gameMusicB;

    private AudioSource _activeAudioSource;
    private AudioSource _inactiveAudioSource;
    private TweenAudioVolume _tweenMusicA;
    private TweenAudioVolume _tweenMusicB;
    private TweenAudioVolume _activeTweener;
    private TweenAudioVolume _inactiveTweener;

    private bool _muteAudio;

    /// <summary>
    /// Touch for the listed mobile platforms, desktop for everything else, including unlisted
    /// platforms through the default case.
    /// </summary>
    public UIType uiType
    {
        get
        {
            switch (Application.platform)
            {
                default:
                    return UIType.desktop;
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                case RuntimePlatform.WP8Player:
                case RuntimePlatform.BB10Player:
                    return UIType.touch;
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.LinuxPlayer:
                    return UIType.desktop;
            }
        }
    }


    /// <summary>
    /// dontPlayInEditor suppresses cutscenes only inside the editor, so a built player still plays
    /// them; unknown values count as play.
    /// </summary>
    public bool isGamePlayingCutscenes
    {
        get
        {
            switch (playCutscenes)
            {
                case CutsceneStatus.dontPlayAtAll:
                    return false;

                case CutsceneStatus.dontPlayInEditor:
                    if (Application.isEditor)
                    {
                        return false;
                    }

                    return true;

                case CutsceneStatus.play:
                    return true;

                default:
                    return true;
            }

        }
    }

    public JoystickMenuInput joystickMenuInput { get; private set; }

    public UIRoot uiRoot { get; private set; }

    public UIPanel uiDefaultPanel { get; private set; }

    public Camera uiCamera { get; private set; }

    public float musicVolume = 1f;

    //Speed at which the game runs
    public float gameSpeed = 1f;

    public string playerTag = "Player";

    /// <summary>
    /// True only when the simulate flag is set and the game runs in the editor, so outside the
    /// editor this is false. It reads instance, so Awake must have run.
    /// </summary>
    public static bool isLowPowerDevice
    {
        get
        {

            if (instance.simulateLowPowerDevice && Application.isEditor)
            {
                return true;
            }

            return false;
        }
    }

    //Our target framerate.
    //60 = 60 fps. 
    //If you want to do more demanding things then set this to -1, which will tell the
    //game to run as fast as possible
    public int targetFramerate = 60;

    void Awake()
    {
        instance = this;

        if (uiRootPrefab)
        {
            uiRoot = Instantiate(uiRootPrefab) as UIRoot;
            DontDestroyOnLoad(uiRoot);
            uiCamera = uiRoot.GetComponentInChildren<Camera>();
            uiDefaultPanel = uiRoot.GetComponentInChildren<UIPanel>();
        }

        if (joystickMenuInputPrefab)
        {
            joystickMenuInput = Instantiate(joystickMenuInputPrefab) as JoystickMenuInput;
            DontDestroyOnLoad(joystickMenuInput);
        }

        // The prefab reference is replaced by the spawned clone, so fader afterwards names the
        // live instance; the field must hold a prefab at this point.
        fader = Instantiate(fader) as Fader;

        //create some Audio Sources and assign them their properties.
        _gameMusicA = gameObject.AddComponent<AudioSource>();
        _gameMusicA.playOnAwake = false;
        _gameMusicA.volume = musicVolume;
        _gameMusicA.loop = true;

        _tweenMusicA = gameObject.AddComponent<TweenAudioVolume>();
        _tweenMusicA.audioSource = _gameMusicA;

        _gameMusicB = gameObject.AddComponent<AudioSource>();
        _gameMusicB.playOnAwake = false;
        // B starts silent while A starts at musicVolume, so when musicVolume is above zero A is
        // the louder, active source on the first CrossFade.
        _gameMusicB.volume = 0f;
        _gameMusicB.loop = true;

        _tweenMusicB = gameObject.AddComponent<TweenAudioVolume>();
        _tweenMusicB.audioSource = _gameMusicB;

        // Only the active pair is set here; the inactive pair stays null until
        // UpdateActiveAudioSource runs, which CrossFade does first.
        _activeAudioSource = _gameMusicA;
        _activeTweener = _tweenMusicA;

        // Muting takes effect only in the Windows or macOS editor; in a player the muteAudio flag
        // is ignored.
        _muteAudio = muteAudio && (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor);

        if (_muteAudio)
        {
            _gameMusicA.enabled = false;
            _gameMusicB.enabled = false;
        }

        //Hide the mouse
        Screen.showCursor = false;
    }

    // Use this for initialization
    void Start()
    {
        useGUILayout = false;
        Application.targetFrameRate = targetFramerate;
        DontDestroyOnLoad(this);
        // The time scale is set once here, so later changes to gameSpeed are not applied by this
        // class.
        Time.timeScale = gameSpeed; 
    }

    /// <summary>
    /// Fades both sources toward zero from their current volumes, whichever one is active.
    /// </summary>
    public static void StopMusic(float fadeTime)
    {
        instance._tweenMusicA.from = instance._gameMusicA.volume;
        instance._tweenMusicA.to = 0f;
        instance._tweenMusicA.duration = fadeTime;
        instance._tweenMusicA.Play();

        instance._tweenMusicB.from = instance._gameMusicB.volume;
        instance._tweenMusicB.to = 0f;
        instance._tweenMusicB.duration = fadeTime;
        instance._tweenMusicB.Play();
    }

    /// <summary>
    /// Example: A at 1 and B at 0, so A is active; A tweens from 1 to 0 while B gets the new clip,
    /// starts playing and tweens from 0 to musicVolume over fadeTime. When muted, the clip is
    /// assigned but nothing plays or fades in.
    /// </summary>
    public static void CrossFade(AudioClip music, float fadeTime)
    {
        instance.UpdateActiveAudioSource();

        instance._activeTweener.duration = fadeTime;
        instance._activeTweener.from = instance._activeAudioSource.volume;
        instance._activeTweener.to = 0f;
        instance._activeTweener.Play();

        instance._inactiveAudioSource.clip = music;

        if (!instance._muteAudio)
        {
            instance._inactiveAudioSource.Play();

            instance._inactiveTweener.duration = fadeTime;
            instance._inactiveTweener.from = 0f;
            instance._inactiveTweener.to = instance.musicVolume;
            instance._inactiveTweener.Play();
        }
    }

    void UpdateActiveAudioSource()
    {
        if (_gameMusicA && _gameMusicB)
        {
            // Ties go to B, so when both volumes are equal, such as both at zero, A becomes the
            // inactive source that fades in next.
            if (_gameMusicA.volume > _gameMusicB.volume)
            {
                _activeAudioSource = _gameMusicA;
                _activeTweener = _tweenMusicA;
                _inactiveAudioSource = _gameMusicB;
                _inactiveTweener = _tweenMusicB;
            }
            else
            {
                _activeAudioSource = _gameMusicB;
                _activeTweener = _tweenMusicB;
                _inactiveAudioSource = _gameMusicA;
                _inactiveTweener = _tweenMusicA;
            }
        }
    }

    void OnDestroy()
    {
    }
}
