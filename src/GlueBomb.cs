/*
 * Throws a glue bomb projectile from above the owner toward an aim point, then expires as a
 * one-use powerup.
 */
using UnityEngine;

public class GlueBomb : OneUsePowerup
{
    public Vector3 TargetOffset;
    public AudioClip TossSound;

    private float nextAutoAimUpdate;
    private Vector3 targetPoint;
    
    public override void Activate()
    {
        if(!CanActivate)
            return;

		base.Activate();
        // The player aims at their steering point; other racers aim at TargetOffset taken in the
        // owner's local space, so (0,0,20) means 20 units ahead.
        if (Owner.tag == "Player")
            targetPoint = Owner.GetComponent<Player>().steerPoint;
        else
        {
            targetPoint = Owner.transform.TransformPoint(TargetOffset);
        }
  
        RaycastHit hit;
        Physics.Raycast(targetPoint,-Vector3.up,out hit, Mathf.Infinity, 1 << Layers.TRACK);
        // A zero hit point means the downward raycast onto the track layer missed, so the aim point is
        // kept as it was.
        if (hit.point != Vector3.zero)
            targetPoint = hit.point;
        
        GlueBombProjectile bomb = PrefabPool.Instance.Spawn(PoolType.Projectile_GlueBomb,Owner.transform.position+Owner.transform.up*2f+Owner.transform.forward, Quaternion.Euler(new Vector3(90,0,0))).GetComponent<GlueBombProjectile>();
        // Owner is set before Fire because Fire reads the owner's velocity and position.
        bomb.Owner = Owner;
        bomb.TargetPoint = targetPoint;
        bomb.Fire();
        Owner.audio.PlayOneShot(TossSound,.75f);
		Expire();
    }
    
    protected override PoolType? GetMyPoolType()
    {
        return PoolType.Powerup_GlueBomb;
    }
}
