/*
 * Ethnicity values a user profile can carry, with other as fallback.
 */
namespace FyberPlugin
{
	public enum UserEthnicity
	{
		asian,
		black,
		hispanic,
		indian,
		middle_eastern,
		native_american,
		pacific_islander,
		white,
		other
	}
}
