/*
 * Slows racers inside a glue puddle. A racer that enters, unless it is shielded or the owner, gets
 * gooping applied and is remembered; a racer that leaves has it removed. After LifeSpan the puddle
 * recycles itself, which removes gooping from every racer still remembered.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlueAreaEffect : Poolable
{
    public MelonRacer Owner;

    public float SlowFactor;
    public float LifeSpan;

    /// <summary>
    /// This may not be the best, but when we recycle we need to de-slow everyone
    /// </summary>
    private List<MelonRacer> goopedRacers = new List<MelonRacer>();

    public void Fire()
    {
        Invoke("DelayedDeath", LifeSpan);
    }

    public override void Recycled()
    {
        base.Recycled();

        CancelInvoke("DelayedDeath");
        Owner = null; 
        // The null check skips racers whose objects were destroyed after they entered.
        foreach (MelonRacer racer in goopedRacers)
        {
            if (racer != null)
                racer.RemoveGooping(this);
        }
        goopedRacers.Clear();
    }

    private void DelayedDeath()
    {
        PrefabPool.Instance.Recycle(PoolType.Effect_GlueAreaEffect, gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        MelonRacer racer = other.GetComponent<MelonRacer>();
        // Owner is read in the check below, so it must be assigned before any racer can enter.
        if (racer != null && !racer.IsShielded && racer != Owner)
        {
            racer.ApplyGooping(this);
            goopedRacers.Add(racer);
            // achievement for glueing a boosting racer
            if (Owner.tag == "Player" && racer.gameObject.tag != "Player" && racer.CurrentPowerup is Boost &&
                racer.PowerupSpeedBoost > 0)
            {
                Achievements.AddEarned(Achievement.GlueBombBoost);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        MelonRacer racer = other.GetComponent<MelonRacer>();
        if (racer)
        {
            racer.RemoveGooping(this);
            // Remove drops a single entry, matching the single Add made when the racer entered.
            goopedRacers.Remove(racer);
        }
    }
}
