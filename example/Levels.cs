// The race scenes (Training, Farm, City, Castle): one builder with the hazards of each level. The
// track is a loop of waypoints clockwise round an ellipse on a large ground box (layer 8); places
// on it are given as a waypoint index (fractions between waypoints), a distance to the right of
// the racing line (inwards) and a height.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes {
	/// <summary>
	/// Twelve waypoints, numbered 0 to 11; every index below counts in these steps, so index 3 is a
	/// quarter lap on from waypoint 0.
	/// </summary>
	const int WaypointCount = 12;
	/// <summary>
	/// The ellipse radii along x and z, and half the track's width: the track runs from 8 left of
	/// the racing line to 8 right of it, 16 in all.
	/// </summary>
	const float RadiusX = 60f, RadiusZ = 40f, HalfWidth = 8f;
	/// <summary>The main camera's layer: the gates only the player's side should meet filter on it.</summary>
	const int CameraLayer = 9;

	/// <summary>
	/// Turns a waypoint index into an angle on the ellipse, negative so the angle falls as the
	/// index grows: index 0 gives 0, index 3 gives -π/2 and index 12 gives -2π, the same place as
	/// 0, so indices below 0 or above 11 wrap round the loop.
	/// </summary>
	static float Angle(float index) {
		return -index / WaypointCount * 2f * (float)System.Math.PI;
	}

	/// <summary>
	/// The unit direction of travel at an index: the derivative of Track's ellipse point with
	/// respect to the index, with its positive factor dropped by normalizing; at index 0 (angle 0)
	/// it is (0, 0, -1).
	/// </summary>
	static Vector3 Forward(float index) {
		return new Vector3(RadiusX * Mathf.Sin(Angle(index)), 0, -RadiusZ * Mathf.Cos(Angle(index))).normalized;
	}

	/// <summary>
	/// The ellipse point at the index, raised to height, then moved sideways by right along
	/// Cross(up, forward), which points into the loop. Example: at index 0 the point is (60, 1, 0),
	/// forward is (0, 0, -1) and the sideways unit is (-1, 0, 0), so Track(0, 4) is (56, 1, 0).
	/// </summary>
	static Vector3 Track(float index, float right = 0f, float height = 1f) {
		float angle = Angle(index);
		return new Vector3(RadiusX * Mathf.Cos(angle), height, RadiusZ * Mathf.Sin(angle)) + Vector3.Cross(Vector3.up, Forward(index)) * right;
	}

	/// <summary>An object on the track facing along it.</summary>
	static GameObject OnTrack(string name, float index, float right = 0f, float height = 1f, int layer = 0, GameObject parent = null) {
		// Obj sets a local position, so the track point is in world space only when there is no
		// parent or the parent sits at the origin, as the Waypoints and ItemBoxes roots do.
		GameObject go = Obj(name, parent, Track(index, right, height), layer);
		// Faces the exact tangent at the index; a caller may overwrite this, as the waypoint loop
		// does.
		go.transform.rotation = Quaternion.LookRotation(Forward(index));
		return go;
	}

	/// <summary>A trigger across the track.</summary>
	static GameObject Gate(string name, float index, float height = 6f) {
		// At the default track height 1 and gate height 6, the trigger spans -2 to 4 in y; its
		// width of 20 reaches 2 past each track edge.
		GameObject go = OnTrack(name, index);
		Box(go, new Vector3(2 * HalfWidth + 4, height, 2), true);
		return go;
	}

	/// <summary>
	/// A gate the camera meets following the player (up to 9 above the track), but not flying the
	/// intro over it (10 and higher).
	/// </summary>
	static void Message(string name, float index, GameObject target, string message, int value, bool once) {
		// An 18-high trigger centred at the track height of 1 reaches from -8 to 10 in y.
		ColliderMessage sender = Gate(name, index, 18f).AddComponent<ColliderMessage>();
		sender.Target = target;
		sender.Message = message;
		sender.Value = value;
		sender.LayerFilter = CameraLayer;
		sender.DisableAfter = once;
	}

	/// <summary>
	/// Builds one race scene. Common has to come first, because Label and Font read the fonts it
	/// makes. GearPrefabs runs here so that Program's equip command can find the gear by name in
	/// the prefab cache; on a later race the cache makes it a no-op. The level's own hazards are
	/// added last, once the shared parts exist.
	/// </summary>
	static void Race(Globals.Level level) {
		bool training = level == Globals.Level.Training;
		Common();
		GearPrefabs();
		Level settings = Obj("Level").AddComponent<Level>();
		settings.CurrentLevel = level;
		settings.BotDifficulty = BotDifficulty.Medium;
		// Training offers three powerups; every other level takes the PoolType values 0 to 7 by
		// cast.
		settings.Powerups = training
			? new[] { PoolType.Powerup_Boost, PoolType.Powerup_Shield, PoolType.Powerup_TNT }
			: Enumerable.Range(0, 8).Select(i => (PoolType)i).ToArray();

		// Deep as a terrain, so a racer pushed into it comes out on top.
		Box(Obj("Ground", null, new Vector3(0, -50f, 0), Layers.TRACK), new Vector3(400, 100, 400), false);
		// Each waypoint is a trigger 18 wide and 6 high at height 1, numbered in lap order.
		GameObject waypoints = Obj("Waypoints");
		for (int i = 0; i < WaypointCount; i++) {
			GameObject go = OnTrack("Waypoint" + i, i, 0f, 1f, 0, waypoints);
			// Replaces the tangent set by OnTrack with the chord from the previous waypoint to the
			// next one. For waypoint 0 this uses index -1, which Angle's wrap puts at the same
			// place as 11.
			go.transform.rotation = Quaternion.LookRotation(Track(i + 1) - Track(i - 1));
			Box(go, new Vector3(2 * HalfWidth + 2, 6, 2), true);
			Waypoint waypoint = go.AddComponent<Waypoint>();
			waypoint.Number = i;
			waypoint.TrackHalfWidth = HalfWidth;
		}
		// The same four melons, in the same order, as the menu's carousel.
		Globals.Melon[] melons = { Globals.Melon.Oscar, Globals.Melon.Gary, Globals.Melon.Melonie, Globals.Melon.Spike };
		for (int i = 0; i < melons.Length; i++) {
			// Racers line up 0.12 of a step behind waypoint 0, 3 apart across the line: right
			// offsets -4.5, -1.5, 1.5 and 4.5 for i from 0 to 3, all inside the half width of 8.
			// Each is a clone of its melon's cached prefab, renamed to the bare melon name.
			GameObject racer = (GameObject)Object.Instantiate(MelonPrefab(melons[i]), Track(-0.12f, 3f * i - 4.5f), Quaternion.LookRotation(Forward(-0.12f)));
			racer.name = melons[i].ToString();
		}
		GameObject boxes = Obj("ItemBoxes");
		// Two rows of item boxes, at waypoints 3 and 8, placed 4 apart from 4 left of the line to
		// the inner edge at 8 right: eight boxes in all.
		foreach (float index in new[] { 3f, 8f })
			foreach (float right in new[] { -4f, 0f, 4f, 8f }) {
				GameObject box = OnTrack("ItemBox", index, right, 1f, Layers.ITEMBOX, boxes);
				box.AddComponent<AudioSource>().clip = Clip("itembox");
				box.AddComponent<PowerupHolder>();
			}
		// Short laps: a spoon comes after at most seven seeds, within a race.
		Obj("PickupsManager").AddComponent<PickupsManager>().GoldenSpoonMinFreq = 6;

		// The camera starts high over waypoint 3, where the intro's first step also starts; at
		// height 15 it is above the top of every Message gate, which is at 10.
		GameObject camera = Obj("Main Camera", null, Track(3f, 0f, 15f), CameraLayer);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		// A small trigger sphere and a kinematic body let the camera itself set off the Message
		// gates it passes through.
		Sphere(camera, 0.5f, true);
		Kinematic(camera);
		CameraControl follow = camera.AddComponent<CameraControl>();
		// Angle 0 is the close view and angle 1 the higher, farther one; the Message gates below
		// choose between them by index.
		follow.Angles = new[] {
			new CameraControl.CameraAngle { distance = 8f, height = 4f, lookAhead = 12f, positionDamping = 4f, rotationDamping = 4f },
			new CameraControl.CameraAngle { distance = 12f, height = 8f, lookAhead = 16f, positionDamping = 3f, rotationDamping = 3f }
		};
		// From 6.3 the camera takes the high angle, and from 9.3 the normal one again. Neither
		// gate turns itself off, so the switch happens on every lap.
		Message("CameraAngleHigh", 6.3f, camera, "ChangeAngle", 1, false);
		Message("CameraAngleNormal", 9.3f, camera, "ChangeAngle", 0, false);
		GameObject listener = Obj("AudioListener");
		AudioManager audioManager = listener.AddComponent<AudioManager>();
		// The audio manager gets the listener on its own object and follows the race camera.
		audioManager.audioListener = listener.AddComponent<AudioListener>();
		audioManager.FollowCamera = follow;
		listener.AddComponent<AudioSource>();

		GameObject ambiance = Obj("Ambiance");
		ambiance.AddComponent<AudioSource>().loop = true;
		// Clip names start with the level's name, for example Farm_ambiance0; each clip lasts 30
		// seconds.
		ambiance.AddComponent<Ambiance>().Clips = new[] { Clip(level + "_ambiance0", 30f), Clip(level + "_ambiance1", 30f) };
		// Bare triggers at 0.5 and 6.5, half a lap apart; at height 30 each spans -14 to 16 in y.
		Gate("AmbianceChange0", 0.5f, 30f);
		Gate("AmbianceChange1", 6.5f, 30f);
		// The index picks from the racer's RollingSounds list, where 0 is roll_grass and 1 is
		// roll_mud: mud from 2.5, grass again from 4.5.
		Gate("RollSoundMud", 2.5f).AddComponent<RollSoundChange>().NewSoundIndex = 1;
		Gate("RollSoundGrass", 4.5f).AddComponent<RollSoundChange>().NewSoundIndex = 0;

		GameObject cinematic = Obj("IntroCinematic");
		CinematicsControl intro = cinematic.AddComponent<CinematicsControl>();
		intro.Initialize = true;
		// First leg: from the camera's starting point over waypoint 3 down to 10 above waypoint 1,
		// looking at the ground at waypoint 0.
		Step(cinematic, "1", Track(3f, 0f, 15f), Track(1f, 0f, 10f), Track(0f, 0f, 0f), false);
		// Second leg: from behind the start line at -1.5 to -0.6 and 4 high, looking at waypoint 0
		// at racer height; only this leg animates the melons.
		Step(cinematic, "2", Track(-1.5f, 0f, 8f), Track(-0.6f, 0f, 4f), Track(0f, 0f, 1f), true);

		// The race GUI root sits 100 below the origin, at the lower face of the ground box, which
		// spans -100 to 0.
		GameObject gui = Obj("RaceGUI", null, new Vector3(0, -100, 0));
		RacingGUI(gui);
		// The placement screen and each of its parts start inactive; there is one place sprite
		// name per finishing place, 1st to 4th, one for each of the four racers.
		PlacementScreen placement = Inactive(Obj("PlacementScreen", gui)).AddComponent<PlacementScreen>();
		placement.Place = Inactive(Sprite(placement.gameObject, "Place").gameObject);
		placement.Place.AddComponent<TweenPosition>();
		placement.ContinueButton = Inactive(Obj("ContinueButton", placement.gameObject));
		Label(placement.ContinueButton, "Text", "Continue");
		placement.Highlight = Inactive(Sprite(placement.gameObject, "Highlight", "highlight").gameObject);
		placement.RaceWinClip = Clip("race_win", 3f);
		placement.RaceNoWinClip = Clip("race_no_win", 3f);
		placement.PlaceSpriteNames = new[] { "place_1st", "place_2nd", "place_3rd", "place_4th" };

		// Three laps. The manager is given the intro to run and the two end screens; the
		// achievements screen is kept inactive under the manager's own object.
		GameObject managerObject = Obj("RaceManager");
		RaceManager manager = managerObject.AddComponent<RaceManager>();
		manager.NumberOfLaps = 3;
		manager.IntroCinematic = intro;
		manager.PlacementScreen = placement;
		GameObject news = Inactive(Obj("NewAchievementsScreen", managerObject));
		manager.NewAchievementsScreen = news.AddComponent<NewAchievementsScreen>();
		manager.NewAchievementsScreen.AchievementName = Label(news, "Name");
		manager.NewAchievementsScreen.AchievementRequirement = Label(news, "Requirement");
		manager.NewAchievementsScreen.AchievementTexture = Obj("Texture", news).AddComponent<UITexture>();
		manager.NewAchievementsScreen.Highlight = Sprite(news, "Highlight", "highlight");
		manager.NewAchievementsScreen.Sound = Clip("new_achievement");

		// Each level adds at most one set of extras. Tutorial runs after RacingGUI, so it can put
		// its screen under the GUI that is already built.
		if (training) Tutorial(gui);
		if (level == Globals.Level.Farm) Farm();
		if (level == Globals.Level.Castle) Castle();
		if (level == Globals.Level.City) City();
	}

	/// <summary>
	/// One leg of the intro flight; every leg moves at the same speed of 200.
	/// </summary>
	static void Step(GameObject cinematic, string name, Vector3 start, Vector3 end, Vector3 lookAt, bool animateMelons) {
		CinematicStep step = Obj(name, cinematic).AddComponent<CinematicStep>();
		step.StartPoint = start;
		step.EndPoint = end;
		step.LookAtTarget = lookAt;
		step.MoveSpeed = 200f;
		step.AnimateMelons = animateMelons;
	}

	/// <summary>
	/// The HUD holds the icon names for each powerup and wand, the four touch buttons that
	/// Program's touch command reaches by name, and the lap, place, seed, energy, time and gear
	/// displays.
	/// </summary>
	static void RacingGUI(GameObject gui) {
		GameObject hud = Obj("HUD", gui);
		PlayerRacingGUI racing = hud.AddComponent<PlayerRacingGUI>();
		racing.BoostIcon = "icon_boost";
		racing.ShieldIcon = "icon_shield";
		racing.TNTIcon = "icon_tnt";
		racing.CarrotIcon = "icon_carrot";
		racing.GlueBombIcon = "icon_gluebomb";
		racing.SeedGunIcon = "icon_seedgun";
		racing.SuperMelonIcon = "icon_supermelon";
		racing.WandFireIcon = "icon_wand_fire";
		racing.WandLightningIcon = "icon_wand_lightning";
		racing.WandEarthIcon = "icon_wand_earth";
		racing.LeftButton = Obj("LeftButton", hud).AddComponent<Button>();
		racing.RightButton = Obj("RightButton", hud).AddComponent<Button>();
		racing.StopButton = Obj("StopButton", hud).AddComponent<Button>();
		racing.PowerupButton = Obj("PowerupButton", hud).AddComponent<Button>();
		// Only the powerup button has a collider, a unit trigger. Program's touch refuses a press
		// while a collider is disabled, and treats the other three buttons, which have none, as
		// always reachable.
		Box(racing.PowerupButton.gameObject, Vector3.one, true);
		racing.PowerupButton.gameObject.AddComponent<ButtonPreventDoubleClick>();
		racing.PowerupIcon = Sprite(hud, "PowerupIcon");
		racing.LapNumWord = Label(hud, "LapWord", "Lap").gameObject;
		racing.LapNumLabel = Label(hud, "Lap");
		racing.PosNum = Sprite(hud, "Position");
		racing.PosNumSprites = new[] { "pos_1st", "pos_2nd", "pos_3rd", "pos_4th" };
		racing.SilverSeed = Sprite(hud, "SilverSeed", "silver_seed").gameObject;
		racing.PowerupUsage = hud.AddComponent<PowerupUsage>();
		racing.PowerupUsage.circle = Sprite(hud, "EnergyCircle", "energy_circle");
		racing.ShopButton = Obj("ShopButton", hud);
		racing.PlayerTime = Obj("RaceTime", hud).AddComponent<PlayerRaceTime>();
		racing.PlayerTime.TimeLabel = Label(racing.PlayerTime.gameObject, "Time");
		// One gear icon per slot type, in the order Offensive, Defensive, Special, each with an
		// Icon sprite child.
		racing.GearIcons = new[] { GearType.Offensive, GearType.Defensive, GearType.Special }.Select(type => {
			GearIcon icon = Obj("GearIcon" + type, hud).AddComponent<GearIcon>();
			icon.Type = type;
			icon.Icon = Sprite(icon.gameObject, "Icon");
			return icon;
		}).ToArray();
	}

	/// <summary>Training: the tutorial screen and the track triggers that show its steps.</summary>
	static void Tutorial(GameObject gui) {
		GameObject screen = Obj("TutorialScreen", gui);
		screen.AddComponent<AudioSource>();
		TutorialScreen tutorial = screen.AddComponent<TutorialScreen>();
		tutorial.TitleText = Label(screen, "Title");
		tutorial.InstructionText = Label(screen, "Instruction");
		// Every hint is an inactive child of the screen, so none of them shows until something
		// activates it.
		System.Func<string, GameObject> hint = name => Inactive(Obj(name, screen));
		tutorial.LeftInstructionIcon = hint("LeftInstructionIcon");
		tutorial.LeftButtonIcon = hint("LeftButtonIcon");
		tutorial.LeftArrowKey = hint("LeftArrowKey");
		tutorial.RightInstructionIcon = hint("RightInstructionIcon");
		tutorial.RightButtonIcon = hint("RightButtonIcon");
		tutorial.RightArrowKey = hint("RightArrowKey");
		tutorial.StopInstructionIcon = hint("StopInstructionIcon");
		tutorial.StopButtonIcon = hint("StopButtonIcon");
		tutorial.StopSpaceBarKey = hint("StopSpaceBarKey");
		tutorial.PowerupButtonIcon = hint("PowerupButtonIcon");
		tutorial.PowerupShiftKey = hint("PowerupShiftKey");
		tutorial.GoldenSpoonIcon = hint("GoldenSpoonIcon");
		tutorial.TiltLeftInstructionIcon = hint("TiltLeftInstructionIcon");
		tutorial.TiltRightInstructionIcon = hint("TiltRightInstructionIcon");
		tutorial.SilverSeedInstruction = hint("SilverSeedInstruction");
		tutorial.PowerupsGallery = hint("PowerupsGallery").AddComponent<UniflowGallery>();
		// In the order of the tutorial's texts.
		PoolType[] pictures = { PoolType.Powerup_Boost, PoolType.Powerup_TNT, PoolType.Powerup_Shield, PoolType.Powerup_GlueBomb,
			PoolType.Powerup_CarrotMissile, PoolType.Powerup_GatlingSeedGun, PoolType.Powerup_SuperMelon, PoolType.Powerup_MagicWand };
		// Blank 1×1 textures that carry only a name built from the PoolType, for example
		// Textures/Powerups/Powerup_Boost.
		tutorial.PowerupTextures = pictures.Select(type => new Texture2D(1, 1) { name = "Textures/Powerups/" + type }).ToList();
		tutorial.PowerupSwitchSound = Clip("switch");
		tutorial.Sound = Clip("tutorial_step");
		// Six one-shot gates from 1.5 to 6.5; each sends its step number, 1 to 6, to the screen
		// once.
		for (int step = 1; step <= 6; step++) Message("TutorialStep" + step, step + 0.5f, screen, "TutorialStep", step, true);
	}

	/// <summary>Farm: a pig, chickens, the tractor on a route crossing the track and a water pond across it.</summary>
	static void Farm() {
		// The pig stands 12 left of the line, 4 beyond the outer edge at 8. It sits low at 0.5, on
		// the obstacle layer, with a solid box.
		GameObject pig = OnTrack("Pig", 4f, -HalfWidth - 4f, 0.5f, (int)Globals.Layer.Obstacle);
		Box(pig, new Vector3(1, 1, 2), false);
		pig.AddComponent<AudioSource>();
		pig.AddComponent<Animation>();
		Pig wander = pig.AddComponent<Pig>();
		wander.Wander = true;
		wander.Center = new Vector3(3, 0, 0);
		wander.WalkSpeed = 30f;
		wander.StartDelay = 1f;
		wander.GrazeTime = 2f;
		wander.WalkTime = 3f;
		wander.GruntTime = 4f;
		wander.Grunts = new[] { Clip("grunt0"), Clip("grunt1") };
		wander.Squeal = Clip("squeal");
		// Three chickens at 1.5, 5.5 and 10.5, 11 left of the line, each with one hit point and a
		// trigger sphere.
		foreach (float index in new[] { 1.5f, 5.5f, 10.5f }) {
			GameObject chicken = OnTrack("Chicken", index, -HalfWidth - 3f, 0.5f, (int)Globals.Layer.Obstacle);
			Sphere(chicken, 0.5f, true);
			chicken.AddComponent<Chicken>().StartingHitPoints = 1;
			chicken.AddComponent<Animation>().clip = new AnimationClip { name = "peck" };
			chicken.AddComponent<AnimationSpeed>().Speed = 1.5f;
		}

		GameObject route = Obj("TractorWaypoints");
		// A loop that crosses the track twice near waypoint 6; each stop drops to the ground.
		Vector3[] corners = { new Vector3(-72, 5, 10), new Vector3(-48, 5, 10), new Vector3(-48, 5, -10), new Vector3(-72, 5, -10) };
		List<TractorWaypoint> stops = new List<TractorWaypoint>();
		for (int i = 0; i < corners.Length; i++) {
			// Stops are named 1 to 4, in corner order. The track passes near (-58, ±10.4) at
			// indices 5.5 and 6.5, so the route's edges at z = ±10 cross it between x = -72 and
			// -48.
			GameObject stop = Obj((i + 1).ToString(), route, corners[i]);
			Sphere(stop, 2f, true);
			stops.Add(stop.AddComponent<TractorWaypoint>());
			stops[i].Initialize = true;
			// Only the first stop sounds the horn.
			stops[i].PlayHornSound = i == 0;
		}
		// The tractor starts on the ground under the fourth corner, so its first leg, towards
		// stops[0], runs along x = -72, outside the track's outer edge.
		GameObject tractorObject = Obj("Tractor", null, new Vector3(-72, 0, -10), (int)Globals.Layer.Obstacle);
		// Raising the box centre by 1 makes the 2-high box span 0 to 2, resting on the ground.
		Box(tractorObject, new Vector3(2, 2, 3), false).center = new Vector3(0, 1, 0);
		Kinematic(tractorObject);
		tractorObject.AddComponent<AudioSource>();
		GameObject body = Obj("Body", tractorObject);
		for (int i = 0; i < 4; i++) Obj("Wheel" + i, body);
		Tractor tractor = tractorObject.AddComponent<Tractor>();
		tractor.Initialize = true;
		tractor.Speed = 5f;
		// The tractor heads for the first stop first.
		tractor.CurrentWaypoint = stops[0];
		tractor.HornSound = Clip("horn");

		// The pond at 9.5 lies at height 0. It covers the track's 16 plus 2 on each side, and is 6
		// long.
		GameObject water = OnTrack("Water", 9.5f, 0f, 0f, 4);
		Box(water, new Vector3(2 * HalfWidth + 4, 1, 6), true);
		water.AddComponent<WaterSplash>().SplashPrefab = Effect("Splash");
	}

	/// <summary>Castle: the draw bridge (its halves are track) and the obelisk beside the track.</summary>
	static void Castle() {
		// The bridge's trigger at 5.6 lies ahead of its halves at 6, so racers cross the trigger
		// before they reach the halves.
		GameObject bridge = Gate("DrawBridge", 5.6f);
		bridge.AddComponent<AudioSource>();
		DrawBridge drawBridge = bridge.AddComponent<DrawBridge>();
		drawBridge.audioSource = bridge.audio;
		// Each half is 8 wide and centred 4 left or right of the line, so together the two span
		// the track's 16. At height -0.45 and 1 thick, their tops are at 0.05, just above the
		// ground's top at 0.
		drawBridge.PartA = OnTrack("PartA", 6f, -HalfWidth / 2, -0.45f, Layers.TRACK);
		drawBridge.PartB = OnTrack("PartB", 6f, HalfWidth / 2, -0.45f, Layers.TRACK);
		Box(drawBridge.PartA, new Vector3(HalfWidth, 1, 6), false);
		Box(drawBridge.PartB, new Vector3(HalfWidth, 1, 6), false);
		drawBridge.DropChance = 50;
		drawBridge.DownTime = 3f;
		drawBridge.CoolOffTime = 5f;
		drawBridge.DropSpeed = 1f;
		drawBridge.RaiseSpeed = 2f;
		drawBridge.RotateX = 60f;
		drawBridge.MoveZ = 2f;
		drawBridge.MoveY = -1f;
		drawBridge.dropSound = Clip("bridge_drop");
		drawBridge.upClickSound = Clip("bridge_click");
		drawBridge.raiseLoopSound = Clip("bridge_raise", 2f);
		// The two halves meet at the racing line, so collisions between them are switched off.
		CollisionIgnore halves = bridge.AddComponent<CollisionIgnore>();
		halves.ColliderA = drawBridge.PartA.collider;
		halves.ColliderB = drawBridge.PartB.collider;

		// The obelisk stands 11 left of the line; its trigger of radius 5 reaches to 6 left, which
		// is 2 into the track past its edge at 8.
		GameObject obeliskObject = OnTrack("Obelisk", 9f, -HalfWidth - 3f);
		Sphere(obeliskObject, 5f, true);
		Obelisk obelisk = obeliskObject.AddComponent<Obelisk>();
		obelisk.ShockPrefab = Effect("Shock");
		obelisk.ShockOffset = new Vector3(0, 6, 0);
		obelisk.ShockMoveToPlayer = 1f;
		obelisk.CoolOffTime = 5f;
	}

	/// <summary>City: traffic lights and a car route.</summary>
	static void City() {
		foreach (float index in new[] { 2f, 7f }) {
			// The lights stand at waypoints 2 and 7, 10 left of the line, 2 beyond the track's
			// edge.
			TrafficLight light = OnTrack("TrafficLight", index, -HalfWidth - 2f, 0f).AddComponent<TrafficLight>();
			light.RedLight = Obj("Red", light.gameObject);
			light.YellowLight = Obj("Yellow", light.gameObject);
			light.GreenLight = Obj("Green", light.gameObject);
			// Each lamp child gets a renderer to show its material.
			foreach (GameObject lamp in new[] { light.RedLight, light.YellowLight, light.GreenLight }) lamp.AddComponent<MeshRenderer>();
			light.Red = new Material { name = "red" };
			light.RedLit = new Material { name = "red_lit" };
			light.Yellow = new Material { name = "yellow" };
			light.YellowLit = new Material { name = "yellow_lit" };
			light.Green = new Material { name = "green" };
			light.GreenLit = new Material { name = "green_lit" };
			// The light at waypoint 2 starts red and the one at 7 starts green.
			light.StartColor = index == 2f ? TrafficLight.TrafficLightColor.Red : TrafficLight.TrafficLightColor.Green;
		}
		GameObject pattern = Obj("TrafficPattern");
		// The car route is a 40 by 20 rectangle round the origin, well inside the loop's infield;
		// the inner track edge lies about 52 out along x and 32 out along z.
		Vector3[] corners = { new Vector3(20, 0, 10), new Vector3(-20, 0, 10), new Vector3(-20, 0, -10), new Vector3(20, 0, -10) };
		for (int i = 0; i < corners.Length; i++) {
			CarWaypoint point = Obj("W" + (i + 1), pattern, corners[i]).AddComponent<CarWaypoint>();
			// The first waypoint is the Origin, the last is EndConnected, and the two between are
			// Normal.
			point.Type = i == 0 ? CarWaypoint.CarWaypointType.Origin : i == corners.Length - 1 ? CarWaypoint.CarWaypointType.EndConnected : CarWaypoint.CarWaypointType.Normal;
		}
		pattern.AddComponent<TrafficPattern>().Initialize = true;
	}
}
