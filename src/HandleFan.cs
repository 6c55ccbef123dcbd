/*
 * Stores the strength from the latest EnterFan call, then tells EnteredFan subscribers whether the
 * character is entering, so they can read fanStrength.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Handle Fan")]
public class HandleFan : MonoBehaviour
{
	public event Action<bool> EnteredFan;

	public float fanStrength { get; private set; }

	public float fanAcceleration = 0.5f;

	public void EnterFan (bool isEntering, float fanStrength)
	{
		this.fanStrength = fanStrength;
		
		if (EnteredFan != null) {
			EnteredFan (isEntering);
		}
	}
}
