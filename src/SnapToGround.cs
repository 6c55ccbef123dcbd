/*
 * Snap moves the object to the ground point's height from a GroundSensor on it or a parent;
 * ResetToZero returns it to the parent's origin.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Snap to Ground")]
public class SnapToGround : MonoBehaviour
{
	private Transform _transform;
	private GroundSensor _groundSensor;

	
	private void Awake()
	{
		_transform = transform;
	}

	
	private void Start()
	{
		_groundSensor = NGUITools.FindInParents<GroundSensor>(gameObject);
		// Disabling only stops Unity's per-frame callbacks, so other code can still call Snap and
		// ResetToZero, but only after Start has found the sensor.
		enabled = false;
	}

	
	public void Snap()
	{
		_transform.position = _transform.position.SetY( _groundSensor.groundPoint.y );
	}


	public void ResetToZero()
	{
		_transform.localPosition = Vector3.zero;
	}
}
