using System;
using UnityEngine;

/// <summary>
/// Script on the race GUI that fills a circle with the remaining energy of the player's current continuous powerup.
/// </summary>
public class PowerupUsage : MonoBehaviour {

    public UISprite circle;

    MelonRacer player;
    ContinuousPowerup powerup;
    float updateInterval = 0.01F;

    public void Init()
    {
        Reset();

        player = RaceManager.Instance.PlayerRacer;
        player.PowerupPickedUp += new EventHandler(PlayerPowerupPickedUp);
   }
    
    //needed to create new events when a new powerup is picked up.
     void PlayerPowerupPickedUp(object sender, EventArgs e)
    {
             // Only continuous powerups drive the circle; other powerups leave it empty.
             if (player.CurrentPowerup is ContinuousPowerup)
             {
                 // A 0.01 s interval runs about once per frame.
                 InvokeRepeating("UpdateCircle", 0.0f, updateInterval);
                 player.CurrentPowerup.Expired += new EventHandler(PlayerCurrentPowerupExpired);
                 powerup = player.CurrentPowerup as ContinuousPowerup;
             }
    }

     void PlayerCurrentPowerupExpired(object sender, EventArgs e)
     {
         Reset();
         (sender as Powerup).Expired -= PlayerCurrentPowerupExpired;
     }

    // stops the updates and empties the circle
     void Reset()
     {   
         // Stops the repeating update. The powerup field is left as it was.
         CancelInvoke("UpdateCircle");
         circle.fillAmount = 0f;
     }

    //alows the loading image to fill in
     void UpdateCircle()
    {
        if (powerup == null)
            return;
        // For example, 30 of 120 energy fills a quarter of the circle.
        float ratio = powerup.Energy / powerup.MaxEnergy;
        circle.fillAmount = ratio;
    }
 }
