/*
 * Sexual orientation values for a user profile, with unknown available.
 */
namespace FyberPlugin
{
	public enum UserSexualOrientation
	{
		straight,
		bisexual,
		gay,
		unknown
	}
}
