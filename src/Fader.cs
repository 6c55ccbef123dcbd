using UnityEngine;
using System.Collections;

/// <summary>
/// Covers the screen with a full-screen widget and fades it. The Game prefab spawns one, which
/// stays across scene loads; levels fade in when they start and out before loading the next scene.
/// Fades run in real time, because levels can stop Time.timeScale.
/// </summary>
[AddComponentMenu("Scripts/Game/Fader")]
public class Fader : MonoBehaviour
{
    public static Fader instance;

    public float fadeInTime = 0.5f;
    public float fadeOutTime = 0.5f;

    // The full-screen widget; the first widget in the children, or a sprite added here, when unset.
    public UIWidget widget;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);

        if (!widget)
        {
            widget = GetComponentInChildren<UIWidget>();
        }

        if (!widget)
        {
            widget = gameObject.AddComponent<UISprite>();
        }

        widget.width = Screen.width;
        widget.height = Screen.height;
        widget.color = Color.black;
    }

    /// <summary>
    /// Reveals the scene: the widget's alpha goes to 0 over fadeInTime.
    /// </summary>
    public void FadeIn()
    {
        Fade(0f, fadeInTime);
    }

    /// <summary>
    /// Hides the scene: the widget's alpha goes to 1 over fadeOutTime.
    /// </summary>
    public void FadeOut()
    {
        Fade(1f, fadeOutTime);
    }

    void Fade(float to, float duration)
    {
        StopAllCoroutines();
        StartCoroutine(FadeCoroutine(widget.alpha, to, duration));
    }

    IEnumerator FadeCoroutine(float from, float to, float duration)
    {
        float startTime = Time.realtimeSinceStartup;
        float t = 0f;

        while (t < 1f)
        {
            t = duration > 0f ? Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / duration) : 1f;
            widget.alpha = Mathf.Lerp(from, to, t);
            yield return null;
        }
    }
}
