/*
 * Sizes a box collider on this object as a trigger when it wakes, and ends the current level
 * through GamePlayLevel when a collider carrying PlayerInput enters it.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Game/End of Level")]
public class EndOfLevel : MonoBehaviour
{
    public Vector3 triggerSize = Vector3.one;
    public Color gizmoColour = Color.magenta;

    void Awake()
    {
        BoxCollider boxCollider = gameObject.GetOrSpawnComponent<BoxCollider>();
        boxCollider.center = Vector3.zero;
        boxCollider.size = triggerSize;
        boxCollider.isTrigger = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<PlayerInput>() != false)
        {
            GamePlayLevel.instance.LevelEnded();
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = gizmoColour;
        // The box is drawn at the world position with no rotation or scale, unlike the collider.
        Gizmos.DrawWireCube(transform.position, triggerSize);
    }
}
