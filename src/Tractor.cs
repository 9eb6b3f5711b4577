/*
 * Drives a tractor around a looped set of waypoints. Each frame it turns smoothly toward
 * CurrentWaypoint and moves forward. Touching that waypoint's trigger advances to the next one,
 * wrapping back to the first. With Initialize set, Start gathers the waypoints under the
 * TractorWaypoints object and orders them by their numeric names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Tractor : MonoBehaviour 
{
	// properties
	public bool Initialize;
	public float Speed;
	public TractorWaypoint CurrentWaypoint;
	public AudioClip HornSound;
	
	// vars
	public List<TractorWaypoint> Waypoints = new List<TractorWaypoint>();
	private Transform body;
	private Transform[] wheels = new Transform[4];
	

	// Use this for initialization
	void Start () 
	{
		PauseManager.Instance.RegisterPauseable(this);

		if(Initialize)
		{
			Waypoints.Clear ();
			var unsortedWaypoints = new List<TractorWaypoint>();
			unsortedWaypoints.AddRange(GameObject.Find("TractorWaypoints").transform.GetComponentsInChildren<TractorWaypoint>());
			// Child names must parse as integers or Convert.ToInt32 throws; the sort is numeric,
			// so "2" comes before "10".
			Waypoints.AddRange(unsortedWaypoints.OrderBy(x => Convert.ToInt32(x.name)));
		}

		// hookup body/wheels
		body = transform.GetChild(0);
		for(int i = 0; i < 4; i++)
		{
			wheels[i] = body.GetChild(i);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// lookat next waypoint
		var rotation = Quaternion.LookRotation(CurrentWaypoint.transform.position - transform.position);
		// The factor deltaTime * 2 turns the tractor only part of the way each frame, so it arcs
		// toward the waypoint instead of snapping to face it.
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 2f);

		// translate toward next waypoint
		transform.Translate(Vector3.forward * Speed * Time.deltaTime);

		// spin wheels
		for(int i = 0; i < 4; i++)
		{
			wheels[i].Rotate(new Vector3(0,3,0));
		}
	}

	void OnTriggerEnter(Collider other)
	{
		var waypoint = other.GetComponent<TractorWaypoint>();
		if(waypoint == null) return;
		// Other waypoints touched on the way are ignored, and only reaching the current target
		// advances the route.
		if(waypoint != CurrentWaypoint) return;

		if(waypoint.PlayHornSound)
		{
			audio.PlayOneShot(HornSound);
		}

		var currentIndex = Waypoints.IndexOf(CurrentWaypoint);
		if(currentIndex + 1 < Waypoints.Count)
		{
			CurrentWaypoint = Waypoints[currentIndex + 1];
		}
		else
		{
			CurrentWaypoint = Waypoints[0];
		}
	}
}
