/*
 * Applies one step of ground physics each time UpdatePhysics is called, because Awake turns off
 * the component's own updates. Input becomes a target speed along the slope, and current speed is
 * measured relative to any rigidbody underfoot. The motor steps toward the target by the braking
 * or acceleration amount, adds the platform speed back and sets x with a velocity change. Gravity,
 * facing rotation and a capped spring that holds the body above the ground point follow, with
 * opposite forces applied to the rigidbody underfoot.
 */
using UnityEngine;

/// <summary>
/// Ground movement physics for the 2D spring motor.
/// </summary>
[AddComponentMenu("Scripts/Characters/Motors/2D Spring Motor Ground Physics")]
public class TwoDPhysicsMotor_Ground : MonoBehaviour
{
    public float speed = 7.5f;
    public float acceleration = 0.1f;
    public float braking = 0.3f;
    public float rotationSpeed = 500f;

    public float inputMoveDirection { get; set; }
    public float inputFacingDirection { get; set; }

    public float relativeGroundVelocity { get; private set; }
    public float weightForce { get; private set; }

    private TwoDPhysicsMotor _motor;
    private GroundSensor _groundSensor;
    private Rigidbody _rigidbody;

    private void Awake()
    {
        // You have to enable state physics manually
        enabled = false;

        _motor = GetComponent<TwoDPhysicsMotor>();
        _groundSensor = gameObject.GetOrSpawnComponent<GroundSensor>();

        _rigidbody = rigidbody;
    }

    public void UpdatePhysics()
    {
        // Horizontal movement
        #region horizontal
        // Get target velocity.
        var groundForceModifier = (_groundSensor.groundNormal.x * speed) * 0.5f; // slope resistance
        if (inputMoveDirection == 0f)
            groundForceModifier = 0f; // don't apply slope resistance if we are not moving

        // Rotating the normal by -90 about z gives the slope tangent, whose x is input × speed ×
        // normal.y. With normal (0.5, 0.866) and speed 7.5, input 1 gives 6.5 + 1.875 = 8.37 and
        // input -1 gives -6.5 + 1.875 = -4.62, so the resistance term slows uphill motion and
        // speeds downhill motion.
        var targetVelocity = ((Quaternion.Euler(0, 0, -90f) * (inputMoveDirection * speed * _groundSensor.groundNormal)).x + groundForceModifier);


        // Get ground relative velocity.
        if (_groundSensor.affectedRigidbody)
        {
            float groundVelocity = _groundSensor.affectedRigidbody.GetPointVelocity(transform.position).x;
            relativeGroundVelocity = _rigidbody.velocity.x - groundVelocity;
        }
        else
        {
            relativeGroundVelocity = _rigidbody.velocity.x;
        }

        // Move towards target velocity.
        if (relativeGroundVelocity > 0f && inputMoveDirection < 0f || relativeGroundVelocity < 0f && inputMoveDirection > 0f)
        {
            targetVelocity = Mathf.MoveTowards(relativeGroundVelocity, targetVelocity, braking);
        }
        else
        {
            targetVelocity = Mathf.MoveTowards(relativeGroundVelocity, targetVelocity, acceleration);
        }

        // The target is in the platform's frame, so the platform's point velocity is added back
        // before comparing with world velocity.
        float velocity = _groundSensor.affectedRigidbody == null ? targetVelocity : (targetVelocity + _groundSensor.affectedRigidbody.GetPointVelocity(transform.position).x);

        // Apply velocity
        float velocityChange = velocity - _rigidbody.velocity.x;
        var force = new Vector3(velocityChange, 0, 0);

        // Update character's physics.
        _rigidbody.AddForce(force, ForceMode.VelocityChange);

        #endregion

        // Gravity force
        _rigidbody.AddForce(0f, -_motor.gravity, 0f, ForceMode.Acceleration);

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

        // Same rule as the air motor: turns of more than 120 degrees go by way of yaw 0.
        if (Quaternion.Angle(_motor.childTransform.rotation, targetRotation) > 120f)
        {
            _motor.childTransform.rotation = Quaternion.RotateTowards(_motor.childTransform.rotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * rotationSpeed);
        }
        else
        {
            _motor.childTransform.rotation = Quaternion.RotateTowards(_motor.childTransform.rotation, targetRotation, Time.deltaTime * rotationSpeed);
        }
        #endregion

        #region ground stick physics

        // Sticking to the ground
        if (_groundSensor.isGrounded)
        {
            float compression = transform.position.y + _motor.stepUpHeight + 0.1f - _groundSensor.groundPoint.y - _motor.springPreLoad;
            // Simplifies to groundPoint.y - position.y - 0.1 + springPreLoad. With preload 0.2,
            // the spring pushes up while the body is less than 0.1 above the ground point and
            // pulls down when it is higher.
            float springDisplacement = _motor.stepUpHeight - compression;
            // Only upward force is capped at springForceMax; the downward pull has no limit.
            var limitedForce = Mathf.Min(_motor.springForceMax, springDisplacement * _motor.springForce);

            _rigidbody.AddForce(0f, limitedForce, 0f, ForceMode.Force);
            _rigidbody.AddForce(0f, _motor.springDamping * -rigidbody.velocity.y, 0f, ForceMode.Force);

            // Published as the negative of the spring force, with damping left out.
            weightForce = -limitedForce;

            if (_groundSensor.affectedRigidbody)
            {
                _groundSensor.affectedRigidbody.AddForceAtPosition(new Vector3(0f, -limitedForce, 0f), _groundSensor.groundPoint);
                _groundSensor.affectedRigidbody.AddForceAtPosition(new Vector3(0f, _motor.springDamping * rigidbody.velocity.y, 0f), _groundSensor.groundPoint);
            }
        }
        #endregion
    }
}
