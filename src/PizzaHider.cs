/*
 * Finds two skinned meshes among the children by name and toggles which one is visible, so that
 * the pizza shows either at the pelvis or in the hands. Start does the lookup, and the switch
 * methods assume both meshes were found.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Player/Pizza Hider")]
public class PizzaHider : MonoBehaviour 
{
	public string pelvisPizzaMeshName;
	public string handsPizzaMeshName;

	private SkinnedMeshRenderer _pelvisPizzaMesh;
	private SkinnedMeshRenderer _handsPizzaMesh;

	public bool startWithPelvisPizza = true;

	// Use this for initialization
	void Start () 
	{
		var skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();

		foreach(var skinnedMeshRenderer in skinnedMeshRenderers)
		{
			// If several renderers share a name, the last one found wins.
			if(skinnedMeshRenderer.name == pelvisPizzaMeshName)
				_pelvisPizzaMesh = skinnedMeshRenderer;

			if(skinnedMeshRenderer.name == handsPizzaMeshName)
				_handsPizzaMesh = skinnedMeshRenderer;
		}

		if(!_pelvisPizzaMesh || !_handsPizzaMesh)
			Debug.LogWarning("Pizza hider has not found some important pizza pieces.");

		// When startWithPelvisPizza is false, both meshes keep whatever enabled state they already
		// had.
		if(startWithPelvisPizza)
			SwitchFromHandsToPelvis();
	}

	public void SwitchFromPelvisToHands()
	{
		_pelvisPizzaMesh.enabled = false;
		_handsPizzaMesh.enabled = true;
	}

	public void SwitchFromHandsToPelvis()
	{
		_handsPizzaMesh.enabled = false;
		_pelvisPizzaMesh.enabled = true;
	}

	/// <summary>
	/// This hides the hands mesh without showing the pelvis one, so neither pizza is visible
	/// afterwards.
	/// </summary>
	public void HandOverPizza()
	{
		_handsPizzaMesh.enabled = false;
	}
}
