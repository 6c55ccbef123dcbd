// Stand-in for the NGUI library's UIRoot, written from the callers in src/: the root of the UI hierarchy
// that the Game prefab instantiates (it holds the UI camera and the default UIPanel as children).
public class UIRoot : UnityEngine.MonoBehaviour
{
}
