/*
 * Shows newly earned achievements one at a time. Once Init subscribes to
 * Achievements.NewAchievementEarned, achievements are queued as they arrive. Each enable, or each
 * accepted confirm press, dequeues and shows the next one with its name, requirement, icon and
 * sound. When the queue is empty, the screen asks its parents to hide it. Presses are only
 * accepted 0.5 seconds after each achievement is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewAchievementsScreen : MonoBehaviour
{
    public UILabel AchievementName;
    public UILabel AchievementRequirement;
    public UITexture AchievementTexture;
	public UISprite Highlight;
	public AudioClip Sound;

    /// <summary>
    /// Queue order means achievements are shown in the order they were earned.
    /// </summary>
    Queue<Achievement> newAchievements = new Queue<Achievement>();
    float okayDelay = 0.5f;
    float okayTime = 0;
    bool okayToConfirm = false;

    //===
    public void Init()
    {
        // Nothing is queued until Init is called. The handler is removed again in OnDestroy.
        Achievements.NewAchievementEarned += HandleNewAchievementEarned;
    }

    void OnDestroy()
    {
        Achievements.NewAchievementEarned -= HandleNewAchievementEarned;
    }

    void OnEnable()
    {
        CheckNextAchievement();
    }

    void OnDisable()
    {
        okayToConfirm = false;
    }

    void Update()
    {
        // Uses real time since startup, so the confirm delay still runs out while the game's time
        // scale is paused.
        if (!okayToConfirm && okayTime < Time.realtimeSinceStartup)
        {
            okayToConfirm = true;
        }
    }

    public void HandleNewAchievementEarned(Achievement achievement)
    {
        newAchievements.Enqueue(achievement);
    }

    public bool HasNewAchievements()
    {
        return newAchievements.Count > 0;
    }

    public void ConfirmButtonPressed()
    {
        if (okayToConfirm)
        {
            CheckNextAchievement();
        }
    }

    public void CheckNextAchievement()
    {
        if (newAchievements.Count == 0)
        {
            // Parents need a HideNewAchievementsScreen handler to close the screen.
            SendMessageUpwards("HideNewAchievementsScreen");
        }
        else
        {
            ShowNextAchievement();
            okayTime = Time.realtimeSinceStartup + okayDelay;
            okayToConfirm = false;
        }
    }

    private void ShowNextAchievement()
    {
        Achievement achievement = newAchievements.Dequeue();
        AchievementName.text = achievement.Name;
        AchievementRequirement.text = achievement.Requirement;
		
		// The highlight width is 51 units per character of the name. For example, a 10-character
		// name gives 510.
		Highlight.gameObject.transform.localScale = new Vector3(achievement.Name.Length * 51, 
			Highlight.gameObject.transform.localScale.y, Highlight.gameObject.transform.localScale.z);
		
        // Loads the icon from Resources at Textures/Achievements/ followed by the achievement Id.
        AchievementTexture.mainTexture = (Texture2D)Resources.Load("Textures/Achievements/" + achievement.Id);
		
        GrowTexture();
        Level.PlaySound(Sound);
    }

    private void GrowTexture()
    {
        Vector3 normalScale = AchievementTexture.gameObject.transform.localScale;
        // The icon starts at two thirds of its current scale and grows back to it over 0.15
        // seconds.
        TweenScale.Begin(AchievementTexture.gameObject, 0.0f, normalScale / 1.5f);
        TweenScale.Begin(AchievementTexture.gameObject, 0.15f, normalScale);
    }
}
