using UnityEngine;

/// <summary>
/// Tweens a number that the caller reads from value.
/// </summary>
[AddComponentMenu("Scripts/Tweens/Tween Float")]
public class TweenFloat : TweenBase
{
	public float from;
	public float to = 1f;

	public float value { get; private set; }

	protected override void Apply(float t)
	{
		value = Mathf.Lerp(from, to, t);
	}
}
