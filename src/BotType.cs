/// <summary>
/// Kinds of bot; Dog is its only value.
/// </summary>
public enum BotType
{
	Dog
}
