using UnityEngine;

/// <summary>
/// Tweens the colour of the UI widget on this object.
/// </summary>
[AddComponentMenu("Scripts/Tweens/Tween Widget Colour")]
public class TweenWidgetColour : TweenBase
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Apply(float t)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget) widget.color = Color.Lerp(from, to, t);
	}
}
