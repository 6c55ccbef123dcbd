using UnityEngine;

/// <summary>
/// Describes the dynamic capacity for responsiveness.
/// </summary>
[AddComponentMenu("Scripts/Characters/Consciousness")]
public class Consciousness : MonoBehaviour {

    /// <summary>
    /// Gets a value indicating whether this instance is currently conscious.
    /// </summary>
    /// <value><c>true</c> if this instance is conscious; otherwise, <c>false</c>.</value>
    public bool isConscious {
        get;
        private set;
    }

    /// <summary>
    /// Sets the cnsciousness of this object to true.
    /// </summary>
    void Awake() {
        isConscious = true;
    }

    /// <summary>
    /// Gets fired when this Consciousness object falls down.
    /// </summary>
    public event System.Action fellDown;

    /// <summary>
    /// Sets the state of this object to be not concious, and fires off the event.
    /// </summary>
    public void FallDown() {
        if (fellDown != null) fellDown();
        isConscious = false;
    }

    /// <summary>
    /// Fires when this Consciousness gets up again.
    /// </summary>
    /// <value>The got up again.</value>
    public event System.Action gotUpAgain;

    /// <summary>
    /// Sets object to be conscious, and fires off the relevant event.
    /// </summary>
    public void GetUpAgain() {
        if (gotUpAgain != null) gotUpAgain();
        isConscious = true;
    }
}
