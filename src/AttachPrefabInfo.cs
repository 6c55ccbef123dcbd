/*
 * Serializable holder of a prefab, a name and position and rotation offsets.
 */
using UnityEngine;
using System;

[Serializable]
public class AttachPrefabInfo {
	public GameObject prefabToAttach;
	public string attachToName;
	public Vector3 positionOffset;
	public Vector3 rotationOffset;
}
