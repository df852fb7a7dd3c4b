/*
 * Drives a row of rating stars. Awake hides every star by setting its Image alpha to zero.
 * OnClicked shows the stars up to the clicked one, hides the rest, and reports the choice to
 * subscribers of the static onNewratingEvent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.VSRATE 
{
	public class StarsManager : MonoBehaviour 
	{
        //NEW EVENTS 
        public delegate void OnNewratingEventHandler(int index);
        public static event OnNewratingEventHandler onNewratingEvent;

        public GameObject[] stars;

		void Awake ()
		{
			for(int i=0; i < stars.Length; i++)
			{
				SetColorAlpha(stars[i], 0f); 
			}
		}


		public void OnClicked(int num)
		{
			// num is a zero-based index below stars.Length. With five stars and num 2, stars 0 to
			// 2 show and stars 3 and 4 hide.
			for(int i=0; i <= num; i++)
			{
				SetColorAlpha(stars[i], 1f); 
			}

			for(int i = num+1; i < stars.Length; i++)
			{
				SetColorAlpha(stars[i], 0f); 
			}
            
            // The event is null when nobody has subscribed.
            if (onNewratingEvent != null)
                onNewratingEvent(num); 
		}

		void SetColorAlpha(GameObject obj, float alpha)
		{
			// Every star needs an Image component; only alpha changes, so the tint is kept.
			Color color = obj.GetComponent<Image>().color;
			color.a = alpha; 
			obj.GetComponent<Image>().color = color; 
		}	
}
}
