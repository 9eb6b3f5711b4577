/*
 * Links CarWaypoint children named W1, W2, W3 and so on into a chain through each waypoint's Next.
 * The chain starts at W1 and stops at the first End or EndConnected waypoint, whose Next is
 * pointed back to W1 so the route loops. The collected waypoints are stored in Waypoints, which
 * OnDrawGizmos draws colored by type, with a line to each Next.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrafficPattern : MonoBehaviour 
{
	// properties
	public bool Initialize;
	public CarWaypoint[] Waypoints;

	// Use this for initialization
	void Start () 
	{
		if(Initialize)
		{
			var waypointList = new List<CarWaypoint>();
			// locate first waypoint
			var child = transform.FindChild("W1");

			while(true)
			{
				var waypoint = child.GetComponent<CarWaypoint>();
				waypointList.Add(waypoint);

				if(waypoint.Type == CarWaypoint.CarWaypointType.End || waypoint.Type == CarWaypoint.CarWaypointType.EndConnected)
				{	
					var point = transform.FindChild("W1");
					var originWaypoint = point.GetComponent<CarWaypoint>();

					waypoint.Next = originWaypoint; 
					break;
				}

				// connect to next waypoint
				var nextName = int.Parse(child.name.Remove(0,1)) + 1;
				var next = transform.FindChild("W" + nextName.ToString());
				var nextWaypoint = next.GetComponent<CarWaypoint>();

				waypoint.Next = nextWaypoint;

				child = next;
			}

			Waypoints = waypointList.ToArray ();
		}
	}

	void OnDrawGizmos()
	{
		foreach(var waypoint in Waypoints)
		{
			if(waypoint != null)
			{
				if(waypoint.Type == CarWaypoint.CarWaypointType.Origin)
				{
					Gizmos.color = Color.green;
				}
				else if(waypoint.Type == CarWaypoint.CarWaypointType.End || waypoint.Type == CarWaypoint.CarWaypointType.EndConnected)
				{
					Gizmos.color = Color.red;
				}
				else
				{
					Gizmos.color = Color.yellow;
				}
				Gizmos.DrawSphere(waypoint.transform.position, 1.0f);

				// End waypoints get no line back to W1, while EndConnected ones show it.
				if(waypoint.Next != null && waypoint.Type != CarWaypoint.CarWaypointType.End)
				{
					Gizmos.color = Color.white;
					Gizmos.DrawLine(waypoint.transform.position, waypoint.Next.transform.position);
				}
			}
		}
	}
}
