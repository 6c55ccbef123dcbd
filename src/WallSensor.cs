/*
 * Detects a wall ahead by casting two rays along the facing direction, one at character height and
 * one at step-up height, each half the width plus a tolerance long. High and low results are kept
 * separately and isTouchingWall needs both. Its owner must call UpdateSensor to refresh them.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Sensors/Wall Sensor")]
public class WallSensor : MonoBehaviour {
	
	public bool showDebugInfo;
	
	Ray _topRay;
	Ray _bottomRay;
	RaycastHit _topRayHit;
	RaycastHit _bottomRayHit;
	
	Transform _transform;
	Rigidbody _rigidbody;
	TwoDPhysicsMotor _motor;

	public float wallHitTolerance = 0.1f;
	
	public bool isTouchingWall	{ get; private set;}
	public bool isTouchingWallHigh	{ get; private set;}
	public bool isTouchingWallLow	{ get; private set;}
	public float wallX { get; private set;}
	public LayerMask levelCollisionLayer;
	
	void Awake() {
		_motor = GetComponent<TwoDPhysicsMotor>();
		_transform = transform;
		_rigidbody = gameObject.GetOrSpawnComponent<Rigidbody>();
		// Uses the motor's no-dynamics layer mask, not the general level layer the other sensors
		// use.
		levelCollisionLayer = _motor.levelCollisionNoDynamicsLayer;
		wallHitTolerance = _motor.sensorTolerance;
	}
	
	
	public void UpdateSensor()
	{

		_topRay.origin = _transform.position + new Vector3(0,_motor.characterHeight, 0);
		_topRay.direction = Vector3.right * Mathf.Sign(_rigidbody.velocity.x);
		_topRay.direction = _motor.facingVector;
		
		_bottomRay.origin = _transform.position + new Vector3(0,_motor.stepUpHeight, 0);
		_bottomRay.direction = _motor.facingVector;

		// Example: width 1 and tolerance 0.1 give rays 0.6 long from the centre line.
		isTouchingWallHigh = Physics.Raycast(_topRay, out _topRayHit, _motor.characterWidth/2 + wallHitTolerance, levelCollisionLayer.value);
		isTouchingWallLow = Physics.Raycast(_bottomRay, _motor.characterWidth/2 + wallHitTolerance, levelCollisionLayer.value);
		isTouchingWall = isTouchingWallHigh && isTouchingWallLow;

		// wallX keeps its last value when the top ray misses.
		if (isTouchingWallHigh) {
			wallX = _topRayHit.point.x;
		}

		if (showDebugInfo) {
			Color color = isTouchingWall? Color.green: Color.red;
			// Debug rays are drawn one unit long, not at the tested length.
			Debug.DrawRay(_topRay.origin, _topRay.direction, color);
			Debug.DrawRay(_bottomRay.origin, _bottomRay.direction, color);
		}
	}

}
