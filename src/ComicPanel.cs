using UnityEngine;

[AddComponentMenu("Scripts/Cutscenes/Comic Panel")]
public class ComicPanel : MonoBehaviour
{
	private UISprite _sprite;
	private TweenPos _tweener;
	private TweenWidgetColour _tweenColour;
	private float _angle;
	public float fadeLevel = 0.5f;
	
	void Awake()
	{
		_sprite = GetComponentInChildren<UISprite>();
		_tweener = _sprite.gameObject.GetOrSpawnComponent<TweenPos>();
		_tweenColour = _sprite.gameObject.GetOrSpawnComponent<TweenWidgetColour>();
	}
	
	void Start()
	{
		transform.AttachToUI();
		
		// Removes the UIPanel this object carries, so the sprite is drawn by the UI it was just
		// attached to.
		UnityEngine.Object.Destroy(this.GetComponent<UIPanel>());
		
		// Parks the sprite far off to the left until MoveOnScreen tweens it in.
		_sprite.transform.localPosition = new Vector3(-5000, 0, 0);
	}
	
	/// <summary>
	/// Moves and rotates the sprite in from off screen to its position.
	/// </summary>
	/// <param name="angle">The angle to rotate to.</param>
	/// <param name="duration">The duration it should take for the sprite to move and rotate</param>
	public void MoveOnScreen(float angle, float duration)
	{
		_angle = angle;
		_tweener.duration = duration;
		_tweener.to = Vector3.zero;
		// Starts 1.5 screen widths out along the rotated left axis, e.g. angle 90 starts the panel
		// below the screen.
		_tweener.from = Quaternion.Euler(0, 0, angle) * Vector3.left * UIUtilities.ScreenWidth * 1.5f;
		
		_tweener.Play();
	}
	
	public void MoveOffScreen(float duration, bool keepOnScreen)
	{
		if(!keepOnScreen)
		{
			_tweener.duration = duration;
			_tweener.from = _sprite.cachedTransform.localPosition;
			// Leaves on the side opposite to where it came in, using the angle stored by
			// MoveOnScreen.
			_tweener.to = Quaternion.Euler(0, 0, _angle + 180) * Vector3.left * UIUtilities.ScreenWidth * 1.5f;
			
			_tweener.Play();
		}
		
		// Dims the panel even when it stays on screen; fadeLevel 0.5 leaves it at half grey, fully
		// opaque.
		_tweenColour.from = Color.white;
		_tweenColour.to = new Color(fadeLevel, fadeLevel, fadeLevel, 1.0f);
		_tweenColour.duration = duration;
		
		_tweenColour.Play();
		
	}
}
