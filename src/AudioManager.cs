/*
 * Moves the audio listener's object between the player's melon and the follow camera. Init
 * subscribes to the melon's respawn events and the race's end and restart events. Each handler
 * only flips atMelon, and Update copies the chosen position every frame.
 */
using UnityEngine;

// The audiolistener sits on the melon or camera

public class AudioManager : MonoBehaviour
{

	public CameraControl FollowCamera;
	public AudioListener audioListener;
	
	bool atMelon;
	
	void Start(){
		// Note, first race has wrong audiolistener
		audioListener.enabled = true;
		
		Music.Instance.audio.Play();
	}
	
	public void Init(){
		atMelon = true;
		FollowCamera.MyMelon.RespawnNeeded += HandleMyMelonRespawnNeeded;
		FollowCamera.MyMelon.Respawned += HandleMyMelonRespawned;
		
		RaceManager.Instance.RaceEnded += HandleRaceEnded;
		RaceManager.Instance.RaceRestarting += HandleRaceRestarting;
	}
	
	void OnDestroy(){		
		RaceManager.Instance.RaceEnded -= HandleRaceEnded;
		RaceManager.Instance.RaceRestarting -= HandleRaceRestarting;
	}

	void HandleRaceRestarting (object sender, System.EventArgs e)
	{
		atMelon = false;
	}

	void HandleRaceEnded (object sender, System.EventArgs e)
	{
		atMelon = false;
	}

	void HandleMyMelonRespawned (object sender, System.EventArgs e)
	{
		atMelon = true;
	}

	void HandleMyMelonRespawnNeeded (object sender, System.EventArgs e)
	{
		atMelon = false;
	}
	
	/// <summary>
	/// Until Init runs, atMelon is false, so the listener follows the camera. After a respawn is
	/// requested, it follows the camera until Respawned fires.
	/// </summary>
	void Update(){
		if (atMelon){
			transform.position = FollowCamera.MyMelon.transform.position;
		}
		else {
			transform.position = FollowCamera.transform.position;
		}
	}
	
	void OnDrawGizmos(){
		Gizmos.color = Color.magenta;
		Gizmos.DrawSphere(transform.position, 1);
	}
}
