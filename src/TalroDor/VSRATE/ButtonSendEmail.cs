/*
 * Button handler that asks RateUsManager to send an email when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.VSRATE 
{
		public class ButtonSendEmail : MonoBehaviour {


			public void OnClikedSendEmail ()
			{
				RateUsManager.SendEmail(); 
			}
		}
}
