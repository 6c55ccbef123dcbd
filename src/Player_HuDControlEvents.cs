/*
 * Holds inspector references to five UIEvents, for left, right, two actions and pause, and has no
 * behaviour of its own.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Player/Player HuD Control Events")]
public class Player_HuDControlEvents : MonoBehaviour 
{
	public UIEvent LeftArrowEvent;
	public UIEvent RightArrowEvent;
	public UIEvent ActionOneEvent;
	public UIEvent ActionTwoEvent;
	public UIEvent PauseEvent;
}
