/*
 * Drives a pooled projectile: it is held kinematic on a parent transform, then thrown as a free
 * rigidbody with its SendDamage armed. On hitting the player or level, or on Hide, it returns to
 * the pool and disarms damage.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Enemies/Projectile")]
public class ProjectileController : MonoBehaviour 
{
	Transform _transform;
	Rigidbody _rigidbody;
	
	SendDamage _sendDamage;
	
	Poollable _poolable;
	
	public ProjectileController ()
	{
		
	}
	
	void Awake()
	{
		_transform = transform;
		_rigidbody = rigidbody;
		_sendDamage = GetComponent<SendDamage>();
		// Both hit events end the projectile's flight through DeSpawn.
		_sendDamage.HitSomeone += OnHitPlayer;
		_sendDamage.HitLevel += OnHitLevel;
		
		_poolable = GetComponent<Poollable>();
		
		// Projectiles start held and unaffected by physics until thrown.
		_rigidbody.isKinematic = true;
	}
	
	public void AttachToObject(Transform t, Vector3 positionOffset)
	{
		// Held again: a pooled projectile thrown before rides the hand from rest, as a new one does.
		_rigidbody.isKinematic = true;
		_rigidbody.velocity = Vector3.zero;
		_transform.parent = t;
		_transform.localPosition = positionOffset;
	}
	
	public void Throw(Vector3 force)
	{
		_transform.parent = null;
		
		// Flattens to the z 0 plane before physics takes over.
		_transform.position = _transform.position.SetZ(0);
		
		// The body must be non-kinematic before AddForce, since kinematic bodies ignore forces.
		_rigidbody.isKinematic = false;
		
		_sendDamage.direction = force.RoundToLeftOrRightVector();
		_sendDamage.Activate();
		
		// VelocityChange adds the vector straight to velocity, so mass has no effect.
		_rigidbody.AddForce(force, ForceMode.VelocityChange);
	}
	
	public void Hide()
	{
		DeSpawn();
	}
	
	void OnHitPlayer()
	{
		DeSpawn();
	}
	
	void OnHitLevel()
	{
		DeSpawn();
	}
	
	void DeSpawn()
	{
		_poolable.Despawn();
		_sendDamage.DeActivate();
	}
}
