using UnityEngine;

/// <summary>
/// Seek physics for the 2D spring motor.
/// A generic class for making the character seek a certain point over time.
/// </summary>
[AddComponentMenu("Scripts/Characters/Motors/2D Spring Motor Seeking Physics")]
public class TwoDPhysicsMotor_Seeking : MonoBehaviour
{
    public float speed = 7f;
    public float acceleration = 1f;
    public Vector3 target { get; set; }
    public Vector3 sendDamgePosition { get; set; }
    public Vector3 velocity { get; set; }

    private Rigidbody _rigidbody;

    private void Awake()
    {
        _rigidbody = rigidbody;
    }

    public void UpdatePhysics()
    {
        // Reaches velocity in a single step; speed, acceleration and target are not read here.
        var force = velocity - _rigidbody.velocity;

        _rigidbody.AddForce(force, ForceMode.VelocityChange);
    }
}
