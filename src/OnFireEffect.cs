/*
 * Spawns a trail effect as a child at positionOffset and fades the tint of its trails in when
 * SelfEsteem raises CaughtOnFire, and out again on LostHerFire. Awake needs a SelfEsteem on the
 * same object. Update reads the current tint of the first trail material and moves all of them
 * toward the target colour.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Player/On Fire Effect")]
public class OnFireEffect : MonoBehaviour 
{
	public GameObject OnFireEffectPrefab;

	public Vector3 positionOffset;

	private GameObject _OnFireEffectParent;
	private SelfEsteem _selfEsteem;
	private TrailRenderer[] _trailrenderers;
	private Material[] _trailMaterials;
	private Color _tweenToColour;
	private Color _originalColor;

	void Awake() 
	{
		_OnFireEffectParent = Instantiate(OnFireEffectPrefab) as GameObject;
		_OnFireEffectParent.transform.parent = transform;
		_OnFireEffectParent.transform.localPosition = positionOffset;
		_selfEsteem = GetComponent<SelfEsteem>();

		_selfEsteem.LostHerFire += OnLoseFire;
		_selfEsteem.CaughtOnFire += OnCatchFire;

		_trailrenderers = _OnFireEffectParent.GetComponentsInChildren<TrailRenderer>();
		_trailMaterials = new Material[_trailrenderers.Length];

		for (int i = 0; i < _trailrenderers.Length; i++)
		{
			// Using .material gives each renderer its own material instance. _originalColor is
			// overwritten on each pass, so the last trail's colour becomes the shared target.
			_trailMaterials[i] = _trailrenderers[i].material;
			_originalColor = _trailMaterials[i].GetColor("_TintColor");
			_trailMaterials[i].SetColor("_TintColor", _originalColor.Transparent());
			_tweenToColour = _originalColor.Transparent();
		}
	}

	void OnCatchFire()
	{
		_tweenToColour = _originalColor;
	}
	void OnLoseFire()
	{
		_tweenToColour = _originalColor.Transparent();
	}
	void Update()
	{
		// This needs at least one TrailRenderer. Reading index 0 and writing the same colour to
		// every material keeps the trails in step. At a rate of 1 per second, a full alpha fade
		// from 0 to 1 takes about a second.
		var colour = _trailMaterials[0].GetColor("_TintColor");
		colour = Vector4.MoveTowards(colour, _tweenToColour, Time.deltaTime * 1.0f);

		for(int i = 0; i < _trailMaterials.Length; i++)
		{
			_trailMaterials[i].SetColor("_TintColor", colour);
		}
	}

	void OnDestroy()
	{
		_selfEsteem.LostHerFire -= OnLoseFire;
		_selfEsteem.CaughtOnFire -= OnCatchFire;
	}
}
