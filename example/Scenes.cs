// The scenes, built in code as the scene files would hold them (the art is blank: placeholder clips,
// textures and materials). EngineHost.SceneBuilder runs Build with Awake deferred until the whole
// scene is built. This file: the menu, the prefabs (the pool's, the melons', the gear's) and the
// helpers; Levels.cs: the race scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes {
	/// <summary>
	/// Built prefabs by key, kept across scene builds for the whole process, so each is made once.
	/// All keys share one namespace: effect names, Melon_ names, Chunks, the three gear names and
	/// PrefabPool.
	/// </summary>
	static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	/// <summary>
	/// Set by Common on every build. Label and Font read them, so in any scene both must run after
	/// Common.
	/// </summary>
	static UIFont textFont, numberFont;
	static GameObject fonts;

	/// <summary>
	/// Menu builds the menu. Any other name must be a Globals.Level name (Program's list has
	/// Training, Farm, City and Castle), or Enum.Parse throws.
	/// </summary>
	public static void Build(string name) {
		if (name == "Menu") {
			Menu();
		} else {
			Race((Globals.Level)Enum.Parse(typeof(Globals.Level), name));
		}
	}

	// ---- helpers

	static GameObject Obj(string name, GameObject parent = null, Vector3 position = default(Vector3), int layer = 0) {
		GameObject go = new GameObject(name);
		go.layer = layer;
		// Parenting comes before the position is set, so position is taken relative to the parent.
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = position;
		return go;
	}

	/// <summary>
	/// Returns its argument, so a deactivation can wrap a build call inline.
	/// </summary>
	static GameObject Inactive(GameObject go) {
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// A blank clip named after its sound; length is in seconds, one by default.
	/// </summary>
	static AudioClip Clip(string name, float length = 1f) {
		return new AudioClip(name, length);
	}

	/// <summary>
	/// Every label takes the text font that Common made for this scene.
	/// </summary>
	static UILabel Label(GameObject parent, string name, string text = "") {
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		label.font = textFont;
		return label;
	}

	/// <summary>
	/// A null spriteName leaves the sprite blank, as for the melon stars.
	/// </summary>
	static UISprite Sprite(GameObject parent, string name, string spriteName = null) {
		UISprite sprite = Obj(name, parent).AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>
	/// With trigger true the box only reports overlaps; with false it is solid.
	/// </summary>
	static BoxCollider Box(GameObject go, Vector3 size, bool trigger) {
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static SphereCollider Sphere(GameObject go, float radius, bool trigger) {
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.radius = radius;
		sphere.isTrigger = trigger;
		return sphere;
	}

	/// <summary>A body moved by its script; it makes its trigger meet static triggers and colliders.</summary>
	static void Kinematic(GameObject go) {
		go.AddComponent<Rigidbody>().isKinematic = true;
	}

	/// <summary>
	/// Runs build only for a key not yet stored, passes the result through EngineHost.Prefab and
	/// stores what that returns. Later calls with the same key, even in a later scene, return the
	/// stored prefab without building.
	/// </summary>
	static GameObject Cached(string key, Func<GameObject> build) {
		GameObject prefab;
		if (!prefabs.TryGetValue(key, out prefab)) prefabs[key] = prefab = EngineHost.Prefab(build());
		return prefab;
	}

	/// <summary>A particle effect prefab that stays where it is made (splashes, sparks, shocks).</summary>
	static GameObject Effect(string name) {
		// The particle object is built once per name, on the first call.
		return Cached(name, () => {
			GameObject go = Obj(name);
			go.AddComponent<ParticleSystem>();
			return go;
		});
	}

	/// <summary>
	/// Fonts hang under the scene's Fonts object, so Common must already have made it.
	/// </summary>
	static UIFont Font(string name) {
		return Obj(name, fonts).AddComponent<UIFont>();
	}

	/// <summary>Music and the server messenger are in every scene.</summary>
	static void Common() {
		// Music loops a two-minute clip.
		GameObject music = Obj("Music");
		AudioSource source = music.AddComponent<AudioSource>();
		source.clip = Clip("music", 120f);
		source.loop = true;
		music.AddComponent<Music>();
		Obj("ServerMessenger").AddComponent<ServerMessenger>();
		// The fonts object and both fonts are made fresh in each scene, replacing those the
		// previous scene made.
		fonts = Obj("Fonts");
		textFont = Font("TextFont");
		numberFont = Font("NumberFont");
	}

	// ---- the menu

	static void Menu() {
		Common();
		// Only the menu makes Game, and it gives Game the pool prefab, which the cache builds
		// once.
		Game game = Obj("Game").AddComponent<Game>();
		game.debug = new Game.DebugOptions();
		game.PrefabPoolPrefab = PoolPrefab();

		GameObject camera = Obj("Main Camera", null, new Vector3(0, 1, -10));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
		camera.AddComponent<AudioSource>();
		Obj("Background", null, new Vector3(0, 0, 20)).AddComponent<BackgroundSway>();

		GameObject gui = Obj("MenuGUI");
		MenuGUI menu = gui.AddComponent<MenuGUI>();
		// The main screen is both the stored main screen and the current one; every other screen
		// starts inactive.
		menu.MainScreen = menu.CurrentScreen = MainScreen(gui);
		menu.SettingsScreen = Inactive(Screen(gui, "SettingsScreen", "Settings"));
		menu.LevelSelectScreen = Inactive(Screen(gui, "LevelSelectScreen", "Choose a Level"));
		menu.MelonSelectScreen = Inactive(MelonSelectScreen(gui));
		menu.LoadingScreen = Inactive(Screen(gui, "LoadingScreen", "Loading..."));
		menu.AchievementsScreen = Inactive(AchievementsScreen(gui));
		menu.DebugScreen = Inactive(Screen(gui, "DebugScreen", "Debug"));
		// The debug screen's script is added after the screen is made inactive.
		menu.DebugScreen.AddComponent<DebugScreen>();
	}

	static GameObject Screen(GameObject parent, string name, string title) {
		GameObject screen = Obj(name, parent);
		Label(screen, "Title", title);
		return screen;
	}

	static GameObject MainScreen(GameObject gui) {
		GameObject screen = Screen(gui, "MainScreen", "Melon Racing");
		// A best time and a best lap for each of the three race levels; Training has none.
		StatType[] times = { StatType.BestTimeFarm, StatType.BestLapFarm, StatType.BestTimeCastle, StatType.BestLapCastle, StatType.BestTimeCity, StatType.BestLapCity };
		screen.AddComponent<MainScreen>().TimeWindows = times.Select(type => {
			GameObject go = Obj(type.ToString(), screen);
			// Adds spaces to the name: BestTimeFarm becomes "Best Time Farm" and BestLapCastle
			// becomes "Best Lap Castle".
			Label(go, "Name", type.ToString().Replace("Best", "Best ").Replace("Time", "Time ").Replace("Lap", "Lap "));
			BestTimeWindow window = go.AddComponent<BestTimeWindow>();
			window.TimeStatType = type;
			// Only the BestLap types use the lap format.
			window.UseLapFormat = type.ToString().StartsWith("BestLap");
			window.TimeLabel = Label(go, "Time");
			window.TextFont = textFont;
			window.NumberFont = numberFont;
			window.Rank = Obj("Rank", go);
			window.RankEffect = window.Rank.AddComponent<GlobalRankEffect>();
			window.RankEffect.RankLabel = Label(window.Rank, "RankLabel");
			// The rank label grows from half size over 0.3 seconds.
			TweenScale grow = window.RankEffect.RankLabel.gameObject.AddComponent<TweenScale>();
			grow.from = Vector3.one * 0.5f;
			grow.duration = 0.3f;
			return window;
		}).ToArray();
		return screen;
	}

	static GameObject MelonSelectScreen(GameObject gui) {
		GameObject screen = Screen(gui, "MelonSelectScreen", "Choose a Melon");
		GameObject carouselObject = Obj("MelonSelectCarousel", screen);
		carouselObject.AddComponent<AudioSource>();
		MelonSelectCarousel carousel = carouselObject.AddComponent<MelonSelectCarousel>();
		// MelonTypes, Melons and MelonStats share this order, so index i means the same melon in
		// all three.
		Globals.Melon[] melons = { Globals.Melon.Oscar, Globals.Melon.Gary, Globals.Melon.Melonie, Globals.Melon.Spike };
		carousel.MelonTypes = melons;
		carousel.Melons = melons.Select(melon => {
			GameObject go = Obj("Melon_" + melon, screen);
			Face(go, melon);
			return go;
		}).ToArray();
		carousel.MelonStats = melons.Select(melon => {
			GameObject stat = Obj("MelonOption_" + melon, screen);
			Label(stat, "Name", melon.ToString());
			Sprite(stat, "Locked", "locked");
			// Three attributes with three star sprites each gives nine blank sprites per melon,
			// named for example Attribute_SPD_Star1.
			foreach (string attribute in new[] { "SPD", "ACC", "TRN" })
				for (int star = 1; star <= 3; star++) Sprite(stat, "Attribute_" + attribute + "_Star" + star);
			return stat;
		}).ToArray();
		carousel.originalMelonPos = new Vector3(0, 0, 0);
		carousel.rollSound = Clip("melon_roll");
		carousel.SwitchButtonSound = Clip("switch");
		carousel.UnlockRequirementLabel = Label(screen, "UnlockRequirement");
		carousel.ChooseMelonButton = Obj("ChooseMelonButton", screen);
		Label(carousel.ChooseMelonButton, "Text", "Race!");
		return screen;
	}

	static GameObject AchievementsScreen(GameObject gui) {
		GameObject screen = Screen(gui, "AchievementsScreen", "Achievements");
		screen.AddComponent<AudioSource>();
		EarnedAchievementsScreen earned = screen.AddComponent<EarnedAchievementsScreen>();
		earned.debug = new EarnedAchievementsScreen.DebugOptions();
		earned.Tier1Gallery = Obj("Tier1Gallery", screen).AddComponent<UniflowGallery>();
		earned.Tier2Gallery = Obj("Tier2Gallery", screen).AddComponent<UniflowGallery>();
		earned.Tier3Gallery = Obj("Tier3Gallery", screen).AddComponent<UniflowGallery>();
		GameObject options = Obj("TierOptions", screen);
		UICheckbox[] boxes = new UICheckbox[3];
		UILabel[] labels = new UILabel[3];
		// Tiers 1 to 3 fill the arrays at tier - 1. Sharing TierOptions as the radio root makes
		// the three checkboxes one group; each calls Tier1Changed, Tier2Changed or Tier3Changed on
		// the screen.
		for (int tier = 1; tier <= 3; tier++) {
			GameObject option = Obj("Tier" + tier + "Option", options);
			boxes[tier - 1] = option.AddComponent<UICheckbox>();
			boxes[tier - 1].radioButtonRoot = options.transform;
			boxes[tier - 1].eventReceiver = screen;
			boxes[tier - 1].functionName = "Tier" + tier + "Changed";
			labels[tier - 1] = Label(option, "Label", "Tier " + tier);
		}
		earned.Tier1Option = boxes[0]; earned.Tier2Option = boxes[1]; earned.Tier3Option = boxes[2];
		earned.Tier1OptionLabel = labels[0]; earned.Tier2OptionLabel = labels[1]; earned.Tier3OptionLabel = labels[2];
		// Fonts for the selected and the unselected tier labels, made under this scene's Fonts
		// object.
		earned.SelectedFont = Font("SelectedFont");
		earned.UnselectedFont = Font("UnselectedFont");
		earned.NameLabel = Label(screen, "Name");
		earned.RequirementLabel = Label(screen, "Requirement");
		earned.SwitchSound = Clip("switch");
		return screen;
	}

	/// <summary>The face sequence of a melon (the menu's and the racers'), with each melon's parts.</summary>
	static void Face(GameObject go, Globals.Melon melon) {
		go.AddComponent<AudioSource>();
		FaceMorph face = go.AddComponent<FaceMorph>();
		face.sequence = melon;
		face.debug = new FaceMorph.DebugOptions();
		face.morpher = go.AddComponent<PolyMorpher>();
		// Only Melonie and Gary get extra face parts; Oscar and Spike have the morpher alone.
		if (melon == Globals.Melon.Melonie) {
			face.melonieBlinkingEye = Obj("BlinkingEye", go).AddComponent<MeshRenderer>();
			face.melonieMouth = Obj("Mouth", go).AddComponent<PolyMorpher>();
			// Melonie's lips start inactive.
			face.melonieLips = Inactive(Obj("Lips", go)).AddComponent<PolyMorpher>();
		} else if (melon == Globals.Melon.Gary) {
			face.garyEyeLids = Obj("EyeLids", go).AddComponent<MeshRenderer>();
			face.garyMouth = Obj("Mouth", go).AddComponent<PolyMorpher>();
			face.garyDrool = Obj("Drool", go).AddComponent<PolyMorpher>();
		}
	}

	// ---- prefabs

	/// <summary>A racer: the scene's racers are made from these, one per melon.</summary>
	static GameObject MelonPrefab(Globals.Melon melon) {
		// One prefab per melon, on the racer layer; Race clones it for each racer.
		return Cached("Melon_" + melon, () => {
			GameObject go = Obj("Melon_" + melon, null, Vector3.zero, Layers.RACER);
			CharacterController controller = go.AddComponent<CharacterController>();
			controller.radius = 1f;
			CharacterMotor motor = go.AddComponent<CharacterMotor>();
			go.AddComponent<AudioSource>();
			// Each racer carries two audio sources.
			go.AddComponent<AudioSource>();
			MelonRacer racer = go.AddComponent<MelonRacer>();
			racer.Melon = melon;
			racer.StartingHitPoints = 100;
			racer.RespawnSound = Clip("respawn");
			// The order matters: the RollSoundChange gates in a race set index 0 for grass and 1
			// for mud.
			racer.RollingSounds = new List<AudioClip> { Clip("roll_grass"), Clip("roll_mud") };
			racer.HappySounds = new[] { Clip(melon + "_happy") };
			racer.SadSounds = new[] { Clip(melon + "_sad") };
			racer.NaughtySounds = new[] { Clip(melon + "_naughty") };
			racer.RaceWinSound = Clip(melon + "_win", 2f);
			racer.RaceLoseSound = Clip(melon + "_lose", 2f);
			// All four melon prefabs share the one cached chunks prefab.
			racer.ChunksControl = Chunks();
			// Mesh tilts with turns. Body, under Mesh, spins with speed. Face sits beside Body,
			// and the respawn protection starts inactive.
			racer.MyMesh = Obj("Mesh", go);
			TurnTilter tilter = racer.MyMesh.AddComponent<TurnTilter>();
			tilter.Melon = racer;
			tilter.Target = motor;
			tilter.RotationFactor = 0.3f;
			tilter.RotationDampening = 5f;
			racer.MyBody = Obj("Body", racer.MyMesh);
			racer.MyBody.AddComponent<MeshRenderer>();
			VelocitySpinner spinner = racer.MyBody.AddComponent<VelocitySpinner>();
			spinner.SpinFactor = 1f;
			spinner.JumpDampening = 0.5f;
			spinner.Target = motor;
			spinner.Melon = racer;
			racer.MyFace = Obj("Face", racer.MyMesh);
			Face(racer.MyFace, melon);
			racer.MyRespawnProtection = Inactive(Obj("RespawnProtection", racer.MyMesh));
			return go;
		});
	}

	static ChunksControl Chunks() {
		return Cached("Chunks", () => {
			GameObject go = Obj("Chunks");
			ChunksControl chunks = go.AddComponent<ChunksControl>();
			// Three chunks at x = -1, 0 and 1, half a unit up, each solid and given a body, each
			// lasting 1.5 s against the control's 2 s.
			chunks.myChunks = new GameObject[3];
			for (int i = 0; i < 3; i++) {
				GameObject chunk = chunks.myChunks[i] = Obj("Chunk" + i, go, new Vector3(i - 1, 0.5f, 0));
				chunk.AddComponent<Rigidbody>();
				Sphere(chunk, 0.3f, false);
				chunk.AddComponent<SmallChunk>().lifeSpan = 1.5f;
			}
			chunks.minExplosionForce = 10f;
			chunks.speedExplosionFactor = 1f;
			chunks.LifeSpan = 2f;
			return go;
		}).GetComponent<ChunksControl>();
	}

	/// <summary>The gear the shop sells (Helmet, Rocket, Stopwatch), made in a race scene.</summary>
	public static GameObject GearPrefab(string name) {
		// Throws KeyNotFoundException for any key not yet cached, for example before a race has
		// run GearPrefabs; Program's command loop reports that as a failed command.
		return prefabs[name];
	}

	/// <summary>
	/// Each gear is cached, so races after the first reuse the same three prefabs.
	/// </summary>
	static void GearPrefabs() {
		Cached("Helmet", () => {
			GameObject go = Obj("Helmet");
			Helmet helmet = go.AddComponent<Helmet>();
			Gear(helmet, GearType.Defensive, "gear_helmet", new Vector3(0, 1, 0), 150f);
			helmet.SparkPrefab = Effect("Spark");
			helmet.ExplodePrefab = Effect("HelmetExplode");
			return go;
		});
		Cached("Rocket", () => {
			GameObject go = Obj("Rocket");
			Rocket rocket = go.AddComponent<Rocket>();
			// Gear must run before rocket.Mesh is read, because Gear makes the Mesh child.
			Gear(rocket, GearType.Offensive, "gear_rocket", new Vector3(0, 0, -1), 5f);
			rocket.Mesh.AddComponent<AudioSource>().clip = Clip("rocket_smoke");
			rocket.SpeedBoost = 10f;
			rocket.AccelerationBoost = 20f;
			return go;
		});
		Cached("Stopwatch", () => {
			GameObject go = Obj("Stopwatch");
			Gear(go.AddComponent<Stopwatch>(), GearType.Special, "gear_stopwatch", new Vector3(0, 1.5f, 0), 5f);
			return go;
		});
	}

	/// <summary>
	/// Sets the slot type, icon name, mesh offset and maximum energy, and makes the Mesh child.
	/// </summary>
	static void Gear(Gear gear, GearType type, string icon, Vector3 offset, float energy) {
		gear.Type = type;
		gear.IconName = icon;
		gear.Mesh = Obj("Mesh", gear.gameObject);
		gear.MeshOffset = offset;
		gear.MaxEnergy = energy;
	}

	/// <summary>Game's pool: one setting for each of the 25 kinds, each prefab inactive so its clones are.</summary>
	static GameObject PoolPrefab() {
		return Cached("PrefabPool", () => {
			GameObject go = Obj("PrefabPool");
			PrefabPool pool = go.AddComponent<PrefabPool>();
			pool.Settings = new List<PrefabPool.PrefabSpawnSetting>();
			foreach (PoolType type in Enum.GetValues(typeof(PoolType))) {
				GameObject prefab = Inactive(Obj(type.ToString()));
				Pooled(prefab, type);
				// Gatling seed bullets start with 20 in the pool; every other kind starts with 4.
				pool.Settings.Add(new PrefabPool.PrefabSpawnSetting {
					Type = type, Prefab = EngineHost.Prefab(prefab), InitialSize = type == PoolType.Projectile_GatlingSeedBullet ? 20 : 4
				});
			}
			return go;
		});
	}

	/// <summary>
	/// Puts the powerup on the item box layer with a trigger sphere of 1.5 and a Mesh child, and
	/// sets its Defensive or Offensive type.
	/// </summary>
	static T Powerup<T>(GameObject go, Powerup.PowerupType type) where T : Powerup {
		go.layer = Layers.ITEMBOX;
		Sphere(go, 1.5f, true);
		T powerup = go.AddComponent<T>();
		powerup.Type = type;
		powerup.Mesh = Obj("Mesh", go);
		return powerup;
	}

	/// <summary>
	/// With falls true the body stays non-kinematic, so physics moves it: the glue bomb and TNT
	/// fall, while the carrot missile, bullet and fireball do not.
	/// </summary>
	static T Projectile<T>(GameObject go, bool falls) where T : Poolable {
		Sphere(go, 0.5f, true);
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.isKinematic = !falls;
		return go.AddComponent<T>();
	}

	static void Pooled(GameObject go, PoolType type) {
		switch (type) {
		case PoolType.Powerup_Boost:
			// global:: names the Powerup type; inside Scenes the bare name Powerup would find the
			// generic method Powerup<T> first.
			Boost boost = Powerup<Boost>(go, global::Powerup.PowerupType.Defensive);
			boost.MaxEnergy = 3f;
			boost.MaxSpeedIncreaseFactor = 10f;
			boost.AccelerationFactor = 20f;
			boost.Flame = Inactive(Obj("Flame", go));
			boost.FlameOffset = new Vector3(0, 0, -1);
			boost.BoostStartSound = Clip("boost");
			break;
		case PoolType.Powerup_Shield:
			Shield shield = Powerup<Shield>(go, global::Powerup.PowerupType.Defensive);
			shield.MaxEnergy = 5f;
			// The shield's effect is a solid sphere on the obstacle layer, inactive until used.
			GameObject effect = Inactive(Obj("ShieldEffect", go, Vector3.zero, (int)Globals.Layer.Obstacle));
			Sphere(effect, 1.5f, false);
			shield.Effect = effect.AddComponent<ShieldEffect>();
			shield.ShieldStartSound = Clip("shield_start");
			shield.ShieldLoopSound = Clip("shield_loop", 0.5f);
			break;
		case PoolType.Powerup_TNT:
			TNT tnt = Powerup<TNT>(go, global::Powerup.PowerupType.Offensive);
			// TNT aims 15 ahead, while the glue bomb aims 6 behind.
			tnt.TargetOffset = new Vector3(0, 0, 15);
			tnt.VelocityFactor = 0.3f;
			tnt.ExplosionRadius = 6f;
			tnt.TossSound = Clip("toss");
			break;
		case PoolType.Powerup_CarrotMissile:
			Powerup<CarrotMissile>(go, global::Powerup.PowerupType.Offensive);
			break;
		case PoolType.Powerup_GlueBomb:
			GlueBomb glue = Powerup<GlueBomb>(go, global::Powerup.PowerupType.Offensive);
			glue.TargetOffset = new Vector3(0, 0, -6);
			glue.TossSound = Clip("toss");
			break;
		case PoolType.Powerup_GatlingSeedGun:
			GatlingSeedGun gun = Powerup<GatlingSeedGun>(go, global::Powerup.PowerupType.Offensive);
			gun.MaxEnergy = 3f;
			gun.Gun = Inactive(Obj("Gun", go));
			Obj("LeftBarrel", gun.Gun);
			Obj("RightBarrel", gun.Gun);
			Inactive(Obj("Flash", gun.Gun));
			gun.GunOffset = new Vector3(0, 0.5f, 0.5f);
			gun.LeftBarrelOffset = new Vector3(-0.3f, 0, 1);
			gun.RightBarrelOffset = new Vector3(0.3f, 0, 1);
			gun.FireRate = 0.1f;
			gun.StartSound = Clip("gun_start", 0.5f);
			gun.LoopSound = Clip("gun_loop", 0.5f);
			gun.EndSound = Clip("gun_end", 0.5f);
			break;
		case PoolType.Powerup_MagicWand:
			MagicWand wand = Powerup<MagicWand>(go, global::Powerup.PowerupType.Offensive);
			// Three inactive wand children, fire, lightning and earth, in the same order as the
			// HUD's wand icons.
			wand.Wands = new[] { "Wand_Fire", "Wand_Lightning", "Wand_Earth" }.Select(name => Inactive(Obj(name, go))).ToArray();
			wand.LightningDamage = 100;
			wand.WandSpawnOffset = new Vector3(0.5f, 0.5f, 0);
			wand.CastSound = Clip("cast");
			wand.ThunderSound = Clip("thunder", 2f);
			break;
		case PoolType.Powerup_SuperMelon:
			SuperMelon super = Powerup<SuperMelon>(go, global::Powerup.PowerupType.Offensive);
			super.MaxEnergy = 5f;
			super.LaserDamage = 100;
			super.LaserDistance = 25f;
			super.Outfit = Inactive(Obj("Outfit", go));
			Obj("Cape", super.Outfit);
			super.Flash = Inactive(Obj("Flash", go));
			GameObject laser = Inactive(Obj("LaserEffect", go));
			super.LaserEffect = laser.AddComponent<LaserBeamEffect>();
			super.LaserEffect.BeamOffset = new Vector3(0.5f, 0.5f, 0.5f);
			super.LaserEffect.Beam1 = Obj("Beam1", laser).AddComponent<LineRenderer>();
			super.LaserEffect.Flash1 = Obj("Flash1", laser).transform;
			super.LaserEffect.Beam2 = Obj("Beam2", laser).AddComponent<LineRenderer>();
			super.LaserEffect.Flash2 = Obj("Flash2", laser).transform;
			super.ActivateSound = Clip("super_on");
			super.CapeLoop = Clip("cape_loop");
			super.EndSound = Clip("super_off");
			super.LaserLoop = Clip("laser_loop");
			super.LaserEnd = Clip("laser_end");
			break;
		case PoolType.Effect_GlueAreaEffect:
			Box(go, new Vector3(6, 2, 6), true);
			go.AddComponent<GlueAreaEffect>();
			break;
		case PoolType.Effect_EarthWall:
			EarthWall wall = go.AddComponent<EarthWall>();
			// The rock starts 3 below the wall, the same distance as MoveY.
			wall.rock = Obj("Rock", go, new Vector3(0, -3, 0), (int)Globals.Layer.Obstacle);
			Box(wall.rock, new Vector3(4, 3, 1), false);
			wall.MoveY = 3f;
			wall.MoveSpeed = 0.5f;
			break;
		case PoolType.Projectile_CarrotMissile:
			CarrotMissileProjectile carrot = Projectile<CarrotMissileProjectile>(go, false);
			carrot.Damage = 100;
			carrot.InitialVelocity = 15f;
			carrot.MaxVelocity = 35f;
			carrot.TargetDistance = 20f;
			carrot.RotationDamping = 4f;
			carrot.LifeSpan = 6f;
			carrot.FireSound = Clip("carrot_fire");
			carrot.TrailSmoke = Inactive(Obj("TrailSmoke", go));
			break;
		case PoolType.Projectile_GatlingSeedBullet:
			GatlingBullet bullet = Projectile<GatlingBullet>(go, false);
			bullet.Range = 1f;
			bullet.Speed = 60f;
			bullet.Damage = 25;
			bullet.Trail = go.AddComponent<TrailRenderer>();
			bullet.OriginalTrailTime = 0.2f;
			break;
		case PoolType.Projectile_GlueBomb:
			GlueBombProjectile bomb = Projectile<GlueBombProjectile>(go, true);
			bomb.SlowFactor = 0.5f;
			bomb.LifeSpan = 5f;
			bomb.RandomRotation = new Vector3(5, 0, 5);
			break;
		case PoolType.Projectile_Fireball:
			go.AddComponent<AudioSource>().clip = Clip("fireball_loop");
			FireballProjectile fireball = Projectile<FireballProjectile>(go, false);
			fireball.Damage = 100;
			fireball.InitialVelocity = 15f;
			fireball.MaxVelocity = 35f;
			fireball.TargetDistance = 25f;
			fireball.RotationDamping = 4f;
			fireball.LifeSpan = 6f;
			fireball.LaunchSound = Clip("fireball_launch");
			fireball.LoopSoundDelay = 0.5f;
			break;
		case PoolType.Projectile_TNT:
			TNTProjectile thrown = Projectile<TNTProjectile>(go, true);
			thrown.ExplosionRadius = 6f;
			thrown.Damage = 100;
			thrown.RandomRotation = new Vector3(5, 3, 0);
			break;
		case PoolType.Pickup_SilverSeed:
		case PoolType.Pickup_SilverSeedMany:
			Sphere(go, 1f, true);
			// Both seed kinds share this case; SilverSeedMany is held as a SilverSeed, and both
			// get the same sound.
			SilverSeed seed = type == PoolType.Pickup_SilverSeed ? go.AddComponent<SilverSeed>() : go.AddComponent<SilverSeedMany>();
			seed.Sound = Clip("seed");
			break;
		case PoolType.Pickup_GoldenSpoon:
			Sphere(go, 1f, true);
			GoldenSpoon spoon = go.AddComponent<GoldenSpoon>();
			spoon.SpoonMesh = Obj("SpoonMesh", go);
			spoon.Sound = Clip("spoon");
			break;
		default: // the other effects: particles that go back to the pool when done
			go.AddComponent<ParticleSystem>();
			PooledParticleRecycle recycle = go.AddComponent<PooledParticleRecycle>();
			recycle.Type = type;
			// PoofText lives 1.5 s; every other effect keeps the component's own default Life.
			if (type == PoolType.Effect_PoofText) recycle.Life = 1.5f;
			break;
		}
	}
}
