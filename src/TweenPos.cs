using UnityEngine;

/// <summary>
/// Tweens this object's local position.
/// </summary>
[AddComponentMenu("Scripts/Tweens/Tween Position")]
public class TweenPos : TweenBase
{
	public Vector3 from;
	public Vector3 to;

	protected override void Apply(float t)
	{
		transform.localPosition = Vector3.Lerp(from, to, t);
	}
}
