using UnityEngine;

[AddComponentMenu("Scripts/Characters/Sensors/Climbable Edge Sensor")]
public class ClimbableEdgeSensor : MonoBehaviour {
	
	public bool showDebugInfo;
	public float toleranceDistance = 0.1f; // how close we should be to ledge before we trigger climb
	public LayerMask levelCollision;
	
	bool _isHorizontalTopValid;
	bool _isHorizontalBottomValid;
	bool _isVerticalValid;

	WallSensor _wallSensor;
	HeadClearanceSensor _headClearanceSensor;

	Ray _horizontalTopRay = new Ray();
	Ray _horizontalBottomRay = new Ray();
	Ray _verticalRay = new Ray();
	RaycastHit _hit;
	Transform _transform;

	TwoDPhysicsMotor _motor;
	
	public bool isTouchingClimbableEdge { get; set;}
	public Vector3 edgePosition {get; set;}

	void Awake() {
		_wallSensor = gameObject.GetOrSpawnComponent<WallSensor>();
		_headClearanceSensor = gameObject.GetOrSpawnComponent<HeadClearanceSensor>();

		_motor = GetComponent<TwoDPhysicsMotor>();
		_transform = transform;
		// Tolerance and layers come from the motor and override the inspector values.
		toleranceDistance = _motor.sensorTolerance;

		levelCollision = _motor.levelCollisionLayer;
	}

	public void UpdateSensor() {
		isTouchingClimbableEdge = false;

		// The top and bottom rays must both miss so the space above the ledge is open.
		_horizontalTopRay.origin = _transform.position + Vector3.up * _motor.characterHeight * 2;
		_horizontalTopRay.direction = _motor.facingVector;
		_isHorizontalTopValid = !Physics.Raycast(_horizontalTopRay, _motor.characterWidth * 1.5f, levelCollision.value);

		_horizontalBottomRay.origin = _transform.position + Vector3.up * (_motor.characterHeight + toleranceDistance);
		_horizontalBottomRay.direction = _motor.facingVector;
		_isHorizontalBottomValid = !Physics.Raycast(_horizontalBottomRay, _motor.characterWidth * 1.5f, levelCollision.value);

		// we need to offset the verticalRay by a bit in the direction of the ray so we don't hit a vert wall at a corner
		_verticalRay.origin = _transform.position + Vector3.up * _motor.characterHeight * 2 + _horizontalTopRay.direction * (_motor.characterWidth * 0.5f + _motor.airRayCastFudge);
		_verticalRay.direction = Vector3.down;
		
		if (Physics.Raycast(_verticalRay, out _hit, _motor.characterHeight, levelCollision.value)) {
			// Requires the ledge surface to be almost a full character height below the ray
			// origin; e.g. height 1, tolerance 0.1 means a drop over 0.9.
			_isVerticalValid = _verticalRay.origin.y - _hit.point.y > _motor.characterHeight - toleranceDistance;
		}
		else {
			_isVerticalValid = false;
		}
		
		// The wall sensor is not updated here, so its result is from whenever it was last updated.
		_headClearanceSensor.UpdateSensor();
		
		// if headClearance is thowing a ritual spaz, blame this line of logic here
		isTouchingClimbableEdge = _isVerticalValid && _isHorizontalTopValid && _isHorizontalBottomValid && _wallSensor.isTouchingWallHigh && _headClearanceSensor.isHeadClear;

		if (isTouchingClimbableEdge) {
			// Edge X is half a width in front of the player; Y is the ledge surface that was hit.
			edgePosition = new Vector2(_horizontalTopRay.origin.x + _horizontalTopRay.direction.x*_motor.characterWidth/2,
			                                  //	we want the the position of the ray relative to the event of world
			                                  //	so find out wher ein the game world we are aimed
			                                  //  then offset by the position of the ray
			                                  //  so the player will stand on the edge, not at the bottom of the edge
			                                  _hit.point.y
			                                  );
		}
		
		if (showDebugInfo) {
			Color color = isTouchingClimbableEdge? Color.green: Color.red;
			Debug.DrawLine(_horizontalTopRay.origin, _horizontalTopRay.origin + _horizontalTopRay.direction * _motor.characterWidth * 1.5f, color);
			Debug.DrawLine(_horizontalBottomRay.origin, _horizontalBottomRay.origin + _horizontalBottomRay.direction * _motor.characterWidth * 1.5f, color);
			Debug.DrawLine(_verticalRay.origin, _verticalRay.origin + _verticalRay.direction * (_motor.characterHeight - toleranceDistance), color);
			Debug.DrawRay(edgePosition, Vector3.up);
		}
	}
	
}
