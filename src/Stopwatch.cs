/*
 * Energy-consuming gear that slows global time to TimeDilation, lowers the music pitch and speeds
 * up the player racer by MelonSpeedFactor. Expire restores all three, but leaves timeScale alone
 * while paused.
 */
using UnityEngine;

public class Stopwatch : EnergyConsumingGear
{
	bool initialized;
	public float TimeDilation = .5f;
	public float MelonSpeedFactor = 1.25f;
	Vector3 rotation = new Vector3(0f, 2f, 0f);
	
	public override void Start(){
		base.Start();
		
		RaceManager.Instance.PlayerRacer.TimeDilation = MelonSpeedFactor;
	}
	
	public void Update(){
		Time.timeScale = TimeDilation;
		Music.Instance.audio.pitch = .75f;
		if (Mesh.activeInHierarchy){
			Mesh.transform.Rotate(rotation);
		}
		
		// deltaTime is already scaled by timeScale, so at 0.5 a MaxEnergy of 5 lasts about 10 real
		// seconds.
		ConsumeEnergy(Time.deltaTime);
	}
	
	public override void Expire(){		
		if (!PauseManager.Instance.Paused){
			Time.timeScale = 1;
		}
		Music.Instance.audio.pitch = 1;
		RaceManager.Instance.PlayerRacer.TimeDilation = 1f;
		
		base.Expire();
	}
}
