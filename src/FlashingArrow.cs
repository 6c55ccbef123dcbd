using UnityEngine;

/// <summary>
/// Points the way. ActivateArrowTriggers switches on every FlashingArrowTrigger in the scene and
/// listens to them: when the player enters one, the arrow widget turns to the trigger's
/// arrowDirection (degrees about the screen's z axis) and flashes, every flashInterval seconds,
/// until the player leaves it or showTime seconds pass. startingTrigger is the one the level fires
/// by hand when play starts.
/// </summary>
[AddComponentMenu("Scripts/UI/Flashing Arrow")]
public class FlashingArrow : MonoBehaviour
{
    public FlashingArrowTrigger startingTrigger;

    // The arrow; the first widget in the children when unset.
    public UIWidget widget;
    public float flashInterval = 0.25f;
    public float showTime = 3f;

    private FlashingArrowTrigger[] _triggers = new FlashingArrowTrigger[0];
    private float _shownTime = -1f;

    /// <summary>
    /// True while the arrow is showing, whether or not it is in a flash's lit phase.
    /// </summary>
    public bool isShowing
    {
        get { return _shownTime >= 0f; }
    }

    void Awake()
    {
        if (!widget)
        {
            widget = GetComponentInChildren<UIWidget>();
        }

        widget.enabled = false;
    }

    public void ActivateArrowTriggers()
    {
        OnDestroy();

        _triggers = FindObjectsOfType<FlashingArrowTrigger>();

        foreach (FlashingArrowTrigger trigger in _triggers)
        {
            trigger.isEnabled = true;
            trigger.PlayerEnteredArrowTrigger += OnPlayerEnteredArrowTrigger;
            trigger.PlayerExitedArrowTrigger += OnPlayerExitedArrowTrigger;
        }
    }

    void OnDestroy()
    {
        foreach (FlashingArrowTrigger trigger in _triggers)
        {
            if (trigger)
            {
                trigger.PlayerEnteredArrowTrigger -= OnPlayerEnteredArrowTrigger;
                trigger.PlayerExitedArrowTrigger -= OnPlayerExitedArrowTrigger;
            }
        }
    }

    void OnPlayerEnteredArrowTrigger(float direction)
    {
        widget.cachedTransform.localRotation = Quaternion.Euler(0f, 0f, direction);
        widget.enabled = true;
        _shownTime = 0f;
    }

    void OnPlayerExitedArrowTrigger()
    {
        _shownTime = -1f;
        widget.enabled = false;
    }

    void Update()
    {
        if (!isShowing)
        {
            return;
        }

        _shownTime += Time.deltaTime;

        if (_shownTime > showTime)
        {
            OnPlayerExitedArrowTrigger();
        }
        else
        {
            // Lit for the first interval, dark for the next, and so on.
            widget.enabled = (int)(_shownTime / flashInterval) % 2 == 0;
        }
    }
}
