/*
 * Toggles the attached Light between color0 and color1 on a countdown: the first switch comes 7
 * seconds after Awake, then one every 10 seconds, and redLight records which colour is showing.
 */
using UnityEngine;

public class TrafficLight : MonoBehaviour {
	 public float Timer;
	 public Color color0 = Color.red;
	 public Color color1 = Color.green;
	 public bool redLight = true;
	 public float coolDown;
	 
	void  Awake (){
	    GetComponent<Light>().color = color0;
	     Timer = 7f;
		}
	
	void  Update (){
		if(Timer>0){Timer -= Time.deltaTime;}
		if(Timer<0){Timer=0;}
		if(Timer==0){changeColour();}
}

public void changeColour () {	
	if(redLight){
	GetComponent<Light>().color = color1;
	redLight = false;
	}else{
	GetComponent<Light>().color = color0;
	redLight = true;
	}

	Timer=10f;
}	
}
