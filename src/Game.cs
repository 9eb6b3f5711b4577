/*
 * Startup component. It sizes the screen from the device aspect ratio, starts social services on
 * Android and iPhone unless disabled, applies debug options, loads saved data and makes sure a
 * prefab pool exists. Player data is saved when the app quits or pauses.
 */
using UnityEngine;

public class Game : MonoBehaviour {
	
	public static string Version = "1.40";
	
	public GameObject PrefabPoolPrefab;
	public DebugOptions debug;
	
	private bool ready;

	public int MobileMaxScreenHeight = 768;
	
	private string resolution = string.Empty;
	
	
	private void Start() {		
		float aspectRatio = (float)Screen.width / (float)Screen.height;
		// The height is fixed and the width follows the aspect ratio, so a 1920x1080 screen gives
		// 1.777 × 768 = 1365.3, floored to 1365x768.
		int width = Mathf.FloorToInt(aspectRatio * (float)MobileMaxScreenHeight);
		int height = MobileMaxScreenHeight;
		
		resolution = width+"x"+height;
		Screen.SetResolution(width,height,true);
		
		// On other platforms, social features are forced off whatever the inspector says.
		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) 
			debug.DisableSocial = true;
		
		if(!debug.DisableSocial) {
			SocialManager.Init();
			
			GooglePlayConnection.instance.addEventListener("player_connected", PostSocialConnect);
			GooglePlayConnection.instance.connect();
		}
		
		// Clearing runs before loading, so the load that follows finds nothing and the defaults
		// stay.
		if(debug.ClearSavedData)
			PlayerPrefs.DeleteAll();
		
		if(!debug.NoLoad)
			PlayerData.LoadAllData();
		
		if(debug.ExtraSilverSeeds > 0)
			Globals.SilverSeeds += debug.ExtraSilverSeeds;
		
		// Only creates a pool when none exists, since PrefabPool persists across scene loads.
		if(!PrefabPool.Instance)
			Instantiate(PrefabPoolPrefab);
		
		ready = true;
	}
	
	private void PostSocialConnect() {
		Debug.Log("Social connected");
		SocialManager.UpdateGlobalRanks();
	}
	
	private void OnApplicationQuit() {
		Debug.Log("SaveData OnApplicationQuit");
		PlayerData.SaveAllData();
	}
	
	private void OnApplicationPause(bool pauseStatus) {
		// Pause events before Start finishes are ignored, so defaults are not saved over data that
		// has not been loaded yet.
		if(!ready) return;
		Debug.Log("SaveData OnApplicationPause");
		PlayerData.SaveAllData();
	}
	
	[System.Serializable]
	public class DebugOptions {
		public bool ClearSavedData;
		public bool NoLoad;
		public bool DisableSocial;
		public int ExtraSilverSeeds;
	}
}
