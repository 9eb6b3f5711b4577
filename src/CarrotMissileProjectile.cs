using UnityEngine;

/// <summary>
/// Projectile that seeks the racer closest to it in front of it. Once a target is acquired it
/// follows it until it hits. While no target, it will move toward the next waypoint.
/// When it gets close to that waypoint, it advances to the next one forward.
/// </summary>
public class CarrotMissileProjectile : Poolable
{
    public MelonRacer Owner;
    public MelonRacer Target;
    public Waypoint NextWaypoint;

    public int Damage;

    public float InitialVelocity;
    public float TargetDistance;
    public float MaxVelocity;
    public float RotationDamping;
    public float LifeSpan;
    public AudioClip FireSound;
    public GameObject TrailSmoke;
    
    /// <summary>
    /// Target searches run every 0.2 seconds instead of every frame.
    /// </summary>
    private float seekInterval = 0.2f;
    
    private bool ready;
    private float nextSeekTime;

    private float velocity;

    public override void Recycled()
    {
        base.Recycled();
        // Cancels the speed-up tween and the pending Explode so a recycled missile cannot be
        // affected by its previous flight.
        LeanTween.cancel(gameObject);
        CancelInvoke();
        ready = false;
        Owner = null;
        Target = null;
        NextWaypoint = null;
        if (TrailSmoke != null)
            TrailSmoke.SetActive(false);
    }

    public void Fire()
    {
        // Spawns 2 units ahead of the owner so it does not start inside the owner's collider.
        transform.position = Owner.transform.position + Owner.transform.forward * 2f;
        transform.rotation = Owner.transform.rotation;
        // Aims two waypoints ahead of the owner, skipping the one the owner is already
        // approaching.
        NextWaypoint = Owner.NextWaypoint.NextWaypoint;
        
        // Adds the owner's speed so the missile never starts slower than the kart firing it; the
        // tween then ramps it to MaxVelocity over 0.5 seconds.
        velocity = InitialVelocity + Owner.Motor.movement.velocity.magnitude;
        nextSeekTime = Time.time + seekInterval;
        
        PrefabPool.Instance.Spawn(PoolType.Effect_Poof, transform.position + transform.forward,Quaternion.identity);
        LeanTween.value(gameObject, "SpeedUp", velocity, MaxVelocity, .5f);
        TrailSmoke.SetActive(true);
        
        // LifeSpan caps the flight; Explode recycles the missile whether or not it hit.
        Invoke("Explode", LifeSpan);
        Owner.audio.PlayOneShot(FireSound);
        
        // Set last so Update does not move the missile before its state is filled in.
        ready = true;
    }

    private void Update()
    {
        if (ready)
        {
            Vector3 relativePos = Vector3.forward * velocity * Time.deltaTime;
            transform.Translate(relativePos);
            if (Target != null)
            {
                // Once locked, it points straight at the target each frame with no damping, so
                // lock-on is never given up.
                transform.LookAt(Target.transform.position);
                if (Vector3.Distance(transform.position, Target.transform.position) < 1f)
                {
                    // A hit is counted within 1 unit of the target's centre rather than through a
                    // collision.
                    Target.TakeDamage(Damage, Owner.gameObject, this);
                    Explode();
                    // Return because Explode has just sent this object back to the pool.
                    return;
                }
            }
            else
            {
                Quaternion q = Quaternion.LookRotation (NextWaypoint.transform.position - transform.position, NextWaypoint.transform.up);
                // Without a target, it turns smoothly toward the next waypoint; a higher
                // RotationDamping turns faster.
                transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * RotationDamping);
                
                //Seeking
                if(nextSeekTime < Time.time)
                {
                    TryAcquireTarget();
                    nextSeekTime = Time.time + seekInterval;
                }
                
                //If we reached our target, advance again
                if(Vector3.Distance(transform.position,NextWaypoint.transform.position) < 3)
                {
                    // Within 3 units of the waypoint it moves on to the next, so it keeps
                    // following the track.
                    NextWaypoint = NextWaypoint.NextWaypoint;
                }
            }
        }
    }

    private void SpeedUp(float val)
    {
        velocity = val;
    }

    private void TryAcquireTarget()
    {
        // Only colliders on the racer layer are considered as candidates.
        Collider[] seeking = Physics.OverlapSphere(transform.position, TargetDistance, 1 << Layers.RACER);
        foreach (Collider col in seeking)
        {
            MelonRacer seekTarget = col.gameObject.GetComponent<MelonRacer>();
            //Ignore the owner
            if (seekTarget == Owner)
                continue;
            //Calculate angle from target
            Vector3 dir = (col.transform.position - transform.position).normalized;
            float angle = Vector3.Angle(dir,transform.forward);
            //The racer must be in front 
            if (angle >80)
                continue;
            //Replace if we don't have a target or this is the closest one
            if (Target == null || Vector3.Distance(transform.position,Target.transform.position) > Vector3.Distance(transform.position,seekTarget.transform.position))
            {
                Target = seekTarget;
            }
        }
    }
    
    void OnTriggerEnter(Collider other)
    {
        //Pool has already been recycled, don't do anything
        if(pooled)
            return;
        
        // Obstacle-layer hits make the missile explode; a collider named Chicken is also killed first.
        if(other.gameObject.layer == (int)Globals.Layer.Obstacle)
        {
            if(other.name == "Chicken")
            {
                other.SendMessage("Die");
                if(Owner.tag == "Player")
                    Statistics.SubmitRace(StatType.ChickensExploded);
            }
            Explode();
        }
    }
    
    void Explode()
    {
        PrefabPool.Instance.Spawn(PoolType.Effect_ExplosionSmall,transform.position,transform.rotation);
        PrefabPool.Instance.Recycle(PoolType.Projectile_CarrotMissile, gameObject);
    }
}
