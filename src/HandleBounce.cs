using System;
using UnityEngine;

/// <summary>
/// Receives bounces (from pads, springs or attacks) and passes them to the current movement state.
/// </summary>
[AddComponentMenu("Scripts/Characters/Handle Bounce")]
public class HandleBounce : MonoBehaviour
{
	/// <summary>
	/// The bounce velocity, and whether only its vertical part replaces the character's.
	/// </summary>
	public event Action<Vector3, bool> Bounced;

	/// <summary>
	/// How long air steering stays locked after a directional bounce.
	/// </summary>
	public float lockAccelerationTime = 0.5f;

	public void Bounce(Vector3 force, bool isStraightUp)
	{
		if (Bounced != null) Bounced(force, isStraightUp);
	}
}
