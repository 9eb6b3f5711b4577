using UnityEngine;

/// <summary>
/// Bullet that flies forward and hurts what it hits
/// </summary>
public class GatlingBullet : Poolable
{
    /// <summary>
    /// How far the bullet can travel
    /// </summary>
    public float Range;
    
    public float Speed;
    
    public MelonRacer Owner;
    public int Damage;

    public TrailRenderer Trail;
    public float OriginalTrailTime;
    
    public override void Spawned()
    {
        base.Spawned();
        // Range is passed to Invoke, so it is a time in seconds rather than a distance.
        Invoke("Expire", Range);
        // The trail is switched on 0.1 seconds after spawn so it does not draw a streak from the
        // bullet's previous pooled position.
        Invoke("LateTrailEnable", .1f);
    }

    public override void Recycled()
    {
        base.Recycled();
        CancelInvoke("Expire");
        CancelInvoke("LateTrailEnable");
        Owner = null;
        // A negative trail time clears the trail while the bullet is in the pool.
        Trail.time = -1f;
    }

    void LateTrailEnable()
    {
        Trail.time = OriginalTrailTime;
    }

    void LateUpdate()
    {
        transform.Translate(0,0,Time.deltaTime*Speed);
    }

    void OnTriggerEnter(Collider other)
    {
        //Pool has already been recycled, don't do anything
        if(pooled)
            return;

        //Chicken ouch
        if(other.name == "Chicken")
        {
            other.SendMessage("Die");
            if (Owner.tag == "Player")
                Statistics.SubmitRace(StatType.ChickensExploded);
            Expire();
        }
        else
        {
            MelonRacer racer = other.GetComponent<MelonRacer>();
            //It's another racer that isn't me, ouch
            if(racer != Owner && racer != null)
            {
                racer.TakeDamage(Damage,Owner.gameObject,this);
                Expire();
            }
        }
    }
    
    void Expire()
    {
        PrefabPool.Instance.Recycle(PoolType.Projectile_GatlingSeedBullet, gameObject);
    }
}
