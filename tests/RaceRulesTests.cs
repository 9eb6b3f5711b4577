/*
 * Exercises race rules on hand-built components: how racers rank, how damage passes through
 * absorbing gear, shields and respawn protection, how a level hands out powerups, and how the
 * prefab pool grows and recycles. Track lays waypoints along z and Racer places a racer beside
 * them, so positions and next waypoints set up each ranking case directly. Timed behaviour is
 * driven by EngineHost.Advance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceRulesTests : GameTest {
	/// <summary>
	/// Waypoints 0..n-1 every 20 units along z, woken together as a scene load wakes them.
	/// </summary>
	static Waypoint[] Track(int count) {
		GameObject track = Inactive("Track");
		Waypoint[] waypoints = new Waypoint[count];
		for (int i = 0; i < count; i++) {
			GameObject go = new GameObject("Waypoint" + i);
			go.transform.parent = track.transform;
			go.transform.position = new Vector3(0, 0, 20 * i);
			waypoints[i] = go.AddComponent<Waypoint>();
			waypoints[i].Number = i;
		}
		track.SetActive(true);
		return waypoints;
	}

	static MelonRacer Racer(string name, int lap, Waypoint next, float z) {
		MelonRacer racer = new GameObject(name).AddComponent<MelonRacer>();
		racer.CurrentLap = lap;
		racer.NextWaypoint = next;
		racer.transform.position = new Vector3(3, 0, z);
		return racer;
	}

	[Fact]
	public void RacersOrderByFinishThenLapThenWaypointThenDistance() {
		Waypoint[] track = Track(4);
		MelonRacer second = Racer("second", 3, track[1], 5);
		second.FinishedPlace = 1;
		MelonRacer first = Racer("first", 3, track[2], 25);
		first.FinishedPlace = 0;
		MelonRacer lapAhead = Racer("lapAhead", 2, track[1], 5);
		// Lap outranks waypoint: this racer, on lap 1 with waypoint 3 next, still trails lapAhead
		// on lap 2 with waypoint 1.
		MelonRacer waypointAhead = Racer("waypointAhead", 1, track[3], 41);
		MelonRacer nearer = Racer("nearer", 1, track[2], 36);
		MelonRacer farther = Racer("farther", 1, track[2], 30);
		List<MelonRacer> racers = new List<MelonRacer> { farther, lapAhead, nearer, second, waypointAhead, first };

		// Finished racers lead in FinishedPlace order. The rest rank by higher lap, then higher
		// next waypoint, then smaller distance to that waypoint. nearer is at z 36 and x 3 against
		// waypoint 2 at z 40, so it is 5 units off. farther is at z 30, about 10.4 units off, so
		// it comes second.
		racers.Sort();

		Assert.Equal(new[] { "first", "second", "lapAhead", "waypointAhead", "nearer", "farther" }, racers.Select(r => r.name));
		// Even when lap, waypoint and distance are alike, or the other is no racer.
		IComparable level = Racer("level", 1, track[2], 30);
		Assert.Equal(0, level.CompareTo(farther));
		Assert.Equal(0, level.CompareTo(null));
	}

	[Fact]
	public void AbsorbersTakeTheDamageInTurnBeforeHitPoints() {
		Damageable target = new GameObject("Target").AddComponent<Damageable>();
		target.HitPoints = 100;
		Helmet helmet = new GameObject("Helmet").AddComponent<Helmet>();
		helmet.Mesh = new GameObject("HelmetMesh");
		helmet.SparkPrefab = EngineHost.Prefab(new GameObject("Spark"));
		helmet.Energy = 30;
		DamageAbsorbingGear second = new GameObject("Gear").AddComponent<DamageAbsorbingGear>();
		second.Energy = 10;
		target.DamageAbsorbers.Add(helmet);
		target.DamageAbsorbers.Add(second);
		GameObject source = new GameObject("Source");

		// The 25 damage comes out of the helmet's 30 energy, leaving 5 energy and the hit points
		// whole, and a spark clone appears.
		Assert.False(target.TakeDamage(25, source));
		Assert.Equal(100, target.HitPoints);
		Assert.Equal(5, helmet.Energy);
		Assert.NotNull(GameObject.Find("Spark(Clone)"));

		// The helmet runs out and passes on the rest; the second gear runs out too.
		Assert.False(target.TakeDamage(40, source));
		// Of the 40 damage, the helmet takes its last 5 and the gear its 10. The remaining 25
		// comes off the hit points, 100 to 75, and both emptied absorbers schedule Expire.
		Assert.Equal(75, target.HitPoints);
		Assert.True(helmet.IsInvoking("Expire") && second.IsInvoking("Expire"));
		Assert.Equal(0, second.Energy);

		target.tag = "Player";
		target.DamageAbsorbers.Clear();
		// With no absorbers, 75 damage takes the last 75 points and TakeDamage returns true. With
		// the Player tag set, the crash is counted in the race stats.
		Assert.True(target.TakeDamage(75));
		Assert.Equal(0, target.HitPoints);
		Assert.Equal(1, Statistics.GetRace(StatType.PlayerCrashed));
	}

	[Fact]
	public void ShieldsAndRespawnProtectionBlockDamage() {
		MelonRacer racer = new GameObject("Racer").AddComponent<MelonRacer>();
		racer.enabled = false; // its Start and Update need a whole race; its Invokes still run
		racer.MyRespawnProtection = new GameObject("Protection");
		racer.MyRespawnProtection.SetActive(false);
		racer.HitPoints = 100;
		DamageAbsorbingGear gear = new GameObject("Gear").AddComponent<DamageAbsorbingGear>();
		gear.Energy = 10;
		racer.DamageAbsorbers.Add(gear);
		Shield shield = new GameObject("Shield").AddComponent<Shield>();
		SuperMelon superMelon = new GameObject("SuperMelon").AddComponent<SuperMelon>();

		// Shielded until the last of its sources lets go.
		racer.Shield(shield);
		racer.Shield(superMelon);
		racer.Unshield(shield);
		// Each shield source counts on its own. While the super melon still holds, 500 damage is
		// blocked before the gear is touched.
		Assert.False(racer.TakeDamage(500));
		Assert.Equal(100, racer.HitPoints);
		Assert.Equal(10, gear.Energy);
		racer.Unshield(superMelon);
		racer.DamageAbsorbers.Clear();
		racer.TakeDamage(30);
		Assert.Equal(70, racer.HitPoints);

		// Respawn protection blocks damage and blinks the protection object: on at 0.2 s, off at
		// 0.4 s. By 3.1 s it has ended, the blink is no longer invoked, and damage lands again,
		// taking 70 to 40.
		racer.EnableRespawnProtection();
		Assert.False(racer.TakeDamage(500));
		EngineHost.Advance(0.2f);
		Assert.True(racer.MyRespawnProtection.activeSelf);
		EngineHost.Advance(0.2f);
		Assert.False(racer.MyRespawnProtection.activeSelf);
		EngineHost.Advance(2.7f);
		Assert.False(racer.RespawnProtection);
		Assert.False(racer.IsInvoking("BlinkRespawnShield"));
		racer.TakeDamage(30);
		Assert.Equal(40, racer.HitPoints);
	}

	[Fact]
	public void PowerupQueueGivesEachOncePerCycleUnlessDebugging() {
		GameObject go = Inactive("Level");
		Level level = go.AddComponent<Level>();
		level.Powerups = new[] { PoolType.Powerup_Boost, PoolType.Powerup_Shield, PoolType.Powerup_TNT, PoolType.Powerup_GlueBomb };
		level.DebugPowerup = PoolType.Powerup_MagicWand;
		go.SetActive(true);

		// Four draws return the four powerups in some order, each exactly once.
		PoolType[] cycle = Enumerable.Range(0, 4).Select(i => level.GetNextPowerupType()).ToArray();
		Assert.Equal(level.Powerups.OrderBy(p => p), cycle.OrderBy(p => p));
		// The debug powerup takes no place in the queue, since the next four draws repeat the
		// first cycle in the same order.
		level.UseDebugPowerup = true;
		Assert.Equal(PoolType.Powerup_MagicWand, level.GetNextPowerupType());
		level.UseDebugPowerup = false;
		Assert.Equal(cycle, Enumerable.Range(0, 4).Select(i => level.GetNextPowerupType()));

		GameObject empty = Inactive("Empty");
		Level emptyLevel = empty.AddComponent<Level>();
		emptyLevel.Powerups = new PoolType[0];
		empty.SetActive(true);
		// A level with no powerups throws InvalidOperationException instead of returning a value.
		Assert.Throws<InvalidOperationException>(() => emptyLevel.GetNextPowerupType());
	}

	[Fact]
	public void PoolGrowsPastItsInitialSizeAndRecyclesAll() {
		GameObject prefab = EngineHost.Prefab(new GameObject("Seed"));
		prefab.SetActive(false);
		GameObject poolObject = Inactive("Pool");
		PrefabPool pool = poolObject.AddComponent<PrefabPool>();
		pool.Settings = new List<PrefabPool.PrefabSpawnSetting> {
			new PrefabPool.PrefabSpawnSetting { Type = PoolType.Pickup_SilverSeed, Prefab = prefab, InitialSize = 2 }
		};
		poolObject.SetActive(true);
		Assert.Equal(2, poolObject.transform.childCount);

		GameObject[] spawned = {
			pool.Spawn(PoolType.Pickup_SilverSeed),
			pool.Spawn(PoolType.Pickup_SilverSeed),
			pool.Spawn(PoolType.Pickup_SilverSeed, new Vector3(5, 0, 0), Quaternion.identity)
		};
		Assert.All(spawned, s => Assert.True(s.activeSelf));
		Assert.Equal(3, spawned.Distinct().Count());
		// A spawn with a position is left unparented at that position. The third spawn, past an
		// initial size of 2, adds a new object.
		Assert.Null(spawned[2].transform.parent);
		Assert.Equal(new Vector3(5, 0, 0), spawned[2].transform.position);

		pool.RecycleAll();
		Assert.All(spawned, s => Assert.False(s.activeSelf));
		// RecycleAll deactivates every spawned object and puts all three back under the pool.
		Assert.Equal(3, poolObject.transform.childCount);
		// The grown pool serves three again without new objects.
		for (int i = 0; i < 3; i++) {
			Assert.Contains(pool.Spawn(PoolType.Pickup_SilverSeed), spawned);
		}
	}
}
