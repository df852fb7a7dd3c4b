/*
 * Connection types a user profile can report: Wi-Fi or 3G.
 */
namespace FyberPlugin
{
	public enum UserConnection
	{
		wifi,
		three_g
	}
}
