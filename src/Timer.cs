using UnityEngine;
using System;

/// <summary>
/// The level's countdown. Once activated it counts time down to zero and raises RanOutOfTime
/// once there. It shows the time left, as m:ss, on its label. While the level plays a cutscene
/// (between CutsceneStarted and CutsceneEnded) it holds, and with autoHide set its label is hidden
/// too; the success sequence clears autoHide so the time stays on screen beside the rating.
/// </summary>
[AddComponentMenu("Scripts/UI/Timer")]
public class Timer : MonoBehaviour
{
    public event Action RanOutOfTime;

    // Seconds left.
    public float time;

    public bool autoHide = true;

    // The label showing the time; the first label in the children when unset.
    public UILabel label;

    private bool _isActive;
    private bool _isInCutscene;
    private bool _hasRunOut;
    private GamePlayLevel _level;

    public static string Format(float seconds)
    {
        int s = Mathf.CeilToInt(Mathf.Max(seconds, 0f));
        return string.Format("{0}:{1:00}", s / 60, s % 60);
    }

    void Awake()
    {
        if (!label)
        {
            label = GetComponentInChildren<UILabel>();
        }

        label.enabled = false;

        _level = GamePlayLevel.instance;
        if (_level)
        {
            _level.CutsceneStarted += OnCutsceneStarted;
            _level.CutsceneEnded += OnCutsceneEnded;
        }
    }

    void OnDestroy()
    {
        if (_level)
        {
            _level.CutsceneStarted -= OnCutsceneStarted;
            _level.CutsceneEnded -= OnCutsceneEnded;
        }
    }

    /// <summary>
    /// Shows the timer and starts the countdown.
    /// </summary>
    public void Activate()
    {
        _isActive = true;
    }

    void Update()
    {
        if (_isActive && !_isInCutscene && !_hasRunOut)
        {
            time = Mathf.Max(time - Time.deltaTime, 0f);

            if (time <= 0f)
            {
                _hasRunOut = true;

                if (RanOutOfTime != null)
                {
                    RanOutOfTime();
                }
            }
        }

        label.enabled = _isActive && !(autoHide && _isInCutscene);
        label.text = Format(time);
    }

    void OnCutsceneStarted()
    {
        _isInCutscene = true;
    }

    void OnCutsceneEnded()
    {
        _isInCutscene = false;
    }
}
