// Stand-in for the NGUI library's UIPanel, written from the callers in src/: a component that marks the
// widgets below it as drawn together; the callers only find it and destroy it.
public class UIPanel : UnityEngine.MonoBehaviour
{
}
