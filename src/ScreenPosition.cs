/// <summary>
/// The side of the screen a cutscene element comes in from.
/// </summary>
public enum ScreenPosition
{
	left,
	right
}
