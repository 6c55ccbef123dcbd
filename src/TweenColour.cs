using UnityEngine;

/// <summary>
/// Tweens a colour that the caller reads from value.
/// </summary>
[AddComponentMenu("Scripts/Tweens/Tween Colour")]
public class TweenColour : TweenBase
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color value { get; private set; }

	protected override void Apply(float t)
	{
		value = Color.Lerp(from, to, t);
	}
}
