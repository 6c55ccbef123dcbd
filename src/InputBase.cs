/*
 * Routes a character's input. Each frame Update polls the active InputType and copies its
 * direction, facing and button flags into this object's properties, while the Press and Release
 * methods raise events for subscribers. A cutscene swaps in cutsceneInput when one is set, and its
 * end restores defaultInput, re-reading facing from the motor's child transform each time. Awake
 * picks the source; Start subscribes to the level's cutscene events and OnDestroy unsubscribes.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Input")]
public class InputBase : MonoBehaviour
{
	public event Action PressedJump;
	public event Action ReleasedJump;
	public event Action PressedSlide;
	public event Action<bool> ReleasedSlide;
	
	public event Action PressedAttackOne;
	public event Action PressedAttackTwo;
	
	public event Action PressedNewDirection;
	
	public InputType defaultInput;
	public InputType cutsceneInput;
	
	InputType _currentInput;
	TwoDPhysicsMotor _motor;

	public float direction {
		get;
		protected set;
	}

	public float facingDirection {
		get { return _currentInput.facingDirection; }
		set { _currentInput.facingDirection = value; }
	}

	public bool isPressingSlide { get; set; }

	public bool isPressingJump { get; set; }

	void Awake ()
	{
		_currentInput = defaultInput;
		// Gives the source a back-reference to this object; the cutscene swap sets it again for
		// the cutscene source.
		_currentInput.inputBase = this;
		_motor = GetComponent<TwoDPhysicsMotor>();
	}
	
	void Start()
	{
		GamePlayLevel.instance.CutsceneStarted += OnCutsceneStart;
		GamePlayLevel.instance.CutsceneEnded += OnCutsceneEnd;
	}
	
	void OnDestroy()
	{
		// Unsubscribes only while the level still exists.
		if (GamePlayLevel.instance)
		{
			GamePlayLevel.instance.CutsceneStarted -= OnCutsceneStart;
			GamePlayLevel.instance.CutsceneEnded -= OnCutsceneEnd;
		}
	}

	public void LockFacingDirection (float time)
	{
		_currentInput.LockFacingDirection(time);
	}

	public void UpdateOldFacingDirection (Transform t)
	{
		_currentInput.UpdateOldFacingDirection(t);
	}
	
	public void PressJump()
	{
		if (PressedJump != null)
		{
			PressedJump();
		}
	}
	
	public void ReleaseJump()
	{
		if (ReleasedJump != null)
		{
			ReleasedJump();
		}
	}

	public void PressSlide ()
	{
		if (PressedSlide != null) {
			PressedSlide ();
		}
	}
	
	public void ReleaseSlide (bool isTap)
	{
		if (ReleasedSlide != null) {
			ReleasedSlide (isTap);
		}
	}
	
	public void PressAttackOne()
	{
		if (PressedAttackOne != null)
			PressedAttackOne();
	}
	
	public void PressAttackTwo()
	{
		if (PressedAttackTwo != null)
			PressedAttackTwo();
	}
	
	public void PressNewDirection()
	{
		if (PressedNewDirection != null)
			PressedNewDirection();
	}

	void Update ()
	{
		_currentInput.UpdateInput();
		direction = _currentInput.direction;
		// The facingDirection setter writes into the active source, so this stores the source's
		// own value back into it.
		facingDirection = _currentInput.facingDirection;
		isPressingSlide = _currentInput.isPressingSlide;
		isPressingJump = _currentInput.isPressingJump;
	}

	void OnCutsceneStart ()
	{
		// Without a cutscene source, the default input stays active through the cutscene.
		if (cutsceneInput) {
			_currentInput = cutsceneInput;
			 _currentInput.UpdateOldFacingDirection (_motor.childTransform);
			_currentInput.inputBase = this;
		}
	}

	void OnCutsceneEnd ()
	{
		 _currentInput = defaultInput;
		 _currentInput.UpdateOldFacingDirection (_motor.childTransform);
		// Clears the default source's slide flag on return.
		_currentInput.isPressingSlide = false;
	}
}
