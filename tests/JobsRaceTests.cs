/*
 * Runs whole race scenes frame by frame through EngineHost and checks gameplay from outside: the
 * race from start to restart, key and tilt controls, bots, obstacles and crashes, item boxes, each
 * powerup kind, gear and pickups. Each test loads a scene with Race or Load, feeds simulated keys,
 * tilt or UI messages, advances time in fixed steps, then asserts on racers, Globals and
 * Statistics. The static helpers reach the scene through singletons such as RaceManager.Instance,
 * PrefabPool.Instance and Camera.main, so a scene must be loaded before they are called. Many
 * asserts hang on exact elapsed times, so changing an Advance length can move a check to the wrong
 * side of the event it targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests here set statics such as Globals.PlayerMelon, Input keys and Application.platform directly
/// and do not set them back themselves.
/// </summary>
public class JobsRaceTests : GameTest {
	/// <summary>
	/// Loads a race scene with every item box holding a boost (the level's debug powerup, so no
	/// shuffled queue decides the race), skips the intro and waits for the start.
	/// </summary>
	static RaceManager Race(string scene, bool start = true) {
		// Fixes Unity's random sequence before the scene loads, so anything its start-up draws
		// from it comes out the same on every run.
		UnityEngine.Random.seed = 1;
		Load(scene);
		// Set after Load but before any Advance, so these flags are in place before the scene's
		// first frame runs.
		Level.Current.UseDebugPowerup = true;
		Level.Current.DebugPowerup = PoolType.Powerup_Boost;
		// One tenth of a second lets the freshly loaded scene run its first frames before the
		// intro is skipped.
		EngineHost.Advance(0.1f);
		if (start) {
			Send("SkipButtonPressed");
			// 1.6 s covers the wait before the start: the restart check in the first test still
			// finds the racers on their spots after 1.4 s and the race started by 1.6 s.
			EngineHost.Advance(1.6f);
		}
		return RaceManager.Instance;
	}

	/// <summary>A UI message to the race manager, as its buttons send it.</summary>
	static void Send(string message) {
		// Found by object name, so the scene must hold an active object called RaceManager;
		// otherwise Find returns null and the call throws.
		GameObject.Find("RaceManager").SendMessage(message);
	}

	[Fact]
	public void ARaceRunsFromTheStartToThePlayersFinishAndRestarts() {
		// Chosen before the scene loads, so the player's racer is built as this melon, as the
		// assert below checks.
		Globals.PlayerMelon = Globals.Melon.Melonie;
		// The intro is not skipped here, so the starting spots can be recorded before anyone
		// moves.
		RaceManager race = Race("Farm", false);
		MelonRacer player = race.PlayerRacer;
		Assert.Equal(Globals.Melon.Melonie, player.Melon);
		Assert.NotNull(player.GetComponent<Player>());
		// Three waypoint-driven bots plus the player make the four racers whose finishing times
		// are awaited below.
		Assert.Equal(3, race.Racers.Count(r => r != player && r.GetComponent<WaypointFollower>() != null));
		// Kept to check that a restart puts every racer back on its own starting spot.
		Dictionary<MelonRacer, Vector3> spots = race.Racers.ToDictionary(r => r, r => r.transform.position);
		// The tractor, met in the hazards' test, is kept off this race's track.
		UnityEngine.Object.FindObjectOfType<Tractor>().gameObject.SetActive(false);

		Send("SkipButtonPressed");
		EngineHost.Advance(1.6f);
		Assert.Equal(Globals.RaceState.Started, Globals.State);
		Assert.All(race.Racers, r => Assert.Equal(1, r.CurrentLap));
		// The right arrow holds the inside line, where the item boxes' boosts are used at once.
		Input.SetKey(KeyCode.RightArrow, true);
		// Left Shift uses the held powerup, so each boost from the boxes is spent as soon as it is
		// picked up.
		Input.SetKey(KeyCode.LeftShift, true);
		EngineHost.Advance(10f);
		// Racers[0] is expected to hold the leader, so the player must be ahead after ten seconds.
		Assert.Same(player, race.Racers[0]);
		while (Globals.State == Globals.RaceState.Started && Time.time < 60f) EngineHost.Advance(0.5f);

		Assert.Equal(Globals.RaceState.Finished, Globals.State);
		Assert.Equal(0, player.FinishedPlace);
		// Race times are in milliseconds; the lower bound allows 0.5 s because the loop above
		// steps half a second, so the finish falls somewhere inside the last step.
		int time = race.FinishedRaceTimes[player];
		Assert.InRange(time, (Time.time - race.RaceStartTime - 0.5f) * 1000, (Time.time - race.RaceStartTime) * 1000);
		// A lap of at least 5 s but no more than half the race time.
		Assert.InRange(player.LastLapTime, 5f, time / 1000f / 2);
		Assert.True(race.PlacementScreen.gameObject.activeSelf);
		Assert.Equal(1, Statistics.GetTotal(StatType.NumFirstPlaceFarm));
		Assert.Equal(1, Statistics.GetTotal(StatType.NoCrashRace));
		Assert.Equal(new[] { time, time }, new[] { Statistics.GetTotal(StatType.BestTimeFarm), Statistics.GetTotal(StatType.BestTimeOverall) });
		// Best lap in milliseconds: at least 5000, and no more than a third of the race time, as
		// the best lap cannot exceed the mean when the race time is split over three.
		Assert.InRange(Statistics.GetTotal(StatType.BestLapFarm), 5000, time / 3);
		// Once the race is over its book is moved into the totals, so the race value reads zero.
		Assert.Equal(0, Statistics.GetRace(StatType.BestTimeFarm)); // consolidated
		Assert.True(new[] { Achievement.UnlockCastle, Achievement.NoCrashRace1 }.All(Achievements.EarnedAchievements.Contains));
		// Clearing the totals and reloading the saved player data shows the best time was written
		// out, not only kept in memory.
		Statistics.TotalStats = new Dictionary<StatType, StatValue>();
		PlayerData.LoadAllData();
		Assert.Equal(time, Statistics.GetTotal(StatType.BestTimeFarm));

		// The bots finish after the player, in order.
		while (race.FinishedRaceTimes.Count < 4 && Time.time < 80f) EngineHost.Advance(0.5f);
		// Ordering the times ascending must give places 0 to 3, so places are zero-based and
		// follow finishing order.
		Assert.Equal(new[] { 0, 1, 2, 3 }, race.FinishedRaceTimes.OrderBy(p => p.Value).Select(p => p.Key.FinishedPlace));

		// A crash after the finish goes to the totals, not to the next race's book.
		Statistics.SubmitRace(StatType.PlayerCrashed);
		Send("Restart");
		// Restart resets at once: state back to Init and the finish times cleared, before any
		// frame runs.
		Assert.Equal(Globals.RaceState.Init, Globals.State);
		Assert.Empty(race.FinishedRaceTimes);
		Assert.False(player.HasFinished || race.PlacementScreen.gameObject.activeSelf);
		EngineHost.Advance(1.4f);
		// 1.4 s after the restart every racer stands within 0.1 of the spot recorded before the
		// first start.
		Assert.All(race.Racers, r => Assert.InRange(Vector3.Distance(spots[r], r.transform.position), 0f, 0.1f));
		EngineHost.Advance(0.2f);
		Assert.Equal(Globals.RaceState.Started, Globals.State);
		Assert.Equal(1, player.CurrentLap);
		// The crash submitted after the finish shows in the totals (1) but not in the new race's
		// book (0).
		Assert.Equal(new[] { 0, 1 }, new[] { Statistics.GetRace(StatType.PlayerCrashed), Statistics.GetTotal(StatType.PlayerCrashed) });
		while (Globals.State == Globals.RaceState.Started && Time.time < 150f) EngineHost.Advance(0.5f);
		Assert.Equal(Globals.RaceState.Finished, Globals.State);
		// Two clean races in total: the crash above, given after the first finish, never entered
		// the second race's book.
		Assert.Equal(2, Statistics.GetTotal(StatType.NoCrashRace));

		// Back to the menu through the new achievements, and a second race in the same run.
		Send("ContinueButtonPressed");
		// Each new achievement brings a screen with a confirm button; it is pressed after every
		// step until the menu loads, with a 200 s cap.
		while (Application.loadedLevelName != "Menu" && Time.time < 200f) {
			EngineHost.Advance(0.6f);
			if (Application.loadedLevelName != "Menu") race.NewAchievementsScreen.ConfirmButtonPressed();
		}
		// A restart while the intro plays starts the race once.
		race = Race("Farm", false);
		Send("Restart");
		EngineHost.Advance(1.6f);
		float startTime = race.RaceStartTime;
		EngineHost.Advance(8f);
		// Eight seconds later the start time is unchanged, so the race was started only once.
		Assert.Equal(startTime, race.RaceStartTime);
		Send("Restart");
		EngineHost.Advance(1.6f);
		Assert.Equal(Globals.RaceState.Started, Globals.State);
		// After a restart every item box holds an active powerup again.
		Assert.All(UnityEngine.Object.FindObjectsOfType<PowerupHolder>(), h => Assert.True(h.CurrentPowerup.activeInHierarchy));
	}

	[Fact]
	public void ThePlayerSteersStopsAndUsesItsPowerupWithTheKeys() {
		RaceManager race = Race("Training");
		MelonRacer player = race.PlayerRacer;
		Input.SetKey(KeyCode.LeftArrow, true);
		EngineHost.Advance(0.5f);
		// Left arrow puts the steer point more than 6 units left of the camera's look point within
		// half a second.
		Assert.True(Steering(race) < -6f);
		Input.SetKey(KeyCode.LeftArrow, false);
		Input.SetKey(KeyCode.RightArrow, true);
		// 0.8 s lets the steering swing from the far left over to the right.
		EngineHost.Advance(0.8f);
		Assert.True(Steering(race) > 6f);

		Input.SetKey(KeyCode.Space, true);
		// Speed read while Space is held but before any frame, so the drop over the next 0.3 s can
		// be measured.
		float speed = player.Motor.movement.velocity.magnitude;
		EngineHost.Advance(0.3f);
		Assert.Equal(0f, player.Forward);
		// Space stops the drive input and the racer loses more than 3 units of speed within 0.3 s.
		Assert.True(player.Motor.movement.velocity.magnitude < speed - 3f);

		Give<Boost>(player, PoolType.Powerup_Boost);
		Input.SetKey(KeyCode.LeftShift, true);
		EngineHost.Advance(0.02f);
		// A single frame after Left Shift is pressed the boost already adds 10 to the racer's
		// speed.
		Assert.Equal(10f, player.PowerupSpeedBoost);
	}

	[Fact]
	public void OnAPhoneThePlayerSteersByTiltAndUsesItsPowerupWithTheButton() {
		RaceManager race = Race("Training");
		// Switched after the scene has started; tilt input takes effect within the next 0.1 s.
		Application.platform = RuntimePlatform.Android;
		MelonRacer player = race.PlayerRacer;
		// A negative x tilt steers left, a positive one right.
		Input.acceleration = new Vector3(-0.4f, 0, 0);
		EngineHost.Advance(0.1f);
		Assert.True(Steering(race) < -6f);
		Input.acceleration = new Vector3(0.4f, 0, 0);
		EngineHost.Advance(0.1f);
		Assert.True(Steering(race) > 6f);

		Give<Boost>(player, PoolType.Powerup_Boost);
		// Presses the HUD powerup button as a touch would, by the same OnPress message with true.
		GameObject.Find("RaceGUI/HUD/PowerupButton").SendMessage("OnPress", true);
		EngineHost.Advance(0.02f);
		Assert.Equal(10f, player.PowerupSpeedBoost);
	}

	/// <summary>
	/// How far right (negative: left) of the camera's look point the player steers.
	/// </summary>
	static float Steering(RaceManager race) {
		CameraControl camera = Camera.main.GetComponent<CameraControl>();
		// The dot product with the camera's right axis gives the signed sideways offset: a steer
		// point 7 units to the camera's right of the look point returns 7, one 7 units left
		// returns -7.
		return Vector3.Dot(race.Player.steerPoint - camera.wantedLookPosition, camera.transform.right);
	}

	/// <summary>
	/// A powerup from the pool where the racer is: it picks it up as from an item box.
	/// </summary>
	static T Give<T>(MelonRacer racer, PoolType type, Func<T, bool> wanted = null) where T : Powerup {
		T powerup = null;
		// Spawns until the powerup passes the filter; without one the first spawn is kept. A
		// rejected one is recycled, so only the chosen powerup stays in the scene.
		while (powerup == null || wanted != null && !wanted(powerup)) {
			if (powerup != null) PrefabPool.Instance.Recycle(type, powerup.gameObject);
			// Spawned on the racer, so its trigger meets the racer on the next frame and it is
			// picked up as from a box.
			powerup = PrefabPool.Instance.Spawn(type, racer.transform.position, Quaternion.identity).GetComponent<T>();
		}
		// The one frame in which the pickup happens; the assert below guarantees callers get a
		// held powerup.
		EngineHost.Advance(0.02f);
		Assert.Same(powerup, racer.CurrentPowerup);
		return powerup;
	}

	[Fact]
	public void BotsDriveRoundTheWaypointsAndUseTheirPowerups() {
		RaceManager race = Race("Training");
		MelonRacer[] bots = race.Racers.Where(r => r != race.PlayerRacer).ToArray();
		EngineHost.Advance(4f);
		// Within 4 s every bot has passed at least waypoint 2.
		Assert.All(bots, bot => Assert.True(bot.LastWaypoint.Number >= 2));
		Give<Shield>(bots[0], PoolType.Powerup_Shield);
		EngineHost.Advance(0.02f);
		// Bots use a held powerup by themselves: one frame later the shield is up without any
		// input.
		Assert.True(bots[0].IsShielded);
	}

	[Fact]
	public void ObstaclesHurtOncePerSecondAndACrashDropsTheSeedsAndRespawnsProtected() {
		RaceManager race = Race("Farm");
		MelonRacer player = race.PlayerRacer;
		Chicken[] chickens = UnityEngine.Object.FindObjectsOfType<Chicken>();
		EngineHost.Advance(2f);
		// 150 hit points: the first chicken costs 100 (150 to 50), the second within the same
		// second costs nothing, and the third, a second later, crashes the racer.
		player.HitPoints = 150;
		Touch(player, chickens[0]);
		Assert.Equal(50, player.HitPoints);
		Touch(player, chickens[1]);
		Assert.Equal(50, player.HitPoints);

		// Waits out the one-second damage pause, so the next chicken hurts again.
		EngineHost.Advance(1f);
		// Recorded before the crash to check where the racer respawns.
		Waypoint last = player.LastWaypoint;
		int seeds = Globals.SilverSeeds;
		Touch(player, chickens[2]);
		Assert.False(player.CanControl);
		// The crash spawns the chunks effect, found by its prefab clone's name.
		Assert.NotNull(GameObject.Find("Chunks(Clone)"));
		SilverSeedMany dropped = UnityEngine.Object.FindObjectOfType<SilverSeedMany>();
		Assert.True(dropped.Value > 0);
		// The dropped pickup's value is taken off the player's silver seeds.
		Assert.Equal(seeds - dropped.Value, Globals.SilverSeeds);
		Assert.Equal(1, Statistics.GetRace(StatType.PlayerCrashed));

		EngineHost.Advance(0.6f);
		Assert.True(player.CanControl && player.RespawnProtection);
		// 0.6 s after the crash the player is back in control, protected, within 1 unit of its
		// last waypoint's respawn point.
		Assert.InRange(Vector3.Distance(last.GetRespawnPoint(), player.transform.position), 0f, 1f);
	}

	[Fact]
	public void RacersCrashedTogetherRespawnOnOneSpotAndDriveOnAtTheirOwnSpeed() {
		RaceManager race = Race("Farm");
		EngineHost.Advance(3f);
		MelonRacer[] bots = race.Racers.Where(r => r != race.PlayerRacer).Take(2).ToArray();
		// Both bots are given the same waypoints, so they share one respawn point.
		bots[1].LastWaypoint = bots[0].LastWaypoint;
		bots[1].NextWaypoint = bots[0].NextWaypoint;
		// As the wand's lightning does: both crashed in one frame, so both respawn on one spot.
		foreach (MelonRacer bot in bots) bot.TakeDamage(1000);
		Vector3 spot = bots[0].LastWaypoint.GetRespawnPoint();
		EngineHost.Advance(2.2f);
		Assert.All(bots, bot => {
			Vector3 velocity = bot.Motor.movement.velocity;
			Assert.True(bot.CanControl);
			// Horizontal speed no higher than the bot's own top speed (plus 0.01 for rounding), so
			// neither was flung off by the other on the shared spot.
			Assert.InRange(new Vector3(velocity.x, 0f, velocity.z).magnitude, 0f, bot.Motor.movement.maxForwardSpeed + 0.01f);
			Assert.InRange(bot.transform.position.y, 0f, 2f);
			// Both stay on the ground and within 1.2 times their top speed of the shared spot.
			Assert.InRange(Vector3.Distance(spot, bot.transform.position), 0f, bot.Motor.movement.maxForwardSpeed * 1.2f);
		});
	}

	[Fact]
	public void ARacerRespawnedOnTheDroppedBridgeBesideAnotherStaysOnTheTrackAndDrivesOn() {
		RaceManager race = Race("Castle");
		MelonRacer player = race.PlayerRacer, bot = race.Racers.First(r => r != player);
		GameObject.Find("DrawBridge").SendMessage("DropBridge");
		// 1.5 s lets the bridge's parts come down before the respawn.
		EngineHost.Advance(1.5f);
		// Crashed on the bridge while its parts are down, where another racer has just respawned.
		Waypoint bridge = GameObject.Find("Waypoints/Waypoint6").GetComponent<Waypoint>();
		player.LastWaypoint = bridge;
		player.NextWaypoint = bridge.NextWaypoint;
		// The bot is placed 0.2 units off the respawn point, so the player respawns overlapping
		// it.
		bot.transform.position = bridge.GetRespawnPoint() + new Vector3(-0.2f, 0.2f, -0.2f);
		player.Respawn();
		EngineHost.Advance(1f);
		Vector3 moved = player.transform.position - bridge.GetRespawnPoint();
		Assert.InRange(player.transform.position.y, 0f, 2f);
		// After one second the player stays between heights 0 and 2 and has moved at least 3 units
		// across the ground, so it drove on rather than fell or stuck.
		Assert.InRange(new Vector3(moved.x, 0f, moved.z).magnitude, 3f, float.MaxValue);
	}

	/// <summary>Puts the racer where the thing is, as driving into it would, for one frame.</summary>
	static void Touch(MelonRacer racer, Component thing) {
		racer.transform.position = thing.transform.position;
		// One 0.02 s frame, so the triggers at the new position run.
		EngineHost.Advance(0.02f);
	}

	[Fact]
	public void ItemBoxesHoldTheLevelsQueueAndRefillASecondAfterAPickup() {
		// Loaded without Race, so no debug powerup is set and the boxes fill from the level's own
		// queue.
		Load("Farm");
		EngineHost.Advance(0.1f);
		PowerupHolder[] boxes = UnityEngine.Object.FindObjectsOfType<PowerupHolder>();
		Powerup[] held = boxes.Select(box => box.CurrentPowerup.GetComponent<Powerup>()).ToArray();
		// The eight boxes between them hold eight different powerup kinds.
		Assert.Equal(8, held.Select(p => p.GetType()).Distinct().Count());
		Assert.All(boxes, box => Assert.Equal(box.transform.position, box.CurrentPowerup.transform.position));

		// The racer's start spot is kept to move it off the box after the pickup.
		MelonRacer racer = RaceManager.Instance.Racers[2];
		Vector3 start = racer.transform.position;
		Touch(racer, boxes[0]);
		Assert.Same(held[0], racer.CurrentPowerup);
		Assert.Null(boxes[0].CurrentPowerup);
		// Moved away so the refilled box is not picked up again.
		racer.transform.position = start;
		EngineHost.Advance(0.98f);
		// The pickup frame plus 0.98 s makes one second, and the box is still empty.
		Assert.Null(boxes[0].CurrentPowerup);
		// 0.04 s more and it is refilled, so the refill comes about a second after the pickup.
		EngineHost.Advance(0.04f);
		// The eight boxes took the whole queue, so the first comes round again.
		Assert.Equal(held[0].GetType(), boxes[0].CurrentPowerup.GetComponent<Powerup>().GetType());
	}

	/// <summary>Before the start (the intro not skipped), a bot stands 10 units ahead of the player.</summary>
	static MelonRacer BotAhead(RaceManager race) {
		MelonRacer bot = race.Racers.First(r => r != race.PlayerRacer);
		// Placed along the player's forward axis, so powerups that aim at the racer ahead find
		// this bot.
		bot.transform.position = race.PlayerRacer.transform.position + race.PlayerRacer.transform.forward * 10f;
		return bot;
	}

	static void AssertPooled(Component thing) {
		Assert.False(thing.gameObject.activeSelf);
		// Pooled means switched off and put back under the pool's transform.
		Assert.Same(PrefabPool.Instance.transform, thing.transform.parent);
	}

	/// <summary>Runs frames (at most 3 s) until an active T is there.</summary>
	static T Await<T>() where T : Component {
		// Polls in 0.02 s steps; FindObjectOfType skips inactive objects, so pooled copies are not
		// found. Returns null if none appears within 3 s.
		for (float t = 0; t < 3f && UnityEngine.Object.FindObjectOfType<T>() == null; t += 0.02f) EngineHost.Advance(0.02f);
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	[Fact]
	public void BoostSpeedsTheRacerUpUntilItsEnergyIsSpent() {
		RaceManager race = Race("Training");
		GameObject.Find("ItemBoxes").SetActive(false); // no other powerup is picked up meanwhile
		MelonRacer player = race.PlayerRacer;
		Boost boost = Give<Boost>(player, PoolType.Powerup_Boost);
		// Used directly, with no key press.
		player.ActivatePowerup();
		EngineHost.Advance(2f);
		Assert.Equal(10f, player.PowerupSpeedBoost);
		// Two seconds in, the boost is still on and its flame sits under the racer's mesh.
		Assert.True(boost.Flame.activeSelf && boost.Flame.transform.IsChildOf(player.MyMesh.transform));
		Assert.True(player.Motor.movement.velocity.magnitude > 25f); // Oscar's own top speed is 20

		EngineHost.Advance(1.2f);
		// By 3.2 s the energy is spent: the boost is off, the racer holds nothing, and the boost
		// is back in the pool with its flame under it again.
		Assert.Equal(0f, player.PowerupSpeedBoost);
		Assert.Null(player.CurrentPowerup);
		AssertPooled(boost);
		Assert.Same(boost.transform, boost.Flame.transform.parent);
	}

	[Fact]
	public void ShieldedRacersAreUnhurtAndCrashThoseRunningIntoTheShield() {
		// The intro is not skipped, so the racers stand still and the positions set below hold.
		RaceManager race = Race("Farm", false);
		MelonRacer player = race.PlayerRacer, bot = race.Racers.First(r => r != player);
		Shield shield = Give<Shield>(player, PoolType.Powerup_Shield);
		player.ActivatePowerup();
		Assert.True(player.IsShielded && shield.Effect.gameObject.activeInHierarchy);
		// 2.2 units ahead puts the bot into the shield.
		bot.transform.position = player.transform.position + player.transform.forward * 2.2f;
		EngineHost.Advance(0.1f);
		Assert.False(bot.CanControl);
		Assert.True(player.CanControl);
		Assert.Equal(1, Statistics.GetRace(StatType.OpponentsSmashed));

		// Four racers smashed by one shield earn the multi-kill; a respawned bot counts again.
		foreach (MelonRacer other in race.Racers.Where(r => r != player && r != bot)) {
			other.transform.position = player.transform.position + player.transform.forward * 2.2f;
			EngineHost.Advance(0.1f);
		}
		// Two seconds for the first bot to respawn; its protection is then cleared so the shield
		// can smash it again.
		EngineHost.Advance(2f);
		bot.RespawnProtection = false;
		bot.transform.position = player.transform.position + player.transform.forward * 1.8f;
		EngineHost.Advance(0.1f);
		Assert.Equal(4, Statistics.GetRace(StatType.OpponentsSmashed));
		Assert.Contains(Achievement.ShieldFourKill, Achievements.EarnedAchievements);

		// Five more seconds and the shield is down and back in the pool.
		EngineHost.Advance(5f);
		Assert.False(player.IsShielded);
		AssertPooled(shield);
	}

	[Fact]
	public void TNTIsThrownAtARacerAheadAndBlowsItUp() {
		RaceManager race = Race("Farm", false);
		MelonRacer player = race.PlayerRacer, bot = BotAhead(race);
		TNT tnt = Give<TNT>(player, PoolType.Powerup_TNT);
		player.ActivatePowerup();
		// The TNT goes back to the pool as soon as it is thrown.
		AssertPooled(tnt);
		EngineHost.Advance(1f);
		Assert.False(bot.CanControl);
		Assert.True(player.CanControl);
		Assert.Equal(1, Statistics.GetRace(StatType.OpponentsSmashed));
	}

	[Fact]
	public void TheCarrotMissileSeeksTheRacerAheadAndHitsIt() {
		RaceManager race = Race("Farm", false);
		MelonRacer player = race.PlayerRacer;
		BotAhead(race);
		CarrotMissile carrot = Give<CarrotMissile>(player, PoolType.Powerup_CarrotMissile);
		player.ActivatePowerup();
		AssertPooled(carrot);
		// The projectile is found as it flies, so it can be checked back in the pool after the
		// hit.
		CarrotMissileProjectile missile = Await<CarrotMissileProjectile>();
		EngineHost.Advance(1f);
		Assert.Equal(1, Statistics.GetRace(StatType.OpponentsSmashed));
		AssertPooled(missile);
	}

	[Fact]
	public void TheGlueBombLeavesAPuddleThatSlowsOthersUntilItDries() {
		RaceManager race = Race("Training");
		MelonRacer player = race.PlayerRacer, bot = race.Racers.First(r => r != player);
		// A second of driving, so the bot has speed to lose in the puddle.
		EngineHost.Advance(1f);
		GlueBomb glue = Give<GlueBomb>(player, PoolType.Powerup_GlueBomb);
		// The steer point before the throw is where the puddle is expected, within 3 units.
		Vector3 aim = race.Player.steerPoint;
		player.ActivatePowerup();
		AssertPooled(glue);
		GlueAreaEffect puddle = Await<GlueAreaEffect>();
		Assert.InRange(Vector3.Distance(aim, puddle.transform.position), 0f, 3f);
		float speed = bot.Motor.movement.velocity.magnitude;
		Touch(bot, puddle);
		// In the puddle the bot keeps at most 60% of its speed.
		Assert.InRange(bot.Motor.movement.velocity.magnitude, 0f, speed * 0.6f);
		EngineHost.Advance(5f);
		// After five seconds the puddle has dried and gone back to the pool.
		AssertPooled(puddle);
	}

	[Fact]
	public void TheSeedGunShootsTheRacerAheadUntilItsEnergyIsSpent() {
		RaceManager race = Race("Farm", false);
		MelonRacer player = race.PlayerRacer;
		BotAhead(race);
		GatlingSeedGun gun = Give<GatlingSeedGun>(player, PoolType.Powerup_GatlingSeedGun);
		player.ActivatePowerup();
		// The gun shows under the racer's mesh while in use.
		Assert.True(gun.Gun.activeSelf && gun.Gun.transform.IsChildOf(player.MyMesh.transform));
		EngineHost.Advance(1f);
		Assert.Equal(1, Statistics.GetRace(StatType.OpponentsSmashed));

		// By 3.1 s the energy is spent: powerup gone, gun hidden and back in the pool.
		EngineHost.Advance(2.1f);
		Assert.Null(player.CurrentPowerup);
		AssertPooled(gun);
		Assert.False(gun.Gun.activeSelf);
	}

	[Theory]
	[InlineData(MagicWand.WandType.Fire, 1)] // the fireball seeks the racer ahead
	[InlineData(MagicWand.WandType.Lightning, 3)] // every opponent is struck
	[InlineData(MagicWand.WandType.Earth, 0)]
	public void TheMagicWandCastsItsSpell(MagicWand.WandType type, int smashed) {
		RaceManager race = Race("Farm", false);
		MelonRacer player = race.PlayerRacer;
		BotAhead(race);
		// The filter makes Give respawn until the wand is of the kind under test.
		MagicWand wand = Give<MagicWand>(player, PoolType.Powerup_MagicWand, w => w.myWandType == type);
		player.ActivatePowerup();
		EngineHost.Advance(2.6f);
		Assert.Equal(smashed, Statistics.GetRace(StatType.OpponentsSmashed));
		// The earth spell raises a wall at the next waypoint.
		EarthWall wall = UnityEngine.Object.FindObjectOfType<EarthWall>();
		// True only for the earth spell: then a wall stands within 5 units of the next waypoint;
		// for the others there is no such wall.
		Assert.Equal(type == MagicWand.WandType.Earth, wall != null && Vector3.Distance(wall.transform.position, player.NextWaypoint.transform.position) < 5f);
		AssertPooled(wand);
	}

	[Fact]
	public void SuperMelonFliesShieldedAndLasersTheRacerAheadUntilItsEnergyIsSpent() {
		RaceManager race = Race("Farm", false);
		MelonRacer player = race.PlayerRacer;
		BotAhead(race);
		SuperMelon super = Give<SuperMelon>(player, PoolType.Powerup_SuperMelon);
		player.ActivatePowerup();
		// Super Melon makes the racer float and be shielded, shows the outfit and adds 5 to its
		// speed.
		Assert.True(player.IsFloating && player.IsShielded && super.Outfit.activeSelf);
		Assert.Equal(5f, player.PowerupSpeedBoost);
		EngineHost.Advance(1f);
		Assert.Equal(1, Statistics.GetRace(StatType.OpponentsSmashed));

		// After 5.1 s in all the flight, shield and boost are over.
		EngineHost.Advance(4.1f);
		Assert.False(player.IsFloating || player.IsShielded);
		Assert.Equal(0f, player.PowerupSpeedBoost);
		AssertPooled(super);
	}

	/// <summary>Equips gear as the shop would: it puts itself in its slot, then is switched on.</summary>
	static Gear Equip(string name) {
		// Built from the prefab as the shop would; the frame below lets it put itself into its
		// slot before it is enabled.
		Gear gear = ((GameObject)UnityEngine.Object.Instantiate(Scenes.GearPrefab(name))).GetComponent<Gear>();
		EngineHost.Frame(EngineHost.FrameTime);
		gear.enabled = true;
		return gear;
	}

	[Fact]
	public void GearWorksInItsSlotWhileItsEnergyLastsAndItsIconFollows() {
		// Equipped before the intro ends: the icons show once the race is ready.
		RaceManager race = Race("Farm", false);
		MelonRacer player = race.PlayerRacer;
		Chicken[] chickens = UnityEngine.Object.FindObjectsOfType<Chicken>();
		Gear rocket = Equip("Rocket"), helmet = Equip("Helmet"), stopwatch = Equip("Stopwatch");
		Send("SkipButtonPressed");
		// 1.5 s of slowed time at the stopwatch's time scale of 0.5 takes 3 s of real time; 0.1 s
		// more as margin.
		EngineHost.Advance(3.1f); // the start waits 1.5 s of slowed time
		GearType[] slots = { GearType.Offensive, GearType.Defensive, GearType.Special };
		// Rocket, helmet and stopwatch fill the offensive, defensive and special slots in that
		// order.
		Assert.Equal(new[] { rocket, helmet, stopwatch }, slots.Select(slot => race.Player.GearSlots[slot]));
		Assert.Equal(new[] { "gear_rocket", "gear_helmet", "gear_stopwatch" }, Icons().Select(icon => icon.spriteName));
		// The rocket flies faster, the stopwatch slows time, the helmet takes the hits.
		Assert.True(player.IsFloating);
		Assert.Equal(10f, player.GearSpeedBoost);
		// The stopwatch halves the time scale, while the player's own time runs at 1.25.
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Equal(1.25f, player.TimeDilation);
		// Slowed time slows the racers once: they still cover metres each real second.
		Vector3 at = player.transform.position;
		EngineHost.Advance(1f);
		// Even in slowed time the player covers 5 to 20 units in one real second.
		Assert.InRange(Vector3.Distance(at, player.transform.position), 5f, 20f);
		Touch(player, chickens[0]);
		// The helmet takes the hit: hit points stay at 100 and the helmet drops to 50 energy.
		Assert.Equal(100, player.HitPoints);
		Assert.Equal(50f, helmet.Energy);
		// 2.1 s of real time is just over one second of slowed time, past the obstacle's damage
		// pause.
		EngineHost.Advance(2.1f); // obstacle damage waits a second of slowed time
		Touch(player, chickens[1]);
		// After the second hit the player is down to 50.
		Assert.Equal(50, player.HitPoints);
		EngineHost.Advance(0.1f);
		// A frame later the spent helmet has left its slot and its icon is gone.
		Assert.Null(race.Player.GearSlots[GearType.Defensive]);
		Assert.Equal(new[] { "gear_rocket", "gear_stopwatch" }, Icons().Select(icon => icon.spriteName));

		EngineHost.Advance(10f);
		// Ten seconds on all gear is spent: no icons, empty slots, effects off and time back to
		// normal.
		Assert.Empty(Icons());
		Assert.True(race.Player.GearSlots.Values.All(gear => gear == null));
		Assert.False(player.IsFloating);
		Assert.Equal(0f, player.GearSpeedBoost);
		Assert.Equal(1f, Time.timeScale);
	}

	static UISprite[] Icons() {
		// Only icons whose sprite is shown count.
		return UnityEngine.Object.FindObjectsOfType<GearIcon>().Where(icon => icon.Icon.gameObject.activeSelf).Select(icon => icon.Icon).ToArray();
	}

	[Fact]
	public void PickupsArePlacedAheadAndCollectedAndACrashDropsTheSeedsCarried() {
		RaceManager race = Race("Farm");
		MelonRacer player = race.PlayerRacer;
		DriveTo(player, 5);
		Pickup[] placed = UnityEngine.Object.FindObjectsOfType<Pickup>();
		// Three pickups lie at every other waypoint ahead: 5, 7 and 9.
		Assert.Equal(new[] { 5, 7, 9 }, placed.Select(p => p.AssignedWaypoint.Number).OrderBy(n => n));
		// Each sits exactly on one of its waypoint's right-hand checkers.
		Assert.All(placed, p => Assert.Contains(p.transform.position, p.AssignedWaypoint.RightDistanceCheckers));
		DriveTo(player, 7);
		// Reaching 7 moves the set on: 5 goes and 11 comes.
		Assert.Equal(new[] { 7, 9, 11 }, UnityEngine.Object.FindObjectsOfType<Pickup>().Select(p => p.AssignedWaypoint.Number).OrderBy(n => n));
		Assert.Equal(25, Globals.SilverSeeds); // the one at 5 was removed, not collected

		// A golden spoon comes within the race.
		GoldenSpoon spoon = null;
		// Waits up to 40 s of race time for a spoon.
		for (float end = Time.time + 40f; spoon == null && Time.time < end; ) {
			EngineHost.Advance(0.1f);
			spoon = UnityEngine.Object.FindObjectOfType<GoldenSpoon>();
		}
		// Spoons lie on the left-hand checkers, unlike the pickups above.
		Assert.Contains(spoon.transform.position, spoon.AssignedWaypoint.LeftDistanceCheckers);
		Touch(player, spoon);
		Assert.Equal(1, Statistics.GetRace(StatType.GoldenSpoonsCollected));

		// The seeds dropped in a crash are picked up again after the respawn.
		int seeds = Globals.SilverSeeds, collected = Statistics.GetRace(StatType.SilverSeedsCollected);
		Touch(player, UnityEngine.Object.FindObjectOfType<Chicken>());
		SilverSeedMany dropped = UnityEngine.Object.FindObjectOfType<SilverSeedMany>();
		Assert.Equal(seeds - dropped.Value, Globals.SilverSeeds);
		// The respawn time seen in the obstacle test.
		EngineHost.Advance(0.6f);
		Touch(player, dropped);
		Assert.Equal(seeds, Globals.SilverSeeds);
		Assert.Equal(collected + dropped.Value, Statistics.GetRace(StatType.SilverSeedsCollected));

		// Once the spoons collected pass the last melon's unlock, no more come.
		Statistics.SubmitRace(StatType.GoldenSpoonsCollected, Achievement.UnlockSpike.RequiredAmount);
		race = Race("Farm");
		// No spoon appears for 30 s of the new race.
		for (float end = Time.time + 30f; Time.time < end; EngineHost.Advance(0.1f)) Assert.Null(UnityEngine.Object.FindObjectOfType<GoldenSpoon>());
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<SilverSeed>()); // seeds come instead
	}

	/// <summary>
	/// Stops at the waypoint or at 60 s of scene time; it does not assert, so the callers' checks
	/// catch a racer that never arrives.
	/// </summary>
	static void DriveTo(MelonRacer racer, int waypoint) {
		while (racer.LastWaypoint.Number != waypoint && Time.time < 60f) EngineHost.Advance(0.02f);
	}
}
