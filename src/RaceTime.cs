using System;
using UnityEngine;

/// <summary>
/// Shows a race time on its label every frame; subclasses set Milliseconds in ChangeTime.
/// </summary>
public abstract class RaceTime : MonoBehaviour {
	public UILabel TimeLabel;
	[HideInInspector]
	public int Milliseconds;

	public abstract void ChangeTime();

	void Update() {
		ChangeTime();

		// Same format as the best times: 75,420 ms reads "1:15.42".
		TimeSpan timeSpan = TimeSpan.FromMilliseconds(Milliseconds);
		TimeLabel.text = string.Format("{0:#0}:{1:00}.{2:00}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds / 10);
	}
}
