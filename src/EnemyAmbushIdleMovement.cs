/*
 * Holds an ambushing enemy in a looping idle pose. StartState caches the clip name and the
 * optional ActivateWhenNearPlayer component, EnterState plays the clip and subscribes to that
 * component's Activated event, and ExitState removes the subscription.
 */
using UnityEngine;
using System.Collections;//For IEnumerator
using System.Collections.Generic;//For List
using System;//For Action

[AddComponentMenu("Scripts/Characters/Movement/Enemy Ambush Idle Movement")]
public class EnemyAmbushIdleMovement : MovementState
{
	public AnimationClip AmbushIdleAnim;
	
	private string _ambushIdleAnimName;
	
	private ActivateWhenNearPlayer _activateWhenNearPlayer;
	
	public override void StartState()
	{
		base.StartState();
		
		_ambushIdleAnimName = AmbushIdleAnim.name;
		_animation[_ambushIdleAnimName].layer = 2;
		
		_activateWhenNearPlayer = GetComponent<ActivateWhenNearPlayer>();
	}

	public override void EnterState()
	{
		_animation.Play(_ambushIdleAnimName);
		
		// The component is optional, so both subscribing here and unsubscribing in ExitState are
		// skipped when GetComponent found none.
		if(_activateWhenNearPlayer)
		{
			_activateWhenNearPlayer.Activated += OnActivated;
		}
	}
	
	void OnActivated()
	{
		_animation.Play(_ambushIdleAnimName);
	}
	
	public override void ExitState()
	{
		if(_activateWhenNearPlayer)
		{
			_activateWhenNearPlayer.Activated -= OnActivated;
		}
	}
}
