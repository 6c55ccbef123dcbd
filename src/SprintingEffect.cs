/*
 * Spawns the sprint trail prefab as a child and fades the tint colour of its trail materials
 * toward a target colour each frame. SelfEsteem events choose the target: sprinting starts the
 * dimmed colour, stopping or losing fire makes it transparent, and catching fire uses the prefab's
 * full colour. Start hands this object's Rigidbody to every RotateDrivenBySpeed in the effect.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Player/Sprinting Effect")]
public class SprintingEffect : MonoBehaviour {

	public GameObject sprintingEffectPrefab;
	public Vector3 positionOffset;
	public float startWidth;
	public float endWidth;
	
	public float alpha = 0.1f;
	public float tweenSpeed = 0.5f;

	GameObject _sprintingEffect;
	SelfEsteem _selfEsteem;
	TrailRenderer[] _trailrenderers;
	Material[] _trailMaterials;
	Color _tweenToColour;

	private Color _regularColor;
	private Color _onFireColor;



	void Awake() {
		_sprintingEffect = Instantiate(sprintingEffectPrefab) as GameObject;
		_sprintingEffect.transform.parent = transform;
		_sprintingEffect.transform.localPosition = positionOffset;
		
		_selfEsteem = GetComponent<SelfEsteem>();

		_selfEsteem.StartedSprinting += OnStartedSprinting;
		_selfEsteem.StoppedSprinting += OnStoppedSprinting;
		_selfEsteem.CaughtOnFire += OnCaughtOnFire;
		_selfEsteem.LostHerFire += OnLostHerFire;


		_trailrenderers = _sprintingEffect.GetComponentsInChildren<TrailRenderer>();
		_trailMaterials = new Material[_trailrenderers.Length];
		// Both colours are overwritten per trail, so the last trail's material decides them.
		// Example: alpha 0.1 and a prefab tint alpha of 0.8 give a regular alpha of 0.08.
		for (int i = 0; i < _trailrenderers.Length; i++) {
			// Renderer.material returns a per-renderer instance, so tinting here leaves the shared
			// prefab material untouched.
			_trailMaterials[i] = _trailrenderers[i].material;
			_onFireColor = _trailMaterials[i].GetColor("_TintColor");
			_regularColor = new Color(_onFireColor.r, _onFireColor.g, _onFireColor.b, _onFireColor.a * alpha);
			_trailMaterials[i].SetColor("_TintColor", _regularColor.Transparent());
			_tweenToColour = _regularColor.Transparent();
		}

		// The effect starts in the not-sprinting state.
		OnStoppedSprinting();
	}

	void Start() {

		var rigidbody_ = gameObject.GetOrSpawnComponent<Rigidbody>();

		var rotateDrivenBySpeeds = _sprintingEffect.GetComponentsInChildren<RotateDrivenBySpeed>();
		foreach (RotateDrivenBySpeed rotateDrivenBySpeed in rotateDrivenBySpeeds)
			rotateDrivenBySpeed.targetRigidbody = rigidbody_;

		// The effect root is set as well when it holds its own RotateDrivenBySpeed besides those
		// on its children.
		var rootRotateDrivenBySpeed = _sprintingEffect.GetComponent<RotateDrivenBySpeed>();
		if (rootRotateDrivenBySpeed)
			rootRotateDrivenBySpeed.targetRigidbody = rigidbody_;


	}

	void OnStartedSprinting() {
		_tweenToColour = _regularColor;
	}

	void OnStoppedSprinting() {
		_tweenToColour = _regularColor.Transparent();
	}

	void OnCrouched() {

	}

	void Update() {
		// Only the first material is read, and all of them receive its value, so the prefab needs
		// at least one TrailRenderer.
		Color trailColour = _trailMaterials[0].GetColor("_TintColor");
		// Each channel moves at most tweenSpeed per second; e.g. alpha from 0 to 0.08 at 0.5 takes
		// about 0.16 seconds.
		trailColour = Vector4.MoveTowards(trailColour, _tweenToColour, tweenSpeed * Time.deltaTime);

		for (int i = 0; i < _trailMaterials.Length; i++) {
			_trailMaterials[i].SetColor("_TintColor", trailColour);
		}
		
	}

	void OnCaughtOnFire() {
		_tweenToColour = _onFireColor;
	}

	void OnLostHerFire() {
		_tweenToColour = _regularColor.Transparent();
	}
}
