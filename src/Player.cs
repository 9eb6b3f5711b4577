using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script attached to only the player character. Needs a separate script from MelonRacer.cs in order
/// to listen for and process input from button presses on the Seedling Slumper.
/// </summary>
public class Player : WaypointFollower
{
	public bool HasControl;

	public Button RightButton;
	public Button LeftButton;
	public Button StopButton;
	public Button PowerupButton;

	CameraControl cameraControl;
	
	private bool usingPowerup;
	private bool powerupButtonDownLastFrame;

	public delegate void GearHandler(Gear gear);
	public event GearHandler GearEquipped;
	public event GearHandler GearExpired;

	/// <summary>
	/// The 3 gear slots, mapped to an enumerator - GearType.
	/// </summary>
	public Dictionary<GearType, Gear> GearSlots = new Dictionary<GearType, Gear>
	{
		{GearType.Offensive, null},
		{GearType.Defensive, null},
		{GearType.Special, null}
	};

	public Vector3 steerPoint;
	
	bool isSteering = false;
	float turnDirection;
	
	// Use this for initialization
	void Start()
	{
		// Base setup must run before myMelon is used below.
		base.Start();
		
		gameObject.tag = "Player";			

		//melon events
		myMelon.RespawnNeeded += new System.EventHandler(MyMelon_RespawnNeeded);
		myMelon.PowerupPickedUp += new System.EventHandler(MyMelon_PowerupPickedUp);

		cameraControl = FindObjectOfType<CameraControl>();
		seekClosestChecker = false;
	}
	
	// Update is called once per frame
	void Update()
	{
		base.Update();

		if (myMelon.CanControl && Globals.State != Globals.RaceState.Init)
		{
			HandleMovement();
		}
	}

	private void HandleMovement()
	{
		if (Globals.State == Globals.RaceState.Started && HasControl)
		{
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
			{
				//handle powerups
				if (PowerupButton.Touching && !powerupButtonDownLastFrame)
				{
					// The powerup button toggles on the press edge, and the powerup is activated
					// every frame while the toggle is on.
					usingPowerup = !usingPowerup;
				}
				
				if (usingPowerup)
				{
					myMelon.ActivatePowerup();
				}

				if (Globals.UseAccelerometer)
				{
					Vector3 accelValue = Vector3.zero;

					accelValue.y = -Input.acceleration.y; 
					accelValue.x = Input.acceleration.x; //magically, all we have to do is set this to the x value of the accelerometer for it to somehow work.

					// Normalizes only when the combined tilt exceeds 1, so small tilts keep their
					// size.
					if (accelValue.sqrMagnitude > 1)
						accelValue.Normalize();

					// With unit tilt the turn is 25 times the sensitivity before the clamp to plus
					// or minus 7.
					turnDirection = accelValue.x * Globals.SteeringSensitivity * 25;
				}
				else
				{
					//handle racer movement - turning
					if (LeftButton.Touching)
					{
						turnDirection -= 20f * Time.deltaTime;
					}
					else if (RightButton.Touching)
					{
						turnDirection += 20f * Time.deltaTime;
					}
				}

				//handle racer movement - stopping
				if (StopButton.Touching)
				{
					if (myMelon.Forward > 0)
					{
						// Holding stop lowers Forward by 0.1 per frame until it is 0 or slightly
						// below, which stops forward drive.
						myMelon.Forward -= 0.1f;
					}
				}
				else
				{
					myMelon.Forward = 1;
				}
				
				powerupButtonDownLastFrame = PowerupButton.Touching;
			}
			else
			{
				//reset forward
				myMelon.Forward = 1;
				
				//handle movement - stopping
				if (Input.GetKey(KeyCode.Space))
				{
					myMelon.Forward = 0;
				}
				
				//handle racer movement - turning
				if (Input.GetKey(KeyCode.LeftArrow))
				{
					turnDirection -= 20f * Time.deltaTime;
				}
				else if (Input.GetKey(KeyCode.RightArrow))
				{
					turnDirection += 20f * Time.deltaTime;
				}
				
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					myMelon.ActivatePowerup();
				}
			}

			// Turn steps add 20 per second, so reaching the clamp from 0 takes 0.35 seconds.
			turnDirection = Mathf.Clamp(turnDirection, -7, 7);

			steerPoint = cameraControl.wantedLookPosition +
				cameraControl.transform.forward * 7 +
					cameraControl.transform.right * turnDirection;

			// Matching the next waypoint's height keeps steering level.
			steerPoint = new Vector3(steerPoint.x, myMelon.NextWaypoint.transform.position.y, steerPoint.z);

			var steerDirection = 
				steerPoint - myMelon.transform.position;
				

			// LookRotation needs a non-zero direction.
			if (steerDirection != Vector3.zero)
			{
				var targetRotation = Quaternion.LookRotation(
					steerDirection, cameraControl.transform.up);
				
				transform.rotation =  Quaternion.Slerp(
					myMelon.transform.rotation,
						targetRotation, Time.deltaTime * rotationDampening);
			}
		}
	}
	#region melon events
	void MyMelon_PowerupPickedUp(object sender, System.EventArgs e)
	{
		// Subscribed per powerup and removed on expiry, so each powerup holds one handler at a
		// time.
		myMelon.CurrentPowerup.Expired += new System.EventHandler(MyMelon_CurrentPowerupExpired);
	}

	void MyMelon_CurrentPowerupExpired(object sender, System.EventArgs e)
	{
		usingPowerup = false; //the power up button becomes unchecked autmatically since it's in limbo
		// Marked as pressed last frame, so a held button does not toggle again right away.
		powerupButtonDownLastFrame = true;

		(sender as Powerup).Expired -= new System.EventHandler(MyMelon_CurrentPowerupExpired);
    }

	void MyMelon_RespawnNeeded(object sender, System.EventArgs e)
	{
		usingPowerup = false; //the power up button becomes unchecked autmatically because the player is respawning
		powerupButtonDownLastFrame = true;
	}
	#endregion
	
	#region gears - equip/expire
	/// <summary>
	/// The melon equips the gear into its slot and notifies listeners.
	/// </summary>
	/// <param name="gear">Gear.</param>
	public void EquipGear(Gear gear)
	{
		GearSlots[gear.Type] = gear;
		RaiseGearEquipped(gear);
	}

	public void ExpireGear(Gear gear)
	{
		GearSlots[gear.Type] = null;
		RaiseGearExpired(gear);
	}

	public void ExpireAllGear()
	{
		// Copied first because Expire may call ExpireGear, which changes GearSlots while it is
		// being looped over.
		List<Gear> gears = new List<Gear>(GearSlots.Values);
		foreach (Gear gear in gears)
		{
			if (gear != null)
			{
				gear.Expire();
			}
		}
	}
	#endregion
	
	public bool HasAvailableGearSlot(GearType type)
	{
		// Throws if type is not one of the three preset keys.
		return GearSlots[type] == null;
	}

	private void RaiseGearEquipped(Gear gear)
	{
		GearHandler handle = GearEquipped;
		if (handle != null)
		{
			handle(gear);
		}
	}

	private void RaiseGearExpired(Gear gear)
	{
		GearHandler handle = GearExpired;
		if (handle != null)
		{
			handle(gear);
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawSphere(steerPoint, 1.0f);
	}
}
