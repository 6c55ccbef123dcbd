using UnityEngine;

/// <summary>
/// Provides simple constraint that the transform rotation is always
/// at a specific rotation relative to another transform
/// </summary>
[AddComponentMenu("Scripts/Animation/Rotation Constraint")]
[ExecuteInEditMode]
public class RotationConstraint : MonoBehaviour
{
    public enum UpdateType
    {
        update,
        fixedUpdate,
        lateUpdate
    }
    
	/// <summary>
	/// The target to contrain to.
	/// </summary>
    public Transform target;
    
	/// <summary>
	/// The local offset from the rotation of the target to constrain on.
	/// </summary>
	public Vector3 offset;
    
	/// <summary>
	/// The update type for performing the constraint.
	/// </summary>
	public UpdateType updateType;
    
    private Transform _transform;
    
    // Use this for initialization
    private void Awake()
    {
        _transform = transform;
    }
    
    // Update is called once per frame
	private void Update ()
    {
        // Only the callback matching updateType applies the constraint. With ExecuteInEditMode it
        // also updates in the editor.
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
        // Multiplying with the target on the left applies the offset about the target's local
        // axes. Reversing the order would apply it about world axes. The Euler offset is in
        // degrees.
        if (target) _transform.rotation = target.rotation * Quaternion.Euler(offset);
    }
}
