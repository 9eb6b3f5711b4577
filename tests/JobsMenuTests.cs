/*
 * Runs the game's scenes as a player would and checks what the menus, race screens and saved data
 * show. JobsTest holds the shared moves: starting a race through Load and the skip message,
 * placing a racer, sending a UI message to an object found by path, reading a label, testing
 * whether an object is shown, and capturing console output. Each test in JobsMenuTests first
 * arranges stats, achievements, platform or saved data, then loads a scene, advances the engine
 * clock so timed transitions finish, and asserts on objects found by their hierarchy paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The ways the job tests drive the game, as the example program does.
/// </summary>
public abstract class JobsTest : GameTest {
	/// <summary>Loads a race scene, skips its intro and waits until the race has started.</summary>
	protected static RaceManager Race(string level) {
		Load(level);
		EngineHost.Advance(0.1f);
		Send("RaceManager", "SkipButtonPressed");
		EngineHost.Advance(1.6f);
		return RaceManager.Instance;
	}

	/// <summary>Puts a racer on a spot and runs a few frames, as driving there would.</summary>
	protected static void Drive(MelonRacer racer, Vector3 position) {
		racer.transform.position = position;
		EngineHost.Advance(0.06f);
	}

	/// <summary>A button's message, as the UI sends it to an active object.</summary>
	protected static void Send(string target, string message, object value = null) {
		// GameObject.Find gives null for a missing or inactive object, so a message to a hidden
		// screen throws a NullReferenceException and fails the test.
		GameObject.Find(target).SendMessage(message, value);
	}

	protected static string Label(string path) {
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	protected static bool Shown(string path) {
		// GameObject.Find finds only active objects, so an object that exists but is hidden counts
		// as not shown.
		return GameObject.Find(path) != null;
	}

	/// <summary>What the game and the engine logged while the action ran.</summary>
	protected static string Logged(Action action) {
		// Console.Out is swapped for the whole process; the finally restores it even if the action
		// throws, so later output does not go into this writer, though an exception then
		// propagates and this log is dropped.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return log.ToString();
	}
}

public class JobsMenuTests : JobsTest {
	[Fact]
	public void GameStartLoadsSavedDataKeepsOnePoolAndSavesOnPauseAndQuit() {
		Globals.SilverSeeds = 40;
		PlayerData.SaveAllData();
		// The in-memory value is moved away from the saved 40, so reading 40 after the menu loads
		// shows the menu read the save.
		Globals.SilverSeeds = 25;

		Load("Menu");
		EngineHost.Advance(0.1f);
		Assert.Equal(40, Globals.SilverSeeds);
		PrefabPool pool = PrefabPool.Instance;
		Assert.NotNull(pool);
		Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.state);

		// Through a race and back to the menu, now on a phone: the same pool, and the social service.
		Load("Farm");
		EngineHost.Advance(0.1f);
		// Switched only before the second menu load: before the switch the service stayed
		// disconnected, on Android it connects.
		Application.platform = RuntimePlatform.Android;
		Load("Menu");
		EngineHost.Advance(0.1f);
		Assert.Same(pool, PrefabPool.Instance);
		// A single pool is found, so coming back to the menu did not add a second one.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<PrefabPool>());
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);

		Globals.SilverSeeds = 50;
		EngineHost.Pause(true);
		// Clearing the value after pausing lets the reload show what pausing wrote, 50; quitting
		// is checked the same way with 60.
		Globals.SilverSeeds = 0;
		PlayerData.LoadAllData();
		Assert.Equal(50, Globals.SilverSeeds);
		Globals.SilverSeeds = 60;
		EngineHost.Quit();
		Globals.SilverSeeds = 0;
		PlayerData.LoadAllData();
		Assert.Equal(60, Globals.SilverSeeds);
	}

	[Fact]
	public void SavedDataSurvivesQuittingAndStartingTheProgramAgain() {
		Load("Menu");
		EngineHost.Advance(0.1f);
		Globals.CurrentLevel = Globals.Level.Castle;
		Globals.PlayerMelon = Globals.Melon.Gary;
		Globals.MusicVolume = 0.6f;
		Globals.SoundVolume = 0.3f;
		Globals.SilverSeeds = 70;
		// With Castle as the current level, this lands on Castle's best time, shown later under
		// BestTimeCastle. Times are milliseconds: 75420 is 75.42 s, shown as 1:15.42.
		Statistics.SubmitRace(LevelStatType.BestTime, 75420);
		Statistics.Consolidate();
		Achievements.AddEarned(Achievement.UnlockCity);
		EngineHost.Quit();

		// A new run of the program reads the file the last one saved.
		StartAgain();
		Load("Menu");
		EngineHost.Advance(0.2f);

		Assert.Equal(Globals.Level.Castle, Globals.CurrentLevel);
		Assert.Equal(Globals.Melon.Gary, Globals.PlayerMelon);
		// The music volume is read from the Music object's audio source, the sound volume only
		// from Globals.
		Assert.Equal(0.6f, GameObject.Find("Music").audio.volume);
		Assert.Equal(0.3f, Globals.SoundVolume);
		Assert.Equal(70, Globals.SilverSeeds);
		Assert.True(Achievements.HasEarned(Achievement.UnlockCity));
		Assert.Equal("1:15.42", Label("MenuGUI/MainScreen/BestTimeCastle/Time"));
	}

	[Fact]
	public void MenuLeadsToTheChosenLevelAndTrainingAlwaysWithOscar() {
		Load("Menu");
		EngineHost.Advance(0.1f);
		Globals.CurrentLevel = Globals.Level.City;
		Send("MenuGUI", "StartButtonPressed");
		UILabel title = GameObject.Find("MenuGUI/LevelSelectScreen/Title").GetComponent<UILabel>();
		// The level select title starts fully transparent and is fully opaque 0.6 s later.
		Assert.Equal(0f, title.alpha);
		EngineHost.Advance(0.6f);
		Assert.Equal(1f, title.alpha);
		Assert.False(Shown("MenuGUI/MainScreen"));
		Send("MenuGUI", "ChooseLevelButtonPressed");
		Assert.True(Shown("MenuGUI/MelonSelectScreen"));
		EngineHost.Advance(0.6f);
		Send("MenuGUI", "ChooseMelonButtonPressed");
		Assert.True(Shown("MenuGUI/LoadingScreen"));
		EngineHost.Advance(0.6f);
		Assert.Equal("City", Application.loadedLevelName);

		Load("Menu");
		EngineHost.Advance(0.1f);
		Globals.CurrentLevel = Globals.Level.Training;
		Globals.PlayerMelon = Globals.Melon.Spike;
		Send("MenuGUI", "StartButtonPressed");
		EngineHost.Advance(0.6f);
		Send("MenuGUI", "ChooseLevelButtonPressed");
		// With Training, choosing the level goes straight to loading without melon select, and the
		// player races as Oscar although Spike was chosen.
		Assert.True(Shown("MenuGUI/LoadingScreen"));
		EngineHost.Advance(0.6f);
		Assert.Equal("Training", Application.loadedLevelName);
		Assert.Equal(Globals.Melon.Oscar, RaceManager.Instance.PlayerRacer.Melon);
	}

	[Fact]
	public void MainScreenShowsBestTimesOfRacedLevelsWithTheirGlobalRank() {
		// The lap 9650 is 9.65 s; under a minute the time shows without minutes, as 09.65.
		Statistics.TotalStats[StatType.BestTimeFarm] = new MinStatValue(75420);
		Statistics.TotalStats[StatType.BestLapFarm] = new MinStatValue(9650);
		// The rival's 70000 is lower than the player's 75420, so the player ranks 2 on the Farm
		// time board.
		GooglePlayManager.instance.submitScoreOfPlayer("LEADERBOARD_ID_BEST_TIME_FARM", "rival", 70000);
		GooglePlayManager.instance.submitScoreById("LEADERBOARD_ID_BEST_TIME_FARM", 75420);
		// Android makes the menu connect to the social service, as the first test shows, before
		// ranks are read.
		Application.platform = RuntimePlatform.Android;

		Load("Menu");
		EngineHost.Advance(0.2f);

		Assert.Equal("1:15.42", Label("MenuGUI/MainScreen/BestTimeFarm/Time"));
		Assert.Equal("09.65", Label("MenuGUI/MainScreen/BestLapFarm/Time"));
		// City and Castle have no stored times, so their rows are hidden.
		Assert.False(Shown("MenuGUI/MainScreen/BestTimeCity"));
		Assert.False(Shown("MenuGUI/MainScreen/BestLapCastle"));
		Assert.Equal("2", Label("MenuGUI/MainScreen/BestTimeFarm/Rank/RankLabel"));
		// No score of the player's on the lap board: no rank.
		Assert.False(Shown("MenuGUI/MainScreen/BestLapFarm/Rank/RankLabel"));
	}

	[Fact]
	public void MelonSelectionRollsMelonsInAndLocksThoseNotYetEarned() {
		// One spoon in the totals against Gary's three gives the "Collect 2 more" text below.
		Statistics.TotalStats[StatType.GoldenSpoonsCollected] = new StatValue(1);
		Load("Menu");
		EngineHost.Advance(0.1f);
		Send("MenuGUI", "StartButtonPressed");
		EngineHost.Advance(0.6f);
		Send("MenuGUI", "ChooseLevelButtonPressed");
		EngineHost.Advance(1.2f);
		Assert.True(Shown("MelonSelectScreen/Melon_Oscar"));

		Send("MelonSelectCarousel", "NextButtonPressed");
		// The chosen melon changes on the press itself, before the 1.2 s roll has finished.
		Assert.Equal(Globals.Melon.Gary, Globals.PlayerMelon);
		EngineHost.Advance(1.2f);
		Assert.True(Shown("MelonSelectScreen/Melon_Gary"));
		Assert.False(Shown("MelonSelectScreen/Melon_Oscar"));
		Assert.True(Shown("MelonOption_Gary/Locked"));
		Assert.Equal("Collect 2 more Golden Spoons", Label("MelonSelectScreen/UnlockRequirement"));
		// While Gary is locked, the choose button is hidden.
		Assert.False(Shown("ChooseMelonButton"));
		Assert.Equal("star_full", GameObject.Find("MelonOption_Gary/Attribute_TRN_Star2").GetComponent<UISprite>().spriteName);

		// Two more spoons earn Gary.
		Statistics.SubmitRace(StatType.GoldenSpoonsCollected, 2);
		Send("MelonSelectCarousel", "PrevButtonPressed");
		EngineHost.Advance(1.2f);
		Send("MelonSelectCarousel", "NextButtonPressed");
		EngineHost.Advance(1.2f);
		Assert.False(Shown("MelonOption_Gary/Locked"));
		Assert.False(Shown("MelonSelectScreen/UnlockRequirement"));
		Assert.True(Shown("ChooseMelonButton"));
		Assert.Equal(Globals.Melon.Gary, Globals.PlayerMelon);
	}

	[Fact]
	public void EarnedAchievementsScreenShowsTiersAndTheSelectedBadge() {
		// Added straight to the list, so no earn event runs before the screen reads it.
		Achievements.EarnedAchievements.Add(Achievement.UnlockFarm);
		Load("Menu");
		EngineHost.Advance(0.1f);
		Send("MenuGUI", "AchievementsButtonPressed");
		EngineHost.Advance(0.1f);
		UniflowGallery tier1 = GameObject.Find("AchievementsScreen/Tier1Gallery").GetComponent<UniflowGallery>();
		// The earned entry shows its texture, the unearned one the locked texture.
		Assert.Equal("Textures/Achievements/31", tier1.photoList[0].name);
		Assert.Equal("Textures/Achievements/locked", tier1.photoList[1].name);
		Assert.Equal("School is Out", Label("AchievementsScreen/Name"));

		tier1.SelectThumbnail(2);
		EngineHost.Advance(0.05f);
		Assert.Equal("Take That!", Label("AchievementsScreen/Name"));
		Assert.Equal("Smash a Melon", Label("AchievementsScreen/Requirement"));
		Assert.Contains("switch", GameObject.Find("AchievementsScreen").audio.Played);

		// Ticking the Tier 3 box swaps the galleries, shows Lucky McSneak and moves the selected
		// font to that tier's label.
		GameObject.Find("TierOptions/Tier3Option").GetComponent<UICheckbox>().isChecked = true;
		EngineHost.Advance(0.05f);
		Assert.False(Shown("AchievementsScreen/Tier1Gallery"));
		Assert.True(Shown("AchievementsScreen/Tier3Gallery"));
		Assert.Equal("Lucky McSneak", Label("AchievementsScreen/Name"));
		EarnedAchievementsScreen screen = GameObject.Find("AchievementsScreen").GetComponent<EarnedAchievementsScreen>();
		Assert.Same(screen.SelectedFont, screen.Tier3OptionLabel.font);
		Assert.Same(screen.UnselectedFont, screen.Tier1OptionLabel.font);
	}

	[Fact]
	public void NewAchievementsScreenShowsEachBadgeEarnedInTheRaceThenGoesToTheMenu() {
		// Earned before the race loads, so it is not shown; only the two earned during the race
		// appear, in earning order.
		Achievements.AddEarned(Achievement.Smash1);
		Load("Farm");
		EngineHost.Advance(0.1f);
		Achievements.AddEarned(Achievement.Crashed1);
		Achievements.AddEarned(Achievement.WaterCrash);

		Send("RaceManager", "ContinueButtonPressed");
		NewAchievementsScreen screen = RaceManager.Instance.NewAchievementsScreen;
		Assert.Equal("Dashed", screen.AchievementName.text);
		Assert.Equal("Crash Once", screen.AchievementRequirement.text);
		Assert.Equal("Textures/Achievements/13", screen.AchievementTexture.mainTexture.name);
		Assert.Equal(6 * 51, screen.Highlight.transform.localScale.x);
		// Too soon: confirm waits half a second.
		EngineHost.Advance(0.3f);
		Send("NewAchievementsScreen", "ConfirmButtonPressed");
		Assert.Equal("Dashed", screen.AchievementName.text);
		EngineHost.Advance(0.3f);
		Send("NewAchievementsScreen", "ConfirmButtonPressed");
		Assert.Equal("Do Melons Swim?", screen.AchievementName.text);
		// Each badge holds confirm back again.
		EngineHost.Advance(0.1f);
		Send("NewAchievementsScreen", "ConfirmButtonPressed");
		EngineHost.Advance(0.05f);
		// The confirm 0.1 s after the second badge appeared was ignored, so the race scene is
		// still loaded.
		Assert.Equal("Farm", Application.loadedLevelName);

		// Once the hold has passed, confirming on the last badge loads the menu.
		EngineHost.Advance(0.6f);
		Send("NewAchievementsScreen", "ConfirmButtonPressed");
		EngineHost.Advance(0.05f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void DebugScreenAddsStatsAndBadgesSwitchesLevelAndSurvivesABadNumber() {
		Load("Menu");
		EngineHost.Advance(0.1f);
		Send("MenuGUI", "DebugButtonPressed");
		EngineHost.Advance(0.1f);
		// The queued selection, text and click are taken by the debug screen's GUI calls in the
		// next frames: pick the stat, type the amount, press Add Statistic.
		GUI.Selections.Add("GoldenSpoonsCollected");
		GUI.Texts.Add("2");
		GUI.Clicks.Add("Add Statistic");
		EngineHost.Advance(0.04f);
		Assert.Equal(2, Statistics.GetRace(StatType.GoldenSpoonsCollected));
		Assert.Contains("label: Statistic Added: GoldenSpoonsCollected", GUI.Shown);

		// "two" makes the number parse throw a FormatException, which reaches the log; the screen
		// keeps working, as the Consolidate click then shows.
		GUI.Texts.Add("two");
		GUI.Clicks.Add("Add Statistic");
		Assert.Contains("FormatException", Logged(() => EngineHost.Advance(0.02f)));
		GUI.Clicks.Add("Consolidate");
		EngineHost.Advance(0.02f);
		Assert.Equal(2, Statistics.GetTotal(StatType.GoldenSpoonsCollected));

		// One batch of frames handles four clicks, with Dashed as the selected achievement and
		// Castle as the selected level.
		GUI.Selections.Add("Dashed");
		GUI.Selections.Add("Castle");
		GUI.Clicks.AddRange(new[] { "Add Achievement", "Switch", "Show Achievements", "Show Leaderboard" });
		string log = Logged(() => EngineHost.Advance(0.04f));
		Assert.True(Achievements.HasEarned(Achievement.Crashed1));
		Assert.Equal(Globals.Level.Castle, Globals.CurrentLevel);
		Assert.Contains("label: Current Level: Castle", GUI.Shown);
		Assert.Contains("GooglePlayManager: achievements unlocked", log);
	}

	[Fact]
	public void StatisticsKeepTheRaceApartUntilConsolidated() {
		Globals.CurrentLevel = Globals.Level.City;
		Statistics.TotalStats[StatType.OpponentsSmashed] = new StatValue(3);
		Statistics.SubmitRace(StatType.OpponentsSmashed, 2);
		Statistics.SubmitRace(LevelStatType.BestLap, 21000);
		// BestLap as a level stat lands on the current level's entry, BestLapCity.
		Assert.Equal(21000, Statistics.GetRace(StatType.BestLapCity));
		Assert.Equal(3, Statistics.GetTotal(StatType.OpponentsSmashed));
		// Combined adds the totals' 3 to the race's 2.
		Assert.Equal(5, Statistics.GetCombined(StatType.OpponentsSmashed));

		Statistics.Consolidate();
		Assert.Equal(5, Statistics.GetTotal(StatType.OpponentsSmashed));
		Assert.Equal(21000, Statistics.GetTotal(LevelStatType.BestLap));
		// Consolidate moves the race values into the totals and clears the race to 0.
		Assert.Equal(0, Statistics.GetRace(LevelStatType.BestLap));
	}

	[Fact]
	public void AnEarnedAchievementIsToldToListenersTheServerAndTheSocialService() {
		Application.platform = RuntimePlatform.Android;
		Load("Menu");
		EngineHost.Advance(0.1f);
		List<Achievement> heard = new List<Achievement>();
		Achievements.NewAchievementEarned += heard.Add;

		// A single smash earns Smash1, which reaches the listener, the server log, Smash2's
		// progress, the saved prefs and the social service's unlocked list.
		string log = Logged(() => Statistics.SubmitRace(StatType.OpponentsSmashed));

		Assert.Equal(new[] { Achievement.Smash1 }, heard);
		Assert.Contains("ServerMessenger: achievement earned Id=16 Name=Take That!", log);
		Assert.Equal(1, AchievementSteps()["ACHIEVEMENT_ID_SMASH_2"]);
		Assert.True(PlayerPrefs.HasKey("MD_ACHIEVEMENTS"));
		Assert.Contains("achievements unlocked: ACHIEVEMENT_ID_SMASH_1", Logged(GooglePlayManager.instance.showAchievementsUI));
	}

	[Fact]
	public void OnAPhoneTheSocialServiceTakesBestTimesAndGivesGlobalRanks() {
		Application.platform = RuntimePlatform.IPhonePlayer;
		Load("Menu");
		EngineHost.Advance(0.1f);
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
		int updates = 0;
		SocialManager.GlobalRanksUpdated += (sender, args) => updates++;
		GooglePlayManager.instance.submitScoreOfPlayer("LEADERBOARD_ID_BEST_LAP_FARM", "rival", 20000);

		Statistics.SubmitRace(LevelStatType.BestLap, 21000);
		Statistics.SubmitRace(StatType.BestLapOverall, 21000);
		SocialManager.UpdateBestLapTimes();
		SocialManager.UpdateGlobalRanks();

		// One update per board loaded.
		Assert.Equal(8, updates);
		// The rival's 20000 beats the player's 21000 lap, so Farm's lap rank is 2; the overall lap
		// board has no other score, giving 1; Farm's time board has no score of the player's,
		// giving -1.
		Assert.Equal(2, SocialManager.GetGlobalRank(StatType.BestLapFarm));
		Assert.Equal(1, SocialManager.GetGlobalRank(StatType.BestLapOverall));
		Assert.Equal(-1, SocialManager.GetGlobalRank(StatType.BestTimeFarm));
	}
}
