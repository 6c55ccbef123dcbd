/*
 * Builds a character's visible mesh at Awake and equips it for combat. It spawns the mesh prefab
 * under this object and adds trigger colliders to named bones, each with a kinematic rigidbody and
 * either a HandleDamage or, on a new child object, a SendDamage. These components are indexed by
 * bone name for lookup. It also constrains attached meshes to bones, parents extra prefabs to
 * bones, and, when root motion is on, finds pelvis and root bones by name if none were assigned. A
 * mesh should not face right turns this object 90 degrees.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Mesh Spawner")]
public class MeshSpawner : MonoBehaviour
{
	public Transform meshToSpawn;
	
	public bool useLightProbes = true;
	
	public bool useRootMotion = false;
	public Transform pelvis;
	public Transform rootMotionBone;
	
	public CollisionInfo[] handleDamageCollisionInfos;
	public SendDamageCollisionInfo[] sendDamageCollisionInfos;
	public AttachMeshInfo[] attachMeshes;
	public AttachPrefabInfo[] prefabsToAttach;
	
	public Dictionary<string, HandleDamage> handleDamageDictionary;
	public Dictionary<string, SendDamage> sendDamageDictionary;
	
	public bool faceRight = true;
	
	Transform _inGameMesh;
	List<KinematicVelocityCopy> _kinematicVelocityCopies = new List<KinematicVelocityCopy> ();

	void Awake ()
	{
		if (!_inGameMesh)
		{
			// The prefab's own position, rotation and scale are reapplied as local values after
			// parenting, so they act as offsets from this object.
			_inGameMesh = Instantiate(meshToSpawn) as Transform;
			Vector3 localPosition = _inGameMesh.position;
			Quaternion localRotation = _inGameMesh.rotation;
			Vector3 localScale = _inGameMesh.localScale;
			_inGameMesh.parent = transform;
			_inGameMesh.localPosition = localPosition;
			_inGameMesh.localRotation = localRotation;
			_inGameMesh.localScale = localScale;
		}

		// Handle Damage
		if (handleDamageCollisionInfos != null) {
			// The dictionary exists only when collision infos were given, so lookups depend on
			// that.
			handleDamageDictionary = new Dictionary<string, HandleDamage> ();
			
			foreach (var info in handleDamageCollisionInfos) {
				var boneGameObject = _inGameMesh.gameObject.FindGameObjectByNameInChildren (info.boneToAttach);
				
				
				// A bone name not found is logged and skipped, and that name gets no entry.
				if (boneGameObject) {
					
					boneGameObject.layer = info.layer.ToLayerID ();
					
					switch (info.collisionType) {
					case CollisionType.box:
						var newBoxCollider = boneGameObject.AddComponent<BoxCollider> ();
						newBoxCollider.center = info.centre;
						newBoxCollider.size = info.size;
						newBoxCollider.isTrigger = true;
						break;
					case CollisionType.capsule:
						var newCapsuleCollider = boneGameObject.AddComponent<CapsuleCollider> ();
						newCapsuleCollider.center = info.centre;
						// Capsules take radius from size.x and height from size.z, and direction 2
						// lays them along the local Z axis.
						newCapsuleCollider.radius = info.size.x;
						newCapsuleCollider.height = info.size.z;
						newCapsuleCollider.direction = 2;
						newCapsuleCollider.isTrigger = true;
						break;
					case CollisionType.sphere:
						var newSphereCollider = boneGameObject.AddComponent<SphereCollider> ();
						newSphereCollider.center = info.centre;
						newSphereCollider.radius = info.size.x;
						newSphereCollider.isTrigger = true;
						break;
					}
					
					// A kinematic rigidbody without gravity lets the trigger follow the animated
					// bone without forces moving it.
					var boneRigidbody = boneGameObject.AddComponent<Rigidbody> ();
					boneRigidbody.isKinematic = true;
					boneRigidbody.useGravity = false;
					// Dictionary.Add throws on a repeated bone name, so each bone may appear once
					// per array.
					handleDamageDictionary.Add (info.boneToAttach, boneGameObject.AddComponent<HandleDamage> ());
				} else {
					Debug.LogError ("Bone name " + info.boneToAttach + " not found on mesh " + gameObject.name);
				}
			}
		}
		
		// Damage Sender
		if (sendDamageCollisionInfos != null) {
			sendDamageDictionary = new Dictionary<string, SendDamage> ();
			
			foreach (var info in sendDamageCollisionInfos) {
				// Damage senders go on a fresh child object at the bone's origin, so the bone's
				// own layer is left alone and one bone can also hold a damage receiver.
				var damageSenderObject = new GameObject ();
				damageSenderObject.layer = info.layer.ToLayerID ();
				damageSenderObject.transform.parent = _inGameMesh.gameObject.FindGameObjectByNameInChildren (info.boneToAttach).transform;
				damageSenderObject.transform.localPosition = Vector3.zero;
				damageSenderObject.transform.localRotation = Quaternion.identity;
				
				switch (info.collisionType) {
				case CollisionType.box:
					var newBoxCollider = damageSenderObject.AddComponent<BoxCollider> ();
					newBoxCollider.center = info.centre;
					newBoxCollider.size = info.size;
					newBoxCollider.isTrigger = true;
					break;
				case CollisionType.capsule:
					var newCapsuleCollider = damageSenderObject.AddComponent<CapsuleCollider> ();
					newCapsuleCollider.center = info.centre;
					newCapsuleCollider.radius = info.size.x;
					newCapsuleCollider.height = info.size.z;
					newCapsuleCollider.direction = 2;
					newCapsuleCollider.isTrigger = true;
					break;
				case CollisionType.sphere:
					var newSphereCollider = damageSenderObject.AddComponent<SphereCollider> ();
					newSphereCollider.center = info.centre;
					newSphereCollider.radius = info.size.x;
					newSphereCollider.isTrigger = true;
					break;
				}
				
				var damageSenderRigidbody = damageSenderObject.AddComponent<Rigidbody> ();
				damageSenderRigidbody.isKinematic = true;
				damageSenderRigidbody.useGravity = false;
				var sendDamage = damageSenderObject.AddComponent<SendDamage> ();
				sendDamage.damage = info.damage;
				sendDamage.force = info.force;
				sendDamage.knockdown = info.knockDown;
				// As with receivers, a repeated bone name throws here.
				sendDamageDictionary.Add (info.boneToAttach, sendDamage);
			}
		}
		
		// Attach Meshes
		if (attachMeshes != null) {
			for (int i = 0; i < attachMeshes.Length; i++) {
				var attachMesh = Instantiate (attachMeshes [i].prefabToAttach) as GameObject;
				var attachMeshFromObject = attachMesh.FindGameObjectByNameInChildren (attachMeshes [i].attachFromName);
				
				// The attached mesh follows the target bone by position and rotation constraints
				// in late update, and it is not parented to the mesh.
				var constraint = attachMeshFromObject.AddComponent<PositionConstraint> ();
				constraint.offset = attachMeshes [i].positionOffset;
				constraint.target = _inGameMesh.gameObject.FindGameObjectByNameInChildren (attachMeshes [i].attachToName).transform;
				constraint.updateType = PositionConstraint.UpdateType.lateUpdate;
				
				var rotationConstraint = attachMeshFromObject.AddComponent<RotationConstraint> ();
				rotationConstraint.offset = attachMeshes [i].rotationOffset;
				rotationConstraint.updateType = RotationConstraint.UpdateType.lateUpdate;
				rotationConstraint.target = constraint.target;
				
				// Only the first KinematicVelocityCopy under each attachment is tracked, with the
				// spawned mesh given as its parent.
				var kinematicVelocityCopy = attachMesh.GetComponentInChildren<KinematicVelocityCopy> ();
				
				if (kinematicVelocityCopy) {
					kinematicVelocityCopy.parentTransform = _inGameMesh.transform;
					_kinematicVelocityCopies.Add (kinematicVelocityCopy);
				}
			}
		}

		// Clears the tracked velocities once all attachments exist; the list stays empty when
		// nothing was attached.
		ResetAttachMeshVelocities ();

		// Attach Prefabs
		if (prefabsToAttach != null) {
			for (int i = 0; i < prefabsToAttach.Length; i++) {
				var attachPrefab = Instantiate (prefabsToAttach [i].prefabToAttach) as GameObject;
				// Scale is saved before parenting and reapplied afterwards as local scale, while
				// the position and Euler rotation offsets are applied in the bone's space.
				Vector3 localScale = attachPrefab.transform.localScale;
				var prefabParent = _inGameMesh.gameObject.FindGameObjectByNameInChildren (prefabsToAttach [i].attachToName).transform;
				attachPrefab.transform.parent = prefabParent;
				attachPrefab.transform.localPosition = prefabsToAttach [i].positionOffset;
				attachPrefab.transform.localRotation = Quaternion.Euler (prefabsToAttach [i].rotationOffset);
				attachPrefab.transform.localScale = localScale;
			}
		}

		// Root Motion
		if (useRootMotion) {
			if (pelvis == null) {
				var objectsInChildren = GetComponentsInChildren (typeof(Transform));
				foreach (Transform obj in objectsInChildren) {
					if (pelvis == null) {
						// The first transform named exactly "hips", in any case, or containing
						// "pelvis" wins; GetComponentsInChildren also includes this object itself.
						if (obj.name.ToLower () == "hips" || obj.name.ToLower ().Contains ("pelvis")) {
							pelvis = obj;
						}
					}
				}

				if (pelvis == null) {
					Debug.LogError ("No pelvis transform has been specified.", this);
				} else {
					Debug.Log (string.Format ("No pelvis object as been manually specified. Assuming that {0} is the pelvis object to track.", pelvis.name));
				}
			}
			
			if (!rootMotionBone) {
				var objectsInChildren = GetComponentsInChildren (typeof(Transform));
				foreach (Transform obj in objectsInChildren) {
					// The first transform whose name contains "root" becomes the root motion bone.
					if (rootMotionBone == null && obj.name.ToLower ().Contains ("root")) {
						rootMotionBone = obj;
					}
				}
				if (rootMotionBone == null) {
					// Failing that, the loop keeps overwriting, so the last skinned renderer with
					// at least one child transform is chosen.
					foreach (Transform obj in objectsInChildren) {
						if (obj.GetComponent (typeof(SkinnedMeshRenderer)) == null)
							continue;
						var objWithBones = obj.GetComponentsInChildren (typeof(Transform));
						if (objWithBones.Length > 1)
							rootMotionBone = obj;
					}
				}
			}
		}

		if (!faceRight) {
			// A mesh that does not face right is turned 90 degrees about Y.
			transform.localRotation = Quaternion.Euler (0, 90, 0);
		}
	}

	public HandleDamage GetHandleDamage (string boneName)
	{
		// A name missing from the dictionary throws KeyNotFoundException.
		return handleDamageDictionary [boneName];
	}

	public SendDamage GetSendDamage (string boneName)
	{
		return sendDamageDictionary [boneName];
	}

	public GameObject GetBone (string boneName)
	{
		// Searches the spawned mesh afresh on each call, with no caching.
		return _inGameMesh.gameObject.FindGameObjectByNameInChildren (boneName);
	}

	public void ResetAttachMeshVelocities ()
	{
		// Public so callers can clear attachment velocities again after Awake.
		for (int i = 0; i < _kinematicVelocityCopies.Count; i++) {
			_kinematicVelocityCopies [i].ResetVelocity ();
		}
	}
}
