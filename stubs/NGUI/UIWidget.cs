// Stand-in for the NGUI library's UIWidget, written from the callers in src/: the base of drawn UI
// elements, with a size in UI pixels, a pivot, a colour and its alpha. Nothing is drawn; a host reads
// isVisible and the widget's fields to see what the screen would show.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public int width = 100;
    public int height = 100;
    public Pivot pivot = Pivot.Center;
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    public bool isVisible
    {
        get { return enabled && gameObject.activeInHierarchy && color.a > 0f; }
    }
}
