using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each test starts from a clean state: a fresh engine, its own PlayerPrefs file and the game's
/// statics back at their start values.
/// </summary>
public abstract class GameTest : IDisposable {
	protected readonly string PrefsPath = TempPrefsPath();

	protected GameTest() {
		EngineHost.Reset();
		PlayerPrefs.FilePath = PrefsPath;
		ResetGame();
	}

	/// <summary>
	/// A new run of the program: a fresh engine, the game's statics at their start values, and the
	/// PlayerPrefs file the last run saved read anew, with the leaderboards the service kept.
	/// </summary>
	protected void StartAgain() {
		EngineHost.Reset();
		ResetGame();
		File.Copy(PrefsPath, PrefsPath + ".again", true);
		if (File.Exists(PrefsPath + ".leaderboards")) File.Copy(PrefsPath + ".leaderboards", PrefsPath + ".again.leaderboards", true);
		PlayerPrefs.FilePath = PrefsPath + ".again";
	}

	static void ResetGame() {
		// Handlers left by earlier tests' scripts would run on objects that are gone.
		ClearEvent(typeof(Achievements), "NewAchievementEarned");
		ClearEvent(typeof(Statistics), "StatisticAdded");
		ClearEvent(typeof(SocialManager), "GlobalRanksUpdated");
		Statistics.Consolidate();
		Statistics.TotalStats = new Dictionary<StatType, StatValue>();
		Achievements.EarnedAchievements = new List<Achievement>();
		PauseManager.Instance.Reset();
		PrefabPool.Instance = null;
		Level.Current = null;
		// The sound player Level keeps is let go when a scene unloads; a fresh engine unloads none.
		typeof(Level).GetField("myAudioListener", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		Level.NumOfWaypoints = 0;
		Globals.State = Globals.RaceState.Init;
		Globals.CurrentLevel = Globals.Level.Farm;
		Globals.PlayerMelon = Globals.Melon.Oscar;
		Globals.SilverSeeds = 25;
		Globals.MusicVolume = 0.2f;
		Globals.SoundVolume = 1f;
	}

	public void Dispose() {
		File.Delete(PrefsPath);
		File.Delete(PrefsPath + ".again");
		File.Delete(PrefsPath + ".leaderboards");
		File.Delete(PrefsPath + ".again.leaderboards");
	}

	static void ClearEvent(Type type, string name) {
		type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}

	static string TempPrefsPath() {
		return Path.Combine(Path.GetTempPath(), "melon-prefs-" + Guid.NewGuid().ToString("N") + ".txt");
	}

	/// <summary>
	/// An object whose scripts wake only when it is activated, after the test has set their fields,
	/// as a scene load does.
	/// </summary>
	protected static GameObject Inactive(string name) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Loads one of the example's scenes as the program does; a race scene comes after the menu,
	/// whose Game brings the prefab pool.
	/// </summary>
	protected static void Load(string scene) {
		Application.SceneNames = new[] { "Menu", "Training", "Farm", "City", "Castle" };
		EngineHost.SceneBuilder = Scenes.Build;
		if (scene != "Menu" && PrefabPool.Instance == null) {
			EngineHost.LoadScene("Menu");
			EngineHost.Advance(0.1f);
		}
		EngineHost.LoadScene(scene);
	}

	/// <summary>
	/// What the game reported to the sign-in service: the steps of each achievement's progress.
	/// </summary>
	protected static Dictionary<string, int> AchievementSteps() {
		FieldInfo steps = typeof(GooglePlayManager).GetField("achievementSteps", BindingFlags.NonPublic | BindingFlags.Instance);
		return (Dictionary<string, int>)steps.GetValue(GooglePlayManager.instance);
	}
}
