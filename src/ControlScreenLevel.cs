/*
 * Shows a control screen: it spawns the optional UI, fades in, hides the cursor, starts the music
 * and waits for a tap, which ends the level.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Game/Control Screen Level")]
public class ControlScreenLevel : Level
{
	public GameObject uiPrefab;

	WaitForScreenTap _waitForScreenTap;

	protected override void Start()
	{
		if (uiPrefab)
		{
			Instantiate(uiPrefab);
		}

		Fader.instance.FadeIn();

        Screen.showCursor = false;

		if (levelMusic)
		{
			Game.CrossFade(levelMusic, Fader.instance.fadeInTime);
		}
		else
		{
			Debug.LogWarning("Eerily quiet level detected. You should probably assign an audioclip to the level");
		}

		_waitForScreenTap = gameObject.GetOrSpawnComponent<WaitForScreenTap>();
		_waitForScreenTap.Completed += OnTap;
		_waitForScreenTap.waitForever = true;
		_waitForScreenTap.Play();
	}

	void OnDestroy()
	{
		// Removing the handler on destroy drops the waiter's reference to this level.
		if (_waitForScreenTap)
		{
			_waitForScreenTap.Completed -= OnTap;
		}
	}

	void OnTap()
	{
		LevelEnded();
	}
}
