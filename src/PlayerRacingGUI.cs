/*
 * Drives the in-race HUD for the player. It subscribes to the race manager's initialize and
 * post-start events. On initialize it wires the on-screen buttons to the player and hooks the lap
 * and powerup events. After the start it polls the player's position every 0.2 seconds. Position
 * and lap changes give their labels a short grow-and-shrink bounce. The powerup icon follows the
 * picked-up powerup's type until that powerup expires. Training hides the position, time, lap,
 * silver seed and shop elements.
 */
using System;
using UnityEngine;

public class PlayerRacingGUI : MonoBehaviour
{
    public string BoostIcon;
    public string ShieldIcon;
    public string TNTIcon;
    public string CarrotIcon;
    public string GlueBombIcon;
    public string SeedGunIcon;
	public string SuperMelonIcon;
    public string WandFireIcon;
    public string WandLightningIcon;
    public string WandEarthIcon;

    public Button LeftButton;
    public Button RightButton;
    public Button StopButton;
    public Button PowerupButton;
    public UISprite PowerupIcon;
    public GameObject LapNumWord;
    public UILabel LapNumLabel;
    public UISprite PosNum;
    public string[] PosNumSprites;
	public GameObject SilverSeed;
	public PowerupUsage PowerupUsage;

	public GameObject ShopButton;
	
	public PlayerRaceTime PlayerTime;
	
	public GearIcon[] GearIcons;
	
    private MelonRacer playerRacer;
    private Player player;
    float positionRefreshFrequency = 0.20f;
    Vector3 posNormal;
    Vector3 lapNumNormal;
    Vector3 bounceBig = new Vector3(1.1f, 1.1f, 1.1f);
    Vector3 bounceVeryBig = new Vector3(1.5f, 1.5f, 1.5f);
    /// <summary>
    /// Starts at -1 so the first position update always sets the sprite.
    /// </summary>
    int oldPosIndex = -1;

    //===
    public void Start()
    {
        RaceManager.Instance.RaceInitialized += new EventHandler(HandleRaceManagerRaceInitialized);
        RaceManager.Instance.PostRaceStarted += new EventHandler(HandleRaceManagerPostRaceStarted);

        if (Globals.CurrentLevel == Globals.Level.Training)
        {
            PosNum.gameObject.SetActive(false);
            PlayerTime.gameObject.SetActive(false);
            LapNumWord.gameObject.SetActive(false);
            LapNumLabel.gameObject.SetActive(false);
			SilverSeed.SetActive(false);
			ShopButton.SetActive(false);
        }


        // The normal scales are stored here and used as the base for every bounce and shrink.
        posNormal = PosNum.transform.localScale;
        lapNumNormal = LapNumLabel.transform.localScale;

        ShowHideButtonControls();
    }

    //===
    void OnEnable()
    {
        if (Globals.State == Globals.RaceState.Started)
        {
            ShowHideButtonControls();
        }
    }
    void OnDestroy()
    {
        RaceManager.Instance.RaceInitialized -= new EventHandler(HandleRaceManagerRaceInitialized);
        RaceManager.Instance.PostRaceStarted -= new EventHandler(HandleRaceManagerPostRaceStarted);
    }
    /// <summary>
    /// Runs on race initialization: it takes the player's racer and hands it the GUI buttons for
    /// input.
    /// </summary>
    void HandleRaceManagerRaceInitialized(object sender, EventArgs e)
    {
        playerRacer = RaceManager.Instance.PlayerRacer;
        playerRacer.LapCompleted += new EventHandler(PlayerLapCompleted);
        playerRacer.PowerupPickedUp += new EventHandler(PlayerPowerupPickedUp);
        player = playerRacer.GetComponent<Player>();
        player.RightButton = RightButton;
        player.LeftButton = LeftButton;
        player.StopButton = StopButton;
        player.PowerupButton = PowerupButton;
		
		PowerupUsage.Init();
        PowerupIcon.gameObject.SetActive(false);

		foreach (GearIcon gear in GearIcons) {
			gear.Init();
		}
    }
    void HandleRaceManagerPostRaceStarted(object sender, EventArgs e)
    {
        PlayerTime.Melon = playerRacer;
        // Position polling starts only after the race begins and repeats every
        // positionRefreshFrequency seconds.
        InvokeRepeating("UpdatePositionUI", 0.0f, positionRefreshFrequency);
        ShowHideButtonControls();
        LapNumLabel.text = RaceManager.Instance.PlayerRacer.CurrentLap.ToString();
    }

    public void ShowHideButtonControls()
    {
        // Left and right buttons appear only on mobile without the accelerometer, while the stop
        // button appears on any mobile device.
        bool isMobile = Globals.IsMobile;
        bool isMobileAndNotAccelerometer = Globals.IsMobile && !Globals.UseAccelerometer;

        LeftButton.gameObject.SetActive(isMobileAndNotAccelerometer);
        RightButton.gameObject.SetActive(isMobileAndNotAccelerometer);

        StopButton.gameObject.SetActive(isMobile);
    }

    void PlayerPowerupPickedUp(object sender, EventArgs e)
    {
        PowerupIcon.gameObject.SetActive(true);
        // An unmatched type keeps the previous sprite name.
        Powerup powerup = playerRacer.CurrentPowerup;

        if (powerup is Boost)
        {
            PowerupIcon.spriteName = BoostIcon;
        }
        else if (powerup is Shield)
        {
			PowerupIcon.spriteName = ShieldIcon;
		}
        else if (powerup is TNT)
        {
			PowerupIcon.spriteName = TNTIcon;
		}
        else if (powerup is CarrotMissile)
        {
            PowerupIcon.spriteName = CarrotIcon;
		}
        else if (powerup is GlueBomb)
        {
            PowerupIcon.spriteName = GlueBombIcon;
        }
        else if (powerup is GatlingSeedGun)
		{
			PowerupIcon.spriteName = SeedGunIcon;
		}
		else if (powerup is SuperMelon)
		{
			PowerupIcon.spriteName = SuperMelonIcon;
		}
        else if(powerup is MagicWand)
        {
            MagicWand wand = powerup as MagicWand;
            if (wand.myWandType == MagicWand.WandType.Earth)
            {
                PowerupIcon.spriteName = WandEarthIcon;
            }
            else if (wand.myWandType == MagicWand.WandType.Fire)
            {
                PowerupIcon.spriteName = WandFireIcon;
            }
            else if (wand.myWandType == MagicWand.WandType.Lightning)
            {
                PowerupIcon.spriteName = WandLightningIcon;
            }
        }
        // A handler is added to each picked-up powerup and removed again in PlayerPowerupExpired.
        powerup.Expired += new EventHandler(PlayerPowerupExpired);
    }

    void PlayerPowerupExpired(object sender, EventArgs e)
    {
        PowerupIcon.spriteName = null;
        PowerupIcon.gameObject.SetActive(false);
        (sender as Powerup).Expired -= PlayerPowerupExpired;
    }

    void PlayerLapCompleted(object sender, EventArgs e)
    {
        int lap = RaceManager.Instance.PlayerRacer.CurrentLap;

        // Laps at 0 or above NumberOfLaps leave the label unchanged.
        if (lap > 0 && lap <= RaceManager.Instance.NumberOfLaps)
        {
            LapNumLabel.text = lap.ToString();
            // The label grows to 1.5 times its normal scale in 0.15 seconds, then
            // LapNumBounceShrink brings it back over another 0.15 seconds.
            TweenScale.Begin(LapNumLabel.gameObject, 0.15f, Vector3.Scale(lapNumNormal, bounceVeryBig));
            Invoke("LapNumBounceShrink", 0.15f);
        }
    }
    void UpdatePositionUI()
    {
        // Nothing is shown until the racer is set and the race state is no longer the enum's
        // default value.
        if(playerRacer != null && Globals.State != default(Globals.RaceState))
        {
            int posIdx;
            if (Globals.State == Globals.RaceState.Finished)
            {
                // After the finish the recorded place is used. Before that, the player's index in
                // RaceManager.Instance.Racers counts as its place, for example index 2 showing
                // PosNumSprites[2].
                posIdx = playerRacer.FinishedPlace;
            }
            else
            {
                posIdx = RaceManager.Instance.Racers.IndexOf(playerRacer);
            }
            // The sprite is set and bounced only when the place changes, so repeated polls with
            // the same place cause no animation.
            if (oldPosIndex != posIdx)
            {
                oldPosIndex = posIdx;
                PosNum.spriteName = PosNumSprites[posIdx];
                TweenScale.Begin(PosNum.gameObject, 0.15f, Vector3.Scale(posNormal, bounceBig));
                Invoke("PosBounceShrink", 0.15f);
            }
        }
    }
    void PosBounceShrink()
    {
        TweenScale.Begin(PosNum.gameObject, 0.15f, posNormal);
    }
    void LapNumBounceShrink()
    {
        TweenScale.Begin(LapNumLabel.gameObject, 0.15f, lapNumNormal);
    }
}
