/*
 * Plays a cutscene when the front-end level raises StartedCutscene, taking the first sequencer in
 * its children when none is assigned. Start expects Level.instance to be a FrontEndLevel, and the
 * handler is removed on destroy.
 */
using UnityEngine;
using WellFired;

[AddComponentMenu("Scripts/EventHandlers/FrontEndLevel/Play Cutscene On StartedCutscene")]
public class PlayCutsceneOnStartedCutscene : MonoBehaviour
{
	public USSequencer cutsceneToPlay;

	FrontEndLevel _frontEndLevel;

	void Start()
	{
		_frontEndLevel = Level.instance as FrontEndLevel;
		_frontEndLevel.StartedCutscene += OnCutsceneStart;
		if (!cutsceneToPlay)
		{
			cutsceneToPlay = GetComponentInChildren<USSequencer>();
		}
	}

	void OnDestroy()
	{
		if (_frontEndLevel)
		{
			_frontEndLevel.StartedCutscene -= OnCutsceneStart;
		}
	}

	void OnCutsceneStart()
	{
		if (cutsceneToPlay)
		{
			cutsceneToPlay.Play();
		}
	}
}
