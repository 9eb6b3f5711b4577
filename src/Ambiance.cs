using UnityEngine;

/// <summary>
/// The scene's ambient sound, on the object named "Ambiance": each track segment has its own clip.
/// </summary>
public class Ambiance : MonoBehaviour {
	public AudioClip[] Clips;

	public void Change(int segment) {
		// Entering the segment already playing keeps its clip running.
		if (audio.clip != Clips[segment]) {
			audio.clip = Clips[segment];
			audio.Play();
		}
	}
}
