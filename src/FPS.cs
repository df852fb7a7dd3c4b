/*
 * A debug overlay that averages the frame rate over updateInterval seconds, keeps the lowest
 * average below minFPS, and draws both with two buttons that set the camera's far clip to 100 or
 * 500. It must sit on a Camera object, which both OnPreCull/OnPostRender and GetComponent<Camera>
 * need. Render time is the stopwatch gap between pre-cull and post-render.
 */
using UnityEngine;
using System.Diagnostics;


public class FPS : MonoBehaviour
{
	public float timerRend;
	public float timerTemp;
	private string perfStr = string.Empty;

	public float timerScr;
	private float timerScrTemp;

	public float updateInterval = 0.5F;

	private Stopwatch sWatch = new Stopwatch();
	private Stopwatch sWatchScr = new Stopwatch();

	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval

	public string format = string.Empty;
	private float fps;


	public float minFPS = 30;
	private string minFpsStr = string.Empty;

	void Start()
	{
		sWatch.Start();
		sWatchScr.Start();

		InvokeRepeating("SendData", 2.0F, 0.3F);
	}


	private void SendData()
	{
		// Until the first interval ends, fps is 0, so the script figure divides by zero.
		perfStr = "R " + ((timerRend)/30f).ToString("F3") + " ms / S " + ((timerScr)/fps).ToString("F3") + " ms - ";
	}

	void OnPreCull()
	{
		timerTemp = sWatch.ElapsedMilliseconds;
	}

	void OnPostRender()
	{
		timerRend = sWatch.ElapsedMilliseconds - timerTemp;

	}

	void Update()
	{
		timerScr = sWatchScr.ElapsedMilliseconds - timerScrTemp;
		timerScrTemp = sWatchScr.ElapsedMilliseconds;

		timeleft -= Time.deltaTime;
		// Time.timeScale / Time.deltaTime gives the rate for this single frame. At scale 1, frames
		// of 0.02 s and 0.04 s average (50 + 25) / 2 = 37.5.
		accum += Time.timeScale / Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if (timeleft <= 0.0)
		{
			fps = accum / frames;
			format = System.String.Format("{0:F2} FPS", fps);
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;

			// minFPS starts at 30, so the minimum text stays empty until an interval averages
			// below 30.
			if(fps<minFPS)
			{
				minFPS = fps;
				minFpsStr = string.Format("{0:F2}", minFPS);
			}

		}
	}

	void LateUpdate()
	{
		// This overwrites Update's value with the time from this frame's Update mark to
		// LateUpdate.
		timerScr = sWatchScr.ElapsedMilliseconds - timerScrTemp;
	}

	void OnDisable()
	{
		// Restarted from zero, so the timings are taken again once the overlay is enabled.
		sWatch.Restart();
		sWatchScr.Restart();
	}

	void OnGUI()
	{
		GUI.color = Color.black;
		GUI.Label(new Rect(Screen.width-120, Screen.height / 2-15, 200, 30), format + "(Min - " + minFpsStr + ")");

		if(GUI.Button(new Rect(Screen.width-70, Screen.height / 2+20, 70, 50),"100м"))
		{
			GetComponent<Camera>().farClipPlane = 100;
		}
		if(GUI.Button(new Rect(Screen.width-70, Screen.height / 2+90, 70, 50),"500м"))
		{
			GetComponent<Camera>().farClipPlane = 500;
		}

	}
}
