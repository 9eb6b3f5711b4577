using UnityEngine;

/// <summary>
/// Gives the racer a speed boost, whose energy is only used up while they are on the ground
/// </summary>
public class Boost : ContinuousPowerup
{
    /// <summary>
    /// How much the max speed is increased during the boost
    /// </summary>
    public float MaxSpeedIncreaseFactor;

    /// <summary>
    /// How fast the boost will be accelerated to full power, leave at 1.0 if
    /// you want a normal acceleration
    /// </summary>
    public float AccelerationFactor;

    public GameObject Flame;
    public Vector3 FlameOffset;
    public Vector3 FlameRotation;
    public AudioClip BoostStartSound;

    private float newMaxSpeed;
    private bool flameOn;
    private bool firstTimeUse = true;

    public override void Recycled()
    {
        base.Recycled();
        flameOn = false;
        firstTimeUse = true;
        Flame.SetActive(false);
        Flame.transform.parent = transform;
    }

    protected override void Initialize()
    {
        // The boost target is captured once per use from the motor's current max forward speed.
        newMaxSpeed = Owner.Motor.movement.maxForwardSpeed * MaxSpeedIncreaseFactor;
        // The flame is parented to the racer's mesh while in use and moved back under this object
        // in Recycled, so it returns to the pool with the powerup.
        Flame.transform.parent = Owner.MyMesh.transform;
        Flame.transform.localPosition = FlameOffset;
        Flame.transform.localRotation = Quaternion.Euler(FlameRotation);
        Flame.SetActive(false);
    }

    /// <summary>
    /// Starts the speed boost if it is not already on
    /// </summary>
    public override void Activate()
    {
        base.Activate();
        if (firstTimeUse && Owner.tag == "Player")
        {
            firstTimeUse = false;
        }
        // Repeated activations while the flame is on only reach base.Activate; the sound and speed
        // factors are applied once per burn.
        if (!flameOn)
        {
            flameOn = true;
            Flame.SetActive(true);
            Owner.PowerupSpeedBoost = MaxSpeedIncreaseFactor;
            Owner.PowerupAccelerationBoost = AccelerationFactor;
            Owner.audio.PlayOneShot(BoostStartSound);
        }
    }

    public override void Pause()
    {
        // Pausing a running boost ends it outright rather than suspending it.
        if (flameOn)
            Expire();
    }

    private void Update()
    {
        if (flameOn)
        {
            // check if the we are still expended, otherwise
            // cancel the speed boost since we being to run out of juice
            if (Energy > 0f)
            {
                // Energy drains only on the ground, so airtime from jumps does not use up the
                // boost.
                if (Owner.Motor.IsGrounded())
                    Energy -= Time.deltaTime;
            }
            else
            {
                Expire();
            }
        }
    }

    public override void CleanUp()
    {
        // CleanUp resets both factors to zero, which the glue area's boosting check relies on to
        // tell a spent boost apart.
        Owner.PowerupSpeedBoost = 0f;
        Owner.PowerupAccelerationBoost = 0f;
    }

    protected override PoolType? GetMyPoolType()
    {
        return PoolType.Powerup_Boost;
    }
}
