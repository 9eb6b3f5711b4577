using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a race: sets up the scene's racers, plays the intro, starts the race, counts laps, keeps
/// the positions, records the finish and the player's race stats, and restarts on request.
/// The new achievements screen is its child, so its "HideNewAchievementsScreen" lands here.
/// </summary>
public class RaceManager : MonoBehaviour {
	/// <summary>
	/// Seconds from the intro's end to the start. More than the 1 s PickupsManager and
	/// CameraControl wait after the scene starts before subscribing, so a skipped intro is safe.
	/// </summary>
	private const float startDelay = 1.5f;

	public static RaceManager Instance;

	public event EventHandler RaceInitialized;
	public event EventHandler RaceStarted;
	public event EventHandler PostRaceStarted;
	public event EventHandler RaceEnded;
	public event EventHandler RaceRestarting;

	public int NumberOfLaps = 3; // scene: laps to finish
	public CinematicsControl IntroCinematic; // scene: the intro played before the start
	public PlacementScreen PlacementScreen; // scene: shown (activated) at the player's finish
	public NewAchievementsScreen NewAchievementsScreen; // scene: a child of this object, inactive

	[HideInInspector]
	public Player Player;
	[HideInInspector]
	public MelonRacer PlayerRacer;
	/// <summary>
	/// Sorted from first to last while racing.
	/// </summary>
	[HideInInspector]
	public List<MelonRacer> Racers;
	[HideInInspector]
	public float RaceStartTime;
	/// <summary>
	/// Race time in milliseconds of each racer that has finished.
	/// </summary>
	public Dictionary<MelonRacer, int> FinishedRaceTimes = new Dictionary<MelonRacer, int>();

	private Waypoint firstWaypoint;
	private Dictionary<MelonRacer, Vector3> startPositions = new Dictionary<MelonRacer, Vector3>();
	private Dictionary<MelonRacer, Quaternion> startRotations = new Dictionary<MelonRacer, Quaternion>();
	private Dictionary<MelonRacer, float> lapStartTimes = new Dictionary<MelonRacer, float>();
	private int playerBestLapTime;

	/// <summary>
	/// The racers get their motor and controller before Init, which reads them. The melon of
	/// Globals.PlayerMelon becomes the player's; the others are bots.
	/// </summary>
	void Awake() {
		Instance = this;
		Globals.State = Globals.RaceState.Init;

		Racers = new List<MelonRacer>(FindObjectsOfType<MelonRacer>());
		foreach (MelonRacer racer in Racers) {
			racer.Motor = racer.GetComponent<CharacterMotor>();
			racer.Controller = racer.GetComponent<CharacterController>();
			startPositions[racer] = racer.transform.position;
			startRotations[racer] = racer.transform.rotation;
			racer.WaypointReached += HandleRacerWaypointReached;

			if (racer.Melon == Globals.PlayerMelon) {
				PlayerRacer = racer;
				Player = racer.gameObject.AddComponent<Player>();
				racer.Init();
			} else {
				racer.gameObject.AddComponent<WaypointFollower>();
				racer.InitBot();
			}
		}
	}

	void Start() {
		foreach (Waypoint waypoint in FindObjectsOfType<Waypoint>()) {
			if (waypoint.Number == 0) {
				firstWaypoint = waypoint;
			}
		}
		foreach (MelonRacer racer in Racers) {
			racer.InitFirstWaypoint(firstWaypoint);
		}

		NewAchievementsScreen.Init();

		IntroCinematic.Finished += HandleIntroCinematicFinished;
		IntroCinematic.Execute();
	}

	void Update() {
		if (Globals.State != Globals.RaceState.Init) {
			Racers.Sort();
		}
	}

	/// <summary>
	/// The skip button's message.
	/// </summary>
	public void SkipButtonPressed() {
		if (IntroCinematic.IsPlaying) {
			IntroCinematic.Skip();
		}
	}

	/// <summary>
	/// The camera follows the player only after the intro, which moves the camera itself.
	/// </summary>
	void HandleIntroCinematicFinished(object sender, EventArgs e) {
		FindObjectOfType<CameraControl>().MyMelon = PlayerRacer;
		FindObjectOfType<AudioManager>().Init();

		Raise(RaceInitialized);
		Invoke("StartRace", startDelay);
	}

	void StartRace() {
		// What was submitted after the last finish or before a restart goes to the totals.
		Statistics.Consolidate();
		Globals.State = Globals.RaceState.Started;
		RaceStartTime = Time.time;
		playerBestLapTime = int.MaxValue;
		foreach (MelonRacer racer in Racers) {
			racer.CurrentLap = 1;
			lapStartTimes[racer] = Time.time;
		}
		Player.HasControl = true;

		Raise(RaceStarted);
		Raise(PostRaceStarted);
	}

	/// <summary>
	/// Reaching waypoint 0, the start and finish line, completes a lap; a racer finishes past
	/// NumberOfLaps.
	/// </summary>
	void HandleRacerWaypointReached(object sender, MelonRacer.WaypointReachedEventArgs e) {
		MelonRacer racer = sender as MelonRacer;
		if (e.WaypointReached.Number != 0 || racer.HasFinished || Globals.State == Globals.RaceState.Init) {
			return;
		}

		racer.LastLapTime = Time.time - lapStartTimes[racer];
		lapStartTimes[racer] = Time.time;
		if (racer == PlayerRacer) {
			playerBestLapTime = Mathf.Min(playerBestLapTime, Mathf.RoundToInt(racer.LastLapTime * 1000));
		}
		racer.Lap();

		if (racer.CurrentLap > NumberOfLaps) {
			// Places are given in finish order, from 0.
			racer.FinishedPlace = FinishedRaceTimes.Count;
			FinishedRaceTimes[racer] = Mathf.RoundToInt((Time.time - RaceStartTime) * 1000);

			if (racer == PlayerRacer) {
				EndRace();
			}
		}
	}

	/// <summary>
	/// Submits what only the player's finish gives (the stats each count through Statistics,
	/// which keeps the training ones out), reports best times before they are consolidated,
	/// saves, and shows the placement screen. The player's melon is then driven as a bot.
	/// </summary>
	void EndRace() {
		Globals.State = Globals.RaceState.Finished;
		Player.HasControl = false;

		if (PlayerRacer.FinishedPlace == 0) {
			Statistics.SubmitRace(LevelStatType.NumFirstPlace);
			// Boosting is read as Boost and GlueAreaEffect read it: a speed boost from a powerup.
			if (PlayerRacer.PowerupSpeedBoost > 0) {
				Achievements.AddEarned(Achievement.BoostFinish);
			}
			if (PlayerRacer.IsFloating) {
				Achievements.AddEarned(Achievement.FlyFinish);
			}
		}
		int raceTime = FinishedRaceTimes[PlayerRacer];
		Statistics.SubmitRace(LevelStatType.BestTime, raceTime);
		Statistics.SubmitRace(StatType.BestTimeOverall, raceTime);
		Statistics.SubmitRace(LevelStatType.BestLap, playerBestLapTime);
		Statistics.SubmitRace(StatType.BestLapOverall, playerBestLapTime);
		if (Statistics.GetRace(StatType.PlayerCrashed) == 0) {
			Statistics.SubmitRace(StatType.NoCrashRace);
		}
		if (Globals.CurrentLevel == Globals.Level.Training) {
			Achievements.AddEarned(Achievement.UnlockFarm);
		}

		SocialManager.UpdateBestRaceTimes();
		SocialManager.UpdateBestLapTimes();
		Statistics.Consolidate();
		PlayerData.SaveAllData();

		PlayerRacer.PlayWinLoseSound();
		Raise(RaceEnded);
		PlacementScreen.gameObject.SetActive(true);
	}

	/// <summary>
	/// The placement screen's continue button's message: new achievements are shown before the
	/// menu.
	/// </summary>
	public void ContinueButtonPressed() {
		PlacementScreen.gameObject.SetActive(false);
		if (NewAchievementsScreen.HasNewAchievements()) {
			NewAchievementsScreen.gameObject.SetActive(true);
		} else {
			HideNewAchievementsScreen();
		}
	}

	/// <summary>
	/// Sent up by the new achievements screen when it has shown them all.
	/// </summary>
	void HideNewAchievementsScreen() {
		PutAwayPowerups();
		Application.LoadLevel("Menu");
	}

	/// <summary>
	/// Puts every racer back at the start with nothing held, refills the item boxes and starts
	/// again after the start delay, without the intro (a playing intro is skipped).
	/// </summary>
	public void Restart() {
		SkipButtonPressed();
		CancelInvoke("StartRace");
		Globals.State = Globals.RaceState.Init;
		Player.HasControl = false;
		Raise(RaceRestarting);

		PutAwayPowerups();
		FinishedRaceTimes.Clear();
		foreach (MelonRacer racer in Racers) {
			racer.Forward = 0;
			racer.Turn = 0;
			racer.CancelInvoke("Respawn");
			racer.FinishedPlace = -1;
			racer.InitFirstWaypoint(firstWaypoint);
			racer.Respawn(true);
			racer.Motor.SetVelocity(Vector3.zero);
			racer.transform.position = startPositions[racer];
			racer.transform.rotation = startRotations[racer];
		}

		foreach (PowerupHolder holder in FindObjectsOfType<PowerupHolder>()) {
			holder.CancelInvoke("GeneratePowerup");
			holder.GeneratePowerup();
		}

		PlacementScreen.gameObject.SetActive(false);
		Invoke("StartRace", startDelay);
	}

	/// <summary>
	/// Expires the gear and the racers' powerups and recycles the pool, which outlives the race
	/// scene, so nothing it hands out later is left under this scene's objects.
	/// </summary>
	void PutAwayPowerups() {
		Player.ExpireAllGear();
		foreach (MelonRacer racer in Racers) {
			if (racer.CurrentPowerup != null) {
				racer.CurrentPowerup.Expire();
			}
		}
		PrefabPool.Instance.RecycleAll();
	}

	private void Raise(EventHandler handle) {
		if (handle != null) {
			handle(this, EventArgs.Empty);
		}
	}
}
