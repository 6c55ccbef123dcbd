using UnityEngine;

/// <summary>
/// Automation script for enemy units
/// </summary>
[AddComponentMenu("Scripts/Characters/Enemies/Enemy Input")]
public class EnemyInput : InputType
{
	/// <summary>
	/// Gets the current direction that the enemy unit wants to be moving in.
	/// </summary>
	/// <value>The current direction.</value>
	public override float direction
	{
		get;
		protected set;
	}
	
	public override float facingDirection
	{
		get;
		set;
	}

	public override bool isPressingSlide
	{
		get;
		set;
	}

	public override bool isPressingJump
	{
		get;
		set;
	}

	public override InputBase inputBase
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the target location for when the unit gets close.
	/// </summary>
	/// <value>The target location.</value>
	public Vector3 targetLocation
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the target face location.
	/// </summary>
	/// <value>The target face location.</value>
	public Vector3 targetFaceLocation
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the speed.
	/// </summary>
	/// <value>The speed.</value>
	public float speed
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the positioning tolerance.
	/// </summary>
	/// <value>The positioning tolerance.</value>
	public float positioningTolerance = .1f;
	
	/// <summary>
	/// Gets or sets the walk backwards multiplier.
	/// </summary>
	/// <value>The walk backwards multiplier.</value>
	public float walkBackwardsMultiplier = .5f;

	private Transform _transform;

	// Use this for initialization
	private void Start()
	{
		_transform = transform;
	}

	/// <summary>
	/// Unlike CutsceneInput, there is no braking. The unit moves at full speed until it is within
	/// positioningTolerance of targetLocation.
	/// </summary>
	public override void UpdateInput()
	{
		if(_transform.position.x - targetLocation.x > positioningTolerance)
		{
			direction = -1f * speed;
		}
		else if(_transform.position.x - targetLocation.x < -positioningTolerance)
		{
			direction = 1f * speed;
		}
		else
		{
			direction = 0f;
		}

		// Facing follows targetFaceLocation, not movement, so an enemy can retreat while still
		// facing it. At equal x it faces right. When facing and direction differ in sign, speed is
		// scaled. For example, facing 1 with direction -4 and multiplier 0.5 gives -2. A zero
		// direction is left unchanged.
		if(_transform.position.x > targetFaceLocation.x)
		{
			facingDirection = -1f;
		}
		else
		{
			facingDirection = 1f;
		}
		
		//if facing direction and input direction have two different signs
		if(facingDirection * direction < 0f)
		{
			//unit is walking backwards, apply slow down
			direction *= walkBackwardsMultiplier;
		}
	}
	
	public void PressAttackOne()
	{
		inputBase.PressAttackOne();
	}
}
