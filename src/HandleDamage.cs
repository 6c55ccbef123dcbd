/*
 * Forwards damage to TookDamage subscribers only while isTargetable holds; damage arriving with no
 * subscribers is dropped.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Handle Damage")]
public class HandleDamage : MonoBehaviour
{
	public event Action<DamageInfo> TookDamage;

	public Transform cachedTransform { get; private set; }

	public float targetHeight = 1.5f;

	public bool isTargetable {
		get;
		set;
	}

	void Awake ()
	{
		cachedTransform = transform;
		
		// Targets start targetable until something clears the flag.
		isTargetable = true;
	}

	public void Damage (DamageInfo damageInfo)
	{
		if (isTargetable && TookDamage != null) {
			TookDamage (damageInfo);
		}
	}
}
