/*
 * Queues a wall jump only while the wall sensor reports contact. The next FixedUpdate replaces the
 * velocity with jumpForce aimed up and away from the facing side. References are fetched in Start.
 */
using UnityEngine;

/// <summary>
/// Wall jump physics for the 2D motor.
/// </summary>
[AddComponentMenu("Scripts/Characters/Motors/2D Spring Motor Wall Jump")]
public class TwoDPhysicsMotor_WallJump : MonoBehaviour
{
    public float jumpForceVerticalMultiplier = 1f;
    public float jumpForceHorizontalMultiplier = 1f;

    private TwoDPhysicsMotor _motor;
    private TwoDPhysicsMotor_Jump _jumpMotor;
    private WallSensor _wallSensor;
    private Rigidbody _rigidbody;
    private bool _hasCalledWallJump;

    private void Start()
    {
        _motor = GetComponent<TwoDPhysicsMotor>();
        _jumpMotor = GetComponent<TwoDPhysicsMotor_Jump>();
        _wallSensor = GetComponent<WallSensor>();
        _rigidbody = rigidbody;
    }

    public void WallJump()
    {
        if (_wallSensor.isTouchingWall)
        {
            _hasCalledWallJump = true;
        }
    }

    private void FixedUpdate()
    {
        if (_hasCalledWallJump)
        {
            _hasCalledWallJump = false;

            // A facing vector of (1, 0, 0), with jumpForce 6.5 and both multipliers at 1, gives
            // (-6.5, 6.5, 0).
            Vector3 velocityDirection = _jumpMotor.jumpForce * ((Vector3.up * jumpForceVerticalMultiplier) - _motor.childTransform.localRotation.RoundToLeftOrRightVector() * jumpForceHorizontalMultiplier);

            Vector3 force = velocityDirection - _rigidbody.velocity;

            _rigidbody.AddForce(force, ForceMode.VelocityChange);
        }
    }
}
