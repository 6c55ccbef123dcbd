/*
 * Raises events when a collider with PlayerInput enters or leaves a trigger box, passing
 * arrowDirection on entry; the same events can also be raised by hand. Awake leaves the collider
 * disabled, so isEnabled must be set true before physics contacts raise anything.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Game/Flashing Arrow Trigger")]
public class FlashingArrowTrigger : MonoBehaviour
{
    public Vector3 triggerSize = Vector3.one;
    public Color gizmoColour;
    public float arrowDirection = 90f;

    private BoxCollider _boxcollider;

    public event System.Action<float> PlayerEnteredArrowTrigger;
    public event System.Action PlayerExitedArrowTrigger;

    /// <summary>
    /// Reads and writes the collider built in Awake, so it works only after Awake has run.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            return _boxcollider.enabled;
        }

        set
        {
            _boxcollider.enabled = value;
        }
    }

    void Awake()
    {
        _boxcollider = gameObject.GetOrSpawnComponent<BoxCollider>();
        _boxcollider.center = Vector3.zero;
        _boxcollider.size = triggerSize;
        _boxcollider.isTrigger = true;
        _boxcollider.enabled = false;
    }

    public void ManuallyTrigger()
    {
        SendTriggerMessage();
    }

    /// <summary>
    /// Raises the exit event without checking whether the player is inside.
    /// </summary>
    public void ManuallyUnTrigger()
    {
        if (PlayerExitedArrowTrigger != null)
			PlayerExitedArrowTrigger();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<PlayerInput>() != false)
        {
            SendTriggerMessage();
        }
    }

    void SendTriggerMessage()
    {
		if (PlayerEnteredArrowTrigger != null)
			PlayerEnteredArrowTrigger(arrowDirection);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<PlayerInput>() != false)
        {
            if (PlayerExitedArrowTrigger != null)
			    PlayerExitedArrowTrigger();
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = gizmoColour;
        Gizmos.DrawWireCube(transform.position, triggerSize);
    }
}
