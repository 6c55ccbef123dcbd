using System.Collections;
using UnityEngine;

/// <summary>
/// Small helpers used across the game. Characters face right with rotation (0, 90, 0) and left
/// with (0, 270, 0).
/// </summary>
public static class UnityExtensions
{
	public static T GetOrSpawnComponent<T>(this GameObject gameObject) where T : Component
	{
		T component = gameObject.GetComponent<T>();
		return component ? component : gameObject.AddComponent<T>();
	}

	public static Vector3 SetX(this Vector3 v, float x) { v.x = x; return v; }
	public static Vector3 SetY(this Vector3 v, float y) { v.y = y; return v; }
	public static Vector3 SetZ(this Vector3 v, float z) { v.z = z; return v; }

	public static float Abs(this float f)
	{
		return Mathf.Abs(f);
	}

	/// <summary>
	/// -1, 0 or 1; unlike Mathf.Sign, zero gives 0.
	/// </summary>
	public static float MySign(this float f)
	{
		return f > 0f ? 1f : f < 0f ? -1f : 0f;
	}

	/// <summary>
	/// Vector3.right or Vector3.left by the sign of x; zero counts as right.
	/// </summary>
	public static Vector3 RoundToLeftOrRightVector(this Vector3 v)
	{
		return v.x < 0f ? Vector3.left : Vector3.right;
	}

	/// <summary>
	/// The side the rotation's forward axis points to.
	/// </summary>
	public static Vector3 RoundToLeftOrRightVector(this Quaternion q)
	{
		return (q * Vector3.forward).RoundToLeftOrRightVector();
	}

	/// <summary>
	/// The facing rotation, right (0, 90, 0) or left (0, 270, 0), nearest to the given one.
	/// </summary>
	public static Quaternion RoundToLeftOrRight(this Quaternion q)
	{
		return Quaternion.Euler(0f, q.RoundToLeftOrRightVector().x > 0f ? 90f : 270f, 0f);
	}

	/// <summary>
	/// The layer index of a mask holding one layer, e.g. 256 gives 8.
	/// </summary>
	public static int ToLayerID(this LayerMask mask)
	{
		int id = 0;
		for (int bits = mask.value; bits > 1; bits >>= 1) id++;
		return id;
	}

	/// <summary>
	/// The first object named so in the hierarchy under gameObject, itself included, inactive ones
	/// too; null when there is none.
	/// </summary>
	public static GameObject FindGameObjectByNameInChildren(this GameObject gameObject, string name)
	{
		foreach (Transform t in gameObject.GetComponentsInChildren<Transform>(true))
		{
			if (t.name == name) return t.gameObject;
		}
		return null;
	}

	/// <summary>
	/// Parents the transform under the Game's UI (its default panel, else the UI root), keeping its
	/// local position, rotation and scale as UI coordinates.
	/// </summary>
	public static void AttachToUI(this Transform transform)
	{
		Component ui = Game.instance.uiDefaultPanel ? (Component)Game.instance.uiDefaultPanel : Game.instance.uiRoot;
		Vector3 position = transform.localPosition;
		Quaternion rotation = transform.localRotation;
		Vector3 scale = transform.localScale;
		transform.parent = ui.transform;
		transform.localPosition = position;
		transform.localRotation = rotation;
		transform.localScale = scale;
	}

	/// <summary>
	/// A coroutine that ends on the next tap (mouse button 0) or after maxTime real seconds, so it
	/// also ends while the game is paused.
	/// </summary>
	public static IEnumerator WaitForScreenTap(float maxTime)
	{
		float endTime = Time.realtimeSinceStartup + maxTime;
		do
		{
			yield return null;
		}
		while (!Input.GetMouseButtonDown(0) && Time.realtimeSinceStartup < endTime);
	}

	/// <summary>
	/// The same colour with zero alpha.
	/// </summary>
	public static Color Transparent(this Color c)
	{
		c.a = 0f;
		return c;
	}
}
