using UnityEngine;

/// <summary>
/// Spins this object by rotationPerUnitSpeed degrees a second for each unit of targetRigidbody's
/// speed.
/// </summary>
[AddComponentMenu("Scripts/Effects/Rotate Driven By Speed")]
public class RotateDrivenBySpeed : MonoBehaviour
{
	public Rigidbody targetRigidbody;
	public Vector3 rotationPerUnitSpeed = new Vector3(0f, 0f, 90f);

	void Update()
	{
		if (targetRigidbody)
			transform.Rotate(rotationPerUnitSpeed * (targetRigidbody.velocity.magnitude * Time.deltaTime), Space.Self);
	}
}
