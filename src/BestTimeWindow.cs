/*
 * Shows the best time stored for one statistic, along with its global rank. It refreshes whenever
 * the panel is enabled and whenever new global ranks are reported. Start subscribes to those
 * reports and OnDestroy unsubscribes.
 */
using System;
using UnityEngine;

public class BestTimeWindow : MonoBehaviour 
{
	public StatType TimeStatType;
	public UILabel TimeLabel;
	public GlobalRankEffect RankEffect;
	public UIFont TextFont;
	public UIFont NumberFont;
	public bool UseLapFormat;
	public GameObject Rank;
	
	void Start()
	{
		SocialManager.GlobalRanksUpdated += HandleGlobalRanksUpdated;
	}

	void OnDestroy()
	{
		SocialManager.GlobalRanksUpdated -= HandleGlobalRanksUpdated;
	}

	void OnEnable()
	{
		UpdateTimeAndRank();
	}

	void HandleGlobalRanksUpdated (object sender, EventArgs args)
	{
		UpdateTimeAndRank();
	}

	void UpdateTimeAndRank()
	{
		var bestTime = Statistics.GetTotal(TimeStatType);
		// A total of zero or less counts as no time set, so the label shows the placeholder in the
		// text font.
		if(bestTime > 0)
		{
			var timeSpan = TimeSpan.FromMilliseconds(bestTime);
			
			if(UseLapFormat)
			{
				// Lap format shows whole seconds and hundredths, so 83,456 ms gives "83.45". The
				// other format gives "1:23.45" for the same time.
				TimeLabel.text = string.Format("{0:#00}.{1:00}", (int)timeSpan.TotalSeconds , timeSpan.Milliseconds / 10);
			}
			else
			{
				TimeLabel.text = string.Format("{0:#0}:{1:00}.{2:00}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds / 10);
			}
			TimeLabel.font = NumberFont;
		}
		else
		{
			TimeLabel.text = "???";
			TimeLabel.font = TextFont;
		}

		RankEffect.Rank = SocialManager.GetGlobalRank(TimeStatType);
		RankEffect.RefreshEffect();
	}
}
