/// <summary>
/// Play modes: mission-based or free play.
/// </summary>
public enum GameRegime
{
	Missions,
	Free
}
