/*
 * Draws an immediate-mode debug panel for adding statistics and achievements, switching levels,
 * and opening the achievement and leaderboard screens. Start fills the name lists from the
 * StatType and Globals.Level enums and from the achievement list, then subscribes to statistic and
 * achievement events; OnDestroy removes those handlers. Each selection grid returns an index into
 * its own list, and the buttons map that index back to an enum value or an achievement. Events and
 * button actions show a status line that clears 1.5 seconds after the latest message.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DebugScreen : MonoBehaviour 
{
	List<string> statTypes = new List<string>();
	List<string> achievementNames = new List<string>();
	List<string> levelNames = new List<string>();
	string statValue = "1";
	string debugMessage = "[debug message]";

	int selectedStatTypeIdx;
	int selectedAchievementIdx;
	int selectedLevelIdx;

	void Start()
	{
		foreach(StatType st in Enum.GetValues(typeof(StatType)))
		{
			statTypes.Add(Enum.GetName(typeof(StatType), st));
		}

		foreach(var a in Achievements.AllAchievements)
		{
			achievementNames.Add(a.Name);
		}

		foreach(Globals.Level l in Enum.GetValues(typeof(Globals.Level)))
		{
			levelNames.Add(Enum.GetName(typeof(Globals.Level), l));
		}

		Statistics.StatisticAdded += HandleStatisticAdded;
		Achievements.NewAchievementEarned += HandleNewAchievementEarned;
	}

	void OnDestroy()
	{
		Statistics.StatisticAdded -= HandleStatisticAdded;
		Achievements.NewAchievementEarned -= HandleNewAchievementEarned;
	}

	void HandleNewAchievementEarned (Achievement obj)
	{
		SetDebugMessage("Achievement Earned: " + obj.Name);
	}

	void HandleStatisticAdded (object sender, EventArgs e)
	{
		// The statistic type is read from the sender argument, so whatever raises the event must
		// pass a StatType there, or the cast throws.
		SetDebugMessage("Statistic Added: " + Enum.GetName(typeof(StatType), (StatType)sender));
	}

	void ClearDebugMessage()
	{
		debugMessage = string.Empty;
	}

	void SetDebugMessage(string message)
	{
		debugMessage = message;

		// Cancelling the pending clear first gives each new message the full 1.5 seconds, so a
		// timer left over from an earlier message cannot wipe it early.
		CancelInvoke("ClearDebugMessage");
		this.Invoke("ClearDebugMessage", 1.5f);
	}

	void OnGUI()
	{
		// general debug
		GUI.BeginGroup(new Rect(25, 150, 1000, 1000));
		
		GUILayout.BeginHorizontal("box");
		
		// statistic
		selectedStatTypeIdx = GUILayout.SelectionGrid(selectedStatTypeIdx, statTypes.ToArray(), 1, "toggle");
		
		GUILayout.BeginVertical();
		statValue = GUILayout.TextField(statValue, GUILayout.Width(50));
		if (GUILayout.Button("Add Statistic"))
		{
			StatType stat = (StatType)Enum.Parse(typeof(StatType), statTypes[selectedStatTypeIdx]);
			// int.Parse throws a FormatException if the text field holds anything other than a
			// whole number.
			Statistics.SubmitRace(stat, int.Parse(statValue));
		}
		
		if (GUILayout.Button("Consolidate"))
		{
			Statistics.Consolidate();
			SetDebugMessage("Statistics Consolidated");
		}
		GUILayout.EndVertical();
		
		GUILayout.Space(25);
		
		// achievements
		selectedAchievementIdx = GUILayout.SelectionGrid(selectedAchievementIdx, achievementNames.ToArray(), 2, "toggle");
		
		GUILayout.BeginVertical();
		if (GUILayout.Button("Add Achievement"))
		{
			Achievement achievement = null;

			// The first achievement with the selected name is used, so duplicate names resolve to
			// the earliest one in the list.
			foreach(var a in Achievements.AllAchievements)
			{
				if(a.Name == achievementNames[selectedAchievementIdx])
				{
					achievement = a;
					break;
				}
			}

			Achievements.AddEarned(achievement);
		}
		GUILayout.EndVertical();
		
		GUILayout.Space(25);
		
		// level switcher
		GUILayout.BeginVertical();
		selectedLevelIdx = GUILayout.SelectionGrid(selectedLevelIdx, levelNames.ToArray(), 1, "toggle");
		if (GUILayout.Button("Switch"))
		{
			Globals.CurrentLevel = (Globals.Level)Enum.Parse(typeof(Globals.Level), levelNames[selectedLevelIdx]);
			SetDebugMessage("Current Level: " + levelNames[selectedLevelIdx]);
		}
		GUILayout.EndVertical();
		
		GUILayout.Space(25);
		
		// google play game services
		GUILayout.BeginVertical();
		if (GUILayout.Button("Show Achievements"))
		{
			GooglePlayManager.instance.showAchievementsUI();
		}
		if (GUILayout.Button("Show Leaderboard"))
		{
			GooglePlayManager.instance.showLeaderBoardsUI();
		}
		GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();
		
		GUI.EndGroup();

		// show debug message
		GUI.Label(new Rect(50, 650, 500, 50), debugMessage);
	}
}
