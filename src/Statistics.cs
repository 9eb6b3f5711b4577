using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Base stat that sums submissions. Subclasses replace the add rule.
/// </summary>
[Serializable]
public class StatValue
{
	public int Value;

	public StatValue(int newVal)
	{
		Value = newVal;
	}

	public virtual void addValue(int statVal)
	{
		Value += statVal;
	}
}

[Serializable]
public class MaxStatValue : StatValue
{
	/// <summary>
	/// Keeps the largest value ever submitted.
	/// </summary>
	public MaxStatValue(int newVal) : base(newVal){}

	public override void addValue(int statVal)
	{
		if (statVal > Value)
		{
			Value = statVal;
		}
	}
}

[Serializable]
public class MinStatValue : StatValue
{
	/// <summary>
	/// Keeps the smallest value ever submitted, used for best times where lower is better.
	/// </summary>
	public MinStatValue(int newVal) : base(newVal){}

	public override void addValue(int statVal)
	{
		if (statVal < Value)
		{
			Value = statVal;
		}
	}
}


/// <summary>
/// raceStats holds the current race and TotalStats the lifetime values. Consolidate folds the race
/// into the totals.
/// </summary>
public static class Statistics
{
    public static Dictionary<StatType, StatValue> TotalStats = new Dictionary<StatType, StatValue>();
    private static Dictionary<StatType, StatValue> raceStats = new Dictionary<StatType, StatValue>();

    public static event EventHandler StatisticAdded;

    /// <summary>
    /// Submits the specified race stat type and adds one to its total value.
    /// </summary>
    /// <param name="levelType">Level type.</param>
    public static void SubmitRace(LevelStatType levelType)
    {
        SubmitRace(levelType, 1);
    }

    /// <summary>
    /// Submits the specified race stat type and adds its value to the total value.
    /// </summary>
    /// <param name="levelType">Level type.</param>
    /// <param name="statVal">Value to add.</param>
    public static void SubmitRace(LevelStatType levelType, int statVal)
    {
        StatType statType = GetStatTypeFromLevelType(levelType);
        SubmitRace(statType, statVal);
    }

    /// <summary>
    /// Submits the specified race stat type and adds one to its total value.
    /// </summary>
    /// <param name="type">Type.</param>
    public static void SubmitRace(StatType type)
    {
        SubmitRace(type, 1);
    }

    /// <summary>
    /// Submits the specified race stat type and adds its value to the total value.
    /// </summary>
    /// <param name="statType">Type.</param>
    /// <param name="statVal">Value to add.</param>
    public static void SubmitRace(StatType statType, int statVal)
    {
        // In training only golden spoons and training first places are recorded.
        if (Globals.CurrentLevel == Globals.Level.Training)
        {
            if (statType != StatType.GoldenSpoonsCollected
                && statType != StatType.NumFirstPlaceTraining)
            {
                // Don't submit race stat in training
                return;
            }
        }
        AddStat(raceStats, statType, statVal);

        // Runs after storing, so achievement checks see the new value.
        Achievements.CheckAfterNewStat(statType);
    }

    private static void AddStat(Dictionary<StatType, StatValue> book, StatType statType, int statVal)
    {
        if (book.ContainsKey(statType))
        {
            book[statType].addValue(statVal);
        }
        else
        {
            // Best time and lap types must start as MinStatValue, or later times would be summed.
            // This list must match the one in GetCombined.
            StatValue newStatValue = new StatValue(statVal);
            switch (statType)
            {
                case StatType.BestTimeFarm:
                case StatType.BestTimeCity:
                case StatType.BestTimeCastle:
                case StatType.BestLapFarm:
                case StatType.BestLapCity:
                case StatType.BestLapCastle:
                case StatType.BestTimeOverall:
                case StatType.BestLapOverall:
                    newStatValue = new MinStatValue(statVal);
                    break;
            }
            book.Add(statType, newStatValue);
        }

        // Fires for both books, including every entry during Consolidate. The sender is the boxed
        // StatType.
        if (StatisticAdded != null)
        {
            StatisticAdded(statType, new EventArgs());
        }
    }

    /// <summary>
    /// Gets the specified race stat type for the latest race.
    /// </summary>
    /// <returns>The amount.</returns>
    /// <param name="levelType">Level type.</param>
    public static int GetRace(LevelStatType levelType)
    {
        StatType statType = GetStatTypeFromLevelType(levelType);
        return GetRace(statType);
    }

    /// <summary>
    /// Gets the specified race stat type for the latest race.
    /// </summary>
    /// <returns>The amount.</returns>
    /// <param name="type">Type.</param>
    public static int GetRace(StatType type)
    {
        if (raceStats.ContainsKey(type))
        {
            return raceStats[type].Value;
        }
        // 0 when nothing was submitted this race. Callers treat 0 as no value.
        return 0;
    }

    /// <summary>
    /// Gets the specified total stat.
    /// </summary>
    /// <returns>The amount.</returns>
    /// <param name="levelType">Level type.</param>
    public static int GetTotal(LevelStatType levelType)
    {
        StatType statType = GetStatTypeFromLevelType(levelType);
        return GetTotal(statType);
    }

    /// <summary>
    /// Gets the specified total stat.
    /// </summary>
    /// <returns>The amount.</returns>
    /// <param name="type">Type.</param>
    public static int GetTotal(StatType type)
    {
        if (TotalStats.ContainsKey(type))
        {
            return TotalStats[type].Value;
        }
        return 0;
    }

    /// <summary>
    /// Gets the combined total of the specified stat type from the total stats and the latest race stats
    /// </summary>
    /// <returns>The combined.</returns>
    /// <param name="levelType">Level type.</param>
    public static int GetCombined(LevelStatType levelType)
    {
        StatType statType = GetStatTypeFromLevelType(levelType);
        return GetCombined(statType);
    }

    /// <summary>
    /// Gets the combined total of the specified stat type from the total stats and the latest race stats
    /// </summary>
    /// <returns>The combined.</returns>
    /// <param name="type">Type.</param>
    public static int GetCombined(StatType type)
    {
        int race = 0;
        int total = 0;

        bool haveRace = raceStats.ContainsKey(type);
        bool haveTotal = TotalStats.ContainsKey(type);

        if (haveTotal)
        {
            total = TotalStats[type].Value;
        }
        if (haveRace)
        {
            race = raceStats[type].Value;
        }
        // When only one side exists it is returned as is, so a first race best counts as the
        // combined best.
        if (haveTotal && !haveRace)
        {
            return total;
        }
        if (haveRace && !haveTotal)
        {
            return race;
        }
        // Both have a value
        switch (type)
        {
            case StatType.BestTimeFarm:
            case StatType.BestTimeCity:
            case StatType.BestTimeCastle:
            case StatType.BestLapFarm:
            case StatType.BestLapCity:
            case StatType.BestLapCastle:
            case StatType.BestTimeOverall:
            case StatType.BestLapOverall:
                if (race < total)
                {
                    return race;
                }
                else
                {
                    return total;
                }
            default:
                return race + total;
        }
    }

    /// <summary>
    /// Gets the StatType combined with the Level (Eg. BestTime + Level.Farm = BestTimeFarm)
    /// </summary>
    /// <returns>The stat type from level type.</returns>
    /// <param name="levelType">Level type.</param>
    public static StatType GetStatTypeFromLevelType(LevelStatType levelType)
    {
        // Builds the enum name by joining the two names, e.g. BestLap + Castle gives
        // "BestLapCastle". Enum.Parse throws ArgumentException if no StatType has that name.
        string level = Enum.GetName(typeof(Globals.Level), Globals.CurrentLevel);
        string type = Enum.GetName(typeof(LevelStatType), levelType);
        return (StatType)Enum.Parse(typeof(StatType), type + level);
    }

    /// <summary>
    /// Consolidates the Race Stats to the Total Stats
    /// </summary>
    public static void Consolidate()
    {
        // AddStat applies each entry's own rule, so counters add up and best times keep the
        // minimum.
        foreach (KeyValuePair<StatType, StatValue> kvp in raceStats)
        {
            AddStat(TotalStats, kvp.Key, kvp.Value.Value);
        }
        // After clearing, a second Consolidate adds nothing.
        raceStats.Clear();
        Debug.Log("Statistics Consolidated");
    }
}
