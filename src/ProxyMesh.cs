/*
 * In the editor and outside play mode, draws the assigned object's mesh with its material's first
 * pass at this object's position, rotation and scale.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Proxy Mesh")]
[ExecuteInEditMode]
public class ProxyMesh : MonoBehaviour {
	public Transform proxyMesh;
	Mesh _proxyMesh;
	Material _material;
	void OnDrawGizmos() {
		if (!Application.isPlaying && proxyMesh) {
			_proxyMesh = proxyMesh.GetComponent<MeshFilter>().sharedMesh;
			_material = proxyMesh.renderer.sharedMaterial;
			_material.SetPass(0);
			Graphics.DrawMeshNow(_proxyMesh, Matrix4x4.TRS(transform.position, transform.rotation, transform.localScale));
		}
	}
}
