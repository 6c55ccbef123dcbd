/*
 * Slides a pooled speech balloon in from the left or right screen edge, sets its text, and later
 * slides it up and off before handing it back to its pool. The sprite is mirrored for the right
 * side, and Despawn undoes that mirroring so the next reuse starts unflipped.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Speech Balloon")]
public class CutsceneSpeechBalloon : MonoBehaviour
{
	public float yPos = 0;
	public float xPos = 0;
	private TweenPos _tweener;
	private UILabel _label;
	private UISprite _sprite;
	private Poollable _poolable;
	
	void Awake()
	{
		_tweener = GetComponentInChildren<TweenPos>();
		_label = GetComponentInChildren<UILabel>();
		_sprite = GetComponentInChildren<UISprite>();
		_poolable = GetComponent<Poollable>();
	}
	
	void Start()
	{
		transform.AttachToUI();
	}
	
	public void MoveOnScreen( ScreenPosition pos, float duration, string text )
	{
		//Determine if the balloon should be mirrored round
		if( pos == ScreenPosition.right )
			_sprite.cachedTransform.localScale = _sprite.cachedTransform.localScale.SetX( - _sprite.cachedTransform.localScale.x);
		
		//set the from position
		_tweener.from = new Vector3( 0, yPos, 0);
		// The start is one sprite width beyond the left edge, and the right side mirrors it about
		// x = 0. For example, an edge at -512 with width 200 gives -712 on the left and 712 on the
		// right.
		_tweener.from.x = UIUtilities.BottomLeftCorner.x - Mathf.Abs(_sprite.width);
		_tweener.from.x = pos == ScreenPosition.left ? _tweener.from.x : -_tweener.from.x;
	
		//set the to position
		_tweener.to = new Vector3( 0, yPos, 0);
		if( pos == ScreenPosition.left )
		{
			// The balloon's centre ends xPos plus half its width inside the edge. For example,
			// -512 + 20 + 100 = -392.
			_tweener.to.x = UIUtilities.BottomLeftCorner.x + xPos + Mathf.Abs(_sprite.width/2);
		}
		else
		{
			_tweener.to.x = UIUtilities.BottomRightCorner.x - xPos - Mathf.Abs(_sprite.width/2);
			
		}
		
		_tweener.duration = duration;
		
		_tweener.Play();
		
		_label.text = text;
	}
	
	public void ChangeText( string text )
	{
		_label.text = text;
	}
	
	public void MoveOffScreen()
	{
		_tweener.from = _tweener.transform.localPosition;
		// Only y changes, so the balloon rises from wherever it currently sits until it is above
		// the top edge.
		_tweener.to = _tweener.from.SetY(UIUtilities.TopLeftCorner.y + _sprite.height);
		
		_tweener.Play();
		
		StartCoroutine( Despawn() );
	}
	
	IEnumerator Despawn()
	{
		// Waiting the tween's duration lets the exit finish before the object goes back to the
		// pool.
		yield return new WaitForSeconds( _tweener.duration );
		
		if( _sprite.cachedTransform.localScale.x < 0 )
			_sprite.cachedTransform.localScale = _sprite.cachedTransform.localScale.SetX( -_sprite.cachedTransform.localScale.x );
		
		_poolable.Despawn();
	}
}
