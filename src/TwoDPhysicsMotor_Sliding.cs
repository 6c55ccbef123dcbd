/*
 * Applies one step of sliding physics each time UpdatePhysics is called, because Awake turns off
 * the component's own updates. Target speed scales with the ground normal's x, so flat ground
 * gives a target of zero. Velocity changes in small steps while velocity and target share a sign,
 * and in larger steps when they differ. Gravity, direct facing rotation and an uncapped ground
 * spring follow, with opposite forces on the rigidbody underfoot.
 */
using UnityEngine;

/// <summary>
/// Sliding physics for the 2D motor.
/// </summary>
[AddComponentMenu("Scripts/Characters/Motors/2D Spring Motor Sliding")]
public class TwoDPhysicsMotor_Sliding : MonoBehaviour
{
    public float speed = 15f;
    public float speedWhileBraking = 8;
    public float slidingAcceleration = 0.15f;
    public float slidingBraking = 0.45f;
    public float rotationSpeed = 500f;

    public float inputMoveDirection { get; set; }
    public float inputFacingDirection { get; set; }

    private TwoDPhysicsMotor _motor;
    private GroundSensor _groundSensor;

    private void Awake()
    {
        // You have to enable state physics manually
        enabled = false;

        _motor = GetComponent<TwoDPhysicsMotor>();
        _groundSensor = gameObject.GetOrSpawnComponent<GroundSensor>();
    }

    public void UpdatePhysics()
    {
        // Horizontal movement
        #region horizontal
        var targetSpeed = speed;

        // Mathf.Sign returns 1 for zero, so zero facing input or flat ground counts as positive.
        bool isSameDirection = Mathf.Sign(inputFacingDirection) == Mathf.Sign(_groundSensor.groundNormal.x);
        if (isSameDirection)
        {
            // With normal.x at 0.5, the target is 7.5 when facing the same way as normal.x and 4
            // otherwise, with speedWhileBraking 8.
            targetSpeed = _groundSensor.groundNormal.x * speed;
        }
        else
        {
            targetSpeed = _groundSensor.groundNormal.x * speedWhileBraking;
        }

        float velocityChange = targetSpeed - rigidbody.velocity.x;

        // Matching signs clamp the change to slidingAcceleration (0.15); opposite signs clamp it
        // to slidingBraking (0.45).
        if (Mathf.Sign(targetSpeed) == Mathf.Sign(rigidbody.velocity.x))
        {
            velocityChange = Mathf.Clamp(velocityChange, -slidingAcceleration, slidingAcceleration);
        }
        else
        {
            velocityChange = Mathf.Clamp(velocityChange, -slidingBraking, slidingBraking);
        }

        var force = new Vector3(velocityChange, 0, 0);

        // Update character's physics.
        rigidbody.AddForce(force, ForceMode.VelocityChange);
        #endregion

        // Gravity force
        rigidbody.AddForce(0f, -_motor.gravity, 0f, ForceMode.Acceleration);

        #region facing rotation
        // Rotate character.
        Quaternion targetRotation;

        if (inputFacingDirection > 0f)
        {
            targetRotation = Quaternion.Euler(0, 90, 0);
        }
        else
        {
            targetRotation = Quaternion.Euler(0, 270, 0);
        }

        // Turns straight to the target, without the detour through yaw 0 that the ground and air
        // motors use.
        _motor.childTransform.rotation = Quaternion.RotateTowards(_motor.childTransform.rotation, targetRotation, Time.deltaTime * rotationSpeed);
        #endregion

        #region ground stick physics
        // Sticking to the ground
        if (_groundSensor.isGrounded)
        {
            // Same spring as the ground motor, but without the springForceMax cap and without
            // publishing a weight force.
            float compression = transform.position.y + _motor.stepUpHeight + 0.1f - _groundSensor.groundPoint.y - _motor.springPreLoad;
            float springDisplacement = _motor.stepUpHeight - compression;

            rigidbody.AddForce(0f, springDisplacement * _motor.springForce, 0f, ForceMode.Force);
            rigidbody.AddForce(0f, _motor.springDamping * -rigidbody.velocity.y, 0f, ForceMode.Force);

            if (_groundSensor.affectedRigidbody)
            {
                _groundSensor.affectedRigidbody.AddForceAtPosition(new Vector3(0f, springDisplacement * -_motor.springForce, 0f), _groundSensor.groundPoint);
                _groundSensor.affectedRigidbody.AddForceAtPosition(new Vector3(0f, _motor.springDamping * rigidbody.velocity.y, 0f), _groundSensor.groundPoint);
            }
        }
        #endregion
    }
}
