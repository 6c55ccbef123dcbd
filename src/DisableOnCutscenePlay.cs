/*
 * Switches off every MonoBehaviour and Collider under this object while a level cutscene plays,
 * and restores them afterwards. Start caches the components and subscribes to GamePlayLevel's
 * events, and OnDestroy unsubscribes. Components added after Start are not covered.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Cutscenes/Deactivate on Play Cutscene")]
public class DisableOnCutscenePlay : MonoBehaviour
{
	MonoBehaviour[] _behaviours;
	Collider[] _colliders;
	// What OnCutSceneStart switched off, so OnCutsceneEnd leaves what was already off alone.
	List<Component> _switchedOff = new List<Component>();
	// Use this for initialization
	void Start () 
	{
		// This also returns this component itself. Its handlers still run when it is disabled,
		// because event delegates ignore the enabled flag.
		_behaviours = GetComponentsInChildren<MonoBehaviour>();
		_colliders = GetComponentsInChildren<Collider>();
		
		GamePlayLevel.instance.CutsceneStarted += OnCutSceneStart;
		GamePlayLevel.instance.CutsceneEnded += OnCutsceneEnd;
	}
	
	void OnDestroy()
	{
		// The check skips unsubscribing when the level object is already gone.
		if( GamePlayLevel.instance )
		{
			GamePlayLevel.instance.CutsceneStarted -= OnCutSceneStart;
			GamePlayLevel.instance.CutsceneEnded -= OnCutsceneEnd;
		}
	}
	
	void OnCutSceneStart()
	{
		foreach(MonoBehaviour b in _behaviours)
			if(b.enabled) { _switchedOff.Add(b); b.enabled = false; }
		foreach(Collider c in _colliders)
			if(c.enabled) { _switchedOff.Add(c); c.enabled = false; }
	}
	
	void OnCutsceneEnd()
	{
		foreach(MonoBehaviour b in _behaviours)
			if(_switchedOff.Contains(b)) b.enabled = true;
		foreach(Collider c in _colliders)
			if(_switchedOff.Contains(c)) c.enabled = true;
		// The list is cleared so the next cutscene records afresh.
		_switchedOff.Clear();
	}
}
