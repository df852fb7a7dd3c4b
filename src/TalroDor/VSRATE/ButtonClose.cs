/*
 * Button handler that hides the rating window through RateUsManager when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.VSRATE 
{
		public class ButtonClose : MonoBehaviour {

			public void OnClickedClose ()
			{
				RateUsManager.HideRateUsWindows();
			}
			
		}
}
