using UnityEngine;

/// <summary>
/// Drives a racer round the waypoints once the race has begun and uses any powerup it holds. The
/// player's racer (Player) is driven only while the player has no control, e.g. after the finish.
/// </summary>
public class WaypointFollower : MonoBehaviour {
	protected MelonRacer myMelon;
	/// <summary>
	/// Aim at the next waypoint's spot nearest the racer instead of the waypoint itself.
	/// </summary>
	protected bool seekClosestChecker = true;
	protected float rotationDampening = 5f;

	protected void Start() {
		myMelon = GetComponent<MelonRacer>();
	}

	protected void Update() {
		Player player = this as Player;
		if (Globals.State == Globals.RaceState.Init || !myMelon.CanControl || (player != null && player.HasControl)) {
			return;
		}

		Vector3 target = myMelon.NextWaypoint.transform.position;
		if (seekClosestChecker) {
			target = myMelon.NextWaypoint.ClosestChecker(transform.position);
		}

		Vector3 direction = target - transform.position;
		if (direction != Vector3.zero) {
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * rotationDampening);
		}
		myMelon.Forward = 1;

		if (player == null) {
			myMelon.ActivatePowerup();
		}
	}
}
