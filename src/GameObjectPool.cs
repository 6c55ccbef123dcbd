using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of a prefab made up front and kept inactive; Spawn hands one out (making another when
/// all are in use) and Poollable.Despawn takes it back. Prefabs whose scripts look up their
/// Poollable in Awake should carry one; the pool adds it otherwise.
/// </summary>
public class GameObjectPool
{
	GameObject _prefab;
	Stack<GameObject> _inactive = new Stack<GameObject>();

	public GameObjectPool(GameObject prefab, int size)
	{
		_prefab = prefab;
		for (int i = 0; i < size; i++) Despawn(Create());
	}

	GameObject Create()
	{
		GameObject instance = (GameObject)Object.Instantiate(_prefab);
		instance.GetOrSpawnComponent<Poollable>().pool = this;
		return instance;
	}

	public GameObject Spawn(Vector3 position, Quaternion rotation)
	{
		GameObject instance = null;
		// Copies destroyed with their scene are skipped.
		while (!instance && _inactive.Count > 0) instance = _inactive.Pop();
		if (!instance) instance = Create();
		instance.transform.position = position;
		instance.transform.rotation = rotation;
		instance.SetActive(true);
		return instance;
	}

	/// <summary>
	/// Deactivates the copy and keeps it for the next Spawn; an inactive one is already back.
	/// </summary>
	public void Despawn(GameObject instance)
	{
		if (!instance.activeSelf) return;
		instance.SetActive(false);
		_inactive.Push(instance);
	}
}
