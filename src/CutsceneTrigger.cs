using UnityEngine;
using WellFired;

//Trigger the cutscene when the player hits the trigger
[AddComponentMenu("Scripts/Game/Cutscene Trigger")]
public class CutsceneTrigger : MonoBehaviour
{
    public USSequencer cutscene;
    public Vector3 triggerSize = Vector3.one;
    public Color gizmoColour = Color.magenta;

    void Awake()
    {
        // The collider is centred on this object and sized from triggerSize, so the gizmo drawn
        // below matches the volume the player must enter.
        BoxCollider boxCollider = gameObject.GetOrSpawnComponent<BoxCollider>();
        boxCollider.center = Vector3.zero;
        boxCollider.size = triggerSize;
        boxCollider.isTrigger = true;
    }

    void OnTriggerEnter(Collider other)
    {
        // Fires on every entry by an object with PlayerInput, so re-entering the volume plays the
        // cutscene again.
        if (other.GetComponent<PlayerInput>() != false && cutscene != false && Game.instance.isGamePlayingCutscenes)
        {
            cutscene.Play();
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = gizmoColour;
        // Drawn in this object's space, so scale and rotation shape it as they shape the collider.
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawWireCube(Vector3.zero, triggerSize);
    }
}
