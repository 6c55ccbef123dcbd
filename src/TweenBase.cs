using UnityEngine;

/// <summary>
/// Moves a value from "from" to "to" over duration seconds of real time, so tweens (music fades
/// among them) keep running while the game is paused; with playForwards false it runs from "to"
/// back to "from". Play restarts it.
/// </summary>
public abstract class TweenBase : MonoBehaviour
{
	public float duration = 1f;
	public bool playForwards = true;

	public bool isPlaying { get; private set; }

	float _startTime;

	public void Play()
	{
		_startTime = Time.realtimeSinceStartup;
		isPlaying = true;
		Apply(playForwards ? 0f : 1f);
	}

	void Update()
	{
		if (!isPlaying) return;
		float t = duration > 0f ? (Time.realtimeSinceStartup - _startTime) / duration : 1f;
		if (t >= 1f)
		{
			t = 1f;
			isPlaying = false;
		}
		Apply(playForwards ? t : 1f - t);
	}

	/// <summary>
	/// Sets the tweened value at t, 0 being "from" and 1 "to".
	/// </summary>
	protected abstract void Apply(float t);
}
