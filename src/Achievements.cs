/*
 * Defines every achievement as a fixed static instance and tracks which ones the player has
 * earned. Game code reports a changed statistic to CheckAfterNewStat, which reads totals from
 * Statistics and either awards each achievement it has reached through AddEarned or reports one
 * step of progress to SocialManager. AddEarned records an achievement once, saves player data,
 * raises NewAchievementEarned, logs to the server and social layer, then rechecks the badge-count
 * achievements. Those rechecks can award further achievements through the same path.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One achievement: a numeric Id, display Name, requirement text and, for counted goals, the
/// threshold a statistic must reach.
/// </summary>
[System.Serializable]
public class Achievement {
	
	public readonly int Id;
	public readonly string Name;
	public readonly string Requirement;
	/// <summary>
	/// Compared with &gt;= against a statistic total; stays 0 when the three-argument constructor
	/// is used.
	/// </summary>
	public readonly int RequiredAmount;
	
	public Achievement(int id, string name, string requirement){
		Id = id;
		Name = name;
		Requirement = requirement;
	}
	
	public Achievement(int id, string name, string requirement, int requiredAmount){
		Id = id;
		Name = name;
		Requirement = requirement;
		RequiredAmount = requiredAmount;
	}
	
	#region staic achievements
	
	// Level Unlocks
	public static readonly Achievement UnlockCastle = new Achievement(0, "Unlock Castle", "Get 1st Place in Farm");
	public static readonly Achievement UnlockCity = new Achievement(1, "Unlock City", "Get 1st Place in Castle");
	/// <summary>
	/// The spoon thresholds are not in ascending order, but CheckAfterNewStat tests each one on its
	/// own, so their order here does not matter.
	/// </summary>
	public static readonly Achievement UnlockMelonie = new Achievement(2, "Unlock Melonie", "Collect 10 Golden Spoons", 10);
	public static readonly Achievement UnlockGary = new Achievement(3, "Unlock Gary", "Collect 3 Golden Spoons", 3);
	public static readonly Achievement UnlockSpike = new Achievement(4, "Unlock Spike", "Collect 15 Golden Spoons", 15);
	
	// Chicken Gear Destruction
	public static readonly Achievement ChickenKiller1 = new Achievement(5, "Bok Bok Bkwaa", "Defeather 7 Chickens", 7);
	public static readonly Achievement ChickenKiller2 = new Achievement(6, "Poulty Pirate", "Defeather 42 Chickens", 42);
	public static readonly Achievement ChickenKiller3 = new Achievement(7, "Cluckin Awesome!", "Defeather 99 Chickens", 99);
	
	// 1st and Crash/Smashes
	public static readonly Achievement CrashAndFirst = new Achievement(8, "Epic Comeback", "Crash 20 Times and Get 1st Place", 20);
	public static readonly Achievement SmashAndFirst = new Achievement(9, "Outta My Way!", "Smash 15 Melons and Get 1st Place", 15);
	
	// Badge Earned
	public static readonly Achievement TrophyHog = new Achievement(10, "Trophy Hog", "Earn 7 Badges", 7);
	/// <summary>
	/// The badge thresholds count every entry in EarnedAchievements, including the badge
	/// achievements themselves.
	/// </summary>
	public static readonly Achievement TooMuchFreeTime = new Achievement(11, "Too Much Free Time", "Earn 15 Badges", 15);
	public static readonly Achievement Overachiever = new Achievement(12, "Overachiever", "Earn 30 Badges", 30);

	// Crashing		
	public static readonly Achievement Crashed1 = new Achievement(13, "Dashed", "Crash Once", 1);
	public static readonly Achievement Crashed2 = new Achievement(14, "Crash Test Melon", "Crash 50 Times", 50);
	public static readonly Achievement Crashed3 = new Achievement(15, "Never Gonna Quit", "Crash 100 Times", 100);
	
	// Smashing
	public static readonly Achievement Smash1 = new Achievement(16, "Take That!", "Smash a Melon", 1);
	public static readonly Achievement Smash2 = new Achievement(17, "Dishing It Out", "Smash 50 Melons", 50);
	public static readonly Achievement Smash3 = new Achievement(18, "Master Chunkifier", "Smash 100 Melons", 100);
	
	// First Places
	public static readonly Achievement Olympian = new Achievement(19, "Olympian", "Get 1st Place 40 Times", 40);
	/// <summary>
	/// BoostFinish and FlyFinish have no threshold, and no check in this class awards them; they
	/// are earned only through a direct AddEarned call.
	/// </summary>
	public static readonly Achievement BoostFinish = new Achievement(20, "Rocket Melon", "Boost into 1st Place");
	public static readonly Achievement FlyFinish = new Achievement(21, "Whoosh!", "Fly into 1st Place");
	
	// Gear Kills
	public static readonly Achievement TNTThreeKill = new Achievement(22, "Nice Toss!", "Blast 3 Melons with a TNT", 3);
	public static readonly Achievement ShieldFourKill = new Achievement(23, "Personal Bubble", "Fry 4 Melons with a Shield", 4);
	public static readonly Achievement SuperMelonFiveKill = new Achievement(24, "Sizzle Fried!", "Zap 5 Melons with SuperMelon", 5);
	
	public static readonly Achievement PostRaceKill = new Achievement(25, "How Rude!", "Smash a Melon that Finished Already");
	public static readonly Achievement GlueBombBoost = new Achievement(26, "Speed Limit", "Glue Bomb a Boosting Melon");
	
	/// <summary>
	/// The count of 7 does not appear in the requirement text; CheckAfterNewStat compares the
	/// combined WaterCrash statistic with it.
	/// </summary>
	public static readonly Achievement WaterCrash = new Achievement(27, "Do Melons Swim?", "Crash into Water Repeatedly", 7);
	public static readonly Achievement LightningCrash = new Achievement(28, "This Weather Sucks", "Get Struck by Lightning");
	
	public static readonly Achievement NoCrashRace1 = new Achievement(29, "Ninja", "Finish a Race without Crashing", 1);
	public static readonly Achievement NoCrashRace2 = new Achievement(30, "Lucky McSneak", "Finish 7 Races without Crashing", 7);
	
	public static readonly Achievement UnlockFarm = new Achievement(31, "School is Out", "Finish Training");

	#endregion
	
	/// <summary>
	/// Equality is by Name alone, regardless of Id or amounts. List.Contains in AddEarned and
	/// HasEarned relies on this, so names must stay distinct.
	/// </summary>
	public override bool Equals (object obj)
	{
		if (obj == null || !(obj is Achievement))
			return false;
		
		return Name == ((Achievement)obj).Name;
	}
}

public static class Achievements {
		
	/// <summary>
	/// The three tiers split all 32 achievements so that each appears in exactly one.
	/// AllAchievements below is Tier1, Tier2 and Tier3 joined in that order.
	/// </summary>
	public static List<Achievement> Tier1Achievements;
	public static List<Achievement> Tier2Achievements;
	public static List<Achievement> Tier3Achievements;
	
	// Not the player
	public static List<Achievement> AllAchievements;
	
	/// <summary>
	/// Starts empty; AddEarned keeps it free of entries with the same Name.
	/// </summary>
	public static List<Achievement> EarnedAchievements;
	
	/// <summary>
	/// A static constructor runs once, before the class is first used, so every list exists before
	/// any check runs.
	/// </summary>
	static Achievements(){
		Tier1Achievements = new List<Achievement>(){
			Achievement.UnlockFarm,
			Achievement.Crashed1, Achievement.Smash1,
			Achievement.UnlockCastle, Achievement.UnlockGary,
			Achievement.ChickenKiller1,
			Achievement.BoostFinish, Achievement.TNTThreeKill, Achievement.PostRaceKill,
			Achievement.WaterCrash, Achievement.LightningCrash,
			Achievement.TrophyHog
		};
		
		Tier2Achievements = new List<Achievement>(){
			Achievement.UnlockCity, Achievement.UnlockMelonie, Achievement.NoCrashRace1,
			Achievement.Crashed2, Achievement.Smash2, Achievement.FlyFinish, Achievement.GlueBombBoost,
			Achievement.ShieldFourKill, Achievement.SuperMelonFiveKill,
			Achievement.ChickenKiller2,
			Achievement.TooMuchFreeTime,
		};
		
		Tier3Achievements = new List<Achievement>(){
			Achievement.NoCrashRace2, Achievement.SmashAndFirst, Achievement.CrashAndFirst,
			Achievement.UnlockSpike, Achievement.Crashed3, Achievement.ChickenKiller3,
			Achievement.Smash3, Achievement.Olympian, Achievement.Overachiever,
		};
		
		AllAchievements = new List<Achievement>(){
			Achievement.UnlockFarm,
			Achievement.Crashed1, Achievement.Smash1,
			Achievement.UnlockCastle, Achievement.UnlockGary,
			Achievement.ChickenKiller1,
			Achievement.BoostFinish, Achievement.TNTThreeKill, Achievement.PostRaceKill,
			Achievement.WaterCrash, Achievement.LightningCrash,
			Achievement.TrophyHog,
			Achievement.UnlockCity, Achievement.UnlockMelonie, Achievement.NoCrashRace1,
			Achievement.Crashed2, Achievement.Smash2, Achievement.FlyFinish, Achievement.GlueBombBoost,
			Achievement.ShieldFourKill, Achievement.SuperMelonFiveKill,
			Achievement.ChickenKiller2,
			Achievement.TooMuchFreeTime,
			Achievement.NoCrashRace2, Achievement.SmashAndFirst, Achievement.CrashAndFirst,
			Achievement.UnlockSpike, Achievement.Crashed3, Achievement.ChickenKiller3,
			Achievement.Smash3, Achievement.Olympian, Achievement.Overachiever,
		};
		
		EarnedAchievements = new List<Achievement>();
	}
	
	// Event for receiving new Achievement Earned events
    public static event System.Action<Achievement> NewAchievementEarned;
	/// <summary>
	/// The null check skips raising the event when nothing has subscribed, since invoking a null
	/// event would throw.
	/// </summary>
	static void RaiseNewAchievementEarned(Achievement achievement){
		if (NewAchievementEarned != null){
			NewAchievementEarned(achievement);
		}
	}
	
	#region Check if new Achievement Earned
	
	/// <summary>
	/// Only the branch for the reported type runs. Within a branch each threshold is tested on its
	/// own, so one large jump can award several achievements at once.
	/// </summary>
	public static void CheckAfterNewStat(StatType type){
		// Any of the three first-place counters counts as a win. The level unlock then depends on
		// Globals.CurrentLevel: a win while on Castle awards UnlockCity.
		if (type == StatType.NumFirstPlaceFarm || type == StatType.NumFirstPlaceCastle || type == StatType.NumFirstPlaceCity){
			if (Globals.CurrentLevel == Globals.Level.Farm){
				AddEarned(Achievement.UnlockCastle);
			}
			
			if (Globals.CurrentLevel == Globals.Level.Castle){
				AddEarned(Achievement.UnlockCity);
			}
			
			// Crash and First and Crashed Achievements
			if (Statistics.GetRace(StatType.PlayerCrashed) >= Achievement.CrashAndFirst.RequiredAmount){
				AddEarned(Achievement.CrashAndFirst);
			}
			
			// Smash and First and Smashed Achievements
			if (Statistics.GetRace(StatType.OpponentsSmashed) >= Achievement.SmashAndFirst.RequiredAmount){
				AddEarned(Achievement.SmashAndFirst);
			}
			
			// Check Olympian
			int firstTotal = Statistics.GetCombined(StatType.NumFirstPlaceFarm) + Statistics.GetCombined(StatType.NumFirstPlaceCastle) + Statistics.GetCombined(StatType.NumFirstPlaceCity);
			if (firstTotal >= Achievement.Olympian.RequiredAmount){
				AddEarned(Achievement.Olympian);
			} else {
				// Below the threshold, each call sends a single increment, not the current total.
				SocialManager.IncrementAchievementProgress(Achievement.Olympian);
			}
		}
		
		if (type == StatType.GoldenSpoonsCollected){
			// Example: 5 spoons awards UnlockGary (3) and reports progress for UnlockMelonie (10)
			// and UnlockSpike (15).
			int goldenSpoons = Statistics.GetCombined(StatType.GoldenSpoonsCollected);
			if (goldenSpoons >= Achievement.UnlockMelonie.RequiredAmount){
				AddEarned(Achievement.UnlockMelonie);
			} else {
				SocialManager.IncrementAchievementProgress(Achievement.UnlockMelonie);
			}
			
			if (goldenSpoons >= Achievement.UnlockGary.RequiredAmount){
				AddEarned(Achievement.UnlockGary);
			} else {
				SocialManager.IncrementAchievementProgress(Achievement.UnlockGary);
			}
			
			if (goldenSpoons >= Achievement.UnlockSpike.RequiredAmount){
				AddEarned(Achievement.UnlockSpike);
			} else {
				SocialManager.IncrementAchievementProgress(Achievement.UnlockSpike);
			}
		}
		
		if (type == StatType.ChickensExploded){
			int chickensKilled = Statistics.GetCombined(StatType.ChickensExploded);
			if (chickensKilled >= Achievement.ChickenKiller1.RequiredAmount){
				AddEarned(Achievement.ChickenKiller1);
			} else {
				SocialManager.IncrementAchievementProgress(Achievement.ChickenKiller1);
			}
			
			if (chickensKilled >= Achievement.ChickenKiller2.RequiredAmount){
				AddEarned(Achievement.ChickenKiller2);
			} else {
				SocialManager.IncrementAchievementProgress(Achievement.ChickenKiller2);
			}
			
			if (chickensKilled >= Achievement.ChickenKiller3.RequiredAmount){
				AddEarned(Achievement.ChickenKiller3);
			} else {
				SocialManager.IncrementAchievementProgress(Achievement.ChickenKiller3);
			}
		}
		
		if (type == StatType.PlayerCrashed){
			int crashed = Statistics.GetCombined(StatType.PlayerCrashed);
			// There is no else here: a threshold-1 achievement is only awarded, never reported as
			// progress. The same holds for Smash1 and NoCrashRace1.
			if (crashed >= Achievement.Crashed1.RequiredAmount){
				AddEarned(Achievement.Crashed1);
			}
			
			if (crashed >= Achievement.Crashed2.RequiredAmount){
				AddEarned(Achievement.Crashed2);
			} else {
				SocialManager.IncrementAchievementProgress(Achievement.Crashed2);
			}
			
			if (crashed >= Achievement.Crashed3.RequiredAmount){
				AddEarned(Achievement.Crashed3);
			} else {
				SocialManager.IncrementAchievementProgress(Achievement.Crashed3);
			}
		}
		
		if (type == StatType.OpponentsSmashed){
			int smashed = Statistics.GetCombined(StatType.OpponentsSmashed);
			if (smashed >= Achievement.Smash1.RequiredAmount){
				AddEarned(Achievement.Smash1);
			}
			
			if (smashed >= Achievement.Smash2.RequiredAmount){
				AddEarned(Achievement.Smash2);
			} else {
				SocialManager.IncrementAchievementProgress(Achievement.Smash2);
			}
			
			if (smashed >= Achievement.Smash3.RequiredAmount){
				AddEarned(Achievement.Smash3);
			} else {
				SocialManager.IncrementAchievementProgress(Achievement.Smash3);
			}
		}
		
		if (type == StatType.WaterCrash){
			if (Statistics.GetCombined(StatType.WaterCrash) >= Achievement.WaterCrash.RequiredAmount){
				AddEarned(Achievement.WaterCrash);
			} else {
				SocialManager.IncrementAchievementProgress(Achievement.WaterCrash);
			}
		}
		
		if (type == StatType.NoCrashRace){
			int noCrashRaces = Statistics.GetCombined(StatType.NoCrashRace);
			if (noCrashRaces >= Achievement.NoCrashRace1.RequiredAmount){
				AddEarned(Achievement.NoCrashRace1);
			}
			
			if (noCrashRaces >= Achievement.NoCrashRace2.RequiredAmount){
				AddEarned(Achievement.NoCrashRace2);
			} else {
				SocialManager.IncrementAchievementProgress(Achievement.NoCrashRace2);
			}
		}
	}
	
	/// <summary>
	/// This recheck can nest once. Earning a 7th achievement awards TrophyHog, which makes 8; the
	/// nested call then finds TrophyHog already earned, so it does not recurse further.
	/// </summary>
	static void CheckAfterNewAchievement(){
		int nAchievements = EarnedAchievements.Count;
		
		if (nAchievements >= Achievement.TrophyHog.RequiredAmount){
			AddEarned(Achievement.TrophyHog);
		} else {
			SocialManager.IncrementAchievementProgress(Achievement.TrophyHog);
		}
		
		if (nAchievements >= Achievement.TooMuchFreeTime.RequiredAmount){
			AddEarned(Achievement.TooMuchFreeTime);
		} else {
			SocialManager.IncrementAchievementProgress(Achievement.TooMuchFreeTime);
		}
		
		if (nAchievements >= Achievement.Overachiever.RequiredAmount){
			AddEarned(Achievement.Overachiever);
		} else {
			SocialManager.IncrementAchievementProgress(Achievement.Overachiever);
		}
	}
	
	#endregion
	
	#region Adding and Checking Achievements
	
	/// <summary>
	/// Only the first award of an achievement has any effect; a later call with the same Name does
	/// nothing.
	/// </summary>
	public static void AddEarned(Achievement achievement){
		if (!EarnedAchievements.Contains(achievement)){
			Debug.Log("Earned Achievement: " + achievement.Name);
			// The achievement is added before the save, the event and the recheck.
			// CheckAfterNewAchievement counts this entry, and the Contains guard stops the recheck
			// from adding it again.
			EarnedAchievements.Add(achievement);
			
			PlayerData.SaveAllData();
			
			RaiseNewAchievementEarned(achievement);
			// Server logging is skipped when there is no instance.
			if (ServerMessenger.Instance){
				ServerMessenger.Instance.LogAchievementEarned(achievement);
			}
			
			SocialManager.UpdateAchievementEarned(achievement);
			
			// This runs last, so any badge it awards is saved and announced by its own nested
			// AddEarned after this achievement.
			CheckAfterNewAchievement();
		}
	}
	
	public static bool HasEarned(Achievement achievement){
		return EarnedAchievements.Contains(achievement);
	}
	#endregion
}
