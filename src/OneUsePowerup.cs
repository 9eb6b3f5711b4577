/*
 * Allows a powerup to be activated once per spawn: Activate sets a flag that CanActivate reports,
 * and Spawned clears it again.
 */
using UnityEngine;

public class OneUsePowerup : Powerup {
	private bool used;

	public bool CanActivate {
		get {
			return !used;
		}
	}

	public override void Spawned() {
		base.Spawned();
		used = false;
	}

	public override void Activate() {
		used = true;
		base.Activate();
	}
}
