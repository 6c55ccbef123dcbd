using UnityEngine;

/// <summary>
/// The 2D Spring Motor is the base component for character movements and physics.
/// It only contains a character collider and rigidbody, as well as character related components.
/// Specific physics are added and removed in other components that handle air, ground, sliding.
/// </summary>
[AddComponentMenu("Scripts/Characters/Motors/2D Spring Motor")]
public class TwoDPhysicsMotor : MonoBehaviour
{
    public LayerMask levelCollisionLayer;
    public LayerMask levelCollisionNoDynamicsLayer;
    public Transform childTransform;
    public CollisionDetectionMode collisionDetectionMode;

    public float characterHeight = 2f;
    public float characterWidth = .5f;
    public float characterSkinWidth = 0.05f;
    public float maxSlopeAngle = 35f;
    public float maxGroundAngle = 50f;

    public float gravity = 10f;

    public float stepUpHeight = .25f;
    public float stepDownHeight = .25f;

    public float airRayCastFudge = .1f;

    public float characterMass = 75f;
    public float springForce = 1f;
    public float springForceMax = 6000f;
    public float springPreLoad = .2f;
    public float springDamping = .25f;

    public float standingFriction = 20f;

    public float headClearance = .1f;

    public float sensorTolerance = .2f;

    private BoxCollider _box;
    private Rigidbody _rigidbody;

    public Vector3 facingVector
    {
        get { return childTransform.rotation.RoundToLeftOrRightVector(); }
    }

    public Quaternion facingQuaternion
    {
        get { return childTransform.rotation.RoundToLeftOrRight(); }
    }

    private void Awake()
    {
        // Characters live on the z = 0 plane; the rigidbody also freezes z, so the start position
        // must already sit on that plane.
        transform.position = transform.position.SetZ(0f);

        // Add rigidbody component.
        _rigidbody = gameObject.GetOrSpawnComponent<Rigidbody>();

        _rigidbody.mass = characterMass;
        // Gravity is applied by whichever state component is active, using the gravity field, so
        // the built-in gravity stays off.
        _rigidbody.useGravity = false;
        _rigidbody.isKinematic = false;
        _rigidbody.collisionDetectionMode = collisionDetectionMode;
        _rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        // Rotation is frozen on the body; facing is shown by turning childTransform instead.
        _rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
        _rigidbody.freezeRotation = true;

        // Get or add box collider
        _box = collider as BoxCollider;
        if (!_box) _box = gameObject.AddComponent<BoxCollider>();

        UpdateCollision();

        if (!childTransform)
            childTransform = GetComponentInChildren<MeshSpawner>().transform;
    }

    /// <summary>
    /// Call again after changing height, width or stepUpHeight at runtime, since the collider is
    /// sized only from these fields.
    /// </summary>
    public void UpdateCollision()
    {
        // Setup box collider.
        _box.size = new Vector3(characterWidth, characterHeight - stepUpHeight, characterWidth);
        // The box starts stepUpHeight above the pivot, leaving a gap under it that the ground
        // spring holds up. With height 2 and step 0.25, size.y is 1.75 and center.y is 1.125.
        _box.center = new Vector3(0f, _box.size.y / 2 + stepUpHeight, 0f); ;
    }
}
