/*
 * Turns a trigger collider into a damage source: a collider with a targetable HandleDamage
 * entering it receives a DamageInfo built from these fields and HitSomeone is raised, while one
 * without HandleDamage raises HitLevel. Activate and DeActivate toggle the collider and component
 * together; Awake applies startsActive.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Send Damage")]
public class SendDamage : MonoBehaviour {

	public event System.Action HitSomeone;
	public event System.Action HitLevel;

	public float damage;
	public float force;
	public bool knockdown;
	public Vector3 direction = Vector3.left;

	public Transform cachedTransform{ get; set;}

	public bool startsActive;
	protected Collider _trigger;
	protected Transform _transform;
	protected HandleDamage _handleDamage;
	// Use this for initialization
	void Awake () {
		_trigger = collider;
		_trigger.isTrigger = true;
	
		if (startsActive) {
			_trigger.enabled = true;
			enabled = true;
		}
		else {
			_trigger.enabled = false;
			enabled = false;
		}
		
		_transform = transform;
		cachedTransform = transform;
	}

	public void Activate() {
		_trigger.enabled = true;
		enabled = true;
	}

	public void DeActivate() {
		_trigger.enabled = false;
		enabled = false;
	}

	protected virtual void OnTriggerEnter (Collider other) {	
		// Entries reported while either collider is disabled are ignored.
		if(!(_trigger.enabled && other.enabled)) {return;}
		_handleDamage = other.GetComponent<HandleDamage>();
		
		if (_handleDamage) {
			// A HandleDamage that is not targetable raises neither event.
			if(_handleDamage.isTargetable) {
				DamageInfo damageInfo= new DamageInfo(damage, force, direction, _transform.position, knockdown);
				_handleDamage.Damage(damageInfo);
				CallHitSomeone();
			}
		}
		else {
			CallHitLevel();
		}
	}

	protected void CallHitSomeone() {
		if (HitSomeone != null) {
			HitSomeone();
		}
	}

	protected void CallHitLevel() {
		if (HitLevel != null) {
			HitLevel();
		}
	}
}
