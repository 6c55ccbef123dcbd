/*
 * Serializable settings pairing a bone name, collision shape, layer, centre and size with damage,
 * force and knock-down values.
 */
using UnityEngine;
using System;

[Serializable]
public class SendDamageCollisionInfo {
	public string boneToAttach;
	public CollisionType collisionType = CollisionType.box;
	public LayerMask layer;
	public Vector3 centre = Vector3.zero;
	public Vector3 size = Vector3.one;
	public float damage;
	public float force;
	public bool knockDown;

}
