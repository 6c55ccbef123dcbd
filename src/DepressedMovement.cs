using UnityEngine;
using System.Collections;

/**
* \class DepressedMovement
* \brief Allows the character to get back up by mashing the jump, slide or direction buttons
*/
[AddComponentMenu("Scripts/Characters/Movement/Ground Depressed Movement")]
public class DepressedMovement : MovementState
{
    public UnityEngine.AnimationClip depressedGroundEnterAnim; // The AnimationClip to play when falling down to the ground
    public UnityEngine.AnimationClip depressedRecoveryAnim; // The AnimationClip used to visually trace recovery from depression
    public UnityEngine.AnimationClip depressedAffirmationAnim; // The AnimationClip used to get back to normal after
    // the depression is over
    public TweenFloat tweenFoVPrefab; // A reference to a Tween used for Camera FoV used while depressed
    public UnityEngine.GameObject mashButtonPrompt; // A reference to a GUI or other game object telling the player
    // to start mashing to get out of depression
    float recovery; // A visual representation of the player recovering from depression
    Consciousness _consciousness; // A reference to the Consciousness component
    string _depressedGroundEnterAnimName; // The instance of the depressedGroundEnterAnim
    string _depressedRecoveryAnimName; // The instance of the depressedRecoveryAnim
    string _depressedAffirmationAnimName; // The instance of the depressedAffirmationAnim
    GameCamera _gameCamera; // The active GameCamera
    DRAVOLINBloom _dravolinBloom; // The active DRAVOLINBloom
    float _originalFoV; // Keeps track of the original Camera FoV - in order to go back to it
    TweenFloat _fovTween; // A Tween to interpolate between FoVs smoothly
    Color _originalVignetteColour; // Keeps track of the original Vignette Color - in order to go back to it
    TweenColour _tweenColour; // A Tween to interpolate between Vignette Colours smoothly
    GameObject _mashButtonPrompt; // An instantiation of the mashButtonPrompt
    
    public float depressedGroundEnterAnimEnter = 0.2f; // The speed at which to transition to the Depression
    public float timeBeforeAutoRecovery = 2.0f; // How long to wait before the player starts autorecovering
    public float recoveryNeeded = 20.0f; // How much "recovery" is needed in order to leave "Depression" state
    public float acceleration = 10.0f; // How fast the player should stop because of inertia
    public float fov = 20.0f; // How wide the field of view should be
    public float zoomTime = 2.0f; // How long it should take for the character to zoom in to Depression state
    public float recoveryDrain = 1.0f; // How fast should autorecovery occur
    public float animationTweenSpeed = 1.0f; // How fast to tween between animations for the visual
    // representation of recovery
    public Color depressionVignetteColor = Color.blue; // The vignette colour during depression

    /* Public Interface */

    public override void StartState()
    {
        base.StartState();

        _consciousness = gameObject.GetOrSpawnComponent<Consciousness>();

        _gameCamera = GamePlayLevel.instance.gameCamera;
        _dravolinBloom = _gameCamera.GetComponent<DRAVOLINBloom>();
        // The vignette and FoV at start are taken as the normal values that ZoomOut and ExitState
        // go back to.
        _originalVignetteColour = _dravolinBloom.vignDepression;

        // One tween, prompt and FoV tween are made per component in StartState and reused every
        // time the state is entered.
        _tweenColour = gameObject.AddComponent<TweenColour>();
        _tweenColour.from = _originalVignetteColour;
        _tweenColour.to = depressionVignetteColor;
        _tweenColour.duration = zoomTime;

        _originalFoV = _gameCamera.gamePlayCameraFoV;
        _fovTween = Instantiate(tweenFoVPrefab) as TweenFloat;
        _fovTween.duration = zoomTime;

        _mashButtonPrompt = Instantiate(mashButtonPrompt) as GameObject;
        _mashButtonPrompt.SetActive(false);

        if(depressedRecoveryAnim && depressedGroundEnterAnim && depressedAffirmationAnim)
        {
            _depressedGroundEnterAnimName = depressedGroundEnterAnim.name;
            _depressedRecoveryAnimName = depressedRecoveryAnim.name;
            _depressedAffirmationAnimName = depressedAffirmationAnim.name;
        }
    }

    public override void EnterState()
    {
        recovery = 0.0f;

        // Coming from DepressedAirMovement the character is already down, so FallDown is not
        // called twice.
        if(_consciousness.isConscious)
            _consciousness.FallDown();

        if(_handleDamages.Length > 0)
        {
            for(int i = 0; i < _handleDamages.Length; i++)
                _handleDamages[i].isTargetable = false;
        }

        _groundMotor.acceleration = acceleration;
        _groundMotor.braking = acceleration;
        // Zero speed and input mean the motor only brakes the character to a stop.
        _groundMotor.speed = 0.0f;
        _groundMotor.inputMoveDirection = 0.0f;
        _groundMotor.inputFacingDirection = _motor.facingVector.x;

        _input.PressedJump += OnPressedInput;
        _input.PressedSlide += OnPressedInput;
        _input.PressedNewDirection += OnPressedInput;

        // Without all three clips no coroutine runs, so recovery is never checked and the state is
        // only left by leaving the ground.
        if(depressedRecoveryAnim && depressedGroundEnterAnim && depressedAffirmationAnim)
            StartCoroutine(UpdateAnimation());

        StartCoroutine(ZoomIn());
    }

    public override void FixedUpdateState()
    {
        _groundSensor.UpdateSensor();
        _groundMotor.UpdatePhysics();

        if(!_groundSensor.isGrounded)
            GotoState<DepressedAirMovement>();
    }

    public override void ExitState()
    {
        // The zoom-in and recovery stop with the state. Only the FoV animates back; the vignette
        // snaps straight to its original colour.
        StopAllCoroutines();
        _mashButtonPrompt.SetActive(false);
        StartCoroutine(ZoomOut());
        _dravolinBloom.vignDepression = _originalVignetteColour;

        _input.PressedJump -= OnPressedInput;
        _input.PressedSlide -= OnPressedInput;
        _input.PressedNewDirection -= OnPressedInput;
    }

    IEnumerator ZoomIn () 
    {
        // Fire the Vignette tween 
        _tweenColour.playForwards = true;
        _tweenColour.Play();

        // Fire the FoV Tween
        _fovTween.playForwards = true;
        _fovTween.from = _originalFoV;
        _fovTween.to = fov;
        _fovTween.Play();

        // Each frame after rendering, the camera takes the tween value; the mash prompt appears
        // only after the zoom ends.
        while(_fovTween.isPlaying)
        {
            yield return new WaitForEndOfFrame();
            _gameCamera.gamePlayCameraFoV = _fovTween.value;
            _dravolinBloom.vignDepression = _tweenColour.value;
        }

        _mashButtonPrompt.SetActive(true);
    }

    IEnumerator ZoomOut () 
    {
        _fovTween.playForwards = false;
        _fovTween.Play();

        while(_fovTween.isPlaying)
        {
            yield return new WaitForEndOfFrame();
            _gameCamera.gamePlayCameraFoV = _fovTween.value;
        }
    }

    IEnumerator UpdateAnimation()
    {
        _animation.CrossFade(_depressedGroundEnterAnimName, depressedGroundEnterAnimEnter, PlayMode.StopAll);

        yield return new WaitForSeconds(depressedGroundEnterAnim.length);

        _animation.CrossFade(_depressedRecoveryAnimName, 0.0f, PlayMode.StopAll);
        // Speed zero freezes the clip so its time is set by hand to show recovery progress.
        _animation[_depressedRecoveryAnimName].speed = 0.0f;

        while(recovery < recoveryNeeded)
        {
            // Drain runs before the exit check each frame, so mashing has to beat recoveryDrain
            // per second to make progress.
            recovery -= Time.deltaTime * recoveryDrain;
            recovery = Mathf.Max(0.0f, recovery);

            // Recovery as 0 to 1; at 10 of 20 the clip sits halfway and self esteem at half its
            // starting value.
            float targetAnimTime = recovery / recoveryNeeded;

            _animation[_depressedRecoveryAnimName].normalizedTime =
                Mathf.MoveTowards(_animation[_depressedRecoveryAnimName].normalizedTime, targetAnimTime , animationTweenSpeed * Time.deltaTime);

            _selfEsteem.value = Mathf.Lerp(0.0f, _selfEsteem.startingSelfEsteem, targetAnimTime);

            yield return null;
        }

        _mashButtonPrompt.SetActive(false);
        _selfEsteem.RecoverFromDepression();

        _animation.CrossFade(_depressedAffirmationAnimName, 0.0f, PlayMode.StopAll);
        // Ends early by GroundMovement's crossfade time so that blend overlaps the end of the
        // clip.
        yield return new WaitForSeconds(depressedAffirmationAnim.length - _groundMovement.groundAnimEnterTime);
        
        _consciousness.GetUpAgain();
        GotoState<GroundMovement>();
    }

    void OnPressedInput()
    {
        recovery += 1.0f;
    }

    void OnPreRender()
    {

    }
}
