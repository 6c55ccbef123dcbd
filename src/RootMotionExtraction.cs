using UnityEngine;

[AddComponentMenu("Scripts/Characters/Root Motion Extractor")]
public class RootMotionExtraction : MonoBehaviour {
	
	// describes the bone to be extracted as the root motion
	public Transform rootMotionBone;

	// the motion described in the root bone
	public Vector3 rootMotionVector {get; private set;}
	
	// compare the root bone position to last tick
	private Vector3 _currentPosition;

	// the position of this script's transform previous to this frame
	private Vector3 _thisPosition;

	// the current facing vector
	public Quaternion facing{  private get; set;}
	
	// a reference to the current animation
	public AnimationState anim { get; set; }

	public Vector3 startingPosition { get; set;}

	/* referenced transform component
	 * because calling this.transform everywhere is expensive
	 */
	private Transform _transform;
	
	void Start () {
		_transform = transform;

		// if rootMotionBone is not set
		if (!rootMotionBone) {
			//let's find components
			Component[] components = GetComponentsInChildren(typeof(Transform));
			foreach (Transform t in components){
				//find the one with root in its name
				if (rootMotionBone == null && t.name.ToLower().Contains("root"))
					rootMotionBone = t;
			}

			//if no bone with root exists
			if (rootMotionBone == null) {
				//let's iterate over everything again and find a suitable
				//skeleton parent transform, like in unity editor's root motion setting
				foreach (Transform t in components) {

					//is there any component that depends on employing 
					//a skin like, for example, a renderer
					if (t.GetComponent(typeof(SkinnedMeshRenderer)) == null)
						continue;

					//a skinned transform with child transforms below it is taken as the root
					Component[] children =  t.GetComponentsInChildren(typeof(Transform));

					if (children.Length > 1)
						rootMotionBone = t;
				} 
			}
		} 
		//This scripts gets ticking when we tell it to
		enabled = false;
	}

	public void Activate() {
		enabled = true;
	}

	public void Deactivate(float time) {
		enabled = false;
	}

	void LateUpdate (){
		_currentPosition = rootMotionBone.localPosition;
		// Position is absolute, not a running total; e.g. bone local (1,0,0) under a 180° yaw
		// places the transform 1 unit behind startingPosition.
		_transform.position = startingPosition + facing * _currentPosition;
	}
}
