/*
 * For a player-owned shield, counts collisions with other racers that currently cannot be
 * controlled, and grants an achievement at the fourth; Reset clears the owner and the count.
 */
using UnityEngine;

public class ShieldEffect : MonoBehaviour {
	public MelonRacer Owner;

	private int playerMultiKill;

	public void Reset() {
		Owner = null;
		playerMultiKill = 0;
	}

	void MelonCollision(MelonRacer melon) {
		if (Owner.tag == "Player" && melon != Owner && !melon.CanControl) {
			playerMultiKill += 1;
			Debug.Log("Player shield multi kill: " + playerMultiKill + " " + melon.gameObject.name);
			if (playerMultiKill == 4) {
				Achievements.AddEarned(Achievement.ShieldFourKill);
			}
		}
	}

}
