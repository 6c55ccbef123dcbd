/*
 * Deactivates its own GameObject when the front-end level raises StartedCutscene. Start expects
 * Level.instance to be a FrontEndLevel, and the handler is removed on destroy.
 */
using UnityEngine;

[AddComponentMenu("Scripts/EventHandlers/Deactivate OnStartedCutscene")]
public class DeactivateOnStartedCutscene : MonoBehaviour
{
    FrontEndLevel _frontEndLevel;
    void Start()
	{
		_frontEndLevel = Level.instance as FrontEndLevel;
		_frontEndLevel.StartedCutscene += OnCutsceneStart;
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
        gameObject.SetActive(false);
    }
}
