/*
 * Decides whether the space above the character is free by casting three upward rays, at the left
 * and right edges inset by the skin width and at the centre, and requiring all three to miss the
 * level layer. Range and tolerance come from TwoDPhysicsMotor in Awake; its owner must call
 * UpdateSensor to refresh isHeadClear.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Sensors/Head Clearance Sensor")]
public class HeadClearanceSensor : MonoBehaviour {

	public float clearanceTolerance = 0.1f;
	public bool showDebugInfo;
	public LayerMask levelCollision;

	TwoDPhysicsMotor _motor;
	Transform _transform;
	Ray _leftRay;
	Ray _centreRay;
	Ray _rightRay;
	bool _isLeftClear;
	bool _isCentreClear;
	bool _isRightClear;
	/// <summary>
	/// Captured once in Awake, so later changes to characterHeight affect only the centre ray
	/// origin.
	/// </summary>
	float _originalHeight;
	
	public bool isHeadClear {get; private set;}
	
	void Awake () {
		_motor = GetComponent<TwoDPhysicsMotor>();
		_transform = transform;
		levelCollision = _motor.levelCollisionLayer;
		clearanceTolerance = _motor.headClearance;		
		_originalHeight = _motor.characterHeight;
	}
	
	public void UpdateSensor() {
		_leftRay.origin = _transform.position + Vector3.left * (_motor.characterWidth/2 - _motor.characterSkinWidth) + Vector3.up * _originalHeight/2;
		// Example: original height 2, current height 1, tolerance 0.1: the centre ray starts at
		// 0.5 and reaches 1.6, while the side rays start at 1 and reach 2.1.
		_centreRay.origin = _transform.position + Vector3.up * _motor.characterHeight / 2;
		_rightRay.origin = _transform.position + Vector3.right * (_motor.characterWidth/2 - _motor.characterSkinWidth) + Vector3.up * _originalHeight / 2;

		_leftRay.direction = Vector3.up;
		_centreRay.direction = Vector3.up;
		_rightRay.direction = Vector3.up;

		_isLeftClear = !Physics.Raycast(_leftRay, _originalHeight/2  + clearanceTolerance, levelCollision.value);
		_isCentreClear = !Physics.Raycast(_centreRay, _originalHeight/2  + clearanceTolerance, levelCollision.value);
		_isRightClear= !Physics.Raycast(_rightRay, _originalHeight/2  + clearanceTolerance, levelCollision.value);

		// Any single blocked ray makes the head not clear.
		isHeadClear = _isLeftClear && _isCentreClear && _isRightClear;

		if (showDebugInfo) {
			Debug.DrawLine(_leftRay.origin, _leftRay.origin + _leftRay.direction * (_originalHeight/2 + clearanceTolerance));
			Debug.DrawLine(_rightRay.origin, _rightRay.origin + _rightRay.direction * (_originalHeight/2 + clearanceTolerance));
			Debug.DrawLine(_centreRay.origin, _centreRay.origin + _centreRay.direction * (_originalHeight/2 + clearanceTolerance));
		}
	}
}
