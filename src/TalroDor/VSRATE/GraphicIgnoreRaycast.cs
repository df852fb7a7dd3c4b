/*
 * Hides its graphic from UI raycasts: the filter always returns false, so clicks reach whatever
 * lies beneath. Each test logs the screen point.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.VSRATE 
{
    public class GraphicIgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter  {

		#region ICanvasRaycastFilter implementation

		public bool IsRaycastLocationValid (Vector2 screenPoint, Camera eventCamera)
		{
			print("screenPoint = " + screenPoint) ; 
			return false;
		}

		#endregion
	}
}
