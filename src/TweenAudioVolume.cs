using UnityEngine;

/// <summary>
/// Tweens the volume of audioSource.
/// </summary>
[AddComponentMenu("Scripts/Tweens/Tween Audio Volume")]
public class TweenAudioVolume : TweenBase
{
	public AudioSource audioSource;
	public float from;
	public float to = 1f;

	protected override void Apply(float t)
	{
		if (audioSource) audioSource.volume = Mathf.Lerp(from, to, t);
	}
}
