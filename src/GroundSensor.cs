/*
 * Casts up to three downward rays (centre plus two feet, or only the centre when isSimple) from
 * just above the step-up height and turns the hits into grounded flags, an averaged ground point
 * and normal, a sliding flag and the height above ground. The ray length grows with downward speed
 * so a fast fall cannot pass through the ground in one frame. Its owner must call UpdateSensor;
 * all outputs keep their previous values until then.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Sensors/Ground Sensor")]
public class GroundSensor : MonoBehaviour {
	
	public bool drawGroundNormal;
	public bool drawGroundedRays;
	public bool isSimple;
	
	Ray leftFootRay = new Ray();
	Ray rightFootRay = new Ray();
	Ray centreRay = new Ray();

	RaycastHit leftFootRaycastHit = new RaycastHit();
	RaycastHit rightFootRaycastHit = new RaycastHit();
	RaycastHit centreRaycastHit = new RaycastHit();
	RaycastHit raycastHit = new RaycastHit();

	TwoDPhysicsMotor _motor;
	Rigidbody _rigidbody;
	Transform _transform;
	
	public bool isLeftFootGrounded { get; private set; }
	public bool isRightFootGrounded { get; private set;  }
	public bool isCentreGrounded { get; private set; }
	public bool isGrounded { get; private set; }
	public bool isSliding { get; private set; }
	public Vector3 groundNormal { get; private set; }
	public Vector3 groundPoint { get; private set; }
	public Rigidbody affectedRigidbody {get; private set;}
	public float distanceAboveGround { get; private set; }	
	public LayerMask levelCollision { get; set; }

	void Awake () {
		_transform = transform;
		_rigidbody = gameObject.GetOrSpawnComponent<Rigidbody>();
		_motor = GetComponent<TwoDPhysicsMotor>();
		levelCollision = _motor.levelCollisionLayer;
	}

	public void UpdateSensor() {
		// Example: falling at 10 units per second with deltaTime 0.02 adds 0.2 to each ray length;
		// rising or standing adds nothing.
		var addedDistance = _rigidbody.velocity.y < 0? -_rigidbody.velocity.y * Time.deltaTime: 0;

		// Starting 0.1 above stepUpHeight lets the ray find ledges up to the step height that the
		// feet are already level with.
		centreRay.origin = _transform.position + Vector3.up * (_motor.stepUpHeight + 0.1f);
		centreRay.direction = Vector3.down;

		isCentreGrounded = Physics.Raycast(centreRay, out centreRaycastHit, _motor.stepUpHeight + _motor.stepDownHeight + addedDistance, levelCollision);
		
		if (isCentreGrounded) {
			var angle = Vector3.Angle(Vector3.up, centreRaycastHit.normal);
			// Vector3.Angle yields 0 to 180; above 90 the value becomes 360 minus the angle, e.g.
			// 120 becomes 240, so such hits fail the maxGroundAngle test below.
			angle = angle > 90 ? Mathf.Abs(angle = angle-360): angle;		

			isCentreGrounded = angle > _motor.maxGroundAngle ? false: true;
		}

		// In simple mode the feet copy the centre result, so the averages below count the centre
		// hit three times and equal it.
		if (isSimple) {
			isLeftFootGrounded = isCentreGrounded;
			leftFootRaycastHit = centreRaycastHit;

			isRightFootGrounded = isCentreGrounded;
			rightFootRaycastHit = centreRaycastHit;
		}
		else {		

			// The foot rays sit half the width out from the centre, pulled back in by the skin
			// width.
			leftFootRay.origin = _transform.position + Vector3.up * (_motor.stepUpHeight + 0.1f) + new Vector3(-_motor.characterWidth / 2 + _motor.characterSkinWidth, 0, 0);
			leftFootRay.direction = Vector3.down;

			isLeftFootGrounded = Physics.Raycast(leftFootRay, out leftFootRaycastHit, _motor.stepUpHeight + _motor.stepDownHeight + addedDistance, levelCollision);
			

			if (isLeftFootGrounded) {
				var angle = Vector3.Angle(Vector3.up, leftFootRaycastHit.normal);
				angle = angle > 90 ? Mathf.Abs(angle = angle-360): angle;
			
				isLeftFootGrounded = angle > _motor.maxGroundAngle ? false: true;
			}
	
			
			rightFootRay.origin = _transform.position + Vector3.up * (_motor.stepUpHeight + 0.1f) + new Vector3(_motor.characterWidth / 2 - _motor.characterSkinWidth, 0, 0);
			rightFootRay.direction = Vector3.down;

			isRightFootGrounded = Physics.Raycast(rightFootRay, out rightFootRaycastHit,  _motor.stepUpHeight + _motor.stepDownHeight + addedDistance, levelCollision);
						
			if (isRightFootGrounded) {
				var angle = Vector3.Angle(Vector3.up, rightFootRaycastHit.normal);
				angle = angle > 90 ? Mathf.Abs(angle = angle-360): angle;
				
				isRightFootGrounded = angle > _motor.maxGroundAngle ? false: true;
			}
		}
		
		// Reset before accumulating, since raycastHit persists between calls.
		raycastHit.normal = Vector3.zero;
		raycastHit.point = Vector3.zero;
		affectedRigidbody = null;
		
		var groundedCount = 0;
		
		if (isLeftFootGrounded) {
			groundedCount++;
			raycastHit.normal += leftFootRaycastHit.normal;
			raycastHit.point += leftFootRaycastHit.point;
		}
		if (isRightFootGrounded) {
			groundedCount++;
			raycastHit.normal += rightFootRaycastHit.normal;
			raycastHit.point += rightFootRaycastHit.point;
		}
		if (isCentreGrounded) {
			groundedCount++;
			raycastHit.normal += centreRaycastHit.normal;
			raycastHit.point += centreRaycastHit.point;
		}
		// The rigidbody under the character is taken from the centre first, then the right foot,
		// then the left.
		if (isCentreGrounded) {
			affectedRigidbody = centreRaycastHit.rigidbody;
		}
		else if (isRightFootGrounded){
			affectedRigidbody = rightFootRaycastHit.rigidbody;
		}
		else if (isLeftFootGrounded) {
			affectedRigidbody = leftFootRaycastHit.rigidbody;
		}
		
		// Example: left foot and centre grounded gives a count of 2, so the sums are halved. The
		// mean normal is not rescaled to unit length.
		if (groundedCount > 0) {
			raycastHit.normal /= groundedCount;
			raycastHit.point /= groundedCount;
		}
	
		var slopeAngle = Quaternion.FromToRotation(Vector3.up, raycastHit.normal).eulerAngles.z;	
		// Euler angles come back in 0 to 360; this maps them to -180 to 180 before taking the
		// size, e.g. 350 becomes 10.
		slopeAngle = slopeAngle > 180f ? slopeAngle - 360f : slopeAngle;
		slopeAngle = Mathf.Abs(slopeAngle);	
		isSliding = Mathf.Abs(slopeAngle) > _motor.maxSlopeAngle;
		
		isGrounded = isLeftFootGrounded || isRightFootGrounded || isCentreGrounded;
		
		// With no grounded ray the normal falls back to straight up; the z component is dropped to
		// keep it in the 2D plane.
		groundNormal = raycastHit.normal == Vector3.zero? Vector3.up: raycastHit.normal;
		groundNormal = groundNormal.SetZ(0);
		groundPoint = raycastHit.point;
		
		// Infinity marks airborne, so range checks against this value fail rather than using a
		// stale ground point.
		distanceAboveGround = isGrounded? _transform.position.y - groundPoint.y: float.PositiveInfinity;

		if (drawGroundNormal) {
			Debug.DrawRay(groundPoint, groundNormal);
		}

		if (drawGroundedRays) {
			Debug.DrawRay(leftFootRay.origin, leftFootRay.direction * (_motor.stepUpHeight + _motor.stepDownHeight + addedDistance));
			Debug.DrawRay(centreRay.origin, centreRay.direction * (_motor.stepUpHeight + _motor.stepDownHeight + addedDistance));
			Debug.DrawRay(rightFootRay.origin, rightFootRay.direction * (_motor.stepUpHeight + _motor.stepDownHeight + addedDistance));
		}
	}

}
