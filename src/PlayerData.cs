/*
 * Persists progress in PlayerPrefs. Each value is serialized with BinaryFormatter, Base64-encoded
 * and stored as a string under its own key. SaveAllData writes level, melon, volumes, statistics,
 * achievements and silver seeds and then flushes. LoadAllData reads the same keys and assigns only
 * those that hold data, leaving the current values otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

public class PlayerData {

	private static string KEY_CURRENT_LEVEL 	=	"MD_CURRENT_LEVEL";
	private static string KEY_PLAYER_MELON 		= 	"MD_PLAYER_MELON";
	private static string KEY_MUSIC_VOLUME 		=	"MD_MUSIC_VOLUME";
	private static string KEY_SOUND_VOLUME 		= 	"MD_SOUND_VOLUME";
	private static string KEY_STATISTICS		=	"MD_STATISTICS";
	private static string KEY_ACHIEVEMENTS		=	"MD_ACHIEVEMENTS";
	private static string KEY_SILVER_SEEDS		=	"MD_SILVER_SEEDS";
	private static string KEY_GOLDEN_SPOONS		=	"MD_GOLDEN_SPOONS";
	private static string KEY_GLOBAL_RANKS		=	"MD_GLOBAL_RANKS";
	
	public static void SaveAllData() {
		SaveData(KEY_CURRENT_LEVEL, Globals.CurrentLevel);
		SaveData(KEY_PLAYER_MELON, Globals.PlayerMelon);
		
		SaveData(KEY_MUSIC_VOLUME, Globals.MusicVolume);
		SaveData(KEY_SOUND_VOLUME, Globals.SoundVolume);
		
		SaveData(KEY_STATISTICS, Statistics.TotalStats);
		
		SaveData(KEY_ACHIEVEMENTS, Achievements.EarnedAchievements);
		
		SaveData(KEY_SILVER_SEEDS, Globals.SilverSeeds);
		
		PlayerPrefs.Save();
		
		Debug.Log("Saved Player Data");
	}
	
	public static void LoadAllData() {

		object obj = null;

		obj = LoadData(KEY_CURRENT_LEVEL);
		// Each cast must match the type saved under that key, or an InvalidCastException is
		// thrown.
		if(obj != null) Globals.CurrentLevel = (Globals.Level) obj;
		
		obj = LoadData(KEY_PLAYER_MELON);
		if(obj != null) Globals.PlayerMelon = (Globals.Melon) obj;
		
		obj = LoadData(KEY_MUSIC_VOLUME);
		// Assigning through the property also applies the volume to audio immediately.
		if(obj != null) Globals.MusicVolume = (float) obj;
		
		obj = LoadData(KEY_SOUND_VOLUME);
		if(obj != null) Globals.SoundVolume = (float) obj;
		
		obj = LoadData(KEY_STATISTICS);
		if(obj != null) Statistics.TotalStats = (Dictionary<StatType, StatValue>) obj;
		
		obj = LoadData(KEY_ACHIEVEMENTS);
		if(obj != null) Achievements.EarnedAchievements = (List<Achievement>) obj;
		
		obj = LoadData(KEY_SILVER_SEEDS);
		// Goes through the property, so a loaded count is capped at 9999.
		if(obj != null) Globals.SilverSeeds = (int) obj;
		
		Debug.Log("Loaded Player Data");
	}
	
	private static object LoadData(string KEY) {
		string raw = PlayerPrefs.GetString(KEY);

		// A missing or empty entry returns null, which tells the caller to keep its current value.
		if(!string.IsNullOrEmpty(raw)) {
			BinaryFormatter bf = new BinaryFormatter();
			System.IO.MemoryStream mem = new System.IO.MemoryStream(Convert.FromBase64String(raw));
			return bf.Deserialize(mem);
		}
		
		return null;
	}

	private static void SaveData(string KEY, object source) {
		BinaryFormatter bf = new BinaryFormatter();
        System.IO.MemoryStream mem = new System.IO.MemoryStream();
        // source and everything it references must be serializable, or Serialize throws.
        bf.Serialize(mem, source);

        PlayerPrefs.SetString(KEY, Convert.ToBase64String(mem.GetBuffer()));
	}
}
