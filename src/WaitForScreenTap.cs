using UnityEngine;
using System;

/// <summary>
/// Waits, once played, for a tap (mouse button 0, or the Fire1 button) and then raises Completed
/// once. Unless waitForever is set, it also completes after maxWaitTime seconds.
/// </summary>
[AddComponentMenu("Scripts/Game/Wait For Screen Tap")]
public class WaitForScreenTap : MonoBehaviour
{
    public event Action Completed;

    public bool waitForever = false;
    public float maxWaitTime = 5f;

    private bool _isWaiting;
    private float _timeWaited;

    public void Play()
    {
        _isWaiting = true;
        _timeWaited = 0f;
    }

    void Update()
    {
        if (!_isWaiting)
        {
            return;
        }

        _timeWaited += Time.deltaTime;

        if (Input.GetMouseButtonDown(0) || Input.GetButtonDown("Fire1") || (!waitForever && _timeWaited >= maxWaitTime))
        {
            _isWaiting = false;

            if (Completed != null)
            {
                Completed();
            }
        }
    }
}
