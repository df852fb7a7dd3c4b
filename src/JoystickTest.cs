/*
 * Shows a virtual joystick where the left mouse button goes down and turns the drag into a speed
 * of -1 to 1 per axis, with W/A/S/D keys used while that speed is zero. JoyXY, Off and On reach
 * the instance through the static joy set in Start. UpdateC is not a Unity message, so dragging
 * only works when other code calls it.
 */
using UnityEngine;



public class JoystickTest : MonoBehaviour {

	public string coord  = string.Empty;

	public Texture areaJ, stickJ;
	public bool show;
	public float radius;
	public bool joyActive = true;

	Rect rectArea, rectStick;
	Vector2 centr, tempStickPos;

	Vector2 speed;

	public static JoystickTest joy;



	// Use this for initialization
	void Start () {
		joy = this;
		enabled = true;
		// get rects
		rectArea = new Rect (0,0, Screen.height / 4, Screen.height / 4);
		rectStick = new Rect (0,0, Screen.height / 8, Screen.height / 8);
		radius = Screen.height / 8;
	}

	void OnGUI () {
		if(show && joyActive) {
			GUI.DrawTexture (rectArea, areaJ);
			GUI.DrawTexture (rectStick, stickJ);

		}
	}
	
	public static Vector2 JoyXY () { 
		if(joy.joyActive && joy.speed == Vector2.zero) {
			float x = (Input.GetKey ("d") ? 1 : 0) - (Input.GetKey ("a") ? 1 : 0);
			float y = (Input.GetKey ("w") ? 1 : 0) - (Input.GetKey ("s") ? 1 : 0);
			return new Vector2 (x, y);
		}
		if(joy.joyActive)
		return joy.speed;
		return new Vector2(0,0);
	}
	
	public static JoystickTest Off() {
		joy.joyActive = false;
		return joy;
	}

	public static void On() {
		joy.joyActive = true;
		}

	public void UpdateC () {
		if (Input.GetMouseButtonDown (0)) {
			float x = Input.mousePosition.x;
			// GUI rects count y from the top, so mouse y is flipped here, while centr.y keeps the
			// unflipped value for drag deltas.
			float y = Screen.height - Input.mousePosition.y;

			rectArea.x = x - radius;
			rectArea.y = y - radius;
			rectStick.x = rectArea.x + radius/2f;
			rectStick.y = rectArea.y + radius/2f;
			
			tempStickPos.x = rectStick.x;
			tempStickPos.y = rectStick.y;
			
			centr.x = x;
			centr.y = Input.mousePosition.y;
			
			show = true;
		}

		if (Input.GetMouseButton (0)) {
			Vector2 tempStickPosChanged;
			tempStickPosChanged.x = tempStickPos.x - (centr.x - Input.mousePosition.x);
			tempStickPosChanged.y = tempStickPos.y + (centr.y - Input.mousePosition.y);
			
			
			// With radius 100, a stick 50 pixels right of rest gives speed.x 0.5 and 50 pixels up
			// gives speed.y 0.5; rectStick here still holds its position from before this frame's
			// move below.
			speed.x = (tempStickPos.x - rectStick.x) / -radius;
			speed.y = (tempStickPos.y - rectStick.y) / radius;
			
			if (speed.x < -1)
				speed.x = -1;
			if (speed.x > 1)
				speed.x = 1;
			if (speed.y < -1)
				speed.y = -1;
			if (speed.y > 1)
				speed.y = 1;
			
			float Len;
			Len = Vector2.Distance (centr, new Vector2 (Input.mousePosition.x, Input.mousePosition.y));
			
			// Past the radius, the stick sits exactly radius pixels from rest along the drag
			// direction.
			if (Len > radius) {
				Vector2 newC;
				newC = (centr - new Vector2 (Input.mousePosition.x, Input.mousePosition.y)).normalized * radius;
				rectStick.x = tempStickPos.x - newC.x;
				rectStick.y = tempStickPos.y + newC.y;
			} else {
				rectStick.x = tempStickPosChanged.x;
				rectStick.y = tempStickPosChanged.y;
			}
		}
		
		if (Input.GetMouseButtonUp (0)) {
			
			speed = Vector2.zero;
			show = false;
		}
	}
}
