using UnityEngine;

/// <summary>
/// Provides simple constraint that the transform position is always
/// at a specific translation relative to another transform
/// </summary>
[AddComponentMenu("Scripts/Animation/Position Constraint")]
[ExecuteInEditMode]
public class PositionConstraint : MonoBehaviour
{
    public enum UpdateType
    {
        update,
        fixedUpdate,
        lateUpdate
    }
    
	/// <summary>
	/// The target to constrain to.
	/// </summary>
    public Transform target;
    
	/// <summary>
	/// The local offset from the target to constrain on.
	/// </summary>
    public Vector3 offset;
    
	/// <summary>
	/// The update type to perform the constraint.
	/// </summary>
	public UpdateType updateType;
	
	private Transform _transform;
    
    // Use this for initialization
    private void Awake()
    {
        _transform = transform;
    }
    
    // Update is called once per frame
	private void Update()
    {
        // Only the callback matching updateType applies the constraint, so it runs once per step
        // of the chosen loop.
        if (updateType == UpdateType.update)
        {
            CalculateConstraint();
        }
    }

    private void FixedUpdate()
    {
        if (updateType == UpdateType.fixedUpdate)
        {
            CalculateConstraint();
        }
    }

    private void LateUpdate()
    {
        if (updateType == UpdateType.lateUpdate)
        {
            CalculateConstraint();
        }
    }

    private void CalculateConstraint()
    {
        // The offset is rotated by the target's rotation but not scaled, so it follows the
        // target's local axes. For example, a target turned 90° about Y with offset (1,0,0) places
        // this at target + (0,0,-1). target must be assigned.
        _transform.position = target.position + target.rotation * offset;
    }
}
