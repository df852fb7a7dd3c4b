using UnityEngine;

public class ON : MonoBehaviour {
	
	
	// Use this for initialization
	void Start () 
	{
		// Keeps the screen on; the object survives scene loads so this is set once per run.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		DontDestroyOnLoad(gameObject);
	}
}
