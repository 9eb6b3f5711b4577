/*
 * Tests the two books of statistics: race values gathered by SubmitRace, and the totals that
 * Consolidate folds them into, with GetCombined reading both. Counters add, and best times keep
 * the smaller value. Level stats are named from the current level, and Training keeps only some
 * stats.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class StatisticsTests : GameTest {
	[Fact]
	public void CountersSumAndBestTimesKeepTheMinimumInBothBooks() {
		Statistics.SubmitRace(StatType.SilverSeedsCollected, 3);
		Statistics.SubmitRace(StatType.SilverSeedsCollected, 4);
		Statistics.SubmitRace(LevelStatType.BestTime, 63000);
		Statistics.SubmitRace(LevelStatType.BestTime, 61000);
		Statistics.SubmitRace(LevelStatType.BestTime, 64000);
		Assert.Equal(7, Statistics.GetRace(StatType.SilverSeedsCollected));
		// Counters add, so 3 + 4 = 7. Best times keep the smallest of 63000, 61000 and 64000.
		Assert.Equal(61000, Statistics.GetRace(StatType.BestTimeFarm));
		// Only the race book holds them yet: combined is the race value.
		Assert.Equal(61000, Statistics.GetCombined(StatType.BestTimeFarm));
		// A stat missing from a book reads as 0.
		Assert.Equal(0, Statistics.GetTotal(StatType.BestTimeFarm));

		Statistics.Consolidate();
		// Consolidate empties the race book into the totals.
		Assert.Equal(0, Statistics.GetRace(StatType.BestTimeFarm));
		Assert.Equal(61000, Statistics.GetCombined(LevelStatType.BestTime));

		Statistics.SubmitRace(StatType.SilverSeedsCollected, 5);
		Statistics.SubmitRace(LevelStatType.BestTime, 62000);
		// For counters, combined adds the two books: 7 + 5 = 12. For times it takes the minimum,
		// so 62000 leaves 61000, and 60000 later replaces it.
		Assert.Equal(12, Statistics.GetCombined(StatType.SilverSeedsCollected));
		Assert.Equal(61000, Statistics.GetCombined(StatType.BestTimeFarm));
		Statistics.SubmitRace(LevelStatType.BestTime, 60000);
		Assert.Equal(60000, Statistics.GetCombined(StatType.BestTimeFarm));

		Statistics.Consolidate();
		Assert.Equal(12, Statistics.GetTotal(StatType.SilverSeedsCollected));
		Assert.Equal(60000, Statistics.GetTotal(LevelStatType.BestTime));
	}

	[Fact]
	public void LevelStatNamesJoinTheKindAndTheCurrentLevel() {
		Globals.CurrentLevel = Globals.Level.Castle;
		// Castle plus BestLap gives BestLapCastle. A level stat submitted with no value counts as
		// 1.
		Assert.Equal(StatType.BestLapCastle, Statistics.GetStatTypeFromLevelType(LevelStatType.BestLap));
		Statistics.SubmitRace(LevelStatType.NumFirstPlace);
		Assert.Equal(1, Statistics.GetRace(StatType.NumFirstPlaceCastle));

		Globals.CurrentLevel = Globals.Level.Training;
		Assert.Equal(StatType.NumFirstPlaceTraining, Statistics.GetStatTypeFromLevelType(LevelStatType.NumFirstPlace));

		// A level with no name makes no stat name.
		Globals.CurrentLevel = (Globals.Level)0;
		Assert.Throws<ArgumentException>(() => Statistics.GetStatTypeFromLevelType(LevelStatType.BestTime));
	}

	[Fact]
	public void TrainingKeepsOnlyGoldenSpoonsAndTrainingFirstPlaces() {
		Globals.CurrentLevel = Globals.Level.Training;
		Statistics.SubmitRace(StatType.SilverSeedsCollected, 5);
		Statistics.SubmitRace(LevelStatType.BestTime, 50000);
		Statistics.SubmitRace(StatType.PlayerCrashed);
		Statistics.SubmitRace(StatType.GoldenSpoonsCollected);
		Statistics.SubmitRace(LevelStatType.NumFirstPlace);

		// In Training, silver seeds, best times and crashes are discarded when submitted.
		Assert.Equal(0, Statistics.GetRace(StatType.SilverSeedsCollected));
		Assert.Equal(0, Statistics.GetRace(StatType.BestTimeTraining));
		Assert.Equal(0, Statistics.GetRace(StatType.PlayerCrashed));
		// A dropped stat is not checked for achievements either.
		Assert.False(Achievements.HasEarned(Achievement.Crashed1));
		Assert.Equal(1, Statistics.GetRace(StatType.GoldenSpoonsCollected));
		Assert.Equal(1, Statistics.GetRace(StatType.NumFirstPlaceTraining));
	}

	[Fact]
	public void ConsolidatingTwiceCountsTheRaceOnce() {
		List<object> added = new List<object>();
		Statistics.StatisticAdded += (sender, args) => added.Add(sender);
		Statistics.SubmitRace(StatType.OpponentsSmashed, 2);
		Statistics.SubmitRace(StatType.BestLapOverall, 20000);
		// Whatever the submissions raised is cleared, so only events from the two consolidations
		// are counted.
		added.Clear();

		Statistics.Consolidate();
		Statistics.Consolidate();

		Assert.Equal(2, Statistics.GetTotal(StatType.OpponentsSmashed));
		Assert.Equal(20000, Statistics.GetTotal(StatType.BestLapOverall));
		Assert.Equal(2, Statistics.GetCombined(StatType.OpponentsSmashed));
		// The first Consolidate adds each race entry to the totals; the second has none.
		Assert.Equal(new object[] { StatType.OpponentsSmashed, StatType.BestLapOverall }, added);
	}
}
