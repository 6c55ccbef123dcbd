// Stand-in for the NGUI library's UILabel, written from the callers in src/: a widget showing text.
public class UILabel : UIWidget
{
    public string text = "";
}
