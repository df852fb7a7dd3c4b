/*
 * Toggles the rating window by passing the inverse of its current visibility, and relabels the
 * button every frame so the text always matches that state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.VSRATE 
{
	public class ButtonShowRatingWindows : MonoBehaviour {

		public Text text; 

		void Update()
		{
			SetText();
		}

		public void OnClicked()
		{
			RateUsManager.ShowRateUs(!RateUsManager.RateUsIsVisible()); 
		}

		void SetText()
		{
		   if(RateUsManager.RateUsIsVisible())
			{
				text.text = "Hide Rating Windows";
			}
			else 
			{
				text.text = "Show Rating Windows";
			}
		}
			
	}
}
