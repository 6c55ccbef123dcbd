/*
 * Slides a character portrait in from the bottom left or bottom right corner, or snaps it there,
 * using one position tween. Leaving plays the same tween backwards, so MoveOnScreen must run first
 * to set both ends.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Cutscenes/Talking Head")]
public class TalkingHead : MonoBehaviour 
{
	public string characterName;
	private UISprite _sprite;
	private TweenPos _tweener;
	public float transitionTime = 1;
	public float xOffset = 200;
	
	void Awake()
	{
		_sprite = GetComponentInChildren<UISprite>();
		_tweener = _sprite.gameObject.GetOrSpawnComponent<TweenPos>();
		// The duration is read once, so later changes to transitionTime have no effect.
		_tweener.duration = transitionTime;
	}
	
	void Start()
	{
		transform.AttachToUI();
		
		UnityEngine.Object.Destroy(this.GetComponent<UIPanel>());
		
		// The sprite is parked far off screen until its first move.
		_sprite.transform.localPosition = new Vector3(-5000, 0, 0);
		
		transform.localPosition = Vector3.zero;
	}
	
	public void MoveOnScreen(ScreenPosition pos, bool instantly)
	{
		if(pos == ScreenPosition.left)
		{
			_sprite.cachedTransform.localScale = Vector3.one;
			_sprite.pivot = UIWidget.Pivot.BottomRight;
			_tweener.from = UIUtilities.BottomLeftCorner;
			// The portrait ends its width plus xOffset right of the corner. For example, 300 + 200
			// puts it 500 units in.
			_tweener.to = UIUtilities.BottomLeftCorner + new Vector3(_sprite.width + xOffset, 0, 0);
		}
		else
		{
			// A scale of -1 mirrors the portrait, so the same pivot and art serve the right side.
			_sprite.cachedTransform.localScale = new Vector3(-1, 1, 1);
			_sprite.pivot = UIWidget.Pivot.BottomRight;
			_tweener.from = UIUtilities.BottomRightCorner;
			_tweener.to = UIUtilities.BottomRightCorner - new Vector3(_sprite.width + xOffset, 0, 0);
		}
		
		if(instantly)
			_sprite.cachedTransform.localPosition = _tweener.to;
		else
		{
			// Forwards play runs from 'from' to 'to', and MoveOffScreen reverses it.
			_tweener.playForwards = true;
			_tweener.Play();
		}
	}
	
	public void MoveOffScreen(bool instantly)
	{	
		// Snapping to the corner that MoveOnScreen stored hides the portrait without a tween.
		if(instantly)
			_sprite.cachedTransform.localPosition = _tweener.from;
		else
		{
			_tweener.playForwards = false;
			_tweener.Play();
		}
	}
}
