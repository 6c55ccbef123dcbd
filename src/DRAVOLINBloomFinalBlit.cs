/*
 * A menu-listed component whose Start is empty, so it does nothing while running.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Effects/DRAVOLINBloom Final Blit")]
public class DRAVOLINBloomFinalBlit : MonoBehaviour {

	void Start () {
	
	}
}
