/*
 * Keeps a match clock as static state that advances in LateUpdate by a scaled frame delta, capped
 * at 0.03 per frame. The scale can be set with an optional time limit, reset at once, or eased
 * back to 1 by a coroutine. Setting or easing the scale stops any ease already running.
 */
using System.Collections;
using UnityEngine;

public class MatchTime : Singleton<MatchTime> {
	private static float _timePassed;

	private static float _timeScale = 1f;
	private static float _timeScaleReset = float.MaxValue;

	public static float deltaTime {
		get {
			// With a scale of 2 and a 0.02 frame, the delta is 0.04, which is capped to 0.03.
			return Mathf.Min((_timeScale * Time.deltaTime), 0.03f);
		}
	}

	public static float time {
		get {
			return _timePassed;
		}
	}

	void LateUpdate ( ) {
		_timePassed += deltaTime;
		// float.MaxValue means no reset is pending; a finite value reverts the scale once
		// Time.time passes it.
		if ( _timeScaleReset < Time.time ) {
			_timeScale = 1f;
			_timeScaleReset = float.MaxValue;
		}
	}

	public static void SetTimeScale ( float desiredTimeScale, float forMaxDuration = float.MaxValue ) {
		// A running ease would overwrite the new scale, so it is stopped.
		if ( Instance.cr_resettimescaleovertime != null ) {
			Instance.StopCoroutine ( Instance.cr_resettimescaleovertime );
		}
		_timeScale = desiredTimeScale;
		_timeScaleReset = Time.time + forMaxDuration;
	}

	public static void ResetTimeScale ( ) {
		_timeScale = 1f;
		_timeScaleReset = Time.time + float.MaxValue;
	}

	IEnumerator cr_resettimescaleovertime;
	public static void ResetTimeScaleOverTime ( float overTime ) {
		_timeScaleReset = Time.time + float.MaxValue;
		if ( Instance.cr_resettimescaleovertime != null ) {
			Instance.StopCoroutine ( Instance.cr_resettimescaleovertime );
		}
		Instance.cr_resettimescaleovertime = Instance.CR_ResetTimeScaleOverTime ( overTime );
		Instance.StartCoroutine ( Instance.cr_resettimescaleovertime );
	}

	IEnumerator CR_ResetTimeScaleOverTime ( float overtime ) {
		float timeTotal = overtime;
		float timeScaleStart = _timeScale;
		while ( overtime > 0 ) {
			overtime -= Time.deltaTime;
			// The scale moves linearly from its start value to 1; starting at 0.5 over 2 seconds,
			// after 1 second it is 0.5 * 0.5 + 0.5 = 0.75.
			_timeScale = ( overtime / timeTotal ) * timeScaleStart + ( 1 - overtime / timeTotal );
			yield return null;
		}
		// The last step can take overtime below zero, so the scale is set to exactly 1 here; with
		// overTime of 0 or less the loop never runs and this happens at once.
		_timeScale = 1f;
		_timeScaleReset = Time.time + float.MaxValue;
	}

}
