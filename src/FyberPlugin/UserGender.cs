/*
 * Gender values a user profile can carry, including other.
 */
namespace FyberPlugin
{
	public enum UserGender
	{
		male,
		female,
		other
	}
}
