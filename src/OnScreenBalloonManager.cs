/*
 * Pools the balloons that follow characters during cutscenes and exposes the most recently
 * awakened manager through a static instance.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Cutscenes/On Screen Balloon Manager")]
public class OnScreenBalloonManager : MonoBehaviour 
{
	public GameObject OnScreenBalloonPrefab;
	
	public static OnScreenBalloonManager instance;
	
	private GameObjectPool _onScreenBalloonPool;
	public int poolSize = 10;
	
	void Awake()
	{
		// If several managers exist, the last one to run Awake wins.
		instance = this;
		_onScreenBalloonPool = new GameObjectPool( OnScreenBalloonPrefab, poolSize );
	}
	
	void OnDestroy()
	{
		// The instance is cleared only when it still points here, so a newer manager is not lost.
		if(instance == this) instance = null;
	}
	
	//spawns a balloon over the head of a character
	public GameObject Spawn( Transform attachTransform, string text )
	{
		// The position is irrelevant because the balloon moves itself each LateUpdate.
		GameObject newObject = _onScreenBalloonPool.Spawn(Vector3.zero, Quaternion.identity);
		OnScreenCutsceneBalloon balloon = newObject.GetComponent<OnScreenCutsceneBalloon>();
		
		balloon.MoveOnScreen( attachTransform, text );
		
		return newObject;
	}
	
	public void DeSpawn( GameObject balloonGameObject )
	{
		OnScreenCutsceneBalloon balloon = balloonGameObject.GetComponent<OnScreenCutsceneBalloon>();
		// Objects without the balloon component are ignored.
		if(balloon)
		{
			balloon.MoveOffScreen();
		}	
	}
}
