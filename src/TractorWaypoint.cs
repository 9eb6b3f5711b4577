using UnityEngine;

public class TractorWaypoint : MonoBehaviour 
{
	// properties
	public bool Initialize;
	public bool PlayHornSound;

	// Use this for initialization
	void Start () 
	{
		// attach to the ground
		if(Initialize)
		{
			RaycastHit hitInfo;
			// Only the track layer is hit. If the ray hits nothing, hitInfo.point stays at the
			// origin and the waypoint moves there.
			Physics.Raycast(transform.position, Vector3.down, out hitInfo, Mathf.Infinity, 1 << Layers.TRACK);
			transform.position = hitInfo.point;
		}
	}

	void OnDrawGizmos()
	{
		if(PlayHornSound)
		{
			Gizmos.color = Color.green;
		}
		else
		{
			Gizmos.color = Color.white;
		}
		Gizmos.DrawSphere(transform.position, 1f);
	}
}
