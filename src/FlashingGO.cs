using UnityEngine;
using System.Collections;

/// <summary>
/// The "GO" shown when play starts: Flash blinks its widget on and off flashCount times, each
/// phase lasting flashInterval seconds, and leaves it hidden.
/// </summary>
[AddComponentMenu("Scripts/UI/Flashing GO")]
public class FlashingGO : MonoBehaviour
{
    // The widget to flash; the first widget in the children when unset.
    public UIWidget widget;
    public int flashCount = 3;
    public float flashInterval = 0.25f;

    void Awake()
    {
        if (!widget)
        {
            widget = GetComponentInChildren<UIWidget>();
        }

        widget.enabled = false;
    }

    public void Flash()
    {
        StopAllCoroutines();
        StartCoroutine(FlashCoroutine());
    }

    IEnumerator FlashCoroutine()
    {
        for (int i = 0; i < flashCount; i++)
        {
            widget.enabled = true;
            yield return new WaitForSeconds(flashInterval);
            widget.enabled = false;
            yield return new WaitForSeconds(flashInterval);
        }
    }
}
