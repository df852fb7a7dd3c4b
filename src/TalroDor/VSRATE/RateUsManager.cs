/*
 * Owns the rating window that the VSRATE buttons act on: shows and hides it, and opens the store
 * page or the support mail address, hiding the window afterwards.
 */
using UnityEngine;

namespace TalroDor.VSRATE
{
	public class RateUsManager : MonoBehaviour {

		private static RateUsManager instance;

		public GameObject rateUsWindow;
		public string email;

		void Awake ()
		{
			instance = this;
		}

		public static void ShowRateUs (bool show)
		{
			instance.rateUsWindow.SetActive(show);
		}

		public static bool RateUsIsVisible ()
		{
			return instance != null && instance.rateUsWindow.activeSelf;
		}

		public static void HideRateUsWindows ()
		{
			ShowRateUs(false);
		}

		public static void OpenRateUsURL ()
		{
			Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
			HideRateUsWindows();
		}

		public static void SendEmail ()
		{
			Application.OpenURL("mailto:" + instance.email);
			HideRateUsWindows();
		}
	}
}
