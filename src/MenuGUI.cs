/*
 * Switches the main menu between screens by fading the new screen in and swapping which screen
 * object is active. It tracks the active screen in CurrentScreen. A 0.5 second lock drops any
 * switch requested too soon after the last one. Choosing a level, and then a melon, ends by
 * showing the loading screen and loading the scene named after the current level.
 */
using System;
using UnityEngine;

public class MenuGUI : MonoBehaviour
{
    public GameObject CurrentScreen;
    public GameObject MainScreen;
    public GameObject SettingsScreen;
    public GameObject LevelSelectScreen;
    public GameObject MelonSelectScreen;
    public GameObject LoadingScreen;
    public GameObject AchievementsScreen;
	public GameObject DebugScreen;

    //=== private
    bool dummyLabel = true;
    string levelToLoad = string.Empty;

    /// <summary>
    /// Cleared by each switch and set again by EnableSwitch after switchDelay seconds.
    /// </summary>
    bool okayToSwitch = true;
    float switchDelay = 0.5f;


    void Start()
    {
    }

    public void StartButtonPressed()
    {
        SwitchToScreen(LevelSelectScreen);
    }

    public void SettingsButtonPressed()
    {
        SwitchToScreen(SettingsScreen);
    }

    public void AchievementsButtonPressed()
    {
        SwitchToScreen(AchievementsScreen);
    }

    public void BackToMenuButtonPressed()
    {
        SwitchToScreen(MainScreen);
    }

    public void ChooseLevelButtonPressed()
    {
        // Training always uses Oscar and skips the melon select screen.
        if(Globals.CurrentLevel == Globals.Level.Training) {
			Globals.PlayerMelon = Globals.Melon.Oscar;
			SwitchToScreen(LoadingScreen);
			// The scene load runs 0.5 seconds after the loading screen is switched to.
			Invoke("LoadLevel", 0.5f);
		}
		else {
			SwitchToScreen(MelonSelectScreen);
		}
    }

    public void BackToLevelSelectButtonPressed()
    {
        SwitchToScreen(LevelSelectScreen);
    }

    public void ChooseMelonButtonPressed()
    {
        SwitchToScreen(LoadingScreen);
        Invoke("LoadLevel", 0.5f);
    }

	public void DebugButtonPressed () {
		SwitchToScreen(DebugScreen);
	}
	
    private void LoadLevel()
    {
        // The scene name must equal the Globals.Level enum member name.
        Application.LoadLevel(Enum.GetName(typeof(Globals.Level), Globals.CurrentLevel));
    }

    /// <summary>
    /// Switch requests that arrive while the lock is held are dropped rather than queued.
    /// </summary>
    void SwitchToScreen(GameObject screen)
    {
        if (!okayToSwitch)
        {
            return;
        }
        okayToSwitch = false;
        Invoke("EnableSwitch", switchDelay);

        float transitionTime = 0.1f;

        // Go from current screen to next screen
        TweenAlpha.Begin(CurrentScreen, transitionTime, 0);

        // Make the next screen completely transparent
        TweenAlpha.Begin(screen, 0, 0);
        TweenAlpha.Begin(screen, transitionTime, 1);

        // Actually switching the screens
        CurrentScreen.SetActive(false);
        screen.SetActive(true);
        // CurrentScreen must always be the active screen, because the next switch fades and
        // deactivates it.
        CurrentScreen = screen;
    }

    /// <summary>
    /// Sets the same timed lock as SwitchToScreen, without changing screens.
    /// </summary>
    void DelayNextSwitch()
    {
        okayToSwitch = false;
        Invoke("EnableSwitch", switchDelay);
    }

    void EnableSwitch()
    {
        okayToSwitch = true;
    }

    /// <summary>
    /// While dummyLabel is true, each GUI pass draws an empty zero-size label under the control
    /// name "playerNameTextField".
    /// </summary>
    void OnGUI()
    {
        if (dummyLabel)
        {
            GUI.SetNextControlName("playerNameTextField");
            GUI.Label(new Rect(0, 0, 0, 0), string.Empty);
        }
    }
}
