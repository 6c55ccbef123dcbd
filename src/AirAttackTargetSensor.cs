/*
 * Reports whether any damage-receiving object other than this character is within air-attack
 * reach. Awake reads the front and back ranges from the sibling AirAttackMovement, builds a
 * trigger box child sized from them, and records every HandleDamage in the scene that is not on
 * this object or its children. Its owner must call UpdateSensor each time it needs a fresh result;
 * isTargetInRange becomes true when any recorded, still existing, targetable object passes
 * isInRange.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Characters/Sensors/Air Attack Sensor")]
public class AirAttackTargetSensor : MonoBehaviour {

	public float verticalRange = 5.0f;

	float _frontRange;
	float _backRange;

	LayerMask _levelCollision;

	Collider[] _colliders;

	HandleDamage _thisHandleDamage;

	Transform _transform;

	TwoDPhysicsMotor _motor;

	AirAttackMovement _airAttackMovement;
	
	BoxCollider _airAttackRegion;

	TriggerEvent _triggerEvent;

	List<HandleDamage> _handleDamages = new List<HandleDamage>(20);

	List<HandleDamage> enemiesInRange = new List<HandleDamage>(20);

	List<HandleDamage> _handleDamagesInLevel = new List<HandleDamage>();

	public HandleDamage closestTarget {get; private set;}
	public bool isTargetInRange {get; private set;}

	void Awake () {
		_transform = transform;
		_motor = GetComponent<TwoDPhysicsMotor>();
		_airAttackMovement = GetComponent<AirAttackMovement>();
		_frontRange = _airAttackMovement.frontRange;
		_backRange = _airAttackMovement.backRange;
		_levelCollision = _motor.levelCollisionLayer;
		
		GameObject airAttackRegion = new GameObject();
		airAttackRegion.name = "Air Attack Region";
		airAttackRegion.transform.parent = _transform;
		airAttackRegion.transform.localPosition = Vector3.zero;
		airAttackRegion.layer = Game.instance.triggeredByEnemiesLayer.ToLayerID();
		_airAttackRegion = airAttackRegion.AddComponent<BoxCollider>();
		// The box is centred on the character, so it reaches frontRange on both sides; a target
		// behind must also be inside this half width, whatever backRange is.
		_airAttackRegion.size = new Vector3(_frontRange* 2, verticalRange, 1);
		_airAttackRegion.isTrigger = true;

		HandleDamage[]allHandleDamage = GameObject.FindObjectsOfType<HandleDamage>();

		HandleDamage []thisHandleDamage = GetComponentsInChildren<HandleDamage>();

		// The list is filled only here, so objects created after Awake are never checked.
		foreach (HandleDamage hd1 in allHandleDamage) {
			bool isThisHandleDamage = false;
			foreach (HandleDamage hd2 in thisHandleDamage) {
				if (hd1 == hd2) {
					isThisHandleDamage = true;	
				}
			}
			if (!isThisHandleDamage) {
				_handleDamagesInLevel.Add(hd1);
			}
		}
	}

	public void UpdateSensor () {
		isTargetInRange = false;
		foreach (var handleDamage in _handleDamagesInLevel) {
			// The bare handleDamage test skips entries whose objects have been destroyed since
			// Awake.
			if (handleDamage && isInRange(handleDamage.cachedTransform.position) && handleDamage.isTargetable) {
				isTargetInRange = true;
			}
		}
	}

	bool isInRange(Vector3 position) {
		if (!_airAttackRegion.bounds.Contains(position)) {return false;}

		// Mathf.Sign returns 1 for zero, so a zero facing x counts as facing right.
		var facingSign = Mathf.Sign(_motor.facingVector.x);
		var behind = (position.x - _transform.position.x) * facingSign < 0;
		var distance = UnityExtensions.Abs(position.x - _transform.position.x);
		var rearRange = distance < _airAttackMovement.backRange;
		var frontRange = distance < _airAttackMovement.frontRange;
		// Example: facing right, target 0.5 to the left, backRange 1, inside the box: behind is
		// true and 0.5 < 1, so it is in range. Exact range values are excluded by the strict
		// comparisons.
		return (rearRange && behind || frontRange && !behind);
	}
}
