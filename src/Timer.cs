/*
 * Counts a mission timer down in whole seconds on a UI Text. When it runs out it either completes
 * the mission or ends the game, as StartTimer chose. It listens for MissionCompleted, after which
 * running out only hides the timer.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
	public Text timerText;

	private float residualTime;

	private bool winOnTimeOver = true;

	private bool missionComplete;

	private Action _timeRunOut;

	public event Action TimeRunOut
	{
		add
		{
			_timeRunOut += value;
		}
		remove
		{
			_timeRunOut -= value;
		}
	}

	private void Start()
	{
		// A countdown started from TaskController.Awake, which runs before this, keeps its text shown.
		timerText.gameObject.SetActive(residualTime > 0f);
		MainConroller.Instance.taskController.MissionCompleted += PlayerCompletedMission;
	}

	private void PlayerCompletedMission()
	{
		missionComplete = true;
	}

	private void OnTimeRunOut()
	{
		if (!missionComplete)
		{
			if (winOnTimeOver)
			{
				MainConroller.Instance.taskController.CompleteMission();
			}
			else
			{
				Control.control.GameOverTime();
			}
			return;
		}
		base.gameObject.SetActive(false);
	}

	public void StartTimer(float seconds, bool winOnTimeOver)
	{
		timerText.gameObject.SetActive(true);
		// The handler and a running countdown are dropped first, so starting the timer again
		// counts down once and times out once.
		TimeRunOut -= OnTimeRunOut;
		TimeRunOut += OnTimeRunOut;
		this.winOnTimeOver = winOnTimeOver;
		residualTime = seconds;
		timerText.text = residualTime.ToString();
		StopAllCoroutines();
		StartCoroutine(CountDown());
	}

	/// <summary>
	/// Restarts the count but keeps the handler and winOnTimeOver from the last StartTimer.
	/// </summary>
	public void StartCountDown(float seconds)
	{
		residualTime = seconds;
		timerText.text = residualTime.ToString();
		StopAllCoroutines();
		StartCoroutine(CountDown());
	}

	private IEnumerator CountDown()
	{
		// Each step waits one second and subtracts one, so 2.5 s ends after three steps at -0.5,
		// shown as 0. AddTime extends a running count because the loop rereads residualTime.
		while (residualTime > 0f)
		{
			yield return new WaitForSeconds(1f);
			residualTime -= 1f;
			UpdateText();
		}
		_timeRunOut();
	}

	private void UpdateText()
	{
		timerText.text = Mathf.Max(0f, residualTime).ToString();
	}

	public void AddTime(float amountOfTime)
	{
		residualTime += amountOfTime;
	}
}
