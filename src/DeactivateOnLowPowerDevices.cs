/*
 * Switches its whole GameObject off in Awake whenever Game.isLowPowerDevice is set.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Effects/Deactivate on Low Power Devices")]
public class DeactivateOnLowPowerDevices : MonoBehaviour
{
	public bool applyToChildren = true;
	
	void Awake()
	{
		if(Game.isLowPowerDevice)
		{
			gameObject.SetActive(false);
		}
	}
}
