/*
 * A patrol state whose Start and Update are empty, so it adds no behaviour.
 */
using UnityEngine;

public class EnemyTripperPatrolState : EnemyState
{
	public EnemyTripperPatrolState ()
	{
	}
	
	void Start()
	{
	}
	
	void Update()
	{
	}
}
