/*
 * Adds up elapsed real-time milliseconds across StartRecording and Stop pairs into time, until
 * Reset; Time.timeScale does not affect it.
 */
using UnityEngine;

public class StopWatch {
	public int time;
	int startMoment;

	public StopWatch () {
		time = 0;
	}

	public void StartRecording () {
		startMoment = Mathf.RoundToInt(Mathf.Floor(Time.realtimeSinceStartup * 1000));
	}
	public void Stop () {
		int moment = Mathf.RoundToInt(Mathf.Floor(Time.realtimeSinceStartup * 1000));
		time += moment - startMoment;
	}

	public void Reset () {
		time = 0;
	}
}
