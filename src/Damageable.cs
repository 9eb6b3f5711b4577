/*
 * Tracks hit points for a racer or a chicken and turns incoming damage into either a crash or a
 * reduction. While the object is shielded or respawn-protected, damage does nothing. Otherwise the
 * amount passes through each absorber in turn and is then either subtracted or treated as a crash.
 * A crash zeroes hit points, calls Explode and records statistics and achievements, and the
 * shorter overloads pass null for the source and method.
 */
using UnityEngine;
using System.Collections.Generic;

public class Damageable : MonoBehaviour {

	public int HitPoints;
	public int StartingHitPoints;
	
	public bool IsShielded;
	public bool RespawnProtection;
	
	public List<IDamageAbsorber> DamageAbsorbers = new List<IDamageAbsorber>();
	
	private MelonRacer melon;
	private Chicken chicken;
	
	private void Awake() {
		HitPoints = StartingHitPoints;
		melon = GetComponent<MelonRacer>();
		chicken = GetComponent<Chicken>();
	}

	/// <summary>
	/// Reduces the damage depending on absorbers
	/// </summary>
	/// <returns><c>true</c>, if player crashed, <c>false</c> otherwise.</returns>
	/// <param name="amount">
	/// Amount.
	/// </param>
	public bool TakeDamage(int amount) {
		return TakeDamage(amount, null, null);
	}
	
	public bool TakeDamage(int amount, GameObject from) {
		return TakeDamage(amount, from, null);
	}
	
	/// <summary>
	/// Returns true only when the damage reaches the current hit points. With 30 hit points, 30
	/// damage crashes and 29 damage leaves 1.
	/// </summary>
	public bool TakeDamage(int amount, GameObject from, MonoBehaviour method) {
		bool crashed = false;
		if(!IsShielded && !RespawnProtection) {
			foreach(IDamageAbsorber abs in DamageAbsorbers) {
				// Each absorber receives the previous absorber's output, so the list order
				// matters.
				amount = abs.AbsorbDamage(amount, from);
			}
			
			if(amount >= HitPoints) {
				HitPoints = 0;
				crashed = true;
				
				Explode();
				
				if(tag == "Player") {
					Statistics.SubmitRace(StatType.PlayerCrashed);
					
					if(method is MagicWand) {
						Achievements.AddEarned(Achievement.LightningCrash);
					}
				}
				
				if(from != null) {
					// Damage from a shield effect is credited to the shield's owner, with the
					// effect as the method, before checking whether the player caused it.
					if(from.name.Contains("ShieldEffect")) {
						ShieldEffect ef = from.GetComponent<ShieldEffect>();
						from = ef.Owner.gameObject;
						method = ef;
					}
					
					// For kills by the player, a racer counts as a smashed opponent (plus
					// PostRaceKill if it had already finished), and a chicken counts as exploded.
					if(from.tag == "Player") {
						if(melon != null) {
							Statistics.SubmitRace(StatType.OpponentsSmashed);
							
							if(melon.HasFinished)
								Achievements.AddEarned(Achievement.PostRaceKill);
						}
						
						if(chicken != null) {
							Statistics.SubmitRace(StatType.ChickensExploded);
						}
					}
				}
			} else {
				HitPoints -= amount;
			}
		}
		return crashed;
	}

	/// <summary>
	/// Empty here, so subclasses supply the actual explosion.
	/// </summary>
	public virtual void Explode() { }
}
