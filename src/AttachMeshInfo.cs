using UnityEngine;

/// <summary>
/// Helper class for storing the mesh to attach, along what skeleton (attachFromName), 
/// what bone to attach it to (attachToName) 
/// with position and rotation offsets.
/// </summary>
[System.Serializable]
public class AttachMeshInfo {
	/// <summary>
	/// The offsets are applied at the attach bone named by attachToName.
	/// </summary>
	public GameObject prefabToAttach;
	public string attachFromName;
	public string attachToName;
	public Vector3 positionOffset;
	public Vector3 rotationOffset;
}
