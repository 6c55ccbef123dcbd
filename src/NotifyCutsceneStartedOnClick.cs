/*
 * On an OnClick message, reports a started cutscene to the current level if it is a FrontEndLevel.
 */
using UnityEngine;

[AddComponentMenu("Scripts/EventHandlers/FrontEndLevel/Notify CutsceneStarted on Click")]
public class NotifyCutsceneStartedOnClick : MonoBehaviour
{
	void OnClick()
	{
		var frontEndLevel = Level.instance as FrontEndLevel;
		if (frontEndLevel)
		{
			frontEndLevel.NotifyCutsceneStarted();
		}
	}
}
