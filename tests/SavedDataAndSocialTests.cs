/*
 * Covers persistence and the social layer. Saved player data must come back after StartAgain
 * resets the statics, and social calls made while disconnected must leave ranks unknown and report
 * no achievement steps.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SavedDataAndSocialTests : GameTest {
	[Fact]
	public void SavedDataSurvivesARestartAndMissingKeysKeepTheCurrentValues() {
		Globals.CurrentLevel = Globals.Level.Castle;
		Globals.SilverSeeds = 40;
		// Nothing saved yet: every value stays as it is.
		PlayerData.LoadAllData();
		Assert.Equal(Globals.Level.Castle, Globals.CurrentLevel);
		Assert.Equal(40, Globals.SilverSeeds);

		Globals.PlayerMelon = Globals.Melon.Spike;
		Globals.MusicVolume = 0.5f;
		Globals.SoundVolume = 0.25f;
		Statistics.SubmitRace(StatType.GoldenSpoonsCollected, 4);
		Statistics.SubmitRace(LevelStatType.BestTime, 61000);
		// Consolidate moves the race stats into the totals before saving, and the later checks
		// read those totals back.
		Statistics.Consolidate();
		Achievements.EarnedAchievements.Add(Achievement.UnlockCity);
		PlayerData.SaveAllData();

		// StartAgain returns the statics to their start values, Farm and 25 seeds among them, so
		// the checks below can only pass through what LoadAllData reads.
		StartAgain();
		PlayerData.LoadAllData();

		Assert.Equal(Globals.Level.Castle, Globals.CurrentLevel);
		Assert.Equal(Globals.Melon.Spike, Globals.PlayerMelon);
		Assert.Equal(0.5f, Globals.MusicVolume);
		Assert.Equal(0.25f, Globals.SoundVolume);
		Assert.Equal(40, Globals.SilverSeeds);
		Assert.Equal(4, Statistics.GetTotal(StatType.GoldenSpoonsCollected));
		Assert.True(Achievements.HasEarned(Achievement.UnlockCity));
		// A loaded best time still keeps the minimum.
		Statistics.SubmitRace(LevelStatType.BestTime, 65000);
		Statistics.Consolidate();
		// 65000 is slower than the loaded 61000, so the total for Castle stays 61000.
		Assert.Equal(61000, Statistics.GetTotal(StatType.BestTimeCastle));
	}

	[Fact]
	public void WhileDisconnectedSocialCallsDoNothingAndRanksStayUnknown() {
		Statistics.SubmitRace(LevelStatType.BestTime, 61000);
		Statistics.SubmitRace(StatType.BestTimeOverall, 61000);
		Statistics.SubmitRace(LevelStatType.BestLap, 20000);

		SocialManager.UpdateBestRaceTimes();
		SocialManager.UpdateBestLapTimes();
		SocialManager.UpdateAchievementEarned(Achievement.Olympian);
		SocialManager.IncrementAchievementProgress(Achievement.Olympian);
		SocialManager.UpdateGlobalRanks();

		// A rank of -1 means unknown.
		Assert.Equal(-1, SocialManager.GetGlobalRank(StatType.BestTimeFarm));
		// No board is looked up while disconnected, not even one the game lacks.
		Assert.Equal(-1, SocialManager.GetGlobalRank(StatType.SilverSeedsCollected));
		Assert.Null(Object.FindObjectOfType<GooglePlayManager>());

		// The times were dropped, not kept for later.
		GooglePlayConnection.instance.connect();
		// One frame after connecting, the ranks are still -1 and no achievement steps were
		// reported, so nothing sent while disconnected was queued.
		EngineHost.Frame(0.02f);
		SocialManager.UpdateGlobalRanks();
		Assert.Equal(-1, SocialManager.GetGlobalRank(StatType.BestTimeFarm));
		Assert.Empty(AchievementSteps());
		// Once connected, asking for a board the game lacks throws KeyNotFoundException.
		Assert.Throws<KeyNotFoundException>(() => SocialManager.GetGlobalRank(StatType.SilverSeedsCollected));
	}
}
