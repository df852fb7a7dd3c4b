/*
 * Static button picker that raycasts from a GUI camera into scene colliders and tracks a
 * press-release cycle in shared static fields. Click becomes 1 while a press lands on a collider.
 * On release butt becomes 1 for that call, marking a completed click; otherwise button and butt
 * clear. With mouse input it also records the hit point in x and y, the collider's position in x1
 * and y1, and its name in button.
 */
using UnityEngine;

public class UI : MonoBehaviour
{
	public static string button;
	public static int Click = 0;
	public static int butt = 0;
	public static float x;
	public static float y;
	public static float x1;
	public static float y1;
    public static bool TouchPad;

    void Awake()
    {
        // Touch handling stays off unless another script sets TouchPad after Awake.
        TouchPad = false;	
    }

    
	
	public static void ButtonPick (Camera GUICam, int id)
    {
        RaycastHit touchHit; 
        RaycastHit pressHit; 
        RaycastHit pointerHit; 
        Ray touchRay;
        Ray pressRay;
        Ray pointerRay;
        //проверяем тип ввода: мышь или тачпад
        if (TouchPad == true)
        { 
            if (id == 0)
            {
                // Touches are processed in order and share Click, so one held touch can set it and
                // an ended touch in the same call can turn it into butt. This path never assigns a
                // collider name to button.
                foreach (Touch touch in Input.touches)
                {
                    if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                    {
                        touchRay = GUICam.ScreenPointToRay (new Vector3 (touch.position.x, touch.position.y, -100));
                        Physics.Raycast (touchRay, out touchHit);
                        if (touchHit.collider != null && Click == 0)
                        {
                            Click = 1;
                        }
                    }
                    else if (Click == 1)
                    {
                        butt = 1;
                        Click = 0;
                    }
                    else
                    {
                        button = null;
                        butt = 0;
                    }
                }
            }}
        else
            {
                //LMB нажата. 
                if (id == 0)
                {
                    if (Input.GetMouseButton (0))
                    {
                        pressRay = GUICam.ScreenPointToRay(new Vector3 (Input.mousePosition.x, Input.mousePosition.y, -100));
                        Physics.Raycast (pressRay, out pressHit);
                        if (pressHit.collider != null)
                        {
                            x = pressHit.point.x;
                            y = pressHit.point.y;
                            x1 = pressHit.collider.transform.position.x;
                            y1 = pressHit.collider.transform.position.y;
                            button = pressHit.collider.name; 
                            if (UI.Click == 0)
                            {
                                UI.Click = 1;
                            }
                        }
                    }
                    else
                    {
                        // A release after a press on a collider yields butt 1 for one call only.
                        // The next call with the button still up clears butt and button.
                        if (Click == 1)
                        {
                            butt = 1;
                            Click = 0;
                        }
                        else
                        {
                            button = null;
                            butt = 0;
                        }
                    }
                }
                else
                {
                    // Any id other than 0 only tracks the pointer. x and y take the hit point, and
                    // when nothing is hit the default RaycastHit gives 0, 0.
                    pointerRay = GUICam.ScreenPointToRay(new Vector3 (Input.mousePosition.x, Input.mousePosition.y, -100));
                    Physics.Raycast(pointerRay, out pointerHit);
                    { 
                        x = pointerHit.point.x;
                        y = pointerHit.point.y;
                    }
                }
            }
    }
}
