using UnityEngine;

public static class GUIUtils {

	/// <summary>
	/// Resets every NGUI tween on the object to its start and plays it forward again.
	/// </summary>
	public static void ResetTweens(GameObject obj) {
		foreach (UITweener tween in obj.GetComponents<UITweener>()) {
			tween.Reset();
			tween.Play(true);
		}
	}
}
