using UnityEngine;

/// <summary>
/// UI coordinates of the screen: one unit a pixel, origin at the screen centre.
/// </summary>
public static class UIUtilities
{
	public static float ScreenWidth
	{
		get { return Screen.width; }
	}

	public static Vector3 BottomLeftCorner
	{
		get { return new Vector3(-Screen.width / 2f, -Screen.height / 2f, 0f); }
	}

	public static Vector3 BottomRightCorner
	{
		get { return new Vector3(Screen.width / 2f, -Screen.height / 2f, 0f); }
	}

	public static Vector3 TopLeftCorner
	{
		get { return new Vector3(-Screen.width / 2f, Screen.height / 2f, 0f); }
	}

	/// <summary>
	/// A screen point in pixels (origin bottom left) as a UI position; depth is dropped.
	/// </summary>
	public static Vector3 ScreenToUI(Vector3 screenPoint)
	{
		return new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, 0f);
	}

	/// <summary>
	/// Screen height in inches; an unknown dpi (0) counts as 96.
	/// </summary>
	public static float screenHeightInches
	{
		get { return Screen.height / (Screen.dpi > 0f ? Screen.dpi : 96f); }
	}
}
