/*
 * Each frame until the camera has a racer, searches all MelonRacers for the one whose Melon equals
 * FollowTarget and assigns it to the camera.
 */
using UnityEngine;

public class DebugMelonCamera : MonoBehaviour {
	
	public Globals.Melon FollowTarget;
	public CameraControl MyCamera;
	
	private void Update() {
		if(MyCamera.MyMelon == null) {
			MelonRacer[] melons = FindObjectsOfType<MelonRacer>();
			
			foreach(MelonRacer item in melons) {
				if(item.Melon == FollowTarget) {
					MyCamera.MyMelon = item;
					break;
				}
			}
		}
	}
}
