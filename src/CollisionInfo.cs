/*
 * Serializable description of one collision volume: target bone, shape (box by default), centre,
 * size and layer.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CollisionInfo {
    public string boneToAttach;

    public CollisionType collisionType = CollisionType.box;

    public Vector3 centre = Vector3.zero;
    public Vector3 size = Vector3.one;

    public LayerMask layer;
}
