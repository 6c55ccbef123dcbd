/*
 * Lets a character latch onto a pole when its attach point is close enough in height, then raises
 * Swung and runs the caller's callback. The last pole's collider can be switched off briefly by a
 * coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Scripts/Characters/HandleSwing")]
public class HandleSwing : MonoBehaviour
{
    private Transform _transform;

    public float attachHeight = 1.6f;
    public float timeUntilPoleCollisionReactivates = 0.5f;

    public event Action Swung;

    public Vector3 polePosition { get; private set; }
    public CapsuleCollider poleCollision { get; private set; }

    public void Awake()
    {
        _transform = transform;
    }

    public void Swing(Vector3 polePosition, float connectionTolerance, Action onReceivedAction,
        CapsuleCollider poleCollision)
    {
        // Stored even when the height check fails, so later calls act on the most recent pole
        // passed.
        this.poleCollision = poleCollision;
        this.polePosition = polePosition;
        // Only height is compared. For example, y 0 plus 1.6 against a pole at 1.7 gives 0.1,
        // which passes with tolerance 0.2.
        if (Math.Abs(_transform.position.y + attachHeight - polePosition.y) < connectionTolerance)
        {
            if (Swung != null)
            {
                Swung();
            }
            onReceivedAction();
        }
    }

    public void DeactivatePoleCollisionTemporarily()
    {
        // Needs an earlier Swing call, because poleCollision is unset until then.
        StartCoroutine(DeactivatePoleCollisionTemporarilyCoroutine());
    }

    private IEnumerator DeactivatePoleCollisionTemporarilyCoroutine()
    {
        poleCollision.enabled = false;
        yield return new WaitForSeconds(timeUntilPoleCollisionReactivates);
        poleCollision.enabled = true;
    }
}
