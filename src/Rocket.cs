/*
 * Energy-consuming gear that floats the player racer and sets its gear speed and acceleration
 * boosts. Energy drains by deltaTime only while the player can control the racer, so MaxEnergy is
 * its duration in seconds of control. Expire unfloats the racer and zeroes both boosts.
 */
using UnityEngine;

public class Rocket : EnergyConsumingGear
{
	public float SpeedBoost;
	public float AccelerationBoost;
	
	MelonRacer player;
	
	public override void Start(){
		base.Start();
		
		player = RaceManager.Instance.PlayerRacer;
		
		player.Float(this);
		
		player.GearSpeedBoost = SpeedBoost;
		player.GearAccelerationBoost = AccelerationBoost;
	}
	
	public void Update(){
		if (player.CanControl){
			ConsumeEnergy(Time.deltaTime);
		}
		
		// Keep smoke on for rocket
		if (!Mesh.audio.isPlaying && !PauseManager.Instance.Paused){
			Mesh.audio.Play();
		}
	}
	
	public override void Expire(){
		MelonRacer player = RaceManager.Instance.PlayerRacer;
		player.Unfloat(this);
		
		player.GearSpeedBoost = 0f;
		player.GearAccelerationBoost = 0f;
		
		base.Expire();
	}
}
