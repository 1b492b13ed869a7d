using System;
using System.Collections;
using UnityEngine;

public class MiniGameTimer : MonoBehaviour
{
	private IMiniGameTimerUI _timerUI;
	private IEnumerator _timeRunnerCo;

	private bool _runWhenAppPaused;
	private float _timeLeft = 60f;
	private float _timeToRun = 60f;
	private DateTime _pauseTime = DateTime.UtcNow;

	public float TimeLeft
	{
		get { return _timeLeft; }
	}

	public void StartTimer(IMiniGameTimerUI timerUI, float timeToRun, bool runWhenAppPaused = false)
	{
		_timerUI = timerUI;
		_timeLeft = timeToRun;
		_timeToRun = timeToRun;
		_runWhenAppPaused = runWhenAppPaused;


		// A restart stops the earlier coroutine so two loops never count down at once.
		if (_timeRunnerCo != null)
		{
			StopCoroutine(_timeRunnerCo);
		}
		_timeRunnerCo = TimeRunner();
		StartCoroutine(_timeRunnerCo);
	}

	private IEnumerator TimeRunner()
	{
		while (_timeLeft > 0)
		{
			_timeLeft -= Time.deltaTime;
			// Reports elapsed progress, 0 at start rising to 1: with 60s total and 15s left it
			// sends 0.75.
			_timerUI.SetNormalizedTime(1.0f - Mathf.InverseLerp(0, _timeToRun, _timeLeft));
			yield return null;
		}
	}

	private void OnApplicationPause(bool paused)
	{
		if (_runWhenAppPaused == true)
		{
			if (paused == true)
			{
				_pauseTime = DateTime.UtcNow;
			}
			else
			{
				double pauseDuration = (DateTime.UtcNow - _pauseTime.ToUniversalTime()).TotalSeconds;
				// Background time is subtracted from what is left, then clamped to 0..timeToRun. With
				// 10s left and a 25s pause the result is 0, and the loop ends on its next frame.
				_timeLeft = Mathf.Clamp(_timeLeft - (float)pauseDuration, 0.0f, _timeToRun);
			}
		}
	}
}
