/*
 * Spawns cutscene speech balloons from one of four object pools, chosen by size and mood, and
 * keeps track of them so they leave in reverse order. Each pool is built in Awake from its prefab
 * with objectPoolSize objects, so the prefabs must be assigned before Awake runs. SpawnBalloon
 * takes a pooled object and lets its CutsceneSpeechBalloon tween it on screen. It then pushes the
 * balloon on a stack. MoveLastSpawnedBalloonOff pops the newest balloon and starts its exit, and
 * the balloon then returns itself to its pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Speech Balloon Manager")]
public class CutsceneBalloonManager : MonoBehaviour 
{
	public GameObject largeNormalSpeechBalloonPrefab;
	private GameObjectPool _largeNormalSpeechBalloonPool;
	
	public GameObject smallNormalSpeechBalloonPrefab;
	private GameObjectPool _smallNormalSpeechBalloonPool;
	
	public GameObject largeAngrySpeechBalloonPrefab;
	private GameObjectPool _largeAngrySpeechBalloonPool;
	
	public GameObject smallAngrySpeechBalloonPrefab;
	private GameObjectPool _smallAngrySpeechBalloonPool;
	
	public float yPos = 300;
	public float duration = 0.5f;
	public int objectPoolSize = 10;
	
	private Stack<CutsceneSpeechBalloon> _speechBalloonsOnScreen = new Stack<CutsceneSpeechBalloon>();
	
	void Awake()
	{
		_largeNormalSpeechBalloonPool = new GameObjectPool(largeNormalSpeechBalloonPrefab, objectPoolSize);
		_largeAngrySpeechBalloonPool = new GameObjectPool(largeAngrySpeechBalloonPrefab, objectPoolSize);
		_smallNormalSpeechBalloonPool = new GameObjectPool(smallNormalSpeechBalloonPrefab, objectPoolSize);
		_smallAngrySpeechBalloonPool = new GameObjectPool(smallAngrySpeechBalloonPrefab, objectPoolSize);
	}
	
	/// <summary>
	/// A type that matches no case spawns nothing and pushes nothing onto the stack.
	/// </summary>
	public void SpawnBalloon(BalloonType type, ScreenPosition screenPosition, float duration, string text)
	{
		switch(type)
		{
		case BalloonType.bigNormal:
			// Spawning at x = -3000 keeps the balloon out of view until its tween sets the real
			// start position.
			CutsceneSpeechBalloon b = _largeNormalSpeechBalloonPool.Spawn( new Vector3( -3000, 0, 0 ), Quaternion.identity ).GetComponent<CutsceneSpeechBalloon>();
			InitialiseBalloon( b, screenPosition, duration, text );
			break;
		case BalloonType.bigAngry:
			b = _largeAngrySpeechBalloonPool.Spawn( new Vector3( -3000, 0, 0 ), Quaternion.identity ).GetComponent<CutsceneSpeechBalloon>();
			InitialiseBalloon( b, screenPosition, duration, text );
			break;
		case BalloonType.smallAngry:
			b = _smallAngrySpeechBalloonPool.Spawn( new Vector3( -3000, 0, 0 ), Quaternion.identity ).GetComponent<CutsceneSpeechBalloon>();
			InitialiseBalloon( b, screenPosition, duration, text );
			break;
		case BalloonType.smallNormal:
			b = _smallNormalSpeechBalloonPool.Spawn( new Vector3( -3000, 0, 0 ), Quaternion.identity ).GetComponent<CutsceneSpeechBalloon>();
			InitialiseBalloon( b, screenPosition, duration, text );
			break;
		}
	}
	
	private void InitialiseBalloon( CutsceneSpeechBalloon balloon, ScreenPosition pos, float duration, string text )
	{
		balloon.MoveOnScreen( pos, duration, text );
		// The stack order is what lets MoveLastSpawnedBalloonOff remove balloons newest first.
		_speechBalloonsOnScreen.Push( balloon );
	}
	
	public void MoveLastSpawnedBalloonOff( float duration )
	{
		// Pop throws InvalidOperationException when no balloon is on screen. The exit runs for the
		// balloon's own tween duration, which MoveOnScreen set.
		_speechBalloonsOnScreen.Pop().MoveOffScreen();
	}
	
	IEnumerator DespawnBalloon( float duration )
	{
		yield return new WaitForSeconds( duration );
	}
}
