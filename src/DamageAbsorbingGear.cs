/*
 * Gear that registers with the player racer as a damage absorber, spending its Energy to soak up
 * hits and passing any excess on.
 */
using UnityEngine;

public class DamageAbsorbingGear : Gear, IDamageAbsorber
{
	public override void Start(){
		base.Start();
		
		RaceManager.Instance.PlayerRacer.DamageAbsorbers.Add(this);
	}
	
	public override void Expire(){
		RaceManager.Instance.PlayerRacer.DamageAbsorbers.Remove(this);
		base.Expire();
	}
	
	// Returns remaining damage
	public virtual int AbsorbDamage(int damage, GameObject source){
		int remainingDamage = 0;
		
		Energy -= damage;
		
		// Out of Energy. Destroy.
		if (Energy <= 0){
			// Example: Energy 3 and damage 5 give Energy -2, so 2 is returned and Energy is
			// clamped to 0.
			remainingDamage = (int)Energy * -1;
			Energy = 0;
			
			Invoke("Expire", 0f);
		}
		
		return remainingDamage;
	}
}
