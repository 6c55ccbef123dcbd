using UnityEngine;

/// <summary>
/// Make this gameobject activate when near the player
/// </summary>
[AddComponentMenu("Scripts/Activate Near Player")]
public class ActivateWhenNearPlayer : MonoBehaviour {

    /// <summary>
    /// Total size of the region.
    /// </summary>
    public Vector3 activeRegionSize;

    /// <summary>
    /// To dash-activate objects when they are within range.
    /// </summary>
    BoxCollider _boxCollider;

    /// <summary>
    /// Builds a separate trigger object sized to activeRegionSize so the player's entry and exit
    /// can re-activate this object; a trigger on this object would stop working once it is
    /// inactive.
    /// </summary>
    void Start() {

        // The depth is forced to 10 so the box still catches the player in a side-scroller
        // whatever z was set in the inspector.
        activeRegionSize.z = 10;

        GameObject g = new GameObject("Activation Trigger");
        _boxCollider = g.AddComponent<BoxCollider>();
        // The trigger object is not parented, so its centre is this object's world position at
        // start and does not follow later movement.
        _boxCollider.center = transform.position;
        _boxCollider.size = activeRegionSize;
        _boxCollider.isTrigger = true;

        TriggerEvent t = g.AddComponent<TriggerEvent>();
        t.OnTriggerEnterEvent += HandleTriggerEnter;
        t.OnTriggerExitEvent += HandleTriggerExit;

        // The first culling check waits one second so the player and level are in place before
        // this object may be switched off.
        Invoke("DelayedStart", 1f);
    }

    void DelayedStart() {
        // Objects outside the region at start are switched off and wait for the trigger to wake
        // them.
        if (!new Bounds(transform.position, activeRegionSize).Contains(GamePlayLevel.instance.playerCharacter.position)) {
            gameObject.SetActive(false);
        }
    }

    void OnDestroy() {
        // The activation trigger is a separate object, so it goes with this one.
        if (_boxCollider) Destroy(_boxCollider.gameObject);
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(transform.position, activeRegionSize);
    }

    /// <summary>
    /// Event to fire when the game object is activated
    /// </summary>
    public event System.Action Activated;

    void HandleTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            gameObject.SetActive(true);
            if (Activated != null) Activated();
        }
    }

    /// <summary>
    /// Event to fire when the game object is deactivated
    /// </summary>
    public event System.Action Deactivated;

    /// <summary>
    /// Deactivated fires before SetActive(false) so listeners can still run while the object is
    /// active.
    /// </summary>
    void HandleTriggerExit(Collider other) {
        if (other.tag == "Player") {
            if (Deactivated != null) Deactivated();
            gameObject.SetActive(false);
        }
    }
}
