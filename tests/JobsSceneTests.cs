/*
 * Checks what surrounds the racing: the HUD, placement screen, tutorial, camera and listener,
 * intro cinematic, pause, level hazards, pooled seed drops and visual effects. Each test loads a
 * scene through inherited JobsTest helpers, moves objects or sends UI messages by GameObject path,
 * advances EngineHost time and reads sprite names, labels, played sounds and component state. The
 * two local helpers find objects by name, so a missing or inactive object makes them throw.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Race, Load, Label, Shown, Send, Drive and Inactive come from JobsTest.
/// </summary>
public class JobsSceneTests : JobsTest {
	static Vector3 At(string name) {
		// GameObject.Find returns null for a missing or inactive object, so this throws rather
		// than returning a position.
		return GameObject.Find(name).transform.position;
	}

	static string SpriteOf(string path) {
		// Throws if the object has no UISprite.
		return GameObject.Find(path).GetComponent<UISprite>().spriteName;
	}

	[Fact]
	public void RaceHudShowsLapPositionTimeAndThePowerupWithItsEnergy() {
		// Set before the scene loads, so the HUD is laid out for tilt steering.
		Application.platform = RuntimePlatform.Android;
		RaceManager race = Race("Farm");
		MelonRacer player = race.PlayerRacer;
		EngineHost.Advance(1f);
		Assert.Equal("1", Label("RaceGUI/HUD/Lap"));
		Assert.Contains(SpriteOf("RaceGUI/HUD/Position"), new[] { "pos_1st", "pos_2nd", "pos_3rd", "pos_4th" });
		// The time label reads minutes:seconds with a point, so one second into the race it starts
		// "0:01.".
		Assert.StartsWith("0:01.", Label("RaceGUI/HUD/RaceTime/Time"));
		// Tilt steers: no steering buttons, but a stop button.
		Assert.False(Shown("RaceGUI/HUD/LeftButton"));
		Assert.True(Shown("RaceGUI/HUD/StopButton"));
		Assert.False(Shown("RaceGUI/HUD/PowerupIcon"));

		// Spawned on the player so it is picked up within the next frames.
		PrefabPool.Instance.Spawn(PoolType.Powerup_Boost, player.transform.position, Quaternion.identity);
		EngineHost.Advance(0.04f);
		Assert.Equal("icon_boost", SpriteOf("RaceGUI/HUD/PowerupIcon"));
		// Held still by the stop button, the player meets no item box while the boost burns.
		Send("RaceGUI/HUD/StopButton", "OnPress", true);
		Send("RaceGUI/HUD/PowerupButton", "OnPress", true);
		EngineHost.Advance(1.5f);
		// Halfway through the boost the energy circle is between 20% and 80% full.
		Assert.InRange(GameObject.Find("RaceGUI/HUD/EnergyCircle").GetComponent<UISprite>().fillAmount, 0.2f, 0.8f);
		EngineHost.Advance(2f);
		Assert.False(Shown("RaceGUI/HUD/PowerupIcon"));
		// Once the boost is spent the icon hides and the circle is empty.
		Assert.Equal(0f, GameObject.Find("RaceGUI/HUD/EnergyCircle").GetComponent<UISprite>().fillAmount);
		// Ahead of all on the stretch before the finish line, the player is first.
		Waypoint line = GameObject.Find("Waypoints/Waypoint0").GetComponent<Waypoint>();
		player.NextWaypoint = line;
		player.LastWaypoint = line.LastWaypoint;
		// Halfway between the last waypoint and the finish line, ahead of every other racer.
		Drive(player, Vector3.Lerp(At("Waypoints/Waypoint11"), At("Waypoints/Waypoint0"), 0.5f));
		EngineHost.Advance(0.2f); // the HUD reads the positions five times a second
		Assert.Equal("pos_1st", SpriteOf("RaceGUI/HUD/Position"));

		// Training shows no position, time, lap, seeds or shop.
		Load("Training");
		EngineHost.Advance(0.1f);
		foreach (string part in new[] { "Position", "RaceTime", "Lap", "LapWord", "SilverSeed", "ShopButton" })
			Assert.False(Shown("RaceGUI/HUD/" + part));
	}

	[Fact]
	public void PlacementScreenShowsThePlaceItsSoundAndContinueAfterASecondAndAHalf() {
		RaceManager race = Race("Farm");
		// One lap, so reaching the finish waypoint once ends the race.
		race.NumberOfLaps = 1;
		Waypoint finish = GameObject.Find("Waypoint0").GetComponent<Waypoint>();
		AudioSource sounds = GameObject.Find("AudioListener").audio;
		// A bot reaches the finish first, so the player places second.
		race.Racers.First(r => r != race.PlayerRacer).ReachWaypoint(finish);
		race.PlayerRacer.ReachWaypoint(finish);
		Assert.Equal("place_2nd", SpriteOf("RaceGUI/PlacementScreen/Place"));
		// The highlight shows only for first place.
		Assert.False(Shown("RaceGUI/PlacementScreen/Highlight"));
		EngineHost.Advance(1.4f);
		Assert.Contains("race_no_win", sounds.Played);
		Assert.False(Shown("RaceGUI/PlacementScreen/ContinueButton"));
		EngineHost.Advance(0.2f);
		// The continue button appears between 1.4 and 1.6 s after the finish.
		Assert.True(Shown("RaceGUI/PlacementScreen/ContinueButton"));

		// The player alone reaches the finish after the restart and so places first.
		race.Restart();
		EngineHost.Advance(1.6f);
		race.PlayerRacer.ReachWaypoint(finish);
		Assert.Equal("place_1st", SpriteOf("RaceGUI/PlacementScreen/Place"));
		Assert.True(Shown("RaceGUI/PlacementScreen/Highlight"));
		// The first place sprite's tween ends at (20, 0, 0).
		Assert.Equal(new Vector3(20, 0, 0), race.PlacementScreen.Place.GetComponent<TweenPosition>().to);
		EngineHost.Advance(0.5f);
		// The winning sound comes within half a second.
		Assert.Contains("race_win", sounds.Played);
	}

	[Fact]
	public void TutorialStepsFollowTheTrackTriggersAndThePlatform() {
		Load("Training");
		EngineHost.Advance(0.1f);
		// The title expected for each step, indexed by step minus one.
		string[] titles = { "Lean Right", "Lean Left", "Slowing Down", "Using Powerups", "Collect Golden Spoons", "Collect" + Environment.NewLine + "Silver Seeds" };
		for (int step = 1; step <= 6; step++) {
			// From step 2 on the platform is Android, so the later steps show tilt icons instead
			// of key icons.
			if (step == 2) Application.platform = RuntimePlatform.Android;
			// The camera, following the player, meets the step's trigger.
			Camera.main.transform.position = At("TutorialStep" + step);
			EngineHost.Advance(0.06f);
			Assert.Equal(titles[step - 1], Label("TutorialScreen/Title"));
			// Each trigger shows its step once.
			Assert.False(Shown("TutorialStep" + step));
			if (step == 1) Assert.True(Shown("TutorialScreen/RightArrowKey"));
			if (step == 2) Assert.True(Shown("TutorialScreen/TiltLeftInstructionIcon") && !Shown("TutorialScreen/LeftInstructionIcon"));
			if (step == 3) Assert.True(Shown("TutorialScreen/StopButtonIcon") && !Shown("TutorialScreen/TiltLeftInstructionIcon"));
			if (step == 4) {
				Assert.Equal("Gives your melon a" + Environment.NewLine + "boost of speed!", Label("TutorialScreen/Instruction"));
				UniflowGallery gallery = GameObject.Find("TutorialScreen/PowerupsGallery").GetComponent<UniflowGallery>();
				// Thumbnail 2 is the shield, and choosing it changes the instruction text.
				gallery.SelectThumbnail(2);
				Assert.Equal("Protects your melon" + Environment.NewLine + "from harm!", Label("TutorialScreen/Instruction"));
				Assert.Equal("Textures/Powerups/Powerup_Shield", gallery.photoList[2].name);
			}
		}
		// After the last step the silver seed instruction shows.
		Assert.True(Shown("TutorialScreen/SilverSeedInstruction"));
	}

	[Fact]
	public void CameraFollowsThePlayerChangesAngleOnTriggersAndTheListenerFollows() {
		Load("Farm");
		CameraControl camera = Camera.main.GetComponent<CameraControl>();
		// A debug camera pointed at Spike makes the main camera follow Spike's racer instead of
		// the player.
		DebugMelonCamera debug = new GameObject("DebugCamera").AddComponent<DebugMelonCamera>();
		debug.FollowTarget = Globals.Melon.Spike;
		debug.MyCamera = camera;
		EngineHost.Advance(0.1f);
		Assert.Equal(Globals.Melon.Spike, camera.MyMelon.Melon);

		Send("RaceManager", "SkipButtonPressed");
		MelonRacer player = RaceManager.Instance.PlayerRacer;
		SmoothFollow follower = new GameObject("Follower").AddComponent<SmoothFollow>();
		follower.target = player.transform;
		// Once the race starts the camera is back on the player after three seconds.
		EngineHost.Advance(3f);
		Assert.Same(player, camera.MyMelon);
		Assert.InRange(Vector3.Distance(camera.transform.position, player.transform.position), 4f, 16f);
		Assert.True(camera.transform.position.y > player.transform.position.y + 2f);
		// The SmoothFollow object stays within 6 units of a point 3 up and 3 behind the player.
		Assert.InRange(Vector3.Distance(follower.transform.position, player.transform.TransformPoint(0, 3, -3)), 0f, 6f);
		AudioManager listener = UnityEngine.Object.FindObjectOfType<AudioManager>();
		// The listener sits on the player while it races.
		Assert.Equal(player.transform.position, listener.transform.position);

		camera.transform.position = At("CameraAngleHigh");
		EngineHost.Advance(0.06f);
		Assert.Same(camera.Angles[1], camera.CurrentAngle);
		// The high-angle trigger switches to Angles[1], whose damping starts at 2 and eases to 3
		// within two seconds.
		Assert.Equal(2f, camera.CurrentAngle.positionDamping, 4);
		EngineHost.Advance(2f);
		Assert.Equal(3f, camera.CurrentAngle.positionDamping, 4);

		camera.transform.position = At("AmbianceChange1");
		EngineHost.Advance(0.04f);
		// The ambiance trigger swaps the looping clip.
		Assert.Equal("Farm_ambiance1", GameObject.Find("Ambiance").audio.clip.name);

		player.Explode();
		EngineHost.Advance(0.04f);
		// After the player explodes the listener follows the camera instead.
		Assert.Equal(camera.transform.position, listener.transform.position);

		// A restart within two seconds of a new angle gives that angle its damping back.
		camera.SendMessage("ChangeAngle", 1);
		// Restarting right after ChangeAngle puts Angles[0] back with damping 4 and leaves
		// Angles[1] at its full 3, not the eased-in 2.
		RaceManager.Instance.Restart();
		EngineHost.Advance(2.1f);
		Assert.Same(camera.Angles[0], camera.CurrentAngle);
		Assert.Equal(4f, camera.Angles[0].positionDamping, 4);
		Assert.Equal(3f, camera.Angles[1].positionDamping, 4);
	}

	[Fact]
	public void IntroCinematicPlaysItsStepsInOrderAndCanBeResetAndSkipped() {
		Load("Farm");
		CinematicsControl intro = GameObject.Find("IntroCinematic").GetComponent<CinematicsControl>();
		int finished = 0;
		// Counts Finished events, to check each run of the intro raises it once.
		intro.Finished += (sender, args) => finished++;
		Transform camera = Camera.main.transform;
		EngineHost.Advance(0.04f);
		Assert.True(intro.IsPlaying);
		Assert.InRange(Vector3.Distance(camera.position, intro.steps[0].StartPoint), 0f, 2f);
		bool secondStarted = false;
		// One frame at a time, so passing the second step's start point is not missed; the 10 s
		// cap stops a stuck intro.
		while (!intro.IsFinished && Time.time < 10f) {
			EngineHost.Frame(EngineHost.FrameTime);
			secondStarted |= Vector3.Distance(camera.position, intro.steps[1].StartPoint) < 1f;
		}
		Assert.True(secondStarted);
		Assert.Equal(1, finished);
		// At the end the camera rests near the last step's end point.
		Assert.InRange(Vector3.Distance(camera.position, intro.steps[1].EndPoint), 0f, 2f);

		intro.Reset();
		Assert.False(intro.IsPlaying || intro.IsFinished);
		intro.Execute();
		// Execute puts the camera on the first step's start at once.
		Assert.Equal(intro.steps[0].StartPoint, camera.position);
		intro.Skip();
		// Skip jumps straight to the last step's end and raises Finished again, making two.
		Assert.Equal(intro.steps[1].EndPoint, camera.position);
		Assert.True(intro.IsFinished);
		Assert.Equal(2, finished);
	}

	[Fact]
	public void PauseStopsRegisteredScriptsAndTimeUntilResumed() {
		RaceManager race = Race("Farm");
		MelonRacer player = race.PlayerRacer;
		Tractor tractor = UnityEngine.Object.FindObjectOfType<Tractor>();
		Pig pig = UnityEngine.Object.FindObjectOfType<Pig>();
		Vector3 tractorAt = tractor.transform.position, playerAt = player.transform.position;

		PauseManager.Instance.Paused = true;
		// Pausing disables the racer and its controller and motor, the tractor and the pig, and
		// stops time.
		Assert.False(player.enabled || player.Controller.enabled || player.Motor.enabled || tractor.enabled || pig.enabled);
		Assert.True(Time.timeScale < 0.001f);
		EngineHost.Advance(0.5f);
		Assert.Equal(tractorAt, tractor.transform.position);
		// Half a second of frames moves nothing while paused.
		Assert.Equal(playerAt, player.transform.position);

		PauseManager.Instance.Paused = false;
		Assert.True(player.enabled && player.Controller.enabled && player.Motor.enabled && tractor.enabled && pig.enabled);
		Assert.Equal(1f, Time.timeScale);
		EngineHost.Advance(0.5f);
		// Once resumed, the same half second moves both.
		Assert.NotEqual(tractorAt, tractor.transform.position);
		Assert.NotEqual(playerAt, player.transform.position);
	}

	[Fact]
	public void FarmAndCityHazardsActOnTheRacersThatMeetThem() {
		RaceManager race = Race("Farm");
		MelonRacer player = race.PlayerRacer;
		Drive(player, At("RollSoundMud"));
		// The mud trigger swaps the racer's second audio source to the mud rolling clip.
		Assert.Equal("roll_mud", player.GetComponents<AudioSource>()[1].clip.name);
		// One unit above the water, so the racer drops into it.
		Drive(player, At("Water") + Vector3.up);
		Assert.True(Shown("Splash(Clone)"));
		Assert.Equal(1, Statistics.GetRace(StatType.WaterCrash));

		GameObject chicken = GameObject.Find("Chicken");
		// A single point of damage from the player removes the chicken and counts it.
		chicken.GetComponent<Chicken>().TakeDamage(1, player.gameObject);
		Assert.False(chicken.activeSelf);
		Assert.Equal(1, Statistics.GetRace(StatType.ChickensExploded));

		Pig pig = UnityEngine.Object.FindObjectOfType<Pig>();
		Vector3 pigAt = pig.transform.position;
		Tractor tractor = UnityEngine.Object.FindObjectOfType<Tractor>();
		Assert.Equal("1", tractor.CurrentWaypoint.name);
		EngineHost.Advance(5f);
		Assert.NotEqual(pigAt, pig.transform.position);
		Assert.Contains("grunt1", pig.audio.Played);
		// Five seconds take the tractor from waypoint "1" to "2", sounding its horn.
		Assert.Equal("2", tractor.CurrentWaypoint.name);
		Assert.Contains("horn", tractor.audio.Played);

		Load("City");
		EngineHost.Advance(0.1f);
		CarWaypoint[] route = UnityEngine.Object.FindObjectOfType<TrafficPattern>().Waypoints;
		// The traffic route is a loop: each waypoint points to the next and W4 back to W1.
		Assert.Equal(new[] { "W2", "W3", "W4", "W1" }, route.Select(w => w.Next.name));
		TrafficLight light = UnityEngine.Object.FindObjectsOfType<TrafficLight>().First(l => l.StartColor == TrafficLight.TrafficLightColor.Red);
		Assert.Equal("red_lit", light.RedLight.renderer.material.name);
		EngineHost.Advance(5f);
		Assert.Equal("red", light.RedLight.renderer.material.name);
		// A light starting red switches to yellow within five seconds, the red material no longer
		// lit.
		Assert.Equal("yellow_lit", light.YellowLight.renderer.material.name);
	}

	[Fact]
	public void DroppedSeedsComeFromThePoolGoBackWhenCollectedAndAreReused() {
		RaceManager race = Race("Farm");
		MelonRacer bot = race.Racers.First(r => r != race.PlayerRacer);
		Vector3 start = race.PlayerRacer.transform.position;
		bot.Explode();
		// Found under the prefab clone's name the crash drop takes.
		SilverSeedMany dropped = GameObject.Find("Pickup_SilverSeedMany(Clone)").GetComponent<SilverSeedMany>();
		int seeds = Globals.SilverSeeds;
		Drive(race.PlayerRacer, dropped.transform.position);
		Assert.Equal(seeds + dropped.Value, Globals.SilverSeeds);
		Assert.False(dropped.gameObject.activeSelf);
		// Once collected the drop returns to the pool instead of being destroyed.
		Assert.Same(PrefabPool.Instance.transform, dropped.transform.parent);

		// The next drop is the same object, collectable again. The player drives on from clear of the
		// debris, where it could stall, explode and draw that drop itself.
		Drive(race.PlayerRacer, start);
		// Back at the start, a second lets the player settle before the next drop.
		EngineHost.Advance(1f);
		bot.Explode();
		// The next crash reuses the same pooled object, active again.
		Assert.True(dropped.gameObject.activeSelf);
		seeds = Globals.SilverSeeds;
		Drive(race.PlayerRacer, dropped.transform.position);
		Assert.Equal(seeds + dropped.Value, Globals.SilverSeeds);
	}

	[Fact]
	public void RaceEffectsSpinTiltAnimateAndClearUpAfterThemselves() {
		RaceManager race = Race("Farm");
		MelonRacer player = race.PlayerRacer;
		Quaternion body = player.MyBody.transform.localRotation;
		// The tilt keeps the mesh's own turn and eases in, so it grows from frame to frame.
		player.MyMesh.transform.localRotation = Quaternion.Euler(0, 30, 0);
		Input.SetKey(KeyCode.RightArrow, true);
		EngineHost.Advance(0.1f);
		float early = player.MyMesh.transform.localEulerAngles.z;
		EngineHost.Advance(0.4f);
		Assert.NotEqual(body, player.MyBody.transform.localRotation);
		Assert.Equal(30f, player.MyMesh.transform.localEulerAngles.y, 2);
		// Half a second in, the tilt is at least double what it was after 0.1 s, but under 90
		// degrees.
		Assert.InRange(player.MyMesh.transform.localEulerAngles.z, early * 2f, 90f);
		// Quaternion z is positive when tilted right and negative when tilted left.
		float right = player.MyMesh.transform.localRotation.z;
		Input.SetKey(KeyCode.RightArrow, false);
		Input.SetKey(KeyCode.LeftArrow, true);
		EngineHost.Advance(0.5f);
		// Left and right tilt opposite ways.
		Assert.InRange(right, 1e-5f, 1f);
		Assert.InRange(player.MyMesh.transform.localRotation.z, -1f, -1e-5f);
		Input.SetKey(KeyCode.LeftArrow, false);
		// The chickens peck at 1.5 times normal speed.
		Assert.Equal(1.5f, GameObject.Find("Chicken").animation["peck"].speed);

		MelonRacer bot = race.Racers.First(r => r != player);
		bot.Explode();
		GameObject chunks = GameObject.Find("Chunks(Clone)");
		Assert.NotNull(chunks);
		// The poof text shows 1.2 s after the explosion.
		EngineHost.Advance(1.2f);
		GameObject poof = GameObject.Find("Effect_PoofText(Clone)");
		Assert.NotNull(poof);
		EngineHost.Advance(0.5f);
		// By 1.7 s the chunks have lost all their pieces.
		Assert.Equal(0, chunks.transform.childCount);
		EngineHost.Advance(0.4f);
		// Unity's == treats a destroyed object as null, so this checks the chunks object was
		// destroyed by 2.1 s.
		Assert.True(chunks == null);
		EngineHost.Advance(0.6f);
		// By 2.7 s the poof text is switched off.
		Assert.False(poof.activeSelf);

		Button button = GameObject.Find("RaceGUI/HUD/PowerupButton").GetComponent<Button>();
		Send("RaceGUI/HUD/PowerupButton", "OnPress", true);
		Assert.True(button.Touching);
		// While pressed the button turns its collider off, turning it back on within 0.6 s.
		Assert.False(button.collider.enabled);
		EngineHost.Advance(0.6f);
		Assert.True(button.collider.enabled);

		// A face reset mid-sequence, or while its start waits, rests: Oscar's mouth at 0.2.
		FaceMorph face = player.MyFace.GetComponent<FaceMorph>();
		face.Play();
		EngineHost.Advance(0.1f);
		// Reset while a sequence plays.
		face.Reset();
		EngineHost.Advance(0.5f);
		Assert.Equal(0.2f, Weight(face.morpher, 2));
		face.Play(0.2f);
		// Reset while a delayed start is still waiting.
		face.Reset();
		EngineHost.Advance(0.5f);
		Assert.Equal(0.2f, Weight(face.morpher, 2));

		// An animated label shows each frame of its sheet in turn, from the top left, the last too.
		Texture2D sheet = new Texture2D(4, 2);
		// The 4 by 2 sheet has red filled into its right half.
		sheet.SetPixels(2, 0, 2, 2, Enumerable.Repeat(Color.red, 4).ToArray());
		// Set up while inactive and switched on only after every field is in place.
		GameObject labelObject = Inactive("AnimatedLabel");
		AnimatedGUI label = labelObject.AddComponent<AnimatedGUI>();
		label.SpriteSheet = sheet;
		label.Columns = 2;
		// Two columns in one row cut the sheet into two 2 by 2 frames: the left and the red right
		// half.
		label.Rows = 1;
		label.NumOfFrames = 2;
		label.FramesPerSecond = 2;
		label.IsPlaying = true;
		labelObject.SetActive(true);
		EngineHost.Advance(0.1f);
		Assert.Same(label.frames[0], label.guiTexture.texture);
		EngineHost.Advance(0.5f);
		// At 2 frames per second the second frame shows after 0.5 s; at 0.6 s it is the red one.
		Assert.Same(label.frames[1], label.guiTexture.texture);
		Assert.Equal(Color.red, ((Texture2D)label.guiTexture.texture).GetPixels(0, 0, 1, 1)[0]);
	}

	static float Weight(PolyMorpher morpher, int index) {
		// Reads the private shapeWeights list by reflection; a renamed or retyped field makes this
		// throw.
		var weights = (System.Collections.Generic.List<float>)typeof(PolyMorpher).GetField("shapeWeights", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(morpher);
		return weights[index];
	}
}
