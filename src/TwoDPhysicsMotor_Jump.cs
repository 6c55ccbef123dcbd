/*
 * Turns jump, bounce and cancel requests into flags that the next FixedUpdate applies in a fixed
 * order: cancel window update, jump, straight-up bounce, bounce, cancel. A jump opens a cancel
 * window that closes once vertical velocity turns negative, and StopJumping counts only inside
 * that window.
 */
using UnityEngine;

/// <summary>
/// Jump physics for the 2D spring motor.
/// </summary>

[AddComponentMenu("Scripts/Characters/Motors/2D Spring Motor Jump")]
public class TwoDPhysicsMotor_Jump : MonoBehaviour
{
    public float jumpForce = 6.5f;
    public float jumpCancelForceMultiplier = 0.5f;
    public float useSurfaceNormal = 1f;
    public float minimumJumpTime = .1f;
    public float lockedAirAcceleration = 0.01f;
    public float kickOffForceMultiplier = .25f;

    private bool _hasCalledJump;
    private bool _hasCalledBounceStraightUp;
    private bool _hasCalledBounce;
    private bool _hasCalledStopJumping;

    private bool _isJumpCancellable;

    private TwoDPhysicsMotor _motor;
    private GroundSensor _groundSensor;
    private Rigidbody _rigidbody;

    private Vector3 _externalForce = Vector3.zero;

    private void Awake()
    {
        _motor = GetComponent<TwoDPhysicsMotor>();
        _groundSensor = GetComponent<GroundSensor>();
        _rigidbody = rigidbody;
    }

    public void Jump()
    {
        _hasCalledJump = true;
    }

    public void BounceStraightUp(Vector3 force)
    {
        _hasCalledBounceStraightUp = true;
        // Bounce and BounceStraightUp share _externalForce, so if both are called before one step,
        // both use the later value.
        _externalForce = force;
    }

    public void Bounce(Vector3 force)
    {
        _hasCalledBounce = true;
        _externalForce = force;
    }

    public void StopJumping()
    {
        if (_isJumpCancellable)
        {
            _hasCalledStopJumping = true;
        }
    }

    private void FixedUpdate()
    {
        if (_isJumpCancellable)
        {
            _isJumpCancellable = _rigidbody.velocity.y < 0f ? false : true;
            _hasCalledStopJumping = _hasCalledStopJumping && _isJumpCancellable;
        }

        if (_hasCalledJump)
        {
            _isJumpCancellable = true;
            _hasCalledJump = false;

            float velocityChange = jumpForce - _rigidbody.velocity.y;

            // Above 1 unit/s horizontally, the jump leans toward the ground normal by
            // useSurfaceNormal. A Lerp between two unit vectors can be shorter than 1, which
            // scales the applied change down.
            var mixedJumpProjection = Mathf.Abs(_rigidbody.velocity.x) > 1f ? Vector3.Lerp(Vector3.up, _groundSensor.groundNormal, useSurfaceNormal) : Vector3.up;

            if (_groundSensor.groundNormal != Vector3.up)
            {
                if (Mathf.Abs(rigidbody.velocity.x) > 0)
                {
                    // On a slope this term is -x × normal.x × 0.5: with x at 4 and normal.x at
                    // 0.5, 1 is taken off a 6.5 change.
                    float groundVelocityChange = -_rigidbody.velocity.x * _groundSensor.groundNormal.x * 0.5f;
                    velocityChange += groundVelocityChange;
                }
            }

            rigidbody.AddForce(velocityChange * mixedJumpProjection, ForceMode.VelocityChange);

            if (_groundSensor.affectedRigidbody)
            {
                // Reaction impulse on the ground rigidbody, scaled by character mass and
                // kickOffForceMultiplier.
                _groundSensor.affectedRigidbody.AddForceAtPosition(velocityChange * -mixedJumpProjection * _motor.characterMass * kickOffForceMultiplier, _groundSensor.groundPoint, ForceMode.Impulse);
            }
        }

        if (_hasCalledBounceStraightUp)
        {
            _hasCalledBounceStraightUp = false;
            // Replaces only the vertical velocity with the requested y.
            var force = new Vector3(0f, _externalForce.y - _rigidbody.velocity.y, 0f);
            _rigidbody.AddForce(force, ForceMode.VelocityChange);
        }

        if (_hasCalledBounce)
        {
            _hasCalledBounce = false;
            // Replaces the full velocity with the requested one.
            var force = _externalForce - _rigidbody.velocity;
            _rigidbody.AddForce(force, ForceMode.VelocityChange);
        }

        if (_hasCalledStopJumping)
        {
            _hasCalledStopJumping = false;
            _isJumpCancellable = false;
            // Removes a fraction of vertical speed: 4 with a multiplier of 0.5 leaves 2.
            _rigidbody.AddForce(0f, -rigidbody.velocity.y * jumpCancelForceMultiplier, 0f, ForceMode.VelocityChange);
        }
    }
}
