using UnityEngine;

/// <summary>
/// If attached to a gameobject with a trigger, this script sets the boolean
/// isTouchingPlayer to true when it is touching the player
/// </summary>
[AddComponentMenu("Scripts/Characters/Enemies/Collide with Player")]
public class CollideWithPlayer : MonoBehaviour {

    /// <summary>
    /// Gets a value indicating whether this instance is touching player.
    /// </summary>
    /// <value><c>true</c> if this instance is touching player; otherwise, <c>false</c>.</value>
    public bool isTouchingPlayer {
        get;
        private set;
    }

    /// <summary>
    /// Any collider sets the flag, not only the player; entering and leaving with two colliders can
    /// clear it early.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        isTouchingPlayer = true;
    }

    void OnTriggerExit(Collider other) {
        isTouchingPlayer = false;
    }
}
