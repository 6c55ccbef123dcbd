/*
 * Moves the character to a destination and sets the mesh child's rotation, optionally clearing
 * linear and angular velocity. It also asks a child MeshSpawner, if present, to reset attached
 * mesh velocities.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Teleport")]
public class Teleport : MonoBehaviour
{
	private Rigidbody _rigidbody;
	private Transform _transform;
	private MeshSpawner _meshSpawner;
	private Transform _meshTransform;
	
	void Awake()
	{
		_rigidbody = gameObject.GetOrSpawnComponent<Rigidbody>();
		_transform = transform;
	}

	void Start()
	{
        _meshSpawner = GetComponentInChildren<MeshSpawner>();
		// The rotation target is the motor's child transform, not the root, and ToDestination
		// needs Start to have run.
		_meshTransform = GetComponent<TwoDPhysicsMotor>().childTransform;
	}

	public void ToDestination(Vector3 destination, Quaternion rotation, bool zeroVelocity)
	{
		// The body is kinematic only while the position is written and becomes dynamic again right
		// after.
		_rigidbody.isKinematic = true;
		_transform.position = destination;
		_rigidbody.isKinematic = false;

		_meshTransform.rotation = rotation;

		if(zeroVelocity)
		{
			_rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;
		}

        if(_meshSpawner)
        {
            _meshSpawner.ResetAttachMeshVelocities();
        }
	}
}
