/*
 * Sends race and lap best times and achievement progress to Google Play leaderboards and
 * achievements, and reads back the player's global rank. Game stat types and achievements are
 * looked up in two static tables to get platform IDs. Each method that submits or reads scores
 * first checks the connection and does nothing, or returns -1, when not connected. Ranks load
 * asynchronously. UpdateGlobalRanks requests each board, the loaded event wired up by Init raises
 * GlobalRanksUpdated, and GetGlobalRank then reads the cached boards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SocialManager
{
    /// <summary>
    /// Looking up a stat type that is not listed here throws KeyNotFoundException, so only these
    /// eight types can be reported or ranked.
    /// </summary>
    static Dictionary<StatType, string> androidLeaderboardIds = new  Dictionary<StatType, string> {
        { StatType.BestTimeOverall, "LEADERBOARD_ID_BEST_TIME_OVERALL" },
        { StatType.BestLapOverall, "LEADERBOARD_ID_BEST_LAP_OVERALL" },
        { StatType.BestTimeFarm, "LEADERBOARD_ID_BEST_TIME_FARM" },
        { StatType.BestLapFarm, "LEADERBOARD_ID_BEST_LAP_FARM" },
        { StatType.BestTimeCastle, "LEADERBOARD_ID_BEST_TIME_CASTLE" },
        { StatType.BestLapCastle, "LEADERBOARD_ID_BEST_LAP_CASTLE" },
        { StatType.BestTimeCity, "LEADERBOARD_ID_BEST_TIME_CITY" },
        { StatType.BestLapCity, "LEADERBOARD_ID_BEST_LAP_CITY" }
    };

    /// <summary>
    /// Maps each achievement to its platform ID; an achievement without an entry throws when earned
    /// or incremented while connected.
    /// </summary>
    static Dictionary<Achievement, string> androidAchievementIds = new Dictionary<Achievement, string> {
        { Achievement.UnlockFarm, "ACHIEVEMENT_ID_UNLOCK_FARM" },
        { Achievement.UnlockCastle, "ACHIEVEMENT_ID_UNLOCK_CASTLE" },
        { Achievement.UnlockCity, "ACHIEVEMENT_ID_UNLOCK_CITY" },
        { Achievement.UnlockGary, "ACHIEVEMENT_ID_UNLOCK_GARY" },
        { Achievement.UnlockMelonie, "ACHIEVEMENT_ID_UNLOCK_MELONIE" },
        { Achievement.UnlockSpike, "ACHIEVEMENT_ID_UNLOCK_SPIKE" },
        { Achievement.Crashed1, "ACHIEVEMENT_ID_CRASHED_1" },
        { Achievement.Crashed2, "ACHIEVEMENT_ID_CRASHED_2" },
        { Achievement.Crashed3, "ACHIEVEMENT_ID_CRASHED_3" },
        { Achievement.Smash1, "ACHIEVEMENT_ID_SMASH_1" },
        { Achievement.Smash2, "ACHIEVEMENT_ID_SMASH_2" },
        { Achievement.Smash3, "ACHIEVEMENT_ID_SMASH_3" },
        { Achievement.ChickenKiller1, "ACHIEVEMENT_ID_CHICKEN_KILLER_1" },
        { Achievement.ChickenKiller2, "ACHIEVEMENT_ID_CHICKEN_KILLER_2" },
        { Achievement.ChickenKiller3, "ACHIEVEMENT_ID_CHICKEN_KILLER_3" },
        { Achievement.PostRaceKill, "ACHIEVEMENT_ID_POST_RACE_KILL" },
        { Achievement.GlueBombBoost, "ACHIEVEMENT_ID_GLUE_BOMB_BOOST" },
        { Achievement.WaterCrash, "ACHIEVEMENT_ID_WATER_CRASH" },
        { Achievement.LightningCrash, "ACHIEVEMENT_ID_LIGHTNING_CRASH" },
        { Achievement.BoostFinish, "ACHIEVEMENT_ID_BOOST_FINISH" },
        { Achievement.FlyFinish, "ACHIEVEMENT_ID_FLY_FINISH" },
        { Achievement.TNTThreeKill, "ACHIEVEMENT_ID_TNT_THREE_KILL" },
        { Achievement.ShieldFourKill, "ACHIEVEMENT_ID_SHIELD_FOUR_KILL" },
        { Achievement.SuperMelonFiveKill, "ACHIEVEMENT_ID_SUPER_MELON_FIVE_KILL" },
        { Achievement.CrashAndFirst, "ACHIEVEMENT_ID_CRASH_AND_FIRST" },
        { Achievement.SmashAndFirst, "ACHIEVEMENT_ID_SMASH_AND_FIRST" },
        { Achievement.NoCrashRace1, "ACHIEVEMENT_ID_NO_CRASH_RACE_1" },
        { Achievement.NoCrashRace2, "ACHIEVEMENT_ID_NO_CRASH_RACE_2" },
        { Achievement.Olympian, "ACHIEVEMENT_ID_OLYMPIAN" },
        { Achievement.TrophyHog, "ACHIEVEMENT_ID_TROPHY_HOG" },
        { Achievement.TooMuchFreeTime, "ACHIEVEMENT_ID_TOO_MUCH_FREE_TIME" },
        { Achievement.Overachiever, "ACHIEVEMENT_ID_OVERACHIEVER" }
    };

    /// <summary>
    /// Boards requested by UpdateGlobalRanks, in the order the requests are sent.
    /// </summary>
    static StatType[] leaderboardStatTypes = new[] { StatType.BestTimeFarm, StatType.BestLapFarm, StatType.BestTimeCastle, StatType.BestLapCastle, StatType.BestTimeCity, StatType.BestLapCity, StatType.BestTimeOverall, StatType.BestLapOverall };

    /// <summary>
    /// Raised with a null sender, since it is raised from static code, once a leaderboard load
    /// completes.
    /// </summary>
    public static event EventHandler GlobalRanksUpdated;

    public static void Init()
    {
        // Must run before UpdateGlobalRanks for GlobalRanksUpdated to fire; the listener is keyed
        // by the event name string exactly as written here.
        GooglePlayManager.instance.addEventListener("leaderboards_loeaded", OnLeaderboardsLoaded);
    }

    /// <summary>
    /// Updates the best race times.
    /// </summary>
    public static void UpdateBestRaceTimes()
    {
        if (Globals.CurrentLevel == Globals.Level.Training)
        {
            return;     // Don't update race times if it's training
        }

        // Check total race times
        int cBestTime = Statistics.GetCombined(LevelStatType.BestTime);
        // GetRace returns 0 when this race recorded no time, and the greater-than-zero test below
        // rejects that.
        int rBestTime = Statistics.GetRace(LevelStatType.BestTime);
        // Reports only when this race set or tied the best. With a stored best of 6000 and a race
        // time of 5800, the combined minimum is 5800 and matches. A race of 6200 leaves it at
        // 6000, and nothing is sent. With no stored time the combined value is the race time
        // itself, so a first positive time is reported.
        if (rBestTime == cBestTime && rBestTime > 0)
        {
            // Resolves to the best-time stat of the current level, such as BestTimeFarm on the
            // farm level.
            ReportRaceTime(Statistics.GetStatTypeFromLevelType(LevelStatType.BestTime), cBestTime);
        }

        // Check overall race time
        int cOverallTime = Statistics.GetCombined(StatType.BestTimeOverall);
        int rOverallTime = Statistics.GetRace(StatType.BestTimeOverall);
        // The overall best is checked the same way, separately from the per-level one, so one race
        // can report to both boards.
        if (rOverallTime == cOverallTime && rOverallTime > 0)
        {
            ReportRaceTime(StatType.BestTimeOverall, cOverallTime);
        }
    }

    /// <summary>
    /// Updates the best lap times.
    /// </summary>
    public static void UpdateBestLapTimes()
    {
        if (Globals.CurrentLevel == Globals.Level.Training)
        {
            return;     // Don't update lap times if it's training
        }

        // Check total lap times
        int cBestTime = Statistics.GetCombined(LevelStatType.BestLap);
        int rBestTime = Statistics.GetRace(LevelStatType.BestLap);
        // Same set-or-tied rule as for race times, applied to the fastest lap.
        if (rBestTime == cBestTime && rBestTime > 0)
        {
            ReportRaceTime(Statistics.GetStatTypeFromLevelType(LevelStatType.BestLap), cBestTime);
        }

        // Check overall lap time
        int cOverallTime = Statistics.GetCombined(StatType.BestLapOverall);
        int rOverallTime = Statistics.GetRace(StatType.BestLapOverall);
        if (rOverallTime == cOverallTime && rOverallTime > 0)
        {
            ReportRaceTime(StatType.BestLapOverall, cOverallTime);
        }
    }

    /// <summary>
    /// Reports a player's race times
    /// </summary>
    /// <param name="timeType"></param>
    /// <param name="time"></param>
    private static void ReportRaceTime(StatType timeType, int time)
    {
        // When disconnected the score is dropped, not queued for later.
        if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
        {
            return;
        }
        GooglePlayManager.instance.submitScoreById(androidLeaderboardIds[timeType], time);
    }

    /// <summary>
    /// Updates the achievement to earned.
    /// </summary>
    /// <param name="earned">Earned.</param>
    public static void UpdateAchievementEarned(Achievement earned)
    {
        if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
        {
            return;
        }
        // Throws for an achievement missing from the table, but only after the connection check
        // passes.
        string id = androidAchievementIds[earned];

        Debug.Log("SocialManager.UpdateAchievementEarned " + id + " " + earned.Name);

        GooglePlayManager.instance.reportAchievementById(id);
    }

    /// <summary>
    /// Increments the achievement to earned.
    /// </summary>
    /// <param name="achievement">Achievement earned to increment.</param>
    public static void IncrementAchievementProgress(Achievement achievement)
    {
        if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
        {
            return;
        }
        string id = androidAchievementIds[achievement];

        Debug.Log("SocialManager.IncrementAchievementProgress " + id + " " + achievement.Name);

        // Adds one step of progress per call.
        GooglePlayManager.instance.incrementAchievementById(id, 1);
    }

    /// <summary>
    /// Updates the global ranks and stores it in Statistics.
    /// </summary>
    public static void UpdateGlobalRanks()
    {
        if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
        {
            return;
        }
        // Sends one asynchronous request per board; results are not available when this returns,
        // only after the loaded event.
        foreach (StatType statType in leaderboardStatTypes)
        {
            GooglePlayManager.instance.loadPlayerCenteredScores(androidLeaderboardIds[statType], GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
        }
    }

    /// <summary>
    /// Gets the global rank of the specified stat type.
    /// </summary>
    /// <returns>The global rank.</returns>
    /// <param name="statType">Stat type.</param>
    public static int GetGlobalRank(StatType statType)
    {
        if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
        {
            // -1 stands for no rank being available: disconnected, board not loaded, or no score
            // for the player.
            return -1;
        }
        Debug.Log("Getting global rank for " + statType);
        // Reads only boards already loaded, so a load from UpdateGlobalRanks must have completed
        // for a rank to be found.
        GPLeaderBoard leadBrd = GooglePlayManager.instance.GetLeaderBoard(androidLeaderboardIds[statType]);
        if (leadBrd != null)
        {
            Debug.Log("Leaderboard found");
            GPScore curScore = leadBrd.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
            if (curScore != null)
            {
                Debug.Log("Score found. Rank: " + curScore.rank);
                return curScore.rank;
            }
        }
        return -1;
    }

    private static void OnLeaderboardsLoaded()
    {
        // The null check covers the case with no subscribers.
        if (GlobalRanksUpdated != null)
        {
            GlobalRanksUpdated(null, new EventArgs());
        }
    }
}
