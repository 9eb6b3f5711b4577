/*
 * On awake, applies the stored music volume to this object's AudioSource and publishes itself as
 * Music.Instance.
 */
using UnityEngine;

public class Music : MonoBehaviour {
	
	public static Music Instance;
	
	private void Awake() {
		audio.volume = Globals.MusicVolume;
		Instance = this;
	}
}
