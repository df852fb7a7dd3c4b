/*
 * Button handler that opens the rating link through RateUsManager when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.VSRATE 
{
		public class ButtonRateUs : MonoBehaviour {
			
			public void OnClikedRateUs ()
			{
				RateUsManager.OpenRateUsURL(); 
			}
		}
}
