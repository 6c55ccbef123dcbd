/*
 * Assigns enemies that come close to fixed slots along the x axis beside this object, so that each
 * enemy gets its own place to stand. Awake adds the largest slot offset to the configured radius.
 * SafeJeeringSpot turns away enemies outside that radius. Otherwise it picks the free slot inside
 * the attack region that is closest in x to the enemy, marks it as held, and reports whether a
 * speech balloon may appear there. Slots are released only by ClearJeeringSpot.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Player/Jeering Spot Manager")]
public class JeeringSpotManager : MonoBehaviour
{
	[System.Serializable]
	public class JeeringSpot
	{
		public float xPosition;
		public bool isOccupied;
		public Transform occupiedBy;
	}

	public JeeringSpot[] jeeringSpots;
	public float jeeringSpotManagerRadius = 1.0f;
	public float minSpeechBalloonDistance = 3.5f;

	private float _jeeringSpotManagerRadius;
	private Transform _transform;

	void Awake()
	{
		_transform = transform;
		float maxRadiusFromJeering = 0.0f;

		// Only positive offsets can raise the maximum, because it starts at 0. For example,
		// offsets -2, 1 and 3 with radius 1 give 4, while an all-negative array adds nothing.
		foreach(var jeeringSpot in jeeringSpots)

			if(jeeringSpot.xPosition > maxRadiusFromJeering)
				maxRadiusFromJeering = jeeringSpot.xPosition;

		_jeeringSpotManagerRadius = jeeringSpotManagerRadius + maxRadiusFromJeering;
	}

	public Vector3 SafeJeeringSpot(Transform enemyTransform, Region attackRegion, out bool canSpawnSpeechBalloon)
	{
		// Comparing squared lengths avoids a square root. An enemy that is out of range gets its
		// own position back and no balloon.
		if((_transform.position - enemyTransform.position).sqrMagnitude > (_jeeringSpotManagerRadius * _jeeringSpotManagerRadius))
		{
			canSpawnSpeechBalloon = false;
			return enemyTransform.position;
		}

		//find a jeering spot which is vacant AND which is within the crazy guys region.
		var chosenJeeringSpotIndex = -1;

		for(var i = 0;i < jeeringSpots.Length;i++)
		{
			var isInside = attackRegion.bounds.Contains(_transform.position + new Vector3(jeeringSpots[i].xPosition,0,0));
    		if(!jeeringSpots[i].isOccupied && isInside)
			{
				// The first valid slot is taken as is. A later slot replaces it only if it is
				// strictly closer in world x to the enemy, so ties keep the lower index.
				if(chosenJeeringSpotIndex == -1)
				{
					chosenJeeringSpotIndex = i;
				}
				else if (Mathf.Abs(jeeringSpots[i].xPosition + _transform.position.x - enemyTransform.position.x) <
				         Mathf.Abs(jeeringSpots[chosenJeeringSpotIndex].xPosition + _transform.position.x - enemyTransform.position.x))
				{
					chosenJeeringSpotIndex = i;
				}
			}
		}

		if(chosenJeeringSpotIndex == -1)
		{
			Debug.LogWarning("Can't find any empty jeering spots within enemy region");
			canSpawnSpeechBalloon = false;
			return enemyTransform.position;
		}

		jeeringSpots[chosenJeeringSpotIndex].isOccupied = true;
		jeeringSpots[chosenJeeringSpotIndex].occupiedBy = enemyTransform;
		canSpawnSpeechBalloon = CanSpawnSpeechBalloon(chosenJeeringSpotIndex);
		// The returned point is this object's position shifted by the slot offset on x only.
		return _transform.position + new Vector3(jeeringSpots[chosenJeeringSpotIndex].xPosition,0,0);
	}

	public void ClearJeeringSpot(Transform enemyTransform)
	{
		for(var i = 0;i < jeeringSpots.Length;i++)
		{
			// Every slot held by the given transform is freed, not just the first one.
			if(jeeringSpots[i].occupiedBy == enemyTransform)
			{
				jeeringSpots[i].isOccupied = false;
				jeeringSpots[i].occupiedBy = null;
			}
		}
	}

	/// <summary>
	/// A balloon is allowed only if no other held slot lies within minSpeechBalloonDistance in x.
	/// With the default 3.5, slots at 0 and 3 block each other, while slots at 0 and 4 do not.
	/// </summary>
	bool CanSpawnSpeechBalloon(int jeeringSpotIndex)
	{
		for(int i = 0; i < jeeringSpots.Length; i++)
		{
			if(i != jeeringSpotIndex && jeeringSpots[i].isOccupied)
			{
				if(Mathf.Abs(jeeringSpots[i].xPosition - jeeringSpots[jeeringSpotIndex].xPosition) < minSpeechBalloonDistance)
				{
					return false;
				}
			}
		}

		return true;
	}
}
