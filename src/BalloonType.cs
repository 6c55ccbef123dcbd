/// <summary>
/// Which cutscene speech balloon to spawn.
/// </summary>
public enum BalloonType
{
	bigNormal,
	bigAngry,
	smallNormal,
	smallAngry
}
