/*
 * Shows earned achievements in three galleries, one per tier, with only the selected tier's
 * gallery active. Awake fills each gallery with either the achievement's icon or a locked icon,
 * and hooks a sound to thumbnail changes. Update watches the active gallery's selected thumbnail,
 * and when it differs from lastIndex, it shows that achievement's name and requirement. The tier
 * checkbox handlers set selectedTier, reset lastIndex so the labels refresh, and reactivate the
 * matching gallery and label styles.
 */
using UnityEngine;
using System.Collections.Generic;

public class EarnedAchievementsScreen : MonoBehaviour 
{
	// properties
	public UniflowGallery Tier1Gallery;
	public UniflowGallery Tier2Gallery;
	public UniflowGallery Tier3Gallery;

	public UICheckbox Tier1Option;
	public UICheckbox Tier2Option;
	public UICheckbox Tier3Option;

	public UILabel Tier1OptionLabel;
	public UILabel Tier2OptionLabel;
	public UILabel Tier3OptionLabel;

	public UIFont SelectedFont;
	public UIFont UnselectedFont;

	public UILabel NameLabel;
	public UILabel RequirementLabel;

	public AudioClip SwitchSound;

	[System.Serializable]
	public class DebugOptions
	{
		public bool ShowAllUnlocked;
	}
	public DebugOptions debug;

	// vars
	private int lastIndex = -1;
	/// <summary>
	/// Starts at tier 1, and only Tier1Changed, Tier2Changed and Tier3Changed change it.
	/// </summary>
	private int selectedTier = 1;

	void Awake()
	{
		InitGallery(Tier1Gallery, Achievements.Tier1Achievements);
		InitGallery(Tier2Gallery, Achievements.Tier2Achievements);
		InitGallery(Tier3Gallery, Achievements.Tier3Achievements);
	}

	void OnEnable()
	{
		RefreshTiers();
	}

	void InitGallery(UniflowGallery gallery, List<Achievement> achievements)
	{
		var icons = new List<Texture2D>();
		foreach(var a in achievements)
		{
			// if the user has earned the achievement, or if the debug value is on
			if(Achievements.HasEarned(a) || debug.ShowAllUnlocked)
			{
				// Icons are added in the same order as the achievement list, so a thumbnail index
				// in Update maps to the matching achievement.
				icons.Add(Resources.Load("Textures/Achievements/" + a.Id) as Texture2D);
			}
			// else add a locked icon
			else
			{
				icons.Add(Resources.Load("Textures/Achievements/locked") as Texture2D);
			}
		}
		gallery.photoList = icons;
		// Galleries are filled only here in Awake, and OnEnable merely switches which tier is
		// shown.
		gallery.onSelectedThumbnailUpdateHandler += HandleOnSelectedThumbnailUpdate;
	}

	void HandleOnSelectedThumbnailUpdate (UniflowGallery gallery, UniflowThumbnail thumbnailPrevious, UniflowThumbnail thumbnailSelected)
	{
		audio.PlayOneShot(SwitchSound, 0.5f);
	}

	void OnDisable()
	{
		// All galleries are hidden on disable, and RefreshTiers in OnEnable reactivates only the
		// selected one.
		Tier1Gallery.gameObject.SetActive(false);
		Tier2Gallery.gameObject.SetActive(false);
		Tier3Gallery.gameObject.SetActive(false);
	}

	void Update()
	{
		// check for achievement change
		if(GetCurrentGallery().selectedThumbnail != lastIndex)
		{
			var achievements = GetCurrentAchievements ();
			// The selected thumbnail indexes the tier's achievement list directly, which relies on
			// the gallery holding one icon per achievement.
			var achievement = achievements[GetCurrentGallery().selectedThumbnail];

			NameLabel.text = achievement.Name;
			RequirementLabel.text = achievement.Requirement;

			lastIndex = GetCurrentGallery().selectedThumbnail;
		}
	}

	UniflowGallery GetCurrentGallery()
	{ 
		if(selectedTier == 1) 
			return Tier1Gallery;
		if(selectedTier == 2)
			return Tier2Gallery;
		if(selectedTier == 3)
			return Tier3Gallery;

		// selectedTier is only ever 1 to 3, so null is not reached.
		return null;
	}

	List<Achievement> GetCurrentAchievements()
	{
		if(selectedTier == 1)
			return Achievements.Tier1Achievements;
		if(selectedTier == 2)
			return Achievements.Tier2Achievements;
		if(selectedTier == 3)
			return Achievements.Tier3Achievements;

		return null;
	}

	void RefreshTiers()
	{
		Tier1Gallery.gameObject.SetActive(selectedTier == 1);
		Tier2Gallery.gameObject.SetActive(selectedTier == 2);
		Tier3Gallery.gameObject.SetActive(selectedTier == 3);

		RefreshOptionLabel(Tier1OptionLabel, selectedTier == 1);
		RefreshOptionLabel(Tier2OptionLabel, selectedTier == 2);
		RefreshOptionLabel(Tier3OptionLabel, selectedTier == 3);
	}

	void RefreshOptionLabel(UILabel label, bool selected)
	{
		if(selected)
		{
			label.font = SelectedFont;
			label.color = Color.white;
		}
		else
		{
			label.font = UnselectedFont;
			label.color = Color.gray;
		}
	}

	public void Tier1Changed(bool isChecked)
	{
		// Calls with false are ignored, so only the newly checked tier changes the state.
		if(isChecked)
		{
			selectedTier = 1;
			lastIndex = -1; // refresh post tier
			RefreshTiers();
		}
	}

	public void Tier2Changed(bool isChecked)
	{
		if(isChecked)
		{
			selectedTier = 2;
			lastIndex = -1; // refresh post tier
			RefreshTiers();
		}
	}

	public void Tier3Changed(bool isChecked)
	{
		if(isChecked)
		{
			selectedTier = 3;
			lastIndex = -1; // refresh post tier
			RefreshTiers();
		}
	}
}
