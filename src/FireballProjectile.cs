/*
 * Drives a fired fireball from launch to explosion. Fire, called after Owner is set, aims it at
 * the owner's next waypoint and schedules both the loop sound and a timed explosion; Update then
 * flies it forward each frame. Until it has a target it steers toward one waypoint after another
 * and looks for racers every seekInterval seconds, and once it holds a target it homes straight at
 * it. Hitting the target, touching an obstacle or reaching LifeSpan all end in Explode. Recycled
 * cancels the scheduled calls and the tween and clears the references, so the pooled object can be
 * fired again.
 */
using UnityEngine;

public class FireballProjectile : Poolable
{
    public MelonRacer Owner;
    public MelonRacer Target;
    public Waypoint NextWaypoint;
    public int Damage;
    public float TargetDistance;
    
    public float InitialVelocity;
    public float MaxVelocity;
    public float RotationDamping;
    public float LifeSpan;

    public AudioClip LaunchSound;
    public float LoopSoundDelay;
    
    private float seekInterval = 0.2f;
    
    private bool ready;
    private float nextSeekTime;
    
    /// <summary>
    /// Current forward speed in units per second; Fire sets its starting value, and the tween
    /// started in Fire then overwrites it through SpeedUp.
    /// </summary>
    public float velocity;

    public void Fire()
    {
        ready = true;
        
        NextWaypoint = Owner.NextWaypoint;
        
        // Adds the owner's current speed so the fireball starts out faster than its racer: for
        // example, InitialVelocity 10 with the owner moving at 20 gives 30, and the tween then
        // moves that toward MaxVelocity over 1.5 seconds.
        velocity = InitialVelocity + Owner.Motor.movement.velocity.magnitude;
        nextSeekTime = Time.time + seekInterval;
        
        LeanTween.value(gameObject, "SpeedUp", velocity, MaxVelocity, 1.5f);

        audio.PlayOneShot(LaunchSound);
        Invoke("StartLoopSound", LoopSoundDelay);
        Invoke("Explode", LifeSpan);
    }

    public override void Recycled()
    {
        base.Recycled();
        audio.Stop();
        ready = false;
        CancelInvoke("StartLoopSound");
        CancelInvoke("Explode");
        LeanTween.cancel(gameObject);
        Owner = null;
        Target = null;
        NextWaypoint = null;
    }

    void StartLoopSound()
    {
        audio.Play();
    }

    void Update()
    {
        if (ready)
        {
            // Translate moves in local space, so each step follows whichever way the last frame's
            // LookAt or Slerp turned the fireball.
            Vector3 relativePos = Vector3.forward * velocity * Time.deltaTime;
            transform.Translate(relativePos);
            // Seeking only runs in the else branch, so a target, once held, is kept until the hit
            // or until LifeSpan runs out.
            if (Target != null)
            {
                transform.LookAt(Target.transform.position);
                if (Vector3.Distance(transform.position, Target.transform.position) < 1f)
                {
                    Target.TakeDamage(Damage, Owner.gameObject, this);
                    Explode();
                    return;
                }
            }
            else
            {
                Quaternion q = Quaternion.LookRotation (NextWaypoint.transform.position - transform.position, NextWaypoint.transform.up);
                // Turns a fraction of the remaining angle each frame: with deltaTime 0.02 and
                // RotationDamping 5, it turns 10 percent of the way toward the waypoint.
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
                    NextWaypoint = NextWaypoint.NextWaypoint;
                }
            }
        }
    }

    void SpeedUp(float val)
    {
        velocity = val;
    }

    private void TryAcquireTarget()
    {
        // Searches the racer layer for racers within 80 degrees ahead, keeping the closest.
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
        PrefabPool.Instance.Spawn(PoolType.Effect_ExplosionFireball,transform.position,transform.rotation);
        PrefabPool.Instance.Recycle(PoolType.Projectile_Fireball, gameObject);
    }
}
