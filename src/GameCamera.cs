using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/Game/Game Camera")]
public class GameCamera : MonoBehaviour
{
    //How quickly we catch up to the player
    public float cameraSmoothing = 5f;

    //Amount the player is offset from the target
    //Effectively the height of the player fighting unit
    public float playerHeight = 0.25f;

    //Amount the camera is offset from the target
    //Think of this as the height of the cameraman
    public float cameraHeight = 1.5f;

    //The speed at which the camera zooms out
    public float minTargetSpeed = 2f;

    //The speed at which the camera zooms in
    public float maxTargetSpeed = 6f;

    //Distance when camera is at its farthest away from the target
    public float maxZoom = 12f;

    //Distance when camera is at its closest point to the target
    public float minZoom = 8.5f;

    //Distance to look ahead when the player is at max speed
    public float maxLookAhead = 3.5f;

	//Distance to look ahead when the player is stopped
	public float minLookAhead = 0.0f;

    //How quickly the zoom and look ahead settle
    public float zoomSpeed = 0.1f;

    //When set, the camera copies this camera
    public Camera screenshotCamera;

    //Camera used during cutscenes
    public Camera cutsceneCamera { get; set; }

    //Allow us to lerp the camera position between normal gameplay
    // and the cutscene camera
    public float useCutsceneCamera { get; set; }

    // lerp between camera and cutscene position
    public bool smoothCombinedCameras { get; set; }

    /// <summary>
    /// _offset positions the camera from the player; _targetOffset is the point it looks at.
    /// </summary>
    private Vector3 _offset;
    private Vector3 _targetOffset;

    private bool _hold = true;

    //Our player character
    private Transform _target;
    private Transform _transform;
    private Rigidbody _rigidbody;
    
	//Allow us to deal with the camera acting strange after pausing the game
	private bool _isPaused;
	private int _pauseDelay; 	//Store the amount of update calls to wait before unpausing
	
    //How far our camera zooms in or out
    private float _zoom;

    //Keep track of our camera zoom velocity for SmoothDamp
    private float _zoomVelocity;

    //How far our camera moves along the x axis
    private float _lookAhead;

    //Keep track of our camera lookahead velocity for Smooth Damp
    private float _lookAheadVelocity;

    //Keep track of our player
    Transform _playerTransform;
    private Vector3 _gamePlayCameraPos;
    private Vector3 _oldGamePlayCameraPos;
	private Vector3 _CameraPos;
    private Quaternion _gamePlayCameraRot;
    private Quaternion _CameraRot;
    private float _gamePlayCameraFoV = -1;
    private Camera _camera;

    private Vector3 _playerVelocity;
	private Vector3 _lastPlayerPosition;

    //linked for cutscene
    public float gamePlayCameraFoV 
    {
        get
        {
            // -1 marks an unread value; Awake fills it, so this path only runs if it is set back
            // to -1.
            if (_gamePlayCameraFoV == -1)
            {
                gamePlayCameraFoV = this.camera.fieldOfView;
            }

            return _gamePlayCameraFoV;
        }

        set { _gamePlayCameraFoV = value; }
    }

    void Awake()
    {
        _transform = transform;
        _camera = camera;
        _gamePlayCameraFoV = _camera.fieldOfView;
        smoothCombinedCameras = true;
        useCutsceneCamera = 0f;
    }
    public void FreezeCamera()
    {
        _hold = true;
    }

    /// <summary>
    /// Runs as a coroutine so the player lookup waits about one frame for the level to set it up.
    /// </summary>
    IEnumerator Start()
    {
        //Hacky way of avoiding the startup jerk in the camera movement.
        //Immediately force the camera to its startup spot
        _transform.position = new Vector3(-200, 0, 431);
        // With _hold true, LateUpdate leaves the gameplay position alone until the wait ends.
        _transform.rotation = Quaternion.Euler(9, 180, 0);

        yield return new WaitForSeconds(0.034f);

        _hold = false;

        _playerTransform = GamePlayLevel.instance.playerCharacter;

        if (_playerTransform)
        {
            _target = _playerTransform;
            _rigidbody = _playerTransform.rigidbody;
        }


        _targetOffset.y = playerHeight;
        _offset.y = cameraHeight;

        
        if (_rigidbody)
        {
            // Speed maps to 0..1 between minTargetSpeed and maxTargetSpeed, clamped. With defaults
            // a speed of 4 gives 0.5, zoom 10.25 and look-ahead 1.75.
            float percent = Mathf.InverseLerp(minTargetSpeed, maxTargetSpeed, Mathf.Abs(_rigidbody.velocity.x));
            _zoom = Mathf.Lerp(minZoom, maxZoom, percent);
            _offset.z = _zoom;

            // The sign of the x speed picks the look direction; Mathf.Sign returns 1 at zero
            // speed.
            _lookAhead = Mathf.Lerp(minLookAhead, maxLookAhead, percent) * Mathf.Sign(_rigidbody.velocity.x);
            _offset.x = _lookAhead;
            _targetOffset.x = _offset.x;;
        }

        if (_target)
        {
            _gamePlayCameraPos = _target.position + _offset;
            _CameraPos = _gamePlayCameraPos;

            // Rotation is only worked out here; LateUpdate reuses it, so the gameplay angle stays
            // fixed after start.
            _gamePlayCameraRot = Quaternion.LookRotation((_target.position + _targetOffset) - _gamePlayCameraPos, Vector3.up);
            _CameraRot = _gamePlayCameraRot;

			_lastPlayerPosition = _playerTransform.position;
        }

        if (cutsceneCamera)
        {
            // Start snaps with no smoothing so the first frame has no camera jerk.
            _transform.position = Vector3.Lerp(_gamePlayCameraPos, cutsceneCamera.transform.position, useCutsceneCamera);
            _transform.rotation = Quaternion.Lerp(_gamePlayCameraRot, cutsceneCamera.transform.rotation, useCutsceneCamera);
            _camera.fieldOfView = Mathf.Lerp(_gamePlayCameraFoV, cutsceneCamera.fieldOfView, useCutsceneCamera);
        }
        else
        {
            _transform.position = _gamePlayCameraPos;
            _transform.rotation = _gamePlayCameraRot;
            _camera.fieldOfView = _gamePlayCameraFoV;
        }
    }
			
    void LateUpdate()
    {
        // A screenshot camera overrides everything, including cutscene blending and _hold.
        if (screenshotCamera)
        {
            _transform.position = screenshotCamera.transform.position;
            _transform.rotation = screenshotCamera.transform.rotation;
            _camera.fieldOfView = screenshotCamera.fieldOfView;
        }
        else
        {
	        if (!_hold) 
			{
	            _targetOffset.y = playerHeight;
	            _offset.y = cameraHeight;
	
	            if (_rigidbody)
	            {
                    _playerVelocity = _rigidbody.velocity;
                    float percent = Mathf.InverseLerp(minTargetSpeed, maxTargetSpeed, Mathf.Abs(_playerVelocity.x));
                    _zoom = Mathf.Lerp(minZoom, maxZoom, percent);
                    // The zoom target jumps with speed, but SmoothDamp eases the offset toward it
                    // over about zoomSpeed seconds.
                    _offset.z = Mathf.SmoothDamp(_offset.z, _zoom, ref _zoomVelocity, zoomSpeed);

                    _lookAhead = Mathf.Lerp(minLookAhead, maxLookAhead, percent) * Mathf.Sign(_playerVelocity.x);
                    _offset.x = Mathf.SmoothDamp(_offset.x, _lookAhead, ref _lookAheadVelocity, zoomSpeed); ;
                    _targetOffset.x = _offset.x;
						
                    _lastPlayerPosition = _playerTransform.position;
	            }

                if (_target)
                {
                    _gamePlayCameraPos = _target.position + _offset;
                }
			}

            if (cutsceneCamera)
            {
                // useCutsceneCamera is a 0..1 blend: 0 is pure gameplay, 1 is the cutscene camera.
                _CameraPos = Vector3.Lerp(_gamePlayCameraPos, cutsceneCamera.transform.position, useCutsceneCamera);
                _CameraRot = Quaternion.Lerp(_gamePlayCameraRot, cutsceneCamera.transform.rotation, useCutsceneCamera);
                _camera.fieldOfView = Mathf.Lerp(gamePlayCameraFoV, cutsceneCamera.fieldOfView, useCutsceneCamera);
            }
            else
            {
                _CameraPos = _gamePlayCameraPos;
                _CameraRot = _gamePlayCameraRot;
                _camera.fieldOfView = gamePlayCameraFoV;
            }

			if (smoothCombinedCameras)
			{
				// Moves a cameraSmoothing times deltaTime share of the way each frame, so 5 at 60
				// fps closes about 8% of the gap per frame.
				_transform.position = Vector3.Lerp(_transform.position, _CameraPos, cameraSmoothing * Time.deltaTime);
                _transform.rotation = Quaternion.Lerp(_transform.rotation, _CameraRot, Time.deltaTime * cameraSmoothing);
			}
			else
			{
				_transform.position = _CameraPos;
				_transform.rotation = _CameraRot;
			}
        }
    }
}
