/*
 * Keeps a pooled speech balloon above a character and beside it, in UI space, each frame between
 * MoveOnScreen and MoveOffScreen. It also flips the sprite to match the side the character faces.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Cutscenes/On screen Speech Balloon")]
public class OnScreenCutsceneBalloon : MonoBehaviour
{
	private UILabel _label;
	private UISprite _sprite;
	private Poollable _poolable;
	private bool _updating = false;
	private Transform _transform;
	private Camera _camera;
	private Transform _attachTransform;
	
	public float HeightOffset = 1f;
	public float WidthOffset = 0.1f;

	void Awake()
	{
		_label = GetComponentInChildren<UILabel>();
		_sprite = GetComponentInChildren<UISprite>();
		_poolable = GetComponent<Poollable>();
		_transform = transform;
	}
	
	void Start()
	{
		transform.AttachToUI();
	}
	
	public void MoveOnScreen(Transform attachTransform, string text)
	{
		_label.text = text;
		_attachTransform = attachTransform;
		
		// LateUpdate runs after the character has moved this frame, so the balloon tracks its
		// current pose.
		_updating = true;
	}
	
	public void ChangeText(string text)
	{
		_label.text = text;
	}
	
	public void MoveOffScreen()
	{
		_updating = false;
		_poolable.Despawn();
	}
	
	void LateUpdate()
	{
		// If the attached transform is destroyed, the balloon stays where it was last placed.
		if(_updating && _attachTransform)
		{
	        Vector3 worldPos = _attachTransform.position + Vector3.up * HeightOffset + _attachTransform.rotation.RoundToLeftOrRightVector() * WidthOffset;		
		
			Vector3 screenPos = UIUtilities.ScreenToUI(Level.instance.mainCamera.WorldToScreenPoint(worldPos));
			
			// The sprite is unflipped for a left-facing character and mirrored otherwise.
			if(_attachTransform.rotation.RoundToLeftOrRightVector() == Vector3.left)
				_sprite.cachedTransform.localScale = new Vector3(1,1,1);
			else
				_sprite.cachedTransform.localScale = new Vector3(-1,1,1);
			
			// This shifts the balloon half its width towards the facing side. For example, a width
			// of 200 gives +100 or -100.
			screenPos.x += _sprite.width/2 * _sprite.cachedTransform.localScale.x;
			
			_transform.localPosition = screenPos;
		}
	}
}
