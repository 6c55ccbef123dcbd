/*
 * Applies one step of airborne physics each time UpdatePhysics is called, because Awake turns off
 * the component's own updates. Horizontal velocity is nudged toward inputMoveDirection times speed
 * and gravity is added as an acceleration. The child transform turns toward the travel or input
 * direction, and a small push along the facing side is added while a wall is touched.
 */
using UnityEngine;

/// <summary>
/// Air physics for the 2D motor.
/// </summary>
[AddComponentMenu("Scripts/Characters/Motors/2D Spring Motor Air Physics")]
public class TwoDPhysicsMotor_Air : MonoBehaviour
{
    public float speed = 6.5f;
    public float acceleration = 0.1f;
    public float rotationSpeed = 500f;
    public float wallStickForce = .1f;
    public float maximumSpeedForFacingControl = 1f;

    public float inputMoveDirection { get; set; }
    public float inputFacingDirection { get; set; }

    private TwoDPhysicsMotor _motor;
    private Rigidbody _rigidbody;
    private WallSensor _wallSensor;

    private void Awake()
    {
        // You have to enable state physics manually
        enabled = false;

        _motor = GetComponent<TwoDPhysicsMotor>();
        _wallSensor = gameObject.GetOrSpawnComponent<WallSensor>();

        _rigidbody = rigidbody;
    }

    public void UpdatePhysics()
    {
        // Horizontal movement
        #region horizontal
        // Normal Movement
        if (inputMoveDirection != 0f)
        {
            // Velocity change per call is capped at acceleration: a target of 6.5 with x at 2 asks
            // for 4.5 but gets 0.1. With no input, no horizontal force is added and momentum is
            // kept.
            float target = inputMoveDirection * speed;
            float velocityChange = target - _rigidbody.velocity.x;
            velocityChange = Mathf.Clamp(velocityChange, -acceleration, acceleration);
            var force = new Vector3(velocityChange, 0, 0);

            // Update character's physics.
            _rigidbody.AddForce(force, ForceMode.VelocityChange);
        }
        #endregion

        // Gravity force
        _rigidbody.AddForce(0f, -_motor.gravity, 0f, ForceMode.Acceleration);

        #region facing rotation
        // Rotate character.
        Quaternion targetRotation;
	
        // Above maximumSpeedForFacingControl the body faces its motion. Otherwise it follows the
        // input facing, and zero or negative input means yaw 270.
        if (Mathf.Abs(_rigidbody.velocity.x) > maximumSpeedForFacingControl)
        {
            targetRotation = _rigidbody.velocity.x > 0 ? Quaternion.Euler(0, 90, 0) : Quaternion.Euler(0, 270, 0);
        }
        else
        {
            targetRotation = inputFacingDirection > 0f ? Quaternion.Euler(0, 90, 0) : Quaternion.Euler(0, 270, 0);
        }

        // A turn of more than 120 degrees, such as a full flip from 90 to 270, first heads toward
        // yaw 0. That yaw is 90 degrees from both sides, so the turn passes through it.
        if (Quaternion.Angle(_motor.childTransform.rotation, targetRotation) > 120f)
        {
            _motor.childTransform.rotation = Quaternion.RotateTowards(_motor.childTransform.rotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * rotationSpeed);
        }
        else
        {
            _motor.childTransform.rotation = Quaternion.RotateTowards(_motor.childTransform.rotation, targetRotation, Time.deltaTime * rotationSpeed);
        }
        #endregion

        #region wall stick
        // Do wall sticking
        if (_wallSensor && _wallSensor.isTouchingWall)
        {
            // Pushes along the facing x as an acceleration, and only while the sensor reports a
            // wall.
            var wallStickForce = Vector3.right * this.wallStickForce * _motor.facingVector.x;

            // Update character's physics.
            _rigidbody.AddForce(wallStickForce, ForceMode.Acceleration);
        }
        #endregion
    }
}
