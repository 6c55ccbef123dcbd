/*
 * Pushes the inspector's overbright, fog distance and fog colour values to global shader
 * properties every frame, in edit mode too, so every material sees them live.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GlobalShaderVariables : MonoBehaviour {
	public float _OverBrightApature;
	public float _OverBright;
		
	public Color _NearCol;
	public Color _FarCol;
	
	public float _FogNear = 10;
	public float _FogMid = 50;
	public float _FogFar = 100;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		Shader.SetGlobalFloat("_OverBrightApature", _OverBrightApature);
		Shader.SetGlobalFloat("_OverBright", _OverBright);
		Shader.SetGlobalFloat("_FogNear", _FogNear);
		Shader.SetGlobalFloat("_FogMid", _FogMid);
		Shader.SetGlobalFloat("_FogFar", _FogFar);

		Color nCol = _NearCol;
		Color fCol = _FarCol;
				
		// Alpha is sent inverted. For example, an inspector alpha of 0.25 reaches shaders as 0.75.
		nCol.a = 1f - nCol.a;
		fCol.a = 1f - fCol.a;
		
		Shader.SetGlobalColor("_NearCol", nCol);
		Shader.SetGlobalColor("_FarCol", fCol);
	}
}
