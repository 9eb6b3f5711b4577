/*
 * Spawns pickups ahead of the player along the waypoint chain and removes them behind. After a
 * one-second delay it subscribes to race events; race start resets the spoon counter and hooks the
 * player's waypoint event, while restart and end unhook it. On every second waypoint reached, it
 * recycles the pickup assigned two waypoints back and spawns a silver seed or a golden spoon four
 * waypoints ahead.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickupsManager : MonoBehaviour {
	public Pickup SilverSeedPrefab;
	public Pickup GoldenSpoonPrefab;

	private List<Pickup> pickups = new List<Pickup>();
	private int goldenSpoonCount;

	public int GoldenSpoonChance = 15;
	public int GoldenSpoonMinFreq = 30;

	private bool skipNextWP;
	private bool spawnGoldenSpoons = true;

	void Start () {

		Invoke("LateStart", 1f);

		// Golden spoons keep spawning only while the combined collected count is at most the
		// unlock requirement.
		spawnGoldenSpoons = Statistics.GetCombined(StatType.GoldenSpoonsCollected) <= Achievement.UnlockSpike.RequiredAmount;
	}
	
	private void LateStart() {
		RaceManager.Instance.RaceStarted += HandleRaceManagerRaceStarted;
		RaceManager.Instance.RaceRestarting += HandleRaceRestarting;
		RaceManager.Instance.RaceEnded += HandleRaceEnded;
	}

	private void OnDestroy() {
		RaceManager.Instance.RaceStarted -= HandleRaceManagerRaceStarted;
		RaceManager.Instance.RaceRestarting -= HandleRaceRestarting;
		RaceManager.Instance.PlayerRacer.WaypointReached -= HandleWaypointReached;
	}

	void HandleRaceManagerRaceStarted(object sender, System.EventArgs e) 
	{
		goldenSpoonCount = GoldenSpoonMinFreq;
		RaceManager.Instance.PlayerRacer.WaypointReached += HandleWaypointReached;
	}

	private void HandleRaceRestarting(object sender, System.EventArgs e)
	{
		RaceManager.Instance.PlayerRacer.WaypointReached -= HandleWaypointReached;
	}

	void HandleRaceEnded(object sender, System.EventArgs e) 
	{
		RaceManager.Instance.PlayerRacer.WaypointReached -= HandleWaypointReached;
	}

	void HandleWaypointReached(object sender, MelonRacer.WaypointReachedEventArgs w)
	{
		// The flag alternates, so pickups are handled on every second waypoint and each skipped
		// waypoint is ignored.
		if (skipNextWP) {
			skipNextWP = false;
			return;
		}
		skipNextWP = true;
		Waypoint lastLastWaypoint = w.WaypointReached.LastWaypoint.LastWaypoint;
		Pickup foundPickup = null;
		// If several pickups share the waypoint, the last match in the list is the one removed.
		foreach(Pickup pickup in pickups) {
			if (pickup.AssignedWaypoint == lastLastWaypoint) {
				foundPickup = pickup;
			}
		}
		if (foundPickup != null) {
			pickups.Remove(foundPickup);
			PrefabPool.Instance.Recycle((PoolType)foundPickup.GetMyPoolType(), foundPickup.gameObject);
		}


		Waypoint spawnWaypoint = w.WaypointReached.NextWaypoint.NextWaypoint.NextWaypoint.NextWaypoint;
		// A spoon is forced once the counter drops below zero; otherwise a roll succeeds with
		// GoldenSpoonChance percent, but only below half the minimum frequency. With defaults the
		// counter starts at 30, random spoons become possible after 16 seeds (counter 14), and a
		// spoon is forced after 31 seeds (counter -1).
		if (spawnGoldenSpoons && (goldenSpoonCount < 0 || (Random.Range(0,100) < GoldenSpoonChance && goldenSpoonCount < GoldenSpoonMinFreq / 2))) {
			goldenSpoonCount = GoldenSpoonMinFreq;
			// Spoons may use any left-side checker position.
			int nextPos = Random.Range(0, spawnWaypoint.LeftDistanceCheckers.Length);

			Vector3 pos = spawnWaypoint.LeftDistanceCheckers[nextPos];
			Pickup spawnedPickup = PrefabPool.Instance.Spawn(PoolType.Pickup_GoldenSpoon, pos, Quaternion.identity).GetComponent<Pickup>();
			spawnedPickup.AssignedWaypoint = spawnWaypoint;
			pickups.Add(spawnedPickup);

		} else {
			goldenSpoonCount -= 1;
			// Seeds use the right-side checker positions, limited to the first seven.
			int nextPos = Random.Range(0, Mathf.Min(spawnWaypoint.RightDistanceCheckers.Length,7));
			Vector3 pos = spawnWaypoint.RightDistanceCheckers[nextPos];
			Pickup spawnedPickup = PrefabPool.Instance.Spawn(PoolType.Pickup_SilverSeed, pos, Quaternion.identity).GetComponent<Pickup>();
			spawnedPickup.AssignedWaypoint = spawnWaypoint;
			pickups.Add(spawnedPickup);
		}
	}

}
