using UnityEngine;

[AddComponentMenu("Scripts/Player/Player Controls UI")]
public class PlayerControlsUI : MonoBehaviour
{
	private const float _iPhone4Height = 2.0f; //2 Inches 
	
	public Transform directionalsParent;
	public Transform buttonsParent;
	
	public float tabletScale = 0.5f;
	public float scaleWithScreenSize = 0.5f;

	// Use this for initialization
	void Start () 
	{
		// The ratio of 2 inches to the screen height. A 4 inch screen gives 0.5.
		float screenHeightRatio = _iPhone4Height / UIUtilities.screenHeightInches;

		// With ratio 0.5 and blend 0.5 this gives Lerp 0.75, times 2, so a scale of 1.5.
		directionalsParent.localScale *= Mathf.Lerp(screenHeightRatio,1.0f,scaleWithScreenSize) * 2.0f;
		buttonsParent.localScale *= Mathf.Lerp(screenHeightRatio,1.0f,scaleWithScreenSize) * 2.0f;
	}
}
