/*
 * Marks a box-shaped region that enemies patrol or chase in and tracks whether the player is
 * inside it. Start adds a trigger box of the given size and caches its world bounds and position,
 * and trigger events keep the player flag up to date.
 */
using UnityEngine;
using System;

[AddComponentMenu("Scripts/Enemies/Patrol Region")]
public class Region : MonoBehaviour 
{
	public Vector3 size = new Vector3(5.0f, 5.0f, 2.0f);
	
	public Color color = Color.green;
	
	public Bounds bounds { get; private set; }
	public Vector3 position { get; private set; }
	public bool isPlayerInRegion { get; private set; }
	
	void Start()
	{
		BoxCollider collider = gameObject.AddComponent<BoxCollider>();
		collider.center = Vector3.zero;
		collider.size = size;
		collider.isTrigger = true;
		
		// Bounds and position are cached once at Start and are not refreshed if the region moves.
		bounds = collider.bounds;
		position = transform.position;
		
		// Seeds the flag from the player's position at Start, before any trigger event has run.
		isPlayerInRegion = collider.bounds.Contains(GamePlayLevel.instance.playerCharacter.position) ? true : false;
	}
	
	/// <summary>
	/// Only the player's body, the collider with PlayerInput, entering or leaving sets the flag.
	/// </summary>
	void OnTriggerEnter(Collider other) { if (other.GetComponent<PlayerInput>() != false) isPlayerInRegion = true; }
	void OnTriggerExit(Collider other) { if (other.GetComponent<PlayerInput>() != false) isPlayerInRegion = false; }
	
	void OnDrawGizmos() 
	{
		Gizmos.color = color;
		// Draws the region's box in its colour in the editor.
		Gizmos.DrawWireCube(transform.position, size);
	}
}
