using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Pauser")]
public class CutscenePauser : MonoBehaviour 
{
	//called from the usequencer to pause it until the user taps the screen
	public void WaitForScreenTap( WellFired.USSequencer sequence, float maxPauseTime )
	{
		// Runs on this component, so disabling or destroying it stops the wait and the sequence
		// stays paused.
		StartCoroutine(PauseCoroutine( sequence, maxPauseTime ));
	}
	
	IEnumerator PauseCoroutine( WellFired.USSequencer sequence, float maxPauseTime )
	{
		sequence.Pause();
		// Resumes after a tap or after maxPauseTime, whichever the helper ends on.
		yield return StartCoroutine(UnityExtensions.WaitForScreenTap( maxPauseTime ));
		
		sequence.Play();
	}
}
