using System;
using UnityEngine;

/// <summary>
/// Passes this object's trigger messages on as events, for scripts on other objects.
/// </summary>
[AddComponentMenu("Scripts/Triggers/Trigger Event")]
public class TriggerEvent : MonoBehaviour
{
	public event Action<Collider> OnTriggerEnterEvent;
	public event Action<Collider> OnTriggerExitEvent;

	void OnTriggerEnter(Collider other)
	{
		if (OnTriggerEnterEvent != null) OnTriggerEnterEvent(other);
	}

	void OnTriggerExit(Collider other)
	{
		if (OnTriggerExitEvent != null) OnTriggerExitEvent(other);
	}
}
