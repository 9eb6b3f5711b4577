using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script attached to every racer character. Includes code for movement, taking damage, respawning, picking up powerup, etc.
/// </summary>
public class MelonRacer : Damageable, IComparable
{
	/// <summary>
	/// Height in local units that MyMesh is tweened up to while any floater is active; Unfloat
	/// tweens it back to zero.
	/// </summary>
	private const float floatHeight = 1.5f;
	/// <summary>
	/// Seconds of respawn protection after a non-quiet respawn; the shield blink is cancelled when
	/// it runs out.
	/// </summary>
	private const float respawnProtectionDuration = 3f;
	
	//public events
	public event EventHandler<WaypointReachedEventArgs> WaypointReached;
	public event EventHandler LapCompleted;
	public event EventHandler RespawnNeeded;
	public event EventHandler Respawned;
	public event EventHandler PowerupPickedUp;

	/// <summary>
	/// Compares the waypoint count of this melon versus another melon.
	/// </summary>
	/// <returns>-1 if this melon is ahead of the other melon, 1 if this melon is behind the other melon, 0 if this melon and the other melon are even.</returns>
	int IComparable.CompareTo(object obj)
	{
		//if they're the same object in memory, they're clearly even.
		if (obj == this)
		{
			return 0;
		}

		// A null or non-MelonRacer argument is ranked as even with this melon rather than
		// throwing.
		MelonRacer otherMelon = obj as MelonRacer;
		//in case obj is not a MelonRacer, declare them as even.
		if (otherMelon == null)
		{
			return 0;
		}

		//if this melon finished and the other didn't, this melon is ahead
		if (HasFinished && !otherMelon.HasFinished)
		{
			return -1;
		}
		//if this melon didn't finish and the other did, this melon is behind
		else if (!HasFinished && otherMelon.HasFinished)
		{
			return 1;
		}
		//if both finished, check who finished first
		else if (HasFinished && otherMelon.HasFinished)
		{
			// Finishing places are unique per racer, so equal places fall through to 1 only when
			// comparing two different finished melons with the same place.
			if (FinishedPlace < otherMelon.FinishedPlace)
			{
				return -1;
			}
			return 1;
		}

		//determine who's further along the race track
		if (otherMelon.CurrentLap > CurrentLap)
		{
			return 1;
		}
		else if (otherMelon.CurrentLap < CurrentLap)
		{
			return -1;
		}
		else
		{
			// The finish line, waypoint 0, is the last one each lap.
			int next = NextWaypoint.Number == 0 ? Level.NumOfWaypoints : NextWaypoint.Number;
			int otherNext = otherMelon.NextWaypoint.Number == 0 ? Level.NumOfWaypoints : otherMelon.NextWaypoint.Number;
			if (otherNext > next)
			{
				return 1;
			}
			//use NextWaypoint and not LastWaypoint because otherwise we would be unable
			//to catch a melon that crashed at the end of a lap, as a crash would set its LastWaypoint
			//back to the beginning of that lap
			else if (otherNext < next)
			{
				return -1;
			}
			else
			{
				//determine how close each melon is to its next waypoint
				//the melon closer to its next waypoint is considered further along the track
				float otherDistanceToNextWaypoint = otherMelon.NextWaypoint.ClosestDistance(otherMelon.transform.position);
				// Both distances are measured to each melon's own next waypoint, which is the same
				// waypoint here because lap and waypoint number are equal.
				float thisDistanceToNextWaypoint = NextWaypoint.ClosestDistance(transform.position);
				
				if (otherDistanceToNextWaypoint < thisDistanceToNextWaypoint)
				{
					return 1;
				}
				else if (otherDistanceToNextWaypoint > thisDistanceToNextWaypoint)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
		}
	}

	/// <summary>
	/// Carries the waypoint that was just reached to WaypointReached subscribers.
	/// </summary>
	public class WaypointReachedEventArgs : EventArgs
	{
		public Waypoint WaypointReached; //the waypoint the melon just reached

		public WaypointReachedEventArgs(Waypoint w)
		{
			WaypointReached = w;
		}
	}

	//public attributes
	public Globals.Melon Melon;
	public bool DebugSlow = false;

	[HideInInspector]
	public Waypoint NextWaypoint; //the waypoint the melon has to reach next
	[HideInInspector]
	public Waypoint LastWaypoint; //the waypoint the melon just reached
	[HideInInspector]
	public int CurrentLap;
	[HideInInspector]
	public int FinishedPlace = -1; //-1 if the melon has not finished; 0 if first; 1 for second, etc.
	[HideInInspector]
	public float LastLapTime;
	[HideInInspector]
	public CharacterMotor Motor;
	[HideInInspector]
	public CharacterController Controller;

	public bool CanControl = true;
	public float RespawnTime = 1f;
	[HideInInspector]
	public float Forward;
	[HideInInspector]
	public float Turn;
	[HideInInspector]
	public float MaxTurn; //maximum turn speed
	[HideInInspector]
	public bool Jump;
	[HideInInspector]
	public bool IsRespawining = false;
	public AudioClip RespawnSound;
	public List<AudioClip> RollingSounds = new List<AudioClip>();
	public AudioClip[] HappySounds;
	public AudioClip[] SadSounds;
	public AudioClip[] NaughtySounds;
	public AudioClip RaceWinSound;
	public AudioClip RaceLoseSound;
	public ChunksControl ChunksControl;
	public GameObject MyMesh;
	public GameObject MyBody;
	public GameObject MyFace;
	public GameObject MyRespawnProtection;

	/// <summary>
	/// Cap for currentSilverSeedValue, overwritten from the character stats in Init and raised by 3
	/// for bots.
	/// </summary>
	public int MaxSilverSeedValue = 5;
	/// <summary>
	/// Multiplies speed, acceleration and turn slerp rate each frame; 1 leaves them unchanged.
	/// </summary>
	public float TimeDilation = 1f;
	/// <summary>
	/// Damage dealt per hit on an Obstacle-layer object, applied at most once per second.
	/// </summary>
	public int ObstacleCollisionDamage = 100;

	//public variables (runtime)
	[HideInInspector]
	public Powerup CurrentPowerup;
	[HideInInspector]
	public float SpeedBoost;
	[HideInInspector]
	public float RampSpeedBoost;
	[HideInInspector]
	public float RampAccelerationBoost;
	[HideInInspector]
	public float PowerupSpeedBoost;
	[HideInInspector]
	public float PowerupAccelerationBoost;
	[HideInInspector]
	public float CheatSpeedBoost;
	[HideInInspector]
	public float CheatAccelerationBoost;
	[HideInInspector]
	public float GearSpeedBoost;
	[HideInInspector]
	public float GearAccelerationBoost;
	[HideInInspector]
	public bool IsFloating;

	//private attributes
	private float originalMaxSpeed;
	private float originalAcceleration;
	private AudioSource rollingAudio;
	private float lastTime;
	private Vector3 directionVector = new Vector3();
	private Quaternion newRot = Quaternion.identity;
	
	/// <summary>
	/// Only one glue area slows the melon at a time; others are ignored until this one is removed.
	/// </summary>
	private GlueAreaEffect goopedBy;
	
	/// <summary>
	/// Seconds spent grounded, nearly stopped and still pressing forward; passing 0.5 triggers
	/// Explode.
	/// </summary>
	private float stillTime = 0f;
	private List<Vector3> crashPoints = new List<Vector3>();
	private bool isExploding = false;
	private bool takeObstacleDamage = true;

	/// <summary>
	/// Each source that floats or shields is tracked so the effect ends only when the last source
	/// releases it.
	/// </summary>
	private List<MonoBehaviour> floaters = new List<MonoBehaviour>();
	private List<MonoBehaviour> shielders = new List<MonoBehaviour>();
	/// <summary>
	/// Seeds dropped on the next explosion; grows by 1 every 2 seconds up to MaxSilverSeedValue and
	/// resets to 0 when dropped.
	/// </summary>
	private int currentSilverSeedValue = 0;
	private float nextCharacterSoundTime = 0;
	
	private System.Random random;
		
	public bool HasPowerup
	{
		get
		{
			return CurrentPowerup != null;
		}
	}

	public bool HasFinished
	{
		get
		{
			return FinishedPlace != -1;
		}
	}

	/// <summary>
	/// Determines the number of waypoints reached, across all laps.
	/// </summary>
	public int NumOfWaypointsReached
	{
		get
		{
			// Laps are counted from 1, so on lap 1 only the waypoint number counts; e.g. 10
			// waypoints, lap 3, next waypoint 4 gives 10*2+4 = 24.
			return Level.NumOfWaypoints * (CurrentLap - 1) + NextWaypoint.Number;
		}
	}

	void Start()
	{
		lastTime = Time.time;		
		random = new System.Random();

		PauseManager.Instance.RegisterPauseable(this);
		PauseManager.Instance.RegisterPauseable(Controller);
		PauseManager.Instance.RegisterPauseable(Motor);

		//mutant rolling noise assignment hack; i know the racer must have two audio sources:
		//one for the horn and one for rolling. the second one is the rolling audio.
		AudioSource[] audioSources = GetComponents<AudioSource>();
		// Requires at least two AudioSource components on the object, or indexing throws.
		rollingAudio = audioSources[1];

		if (RollingSounds.Count > 0)
		{
			rollingAudio.clip = RollingSounds[0];
		}
	}

	/// <summary>
	/// Initializes melon with the its specific stats.
	/// Call it once at the beginning of start.
	/// </summary>
	public void Init()
	{
		Init(false);
	}

	public void InitBot()
	{
		Init(true);
    }

	/// <summary>
	/// Init the variables that need to be initialized per pole character before the race starts.
	/// The problem is that it cannot be done in Start(), because the character-specific attributes are 
	/// initialized in Awake() by Race and they cannot be initialized until then.
	/// </summary>
	/// <param name="isBot">If set to <c>true</c> the melon is a bot.</param>
	private void Init(bool isBot)
	{
		MelonAttributes stats = null;
		int randomVelocity = 0;
		if (isBot)
		{
			// Bots take the stats of Globals.PlayerMelon, not of their own Melon field.
			stats = MelonAttributes.GetForMelon(Globals.PlayerMelon);
		
			//bot offsets
			randomVelocity = UnityEngine.Random.Range(-5, 1); //bots are slower than players

		}
		else
		{
			RespawnTime = 0.5f;
			stats = MelonAttributes.GetForMelon(Melon);
        }

		MaxSilverSeedValue = stats.MaxSeedValue;

		if (isBot)
		{
			MaxSilverSeedValue += 3; //computer gets a brief boost with ramping up silver seed value
		}

		// Starts the 2-second seed ramp; calling Init more than once would stack repeats and ramp
		// faster.
		InvokeRepeating("IncreaseSilverSeedValue", 0f, 2f);

		Motor.movement.maxForwardSpeed = stats.CalculateSpeed() + randomVelocity;
		Motor.movement.maxGroundAcceleration = stats.CalculateAcceleration();
		MaxTurn = stats.CalculateTurn();

		//the pole character stats can be altered by powerups
		//we need to store the max speed and accleration for later use when we are applying/expiring the powerup and altering the stats
		originalMaxSpeed = Motor.movement.maxForwardSpeed;
		originalAcceleration = Motor.movement.maxGroundAcceleration;

		if (DebugSlow)
		{
			// Only the stored base speed is overridden; the motor keeps the stat speed until the
			// next Update rebuilds it.
			originalMaxSpeed = 5;
		}
	}

	void OnDestroy()
	{
		PauseManager.Instance.UnregisterPauseable(this);
		PauseManager.Instance.UnregisterPauseable(Controller);
		PauseManager.Instance.UnregisterPauseable(Motor);

		if (CurrentPowerup != null)
		{
			// Ends a held powerup so its effects do not outlive the racer.
			CurrentPowerup.Expire();
		}
	}

	public void InitFirstWaypoint(Waypoint firstWaypoint)
	{
		// The racer starts on the first waypoint, so the one after it is the first target.
		NextWaypoint = firstWaypoint.NextWaypoint;
		LastWaypoint = firstWaypoint;
	}

	void Update()
	{
		if (CanControl)
		{
			// This local hides the directionVector field, so the field is never written here.
			Vector3 directionVector = Vector3.zero;

			//move forward only if the melon is driving forward
			if (Forward > 0)
			{
				directionVector = Vector3.forward;
			}

			//forward = power of melons' engines
            Motor.movement.maxForwardSpeed = (originalMaxSpeed + SpeedBoost + RampSpeedBoost + PowerupSpeedBoost + CheatSpeedBoost + GearSpeedBoost) * Mathf.Clamp(Forward,-1,1) 
                * TimeDilation;
            Motor.movement.maxGroundAcceleration = (originalAcceleration + PowerupAccelerationBoost + RampAccelerationBoost + CheatAccelerationBoost + GearAccelerationBoost)
                * TimeDilation;

			//turn = how much the melon turns
			//MaxTurn is the maximum value the melon can turn
			float turnValue = Turn;

			// Clamps the per-frame turn to plus or minus MaxTurn while keeping its sign; e.g. Turn
			// -12 with MaxTurn 8 gives -8.
			if (Mathf.Abs(turnValue) > MaxTurn)
			{
				turnValue = MaxTurn;
				if (Turn < 0)
				{
					turnValue *= -1;
				}
			}

			//the new rotation the character will turn to over a few frames
			newRot = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y + turnValue, transform.rotation.eulerAngles.z));

			//the actual rotation change that takes the place over the next few frames
			transform.rotation = Quaternion.Slerp(transform.rotation, newRot, 10 * Time.deltaTime * TimeDilation);

			//movement code - much of this is from the Unity tutorial on how to use the CharacterController
			//with some slight modifcations
			Motor.inputMoveDirection = transform.rotation * directionVector;

			if (!IsFloating)
			{
				Motor.inputJump = Jump;
			}
			//if we are floating, we just float down to the ground instead of hop
			else
			{
			}
		}
		else
		{
			Motor.inputMoveDirection = transform.rotation * Vector3.zero;
		}

		//movement noise
		if (Motor.movement.velocity.magnitude > 0 //velocity is non-zero
			&& Motor.IsGrounded())
		{
			//start rolling if not already going
			if (!rollingAudio.isPlaying)
			{
				rollingAudio.Play();
			}

			//change volume based on melon speed
			rollingAudio.volume = Motor.movement.velocity.magnitude / originalMaxSpeed * 0.75f;

			//reduce volume more if computer
			if (tag != "Player")
			{
				rollingAudio.volume *= 0.5f;
			}

			rollingAudio.pitch = Turn != 0 ? 1.7f : 1.0f;
		}
		else
		{
			rollingAudio.Stop();
		}

		//check if the melon is stuck on the ground for half a second
		//if so, explode
		if (Globals.State == Globals.RaceState.Started //racing hasn't ended
			&& CanControl //not exploding currently
			&& Motor.IsGrounded() //touching the ground (i.e. no jumping)
			&& Motor.movement.velocity.magnitude < 1.0 //moving slowly
			&& Forward > 0) //not backing up
		{
			stillTime += Time.deltaTime;
		}
		else
		{
			stillTime = 0.0f;
		}

		if (stillTime > 0.5f)
		{
			Explode();
		}
	}

	/// <summary>
	/// Changes the rolling sound depending on what surface the car hits; Update plays the new clip
	/// while rolling.
	/// </summary>
	/// <param name="soundIndex">Index into RollingSounds.</param>
	public void ChangeRollingSound(int soundIndex)
	{
		rollingAudio.clip = RollingSounds[soundIndex];
	}

	public void ApplyGooping(GlueAreaEffect area)
	{
		if (goopedBy == null)
		{
			goopedBy = area;
			// Scales both the speed cap and current velocity; Update overwrites the cap every
			// frame while CanControl is true.
			Motor.movement.maxForwardSpeed *= goopedBy.SlowFactor;

			Vector3 velocity = Motor.movement.velocity;
			Motor.SetVelocity(velocity * goopedBy.SlowFactor);
		}
	}

	public void RemoveGooping(GlueAreaEffect area)
	{
		if (goopedBy == area)
		{
			// Dividing undoes the earlier multiply only if SlowFactor has not changed and is
			// non-zero.
			Motor.movement.maxForwardSpeed /= goopedBy.SlowFactor;
			goopedBy = null;
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		foreach (Vector3 v in crashPoints)
		{
			Gizmos.DrawSphere(v, 2.0f);
		}
	}

	public void ReachWaypoint(Waypoint w)
	{
		LastWaypoint = w;
		NextWaypoint = w.NextWaypoint;

		OnWaypointReached(w);
	}

	#region events - laps and waypoints
	private void OnWaypointReached(Waypoint w)
	{
		EventHandler<WaypointReachedEventArgs> handle = WaypointReached;
		if (handle != null)
		{
			WaypointReached(this, new WaypointReachedEventArgs(w));
		}
	}

	public void Lap()
	{
		lastTime = Time.time;
		CurrentLap++;
		OnLapCompleted();
	}

	private void OnLapCompleted()
	{
		EventHandler handle = LapCompleted;
		if (handle != null)
		{
			LapCompleted(this, null);
		}
	}
	#endregion

	#region events - collision/trigger dection and respawning
	/// <summary>
	/// Raises the trigger enter event. SendMessage("MelonCollision") to objects so they are aware that
	/// they have intercepted a melon. Also, check for collision damage.
	/// </summary>
	/// <param name="hit">Hit.</param>
	void OnTriggerEnter(Collider hit)
	{
		hit.gameObject.SendMessage("MelonCollision", this, SendMessageOptions.DontRequireReceiver);
		
		// Trigger and controller hits share the same damage rule and the same 1-second immunity
		// flag.
		if (hit.gameObject.layer == (int)Globals.Layer.Obstacle &&
		    CanControl && //not currently exploding
		    takeObstacleDamage)
		{
			TakeDamage(ObstacleCollisionDamage, hit.gameObject);
			//small number of iframes
			takeObstacleDamage = false;
			Invoke("ReenableObstacleDamage", 1f);
		}
	}
	
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		hit.gameObject.SendMessage("MelonCollision", this, SendMessageOptions.DontRequireReceiver);
		
		if (hit.gameObject.layer == (int)Globals.Layer.Obstacle &&
		    CanControl && //not currently exploding
		    takeObstacleDamage)
		{
			TakeDamage(ObstacleCollisionDamage, hit.gameObject);
			//small number of iframes
			takeObstacleDamage = false;
			Invoke("ReenableObstacleDamage", 1f);
		}
	}
	
	private void ReenableObstacleDamage()
	{
		takeObstacleDamage = true;
	}

	public void OutOfBounds(bool explode)
	{
		if (explode)
		{
			Explode();
		}
		else
		{
			PrefabPool.Instance.Spawn(PoolType.Effect_Poof2, transform.position, Quaternion.identity);
			RaiseRespawnNeeded();
		}
	}

	/// <summary>
	/// The melon explodes, spawns silver seeds where it died, some sounds, and enqueues a respawn.
	/// </summary>
	public override void Explode()
	{
		// Guards against exploding twice before Respawn clears isExploding.
		if (!isExploding)		
		{
			isExploding = true;
			Invoke("PlayRandomSadSound", 0.35f);

			ChunksControl instance =
				Instantiate(ChunksControl, transform.position, UnityEngine.Random.rotation) as ChunksControl; //instantiate the chunks

			instance.MyRacer = this;
			instance.myStartingVelocity = Motor.movement.velocity * 0.5f;

			//remove silver seeds from inventory if it was the player
			if (gameObject.tag == "Player")
			{
				// Clamped at 0 so the global count never goes negative.
				Globals.SilverSeeds = Mathf.Max(0, Globals.SilverSeeds - currentSilverSeedValue);
			}

			SilverSeedMany silverSeed = PrefabPool.Instance.Spawn(PoolType.Pickup_SilverSeedMany, transform.position, Quaternion.identity).GetComponent<SilverSeedMany>();
			silverSeed.Value = currentSilverSeedValue;
			// The dropped pickup gets the whole ramped value, and the ramp restarts from 0 after
			// respawn.
			currentSilverSeedValue = 0;

			RaiseRespawnNeeded();
		}
	}
	
	/// <summary>
	/// Makes the melon disappear so that we can respawn it later.
	/// </summary>
	public void Deactivate()
	{
		MyBody.SetActive(false);
		MyFace.SetActive(false);
		Motor.SetVelocity(Vector3.zero);
		Motor.enabled = false;
		Controller.enabled = false;
		CanControl = false;
	}

	public void PenalizeOneWaypoint()
	{
		// Moves both waypoints back by one step; e.g. last 5 and next 6 become last 4 and next 5.
		NextWaypoint = NextWaypoint.LastWaypoint;
		LastWaypoint = LastWaypoint.LastWaypoint;
	}

	public void AwardOneWaypoint()
	{
		NextWaypoint = NextWaypoint.NextWaypoint;
		// Assigned after NextWaypoint advances, so LastWaypoint becomes the one just before the
		// new next waypoint.
		LastWaypoint = NextWaypoint.LastWaypoint;
	}
	
	/// <summary>
	/// Respawn the specified melon.
	/// </summary>
	public void Respawn()
	{
		Respawn(false);
	}

	/// <summary>
	/// Respawn the specified melon.
	/// </summary>
	/// <param name="quietly">Some respawning is invisible intentionally. Plays respawn sounds if set to <c>false</c>.</param>
	public void Respawn(bool quietly)
	{
		// Listeners are notified before position, state and boosts are reset.
		RaiseRespawned();

		HitPoints = StartingHitPoints;

		//this is a fix to the rarely occuring bug that melons drop easter seeds immediately at the start of a race
		if (NextWaypoint.Number == 1)
		{
			// When the next waypoint is 1, the racer respawns at that waypoint instead of the
			// previous one.
			Vector3 respawnPoint = NextWaypoint.GetRespawnPoint();

			transform.localScale = Vector3.one;

			transform.position = respawnPoint;

			transform.LookAt(NextWaypoint.transform.position);

			Quaternion newRot = transform.rotation;
			// Zeroing x and z of the quaternion without renormalizing keeps the heading but gives
			// an unnormalized rotation.
			newRot.x = 0;
			newRot.z = 0;

			transform.rotation = newRot;
		}
		else
		{
			Vector3 respawnPoint = LastWaypoint.GetRespawnPoint();

			transform.localScale = Vector3.one;

			transform.position = respawnPoint;

			transform.LookAt(NextWaypoint.transform.position);

			Quaternion newRot = transform.rotation;
			newRot.x = 0;
			newRot.z = 0;

			transform.rotation = newRot;
		}


		//set the camera's position to the melon's last waypoint
		if (gameObject.tag == "Player")
		{
			// Only the player's camera is snapped, so bots do not move the main camera.
			Camera.main.GetComponent<Transform>().position = LastWaypoint.GetCameraPoint();
		}
		
		//get ready to control the reenabled player
		gameObject.SetActive(true);
		MyBody.SetActive(true);
		MyFace.SetActive(true);
		Motor.enabled = true;
		Controller.enabled = true;
		CanControl = true;

		isExploding = false;
		RampSpeedBoost = 0.0f;
		RampAccelerationBoost = 0.0f;
		PowerupSpeedBoost = 0.0f;
		PowerupAccelerationBoost = 0.0f;
		HitPoints = StartingHitPoints;
		IsRespawining = false;
		
		if (!quietly)
		{
			audio.PlayOneShot(RespawnSound, 1f);
			PrefabPool.Instance.Spawn(PoolType.Effect_PoofText, transform.position, Quaternion.identity);
        
			EnableRespawnProtection();
		}
	}

	/// <summary>
	/// Call after the player is respawned to give it a couple seconds to recover from being respawned.
	/// </summary>
	public void EnableRespawnProtection()
	{
		RespawnProtection = true;
		CancelInvoke("ExpireRespawnProtection");
		CancelInvoke("BlinkRespawnShield");
		Invoke("ExpireRespawnProtection", respawnProtectionDuration);
		// Blinking alternates 0.17 s on and 0.10 s off until ExpireRespawnProtection cancels it.
		Invoke("BlinkRespawnShield", 0.17f);
    }

	private void BlinkRespawnShield()
	{
		if (MyRespawnProtection.activeSelf)
		{
			MyRespawnProtection.SetActive(false);
			Invoke("BlinkRespawnShield", 0.10f);
		}
		else
		{
			MyRespawnProtection.SetActive(true);
			Invoke("BlinkRespawnShield", 0.17f);
		}
	}

	private void ExpireRespawnProtection()
	{
		RespawnProtection = false;
		CancelInvoke("BlinkRespawnShield");
		MyRespawnProtection.SetActive(false);
	}

	/// <summary>
	/// Raises the melon respawn needed event. It is raised when a melon needs to be respawned, e.g. crash, falling off the course in bot.
	/// </summary>
	private void RaiseRespawnNeeded()
	{
		//pause the powerup timer while the melon is exploding
		if (CurrentPowerup != null)
		{
			CurrentPowerup.Pause();
		}

		// Deactivate runs even when finished, so a finished melon that crashes stays hidden.
		Deactivate();

		//don't respawn if we're already finished
		if (HasFinished)
		{
			return;
		}

		// Respawn is scheduled before the event check, so it happens even when RespawnNeeded has
		// no listeners.
		Invoke("Respawn", RespawnTime);

		EventHandler handle = RespawnNeeded;
		// IsRespawining stops the event firing again until Respawn resets the flag.
		if (handle != null && !IsRespawining)
		{
			IsRespawining = true;
			handle(this, null);
		}
	}

	private void RaiseRespawned()
	{
		EventHandler handle = Respawned;
		if (handle != null)
		{
			handle(this, null);
		}
	}
	#endregion

	#region events - powerups
	public void PickUpPowerup(Powerup p)
	{
		if (CurrentPowerup != null)
		{
			// A newly picked-up powerup replaces any held one, expiring the old one first.
			CurrentPowerup.Expire();
		}

		CurrentPowerup = p;

		RaisePowerupPickedUp();
	}

	public void ActivatePowerup()
	{
		if (CurrentPowerup != null)
		{
			CurrentPowerup.Activate();
		}
	}

	private void RaisePowerupPickedUp()
	{
		EventHandler handle = PowerupPickedUp;
		if (handle != null)
		{
			handle(this, null);
		}
	}	
	#endregion
	
	#region events - floating
	/// <summary>
	/// Floats the melon up in the air.
	/// </summary>
	/// <param name="source">The powerup or gear that is causing us to float.</param>
	public void Float(MonoBehaviour source)
	{
		floaters.Add(source);
		// Each call restarts the tween, but the height stays fixed, so stacked floaters do not
		// lift higher.
		LeanTween.moveLocal(MyMesh, new Vector3(0f, floatHeight, 0f), 0.25f);
		IsFloating = true;
	}
	
	/// <summary>
	/// Unfloats the melon, but only if no powerups are still causing us to float.
	/// </summary>
	/// <param name="source">The powerup that is calling for us to unfloat.</param>
	public void Unfloat(MonoBehaviour source)
	{
		// Removing a source that was never added changes nothing; duplicates need one Unfloat per
		// Float.
		floaters.Remove(source);
		if (floaters.Count == 0)
		{
			IsFloating = false;
			LeanTween.moveLocal(MyMesh, Vector3.zero, 0.25f);
		}
	}
	#endregion
	
	#region events - shielding
	public void Shield(MonoBehaviour source)
	{
		shielders.Add(source);
		IsShielded = true;
	}
	
	public void Unshield(MonoBehaviour source)
	{
		shielders.Remove(source);
		if (shielders.Count == 0)
		{
			IsShielded = false;
		}
	}
	#endregion

	private void IncreaseSilverSeedValue()
	{
		if (currentSilverSeedValue < MaxSilverSeedValue)
		{
			currentSilverSeedValue++;
		}
    }

	#region melon sounds
	public void PlayRandomHappySound()
	{
		PlayRandomSound(HappySounds);
	}

	public void PlayRandomSadSound()
	{
		PlayRandomSound(SadSounds);
	}

	public void PlayRandomNaughtySound()
	{
		PlayRandomSound(NaughtySounds);
	}

	private void PlayRandomSound(AudioClip[] sounds)
	{
		if (sounds == null || sounds.Length == 0)
		{
			return;
		}
		// Allows at most one character sound per second, shared across happy, sad and naughty
		// sounds.
		if (Time.time < nextCharacterSoundTime)
		{
			return;
		}

		int randomNumber = random.Next(0, sounds.Length);
		AudioClip randomSound = sounds[randomNumber];
		PlaySoundRelativeToPlayer(randomSound, 1.0f);

		nextCharacterSoundTime = Time.time + 1f;
    }

	public void PlayWinLoseSound()
	{
		if (RaceWinSound == null || RaceLoseSound == null)
		{
			return;
		}

		AudioClip sound = RaceWinSound;
		// Anything other than first place, including unfinished (-1), plays the lose sound.
		if (FinishedPlace != 0)
		{
			sound = RaceLoseSound;
		}

		PlaySoundRelativeToPlayer(sound, 1.0f);
	}

	private void PlaySoundRelativeToPlayer(AudioClip sound, float volume)
	{
		if (tag == "Player")
		{
			// The player's own sounds play through Level, not through its positional AudioSource.
			Level.PlaySound(sound, volume);
        }
		else
		{
			audio.PlayOneShot(sound, volume);
		}
	}
	#endregion
}
