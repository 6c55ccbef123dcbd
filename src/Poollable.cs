using UnityEngine;

/// <summary>
/// Marks a copy made by a GameObjectPool and returns it there.
/// </summary>
[AddComponentMenu("Scripts/Pooling/Poollable")]
public class Poollable : MonoBehaviour
{
	public GameObjectPool pool { get; set; }

	/// <summary>
	/// Back to the pool; an object made outside a pool is destroyed.
	/// </summary>
	public void Despawn()
	{
		if (pool != null) pool.Despawn(gameObject);
		else Destroy(gameObject);
	}
}
