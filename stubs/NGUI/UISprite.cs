// Stand-in for the NGUI library's UISprite, written from the callers in src/: a widget showing an image.
public class UISprite : UIWidget
{
}
