/*
 * Abstract base for input sources: subclasses supply direction, facing, button flags and
 * UpdateInput. The base keeps a facing lock timer that LockFacingDirection sets and Update counts
 * down.
 */
using UnityEngine;

public abstract class InputType : MonoBehaviour
{
	protected float _oldFacingDirection;
	protected float _facingTimer;

	public abstract float direction {
		get;
		protected set;
	}

	public abstract float facingDirection {
		get;
		set;
	}

	public abstract bool isPressingSlide {
		get;
		set;
	}

	public abstract bool isPressingJump {
		get;
		set;
	}

	public abstract InputBase inputBase {
		get;
		set;
	}

	public abstract void UpdateInput ();

	public virtual void UpdateOldFacingDirection (Transform t)
	{
		// Facing snaps to left or right: the rotation is rounded to a side vector and its x sign
		// is taken.
		_oldFacingDirection = t.rotation.RoundToLeftOrRightVector ().x;
		facingDirection = _oldFacingDirection;
	}
	
	public virtual void LockFacingDirection (float time)
	{
		_facingTimer = time;
	}
	
	void Update ()
	{
		// While the lock runs, the timer counts down by frame time and the current facing is
		// copied into _oldFacingDirection.
		if (_facingTimer > 0) {
			_facingTimer -= Time.deltaTime;
			_oldFacingDirection = facingDirection;
		}
	}
}
