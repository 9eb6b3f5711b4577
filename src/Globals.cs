/*
 * Static game-wide settings and state: chosen melon, level, race state, input and audio settings,
 * and the silver seed count. The volume setters apply their values to audio at once, and the seed
 * setter caps the count at 9999. PlayerData saves and restores most of these.
 */
using UnityEngine;

public static class Globals {
	
	public static RaceState State;
	
	public static Melon PlayerMelon = Melon.Oscar;
	public static Level CurrentLevel = Level.Training;
	
	public static bool UseAccelerometer = true;
	public static float SteeringSensitivity = 0.75f;
	
	private static float musicVolume = 0.2f;
	public static float MusicVolume {
		get {
			return musicVolume;
		}
		set {
			musicVolume = value;
			// Looks up "Music" on every set; if it is missing, only the stored value changes and
			// Music applies it on Awake.
			GameObject music = GameObject.Find("Music");
			
			if(music != null)
				music.audio.volume = musicVolume;
		}
	}
	
	private static float soundVolume = 1f;
	public static float SoundVolume {
		get {
			return soundVolume;
		}
		set {
			soundVolume = value;
			// AudioListener.volume is the master volume, so this scales all sound, music included.
			AudioListener.volume = soundVolume;
		}
	}
	
	public static bool IsMobile {
		get {
			return 
				Application.platform == RuntimePlatform.Android ||
				
				Application.platform == RuntimePlatform.IPhonePlayer ||
				
				Application.platform == RuntimePlatform.WP8Player;
		}
	}
	
	public enum RaceState {
		Init,
		Started,
		Finished
	}
	
	/// <summary>
	/// These are Unity layer numbers, compared against gameObject.layer.
	/// </summary>
	public enum Layer {
		Ground = 8,
		Obstacle = 10,
		Melon = 12
	}
	
	[System.Serializable]
	public enum Melon {
		Oscar = 1,
		Gary = 2,
		Melonie = 3,
		Spike = 4
	}
	
	[System.Serializable]
	public enum Level {
		Training = 1,
		Farm = 2,
		City = 3,
		Castle = 4
	}
	
	private static int silverSeeds = 25;
	public static int SilverSeeds {
		get {
			return silverSeeds;
		}
		set {
			silverSeeds = value;
			
			// Values above 9999 are stored as 9999, so 9990 plus 20 gives 9999.
			if(silverSeeds > 9999)
				silverSeeds = 9999;
		}
	}
}
