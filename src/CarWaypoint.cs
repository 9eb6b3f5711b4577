using UnityEngine;

/// <summary>
/// One point of a TrafficPattern's car route.
/// </summary>
public class CarWaypoint : MonoBehaviour {
	public CarWaypointType Type;
	public CarWaypoint Next;

	public enum CarWaypointType {
		Normal,
		Origin,
		End,
		EndConnected
	}
}
