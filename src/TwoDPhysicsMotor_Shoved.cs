using UnityEngine;

/// <summary>
/// Shoved physics for the 2D spring motor.
/// USed in conjunction with shoved movement to shove cahracters away.
/// </summary>
[AddComponentMenu("Scripts/Characters/Motors/2D Spring Motor Shoved")]
public class TwoDPhysicsMotor_Shoved : MonoBehaviour
{
    private Rigidbody _rigidbody;

    private void Awake()
    {
        _rigidbody = gameObject.GetOrSpawnComponent<Rigidbody>();
    }

    public void Shoved(float damage, Vector3 direction)
    {
        // Replaces the velocity with direction scaled by damage, so larger damage throws the
        // character further.
        var force = (direction * damage) - _rigidbody.velocity;

        _rigidbody.AddForce(force, ForceMode.VelocityChange);
    }
}
