/*
 * Checks when achievements are earned from the statistics, and what earning one sets off. Each
 * test puts counts into Statistics, per race through SubmitRace or straight into TotalStats, then
 * reads HasEarned, the NewAchievementEarned event, the saved list or the progress steps returned
 * by AchievementSteps. Race counts stay apart from the totals until Consolidate, and the checks
 * count both, so the order of submits and consolidations decides what is earned.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementsTests : GameTest {
	[Theory]
	[InlineData(StatType.GoldenSpoonsCollected, Globals.Level.Farm, 3, "Unlock Gary")]
	[InlineData(StatType.ChickensExploded, Globals.Level.Farm, 7, "Bok Bok Bkwaa")]
	[InlineData(StatType.PlayerCrashed, Globals.Level.Farm, 1, "Dashed")]
	[InlineData(StatType.OpponentsSmashed, Globals.Level.City, 50, "Dishing It Out")]
	[InlineData(StatType.WaterCrash, Globals.Level.Farm, 7, "Do Melons Swim?")]
	[InlineData(StatType.NoCrashRace, Globals.Level.Castle, 7, "Lucky McSneak")]
	[InlineData(StatType.NumFirstPlaceFarm, Globals.Level.Farm, 1, "Unlock Castle")]
	[InlineData(StatType.NumFirstPlaceCastle, Globals.Level.Castle, 1, "Unlock City")]
	public void StatReachingItsThresholdEarnsTheAchievement(StatType type, Globals.Level level, int threshold, string name) {
		// The level is set first because first-place checks read the current level, and each
		// first-place row pairs its stat with its own level.
		Globals.CurrentLevel = level;
		Achievement achievement = Achievements.AllAchievements.Single(a => a.Name == name);
		// Example, ChickensExploded at 7: six are submitted and the badge is still missing;
		// consolidating moves them into the totals, and the single submission below makes seven.
		// Rows with threshold 1 go straight to that submission.
		if (threshold > 1) {
			Statistics.SubmitRace(type, threshold - 1);
			Assert.False(Achievements.HasEarned(achievement));
			// The count is taken over the totals and the race together.
			Statistics.Consolidate();
		}
		// With no count given, the submission adds one, which takes the combined value exactly to
		// the threshold.
		Statistics.SubmitRace(type);
		Assert.True(Achievements.HasEarned(achievement));
	}

	[Fact]
	public void FirstPlaceChecksReadTheLevelAndTheRaceBook() {
		Globals.CurrentLevel = Globals.Level.City;
		Statistics.SubmitRace(StatType.PlayerCrashed, 20);
		Statistics.Consolidate();
		Statistics.SubmitRace(LevelStatType.NumFirstPlace);
		// Crashes of earlier races do not count, and a City win unlocks no level.
		Assert.False(Achievements.HasEarned(Achievement.CrashAndFirst));
		Assert.False(Achievements.HasEarned(Achievement.UnlockCastle) || Achievements.HasEarned(Achievement.UnlockCity));

		// Twenty crashes in the same race as the win earn CrashAndFirst; SmashAndFirst stays
		// unearned because no smash was submitted.
		Statistics.SubmitRace(StatType.PlayerCrashed, 20);
		Statistics.SubmitRace(LevelStatType.NumFirstPlace);
		Assert.True(Achievements.HasEarned(Achievement.CrashAndFirst));
		Assert.False(Achievements.HasEarned(Achievement.SmashAndFirst));

		// First places of every level count toward Olympian.
		Statistics.TotalStats[StatType.NumFirstPlaceFarm] = new StatValue(20);
		Statistics.TotalStats[StatType.NumFirstPlaceCastle] = new StatValue(17);
		Assert.False(Achievements.HasEarned(Achievement.Olympian));
		Statistics.SubmitRace(LevelStatType.NumFirstPlace);
		Assert.True(Achievements.HasEarned(Achievement.Olympian));
	}

	[Fact]
	public void BadgeCountTiersAreEarnedRightAfterTheBadgeThatReachesThem() {
		List<Achievement> events = new List<Achievement>();
		Achievements.NewAchievementEarned += events.Add;
		Achievement[] tiers = { Achievement.TrophyHog, Achievement.TooMuchFreeTime, Achievement.Overachiever };
		// Every achievement but the three count tiers, each added once, so the event order shows
		// where each tier falls.
		List<Achievement> badges = Achievements.AllAchievements.Except(tiers).ToList();

		foreach (Achievement badge in badges) {
			Achievements.AddEarned(badge);
		}

		// 7 badges earn TrophyHog (the 8th), 14 more make 15 for TooMuchFreeTime, 30 for Overachiever.
		Assert.Equal(badges.Count + 3, events.Count);
		// Indices include the tiers: TooMuchFreeTime at 15 follows 14 badges plus TrophyHog,
		// Overachiever at 30 follows 28 badges plus the two lower tiers.
		Assert.Equal(Achievement.TrophyHog, events[7]);
		Assert.Equal(Achievement.TooMuchFreeTime, events[15]);
		Assert.Equal(Achievement.Overachiever, events[30]);
		Assert.Equal(events, Achievements.EarnedAchievements);
	}

	[Fact]
	public void EarnedAchievementsMatchByNameAndAreSaved() {
		List<Achievement> events = new List<Achievement>();
		Achievements.NewAchievementEarned += events.Add;
		// Id 99 and a different requirement, but NoCrashRace1's name: equality goes by name alone,
		// and comparing with null gives false instead of throwing.
		Achievement sameName = new Achievement(99, "Ninja", "Another requirement");
		Assert.True(sameName.Equals(Achievement.NoCrashRace1));
		Assert.False(Achievement.NoCrashRace1.Equals(null));

		Achievements.AddEarned(Achievement.NoCrashRace1);
		// Equal by name to one already earned, so it raises no event and adds no entry.
		Achievements.AddEarned(sameName);
		Assert.Equal(new[] { Achievement.NoCrashRace1 }, events);
		Assert.Single(Achievements.EarnedAchievements);

		// Earning saved at once: a restart of the program reads it back.
		StartAgain();
		PlayerData.LoadAllData();
		Assert.True(Achievements.HasEarned(Achievement.NoCrashRace1));
		// The loaded entry is a new object, so HasEarned finds it by name equality, not by
		// reference.
		Assert.NotSame(Achievement.NoCrashRace1, Achievements.EarnedAchievements[0]);
	}

	[Fact]
	public void ProgressStepsOnePerCheckBelowTheTarget() {
		GooglePlayConnection.instance.connect();
		EngineHost.Frame(0.02f);
		Statistics.SubmitRace(StatType.ChickensExploded);
		Statistics.SubmitRace(StatType.ChickensExploded);
		Statistics.SubmitRace(StatType.PlayerCrashed);
		Dictionary<string, int> steps = AchievementSteps();
		// Each of the two explosions stepped both chicken tiers once.
		Assert.Equal(2, steps["ACHIEVEMENT_ID_CHICKEN_KILLER_1"]);
		Assert.Equal(2, steps["ACHIEVEMENT_ID_CHICKEN_KILLER_3"]);
		// Crashed1 is earned (target 1: no steps); earning it steps the badge-count tiers.
		Assert.False(steps.ContainsKey("ACHIEVEMENT_ID_CRASHED_1"));
		Assert.Equal(1, steps["ACHIEVEMENT_ID_CRASHED_2"]);
		Assert.Equal(1, steps["ACHIEVEMENT_ID_TROPHY_HOG"]);

		// Take(7).Skip(2) adds the five achievements at positions 2 to 6; with Crashed1 that makes
		// six earned, so both higher tiers read 6.
		foreach (Achievement badge in Achievements.AllAchievements.Take(7).Skip(2)) {
			Achievements.AddEarned(badge);
		}
		Assert.Equal(6, steps["ACHIEVEMENT_ID_TROPHY_HOG"]);
		Assert.Equal(6, steps["ACHIEVEMENT_ID_TOO_MUCH_FREE_TIME"]);
		// The 7th badge earns TrophyHog, whose own check re-enters and steps the higher tiers again.
		Achievements.AddEarned(Achievement.PostRaceKill);
		Assert.True(Achievements.HasEarned(Achievement.TrophyHog));
		// TrophyHog stays at 6 because reaching its target earns it instead of stepping it;
		// TooMuchFreeTime goes from 6 to 8, one step for PostRaceKill and one for TrophyHog.
		Assert.Equal(6, steps["ACHIEVEMENT_ID_TROPHY_HOG"]);
		Assert.Equal(8, steps["ACHIEVEMENT_ID_TOO_MUCH_FREE_TIME"]);
	}
}
