using UnityEngine;

/// <summary>
/// A point on the track's racing line. The scene's waypoints form a loop by Number, 0 being the
/// start and finish line. A racer reaches one when its trigger collider meets the racer, which
/// sends it "MelonCollision".
/// </summary>
public class Waypoint : MonoBehaviour {
	public int Number; // scene: 0, 1, 2... along the track, 0 on the start and finish line
	public float TrackHalfWidth = 8f; // scene: half the track's width here; the distance checkers span it

	[HideInInspector]
	public Waypoint NextWaypoint;
	[HideInInspector]
	public Waypoint LastWaypoint;
	[HideInInspector]
	public float DistanceToNextWaypoint;
	[HideInInspector]
	public float DistanceToLastWaypoint;
	[HideInInspector]
	public Vector3 DirectionToNextWaypoint;
	[HideInInspector]
	public Vector3 DirectionToLastWaypoint;
	/// <summary>
	/// Spots across the track, one unit apart, going out from the waypoint to the left and to the
	/// right edge; pickups are placed on them and ClosestDistance measures to them.
	/// </summary>
	[HideInInspector]
	public Vector3[] LeftDistanceCheckers;
	[HideInInspector]
	public Vector3[] RightDistanceCheckers;

	void Awake() {
		Waypoint[] waypoints = FindObjectsOfType<Waypoint>();
		foreach (Waypoint waypoint in waypoints) {
			if (waypoint.Number == (Number + 1) % waypoints.Length) {
				NextWaypoint = waypoint;
			}
			if (waypoint.Number == (Number + waypoints.Length - 1) % waypoints.Length) {
				LastWaypoint = waypoint;
			}
		}

		DistanceToNextWaypoint = Vector3.Distance(transform.position, NextWaypoint.transform.position);
		DistanceToLastWaypoint = Vector3.Distance(transform.position, LastWaypoint.transform.position);
		DirectionToNextWaypoint = (NextWaypoint.transform.position - transform.position).normalized;
		DirectionToLastWaypoint = (LastWaypoint.transform.position - transform.position).normalized;

		// Across the track is square to the line from the last waypoint to the next one.
		Vector3 right = Vector3.Cross(Vector3.up, NextWaypoint.transform.position - LastWaypoint.transform.position).normalized;
		int checkers = Mathf.FloorToInt(TrackHalfWidth);
		LeftDistanceCheckers = new Vector3[checkers];
		RightDistanceCheckers = new Vector3[checkers];
		for (int i = 0; i < checkers; i++) {
			LeftDistanceCheckers[i] = transform.position - right * (i + 1);
			RightDistanceCheckers[i] = transform.position + right * (i + 1);
		}
	}

	/// <summary>
	/// Only the racer's next waypoint counts, so driving back over a passed one changes nothing.
	/// </summary>
	void MelonCollision(MelonRacer melon) {
		if (melon.NextWaypoint == this) {
			melon.ReachWaypoint(this);
		}
	}

	/// <summary>
	/// The waypoint itself or the distance checker nearest to position.
	/// </summary>
	public Vector3 ClosestChecker(Vector3 position) {
		Vector3 closest = transform.position;
		foreach (Vector3[] side in new Vector3[][] { LeftDistanceCheckers, RightDistanceCheckers }) {
			foreach (Vector3 checker in side) {
				if (Vector3.Distance(position, checker) < Vector3.Distance(position, closest)) {
					closest = checker;
				}
			}
		}
		return closest;
	}

	public float ClosestDistance(Vector3 position) {
		return Vector3.Distance(position, ClosestChecker(position));
	}

	public Vector3 GetRespawnPoint() {
		return transform.position;
	}

	/// <summary>
	/// Where the follow camera stands for a racer here: its angle's distance back along the track
	/// and its height above.
	/// </summary>
	public Vector3 GetCameraPoint() {
		CameraControl.CameraAngle angle = Camera.main.GetComponent<CameraControl>().CurrentAngle;
		return transform.position + DirectionToLastWaypoint * angle.distance + Vector3.up * angle.height;
	}
}
