/*
 * When AirAttack is called, it finds the nearest damageable collider within range that is not one
 * of the player's own hit areas. It then arms the hitbox and sends the seeking motor toward that
 * target at the configured speed and acceleration. Start must run first to collect the player's
 * HandleDamage list and subscribe to hits.
 */
using UnityEngine;
using System.Linq;

[AddComponentMenu("Scripts/Characters/Player/Air Attack")]
public class Player_AirAttack : MonoBehaviour 
{
	public float range = 3;
	public float speed = 7;
	public float acceleration = 1;
	public SendDamage airAttackHitbox;

	private HandleDamage[] _playersHandleDamages;
	private TwoDPhysicsMotor_Seeking _seekingMotor;
	private Transform _transform;

	// Use this for initialization
	void Start () 
	{
		_transform = transform;
		// The player's own hit areas sit on its mesh bones, so all of them are left out.
		_playersHandleDamages = GetComponentsInChildren<HandleDamage>();
		_seekingMotor = GetComponent<TwoDPhysicsMotor_Seeking>();
		airAttackHitbox.HitSomeone += HitEnemy;
	}

	public void AirAttack()
	{
		var hits = Physics.OverlapSphere(transform.position, range);
		var candidates = hits
				.Select(collision => collision.GetComponent<HandleDamage>())
				.Where(handleDamage => handleDamage != null && !_playersHandleDamages.Contains(handleDamage))
				.ToArray();
		// This guard matters because Aggregate throws on an empty sequence.
		if(candidates.Length == 0)
			return;
		// Aggregate keeps whichever candidate is nearer, and on a tie it keeps the later one.
		var closest = candidates
				.Aggregate((current, next) => 
				           Vector3.Distance(current.transform.position, _transform.position) < Vector3.Distance(next.transform.position, _transform.position) 
				                           ? current : next);
		airAttackHitbox.Activate();
		_seekingMotor.speed = speed;
		_seekingMotor.acceleration = acceleration;
		// Vector3 is a struct, so the motor gets the target's position at this moment and will not
		// follow it if it moves.
		_seekingMotor.target = closest.transform.position;
		Debug.Log(closest);
	}

	void HitEnemy()
	{
	}
}
