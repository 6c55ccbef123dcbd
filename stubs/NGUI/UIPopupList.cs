// Stand-in for the NGUI library's UIPopupList, written from the callers in src/: a drop-down list whose
// open state and chosen value the host sets, as a player's clicks would.
public class UIPopupList : UnityEngine.MonoBehaviour
{
    public bool isOpen;
    public string value = "";
}
