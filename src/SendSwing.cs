using UnityEngine;

[AddComponentMenu("Scripts/Characters/Send Swing")]
public class SendSwing : MonoBehaviour {

	// Collider that triggers an attach swing
	public CapsuleCollider attachTrigger;
	// Points at which attach trigger can connect
	public float connectionTolerance = 0.1f;
	// The visible part of the swing to attach collider (hidden) to
	public CapsuleCollider collision;
	
	HandleSwing _playerHandleSwing;
	Vector3 _polePosition;
	
	// Use this for initialization
	void Awake() {
		enabled = false;
		// The trigger radius is set from connectionTolerance, so it overrides the value set in the
		// inspector.
		attachTrigger.radius = connectionTolerance;

		// Z is flattened to 0 because the game plays in the XY plane.
		_polePosition = transform.position.SetZ(0);
	}

	void OnTriggerEnter(Collider other) {
		// Get the player handle swing.
		HandleSwing handleSwing = other.GetComponent<HandleSwing>();
		
		// If it exists, we are entering the collision with a player.
		if (handleSwing) {
			_playerHandleSwing = handleSwing;
			enabled = true;
		}
	}
	
	void Update() {
		// Runs only while enabled, which happens only after a HandleSwing enters, so
		// _playerHandleSwing is set here. OnReceived stops further offers.
		_playerHandleSwing.Swing(_polePosition, connectionTolerance, OnReceived, collision);
	}
	
	/// <summary>
	/// Only a collider with a HandleSwing leaving the trigger switches this off; others leave
	/// _playerHandleSwing as it is.
	/// </summary>
	void OnTriggerExit(Collider other) {
		// Check if the player handle swing is null,
		// if it is, we don't need to remove this swing.
		HandleSwing handleSwing = other.GetComponent<HandleSwing>();
		
		// If it exists, we just exited the collision with a player.
		if (handleSwing) {
			enabled = false;
		}
	}

	void OnReceived () {
		enabled = false;
	}
}
