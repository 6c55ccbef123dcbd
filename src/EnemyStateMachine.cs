/*
 * Holds the patrol and chase regions and the jeering distance that enemy states read through their
 * state machine.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Enemies/Enemy State Machine")]
public class EnemyStateMachine : StateMachine 
{	
	public Region patrolRegion;
	public Region chaseRegion;
	
	public float maxJeeringDistance = 10.0f;
	
	public EnemyStateMachine ()
	{
		
	}
}
