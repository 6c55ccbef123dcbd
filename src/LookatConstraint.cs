using UnityEngine;

/// <summary>
/// Provides simple constraint that the transform will look at a target
/// </summary>
[AddComponentMenu("Scripts/Animation/Look at Constraint")]
public class LookatConstraint : MonoBehaviour
{
	/// <summary>
	/// Target to look at
	/// </summary>
    public Transform lookatTarget;

	// Internal variable for store this game object transform
    private Transform _transform;
    
	/// <summary>
	/// Optional rotation offset
	/// </summary>
	public Vector3 rotationOffset = Vector3.zero;

	/// <summary>
	/// The axis that aims the game object at the target
	/// </summary>
	public Vector3 upVector = Vector3.up;
    
    // Use this for initialization
    private void Awake()
    {
        _transform = transform;
    }
    
    // Update is called once per frame
    private void LateUpdate()
    {
        // Runs in LateUpdate so the aim uses where the target ended up this frame. lookatTarget
        // must be assigned. upVector is the world-up hint for LookAt.
        _transform.LookAt(lookatTarget.position, upVector);
        // Must follow LookAt, which replaces the whole rotation. The offset turns about local
        // axes, so it is relative to the aimed orientation.
        _transform.Rotate(rotationOffset, Space.Self);
    }
}
