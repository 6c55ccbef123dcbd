/*
 * Value type carrying one hit: the damage amount, push force and direction, the point of impact,
 * and whether it knocks the target down.
 */
using UnityEngine;

public struct DamageInfo
{
	public float damage;
	
	public float force;
	public Vector3 direction;
	public Vector3 location;
	public bool knockDown;

	public DamageInfo(float damage, float force, Vector3 direction, Vector3 location, bool knockDown)
	{
		this.damage = damage;
		this.force = force;
		this.direction = direction;
		this.location = location;
		this.knockDown = knockDown;
	}
}
