/*
 * Turns Unity's Horizontal axis and the Fire1, Fire2 and Pause buttons into direction, facing,
 * jump and slide state. UpdateInput is called from outside, and it forwards press and release
 * events to inputBase. Facing follows the stick unless _facingTimer is above zero, which
 * LockFacingDirection sets.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Player/Player Input")]
public class PlayerInput : InputType
{
	public Transform playerControlsUI;
	private float _oldDirection;
	private bool _isPaused;
	private float _Fire2PressedTimer;

	public bool spawnOnScreenControls = true;

	public float maxButtonTapTime = 0.25f;

	public override float direction { get; protected set; }
	public override float facingDirection { get; set; }

	public override bool isPressingSlide { get; set; }
	public override bool isPressingJump { get; set; }

	public override InputBase inputBase { get; set; }

	// Use this for initialization
	void Start () 
	{
		if(!GetComponentInChildren<MeshSpawner>().faceRight)
		{
			facingDirection = 1;
			_oldFacingDirection = 1;
		}
	}

	public override void LockFacingDirection(float time)
	{
		_facingTimer = time;
	}

	public override void UpdateInput () 
	{
		//direction
		if(Input.GetAxis("Horizontal") < 0)
		{
			// Direction is the negated axis. Left input, a negative axis value, gives a positive
			// direction and facing 1, and right input gives a negative direction and facing -1.
			direction = -Input.GetAxis("Horizontal");

			if(_facingTimer <= 0)
			{
				facingDirection = 1;
				_oldFacingDirection = 1;
			}
		}
		else if(Input.GetAxis("Horizontal") > 0)
		{
			direction = -Input.GetAxis("Horizontal");

			if(_facingTimer <= 0)
			{
				facingDirection = -1;
				_oldFacingDirection = -1;
			}
		}
		else
		{
			direction = 0;

			if(_facingTimer <= 0)
			{
				// With no input, facing falls back to the last side pressed.
				facingDirection = _oldFacingDirection;
			}
		}

		//pressing new direction
		if(_oldDirection.MySign() != direction.MySign() && direction != 0)
		{
			// This fires when the sign differs from the previous call's sign and the direction is
			// not zero. For example, a change from 0.5 to 0.8 does not fire.
			inputBase.PressNewDirection();
		}

		_oldDirection = direction;

		//Jump
		if(Input.GetButtonDown("Fire1"))
		{
			inputBase.PressJump();
		}
		if(Input.GetButtonUp("Fire1"))
		{
			inputBase.ReleaseJump();
		}

		isPressingJump = Input.GetButton("Fire1");

		//Slide
		if(Input.GetButtonDown("Fire2"))
		{
			isPressingSlide = true;
			_Fire2PressedTimer = 0;
			inputBase.PressSlide();
		}
		if(Input.GetButtonUp("Fire2"))
		{
			isPressingSlide = false;
			// A release counts as a tap when the button was held for less than maxButtonTapTime.
			// With the default 0.25, a 0.2 s hold is a tap.
			inputBase.ReleaseSlide(_Fire2PressedTimer < maxButtonTapTime);
		}
		// This overwrites the values set just above, so isPressingSlide always mirrors the
		// button's current state.
		isPressingSlide = Input.GetButton("Fire2");

		if(Input.GetButtonDown("Pause")){
			OnPressPause(true);
			}
		
		// The hold timer only grows while Fire2 is held. It was reset to 0 on the press.
		if(isPressingSlide)
			_Fire2PressedTimer += Time.deltaTime;
	}

	/// <summary>
	/// Each press flips the pause flag and passes the new state to the level.
	/// </summary>
	void OnPressPause(bool isDown){
		if (isDown) {
			_isPaused = !_isPaused;

			GamePlayLevel.instance.NotifyGamePause(_isPaused);

		}
	}
	
	void PressAttackOne()
	{
		inputBase.PressAttackOne();
	}

	void PressAttackTwo()
	{
		inputBase.PressAttackTwo();
	}
}
