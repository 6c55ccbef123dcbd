/// <summary>
/// The collider shape MeshSpawner adds to a bone.
/// </summary>
public enum CollisionType
{
	box,
	capsule,
	sphere
}
