/*
 * Base for pooled track pickups: stores the waypoint the pickup belongs to and whether it was
 * collected, and clears that flag on each spawn.
 */
using UnityEngine;

public class Pickup : Poolable {
	public Waypoint AssignedWaypoint;
	public AudioClip Sound;

	protected bool pickedUp;

	public override void Spawned() {
		base.Spawned();
		pickedUp = false;
	}

	public virtual PoolType? GetMyPoolType() {
		return null;
	}
}
