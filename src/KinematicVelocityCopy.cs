using UnityEngine;

/// <summary>
/// Gives this object's rigidbody the changes in velocity of parentTransform, which is moved by
/// animation rather than physics, so an attached mesh swings with the character instead of
/// lagging behind it.
/// </summary>
[AddComponentMenu("Scripts/Physics/Kinematic Velocity Copy")]
public class KinematicVelocityCopy : MonoBehaviour
{
	public Transform parentTransform;

	Vector3 _lastPosition;
	Vector3 _parentVelocity;

	/// <summary>
	/// Forgets the parent's past movement and stops the body, e.g. after both were placed.
	/// </summary>
	public void ResetVelocity()
	{
		if (parentTransform) _lastPosition = parentTransform.position;
		_parentVelocity = Vector3.zero;
		if (rigidbody) rigidbody.velocity = Vector3.zero;
	}

	void FixedUpdate()
	{
		if (!parentTransform || !rigidbody) return;
		Vector3 position = parentTransform.position;
		Vector3 velocity = (position - _lastPosition) / Time.fixedDeltaTime;
		_lastPosition = position;
		rigidbody.velocity += velocity - _parentVelocity;
		_parentVelocity = velocity;
	}
}
