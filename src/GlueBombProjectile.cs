using UnityEngine;

public class GlueBombProjectile : Poolable
{
    public MelonRacer Owner;
    public Vector3 TargetPoint;
    public float SlowFactor;
    public float LifeSpan;

    public Vector3 RandomRotation;

    public void Fire()
    {
        PrefabPool.Instance.Spawn(PoolType.Effect_Poof,transform.position+transform.forward, Quaternion.identity);
        rigidbody.velocity = Owner.Motor.movement.velocity;
        // Inherits the owner's velocity, then is pushed away from a point just behind the owner.
        rigidbody.AddExplosionForce(300, Owner.transform.position-Owner.transform.forward, 30);
    }

    public override void Recycled()
    {
        base.Recycled();
        Owner = null;
    }
    
    void FixedUpdate()
    {
        // Moves a fixed 0.6 units toward TargetPoint each physics step; it lands on the track rather
        // than stopping at the point.
        rigidbody.MovePosition(rigidbody.position + (TargetPoint - rigidbody.position).normalized * 0.6f);
        transform.Rotate(RandomRotation);
    }

    void OnTriggerEnter(Collider other)
    {
        //Pool has already been recycled, don't do anything
        if(pooled)
            return;

        //Terrain ouch
        if(other.gameObject.layer == Layers.TRACK)
            Explode();
    }
    
    void Explode()
    {
        RaycastHit hit;
        // Casts down from 3 units above so the puddle sits on the track under the bomb.
        Physics.Raycast(transform.position + Vector3.up * 3, -Vector3.up, out hit, Mathf.Infinity, 1 << Layers.TRACK);
        
        // If the raycast hits nothing, hit.point is the zero vector and the puddle spawns there.
        GlueAreaEffect effect = PrefabPool.Instance.Spawn(PoolType.Effect_GlueAreaEffect, hit.point, Quaternion.identity).GetComponent<GlueAreaEffect>();
        effect.Owner = Owner;
        effect.SlowFactor = SlowFactor;
        effect.LifeSpan = LifeSpan;
        effect.Fire();
        
        PrefabPool.Instance.Recycle(PoolType.Projectile_GlueBomb, gameObject);
    }
    
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(TargetPoint,1);
    }
}
