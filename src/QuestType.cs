/// <summary>
/// Quest objective categories, from kills and destruction to survival, plus none.
/// </summary>
public enum QuestType
{
	killMans,
	killAnimals,
	coinsForDestroy,
	Destroy,
	kill,
	surviveTime,
	survive,
	kik,
	eatAndkill,
	none
}
