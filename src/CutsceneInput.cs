using UnityEngine;

/// <summary>
/// Automates an unit for traversing levels with no user input.
/// Used for prologues and in-level cutscenes.
/// </summary>
[AddComponentMenu("Scripts/Characters/Cutscene Input")]
public class CutsceneInput : InputType
{
	/// <summary>
	/// Gets the current direction.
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
	/// Gets or sets the target location.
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
	/// Gets or sets the braking distance.
	/// </summary>
	/// <value>The braking distance.</value>
	public float brakingDistance = 1f;

	/// <summary>
	/// Gets or sets the minimum speed to use when braking to avoid overshoot.
	/// </summary>
	/// <value>The minimum speed.</value>
	public float minimumSpeed = .1f;

	/// <summary>
	/// Indicates if this unit is handling its own facing direction.
	/// </summary>
	public bool autoFacing = true;

	/// <summary>
	/// Positional tolerance for when the unit is close enough to the target.
	/// </summary>
	public float positioningTolerance = .1f;

	private Transform _transform;

	private TwoDPhysicsMotor _motor;

	// Use this for initialization
	private void Start()
	{
		_transform = transform;
	}

	/// <summary>
	/// dx &gt; 0 means the unit is right of the target, so it moves left. Beyond brakingDistance it
	/// moves at full speed. Inside it, speed falls linearly to minimumSpeed at
	/// positioningTolerance. Within tolerance it stops.
	/// </summary>
	public override void UpdateInput()
	{
		float dx = _transform.position.x - targetLocation.x;

		if(dx > brakingDistance)
		{
			direction = -1f * speed;
		}
		else if(dx > positioningTolerance)
		{
			//normalize using break distance
			float p = Mathf.InverseLerp(brakingDistance, positioningTolerance, Mathf.Abs(dx));
			direction = -1f * Mathf.Lerp(speed, minimumSpeed, p);
		}
		else if(dx < -brakingDistance)
		{
			direction = speed;
		}
		else if(dx < -positioningTolerance)
		{
			//normalize using break distance
			float p = Mathf.InverseLerp(brakingDistance, positioningTolerance, Mathf.Abs(dx));
			direction = Mathf.Lerp(speed, minimumSpeed, p);
		}
		else
		{
			direction = 0f;
		}

		// When autoFacing is off, the unit faces targetFaceLocation. At equal x it faces right.
		if(autoFacing == false)
		{
			if(_transform.position.x > targetFaceLocation.x)
			{
				facingDirection = -1f;
			}
			else
			{
				facingDirection = 1f;
			}
		}
		else
		{
			// Needs a Rigidbody. Below 0.1 horizontal speed the previous facing is kept, so a
			// near-stopped unit does not flip on small jitter.
			if (_transform.rigidbody.velocity.x.Abs() < 0.1f)
				facingDirection = _oldFacingDirection;
			else
			{
				facingDirection = _transform.rigidbody.velocity.RoundToLeftOrRightVector().x;
			}
		}

		_oldFacingDirection = facingDirection;
	}
	
	public void PressAttackOne()
	{
		inputBase.PressAttackOne();
	}
}
