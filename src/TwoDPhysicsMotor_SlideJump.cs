/*
 * Buffers a slide jump and applies it in the next FixedUpdate, reusing the jump motor's jumpForce.
 * isStartingJump stays true until that step.
 */
using UnityEngine;

/// <summary>
/// Sliding jump physics for the 2D motor.
/// </summary>
[AddComponentMenu("Scripts/Characters/Motors/2D Spring Motor Slide Jump")]
public class TwoDPhysicsMotor_SlideJump : MonoBehaviour
{
    public float minimumJumpTime = .1f;

    public bool isStartingJump { get; private set; }

    private bool _hasCalledJump;

    private TwoDPhysicsMotor _motor;
    private TwoDPhysicsMotor_Jump _jumpMotor;
    private GroundSensor _groundSensor;

    private void Awake()
    {
        _motor = GetComponent<TwoDPhysicsMotor>();
        _groundSensor = GetComponent<GroundSensor>();
        _jumpMotor = GetComponent<TwoDPhysicsMotor_Jump>();

        isStartingJump = false;
    }

    public void Jump()
    {
        _hasCalledJump = true;
        isStartingJump = true;

    }

    private void FixedUpdate()
    {
        if (_hasCalledJump)
        {
            _hasCalledJump = false;
            isStartingJump = false;

            float velocityChange = _jumpMotor.jumpForce - rigidbody.velocity.y;

            float slopeResistance = -rigidbody.velocity.x * _groundSensor.groundNormal.x * 0.5f;

            velocityChange += slopeResistance;

            // The jump goes along the ground normal and keeps half the horizontal speed. Normal
            // (0.5, 0.866), jumpForce 6.5 and x at 8 give (7.25, 5.63), which then replaces the
            // whole velocity.
            var jumpForce = _jumpMotor.jumpForce * _groundSensor.groundNormal + (Vector3.right * rigidbody.velocity.x * 0.5f);


            var force = jumpForce - rigidbody.velocity;

            rigidbody.AddForce(force, ForceMode.VelocityChange);

            if (_groundSensor.affectedRigidbody)
            {
                // Opposite impulse on the rigidbody underfoot, scaled by character mass alone.
                _groundSensor.affectedRigidbody.AddForceAtPosition(-force * _motor.characterMass, _groundSensor.groundPoint, ForceMode.Impulse);
            }
        }
    }
}
