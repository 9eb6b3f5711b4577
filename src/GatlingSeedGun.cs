/*
 * Mounts a seed gun on the owner's mesh and, while it is switched on, fires pooled bullets
 * alternately from the right and left barrels every FireRate seconds, draining Energy by one unit
 * per second. Activate starts the repeating fire and loop-sound timers, Pause cancels them and
 * plays the end sound, and Update calls Expire once Energy is spent. Initialize must run before
 * the gun fires or spins, because it looks up the barrel and flash children that Update and
 * FireBarrel use.
 */
using UnityEngine;

public class GatlingSeedGun : ContinuousPowerup
{
    public GameObject Gun;
    public AudioClip StartSound;
    public AudioClip LoopSound;
    public AudioClip EndSound;

    public Vector3 GunOffset;
    public Vector3 RightBarrelOffset;
    public Vector3 LeftBarrelOffset;

    public float FireRate;

    private Transform gunTransform;
    private Transform leftBarrel;
    private Transform rightBarrel;
    private Transform barrelFlash;
    
    private bool gunOn;
    private bool fireRight;

    private void Awake()
    {
        gunTransform = Gun.transform;
    }

    protected override void Initialize()
    {
        gunTransform.parent = Owner.MyMesh.transform;
        gunTransform.localPosition = GunOffset;
        gunTransform.localRotation = Quaternion.identity;
        leftBarrel = gunTransform.FindChild("LeftBarrel");
        rightBarrel = gunTransform.FindChild("RightBarrel");
        barrelFlash = gunTransform.FindChild("Flash");
    }

    public override void Recycled()
    {
        base.Recycled();
        gunOn = false;
        Gun.SetActive(false);
        // Moves the gun back under this object, so it no longer rides on the owner's mesh once the
        // powerup is pooled.
        gunTransform.parent = transform;
    }

    public override void Activate()
    {
        // The gunOn guard stops repeated Activate calls from stacking extra InvokeRepeating
        // timers.
        if (!gunOn)
        {
            base.Activate();
            
            gunOn = true;

            Gun.SetActive(true);
            Owner.audio.PlayOneShot(StartSound);
            InvokeRepeating("FireBarrel", .25f, FireRate);
            // The loop clip first plays when the start clip has finished, then repeats back to
            // back every loop-clip length.
            InvokeRepeating("PlayLoopSound", StartSound.length, LoopSound.length);
        }
    }

    public override void Pause()
    {
        CancelInvoke("FireBarrel");
        CancelInvoke("PlayLoopSound");
        Owner.audio.Stop();
        Owner.audio.PlayOneShot(EndSound);
        gunOn = false;
    }

    private void Update()
    {
        if (gunOn)
        {
            if (Energy > 0f)
            {
                Energy -= Time.deltaTime;
                leftBarrel.RotateAroundLocal(Vector3.forward, Time.deltaTime * -5);
                rightBarrel.RotateAroundLocal(Vector3.forward, Time.deltaTime * 5);
            }
            else
            {
                Expire();
            }
        }
    }

    /// <summary>
    /// Fire a bullet from the active barrel then advance the active barrel to the next
    /// </summary>
    void FireBarrel()
    {
        Vector3 barrel = Vector3.zero;
        if(fireRight)
            barrel = RightBarrelOffset;
        else
            barrel = LeftBarrelOffset;
        barrelFlash.localPosition = barrel;
        barrelFlash.gameObject.SetActive(true);
        // Hides the flash halfway to the next shot.
        Invoke("FlashOff",FireRate/2);

        GatlingBullet bullet = PrefabPool.Instance.Spawn(PoolType.Projectile_GatlingSeedBullet, gunTransform.TransformPoint(barrel), gunTransform.rotation).GetComponent<GatlingBullet>();
        bullet.Owner = Owner;
        
        // Flipping after each shot alternates the barrels, so with FireRate 0.1 each barrel fires
        // every 0.2 seconds.
        fireRight = !fireRight;
    }

    void PlayLoopSound()
    {
        Owner.audio.PlayOneShot(LoopSound);
    }

    private void FlashOff()
    {
        barrelFlash.gameObject.SetActive(false);
    }

    public override void CleanUp()
    {
        Owner.audio.Stop();
        Owner.audio.PlayOneShot(EndSound);
    }

    protected override PoolType? GetMyPoolType()
    {
        return PoolType.Powerup_GatlingSeedGun;
    }
}
