using UnityEngine;

/// <summary>
/// Shoots a projectile that will follow the track forward
/// until it finds a target then explodes
/// </summary>
public class CarrotMissile : OneUsePowerup
{
    public override void Activate()
    {
        // Checked before base.Activate so a use that cannot happen consumes nothing.
        if (!CanActivate)
            return;

        base.Activate();
        CarrotMissileProjectile carrot = PrefabPool.Instance.Spawn(PoolType.Projectile_CarrotMissile).GetComponent<CarrotMissileProjectile>();
        carrot.Owner = Owner;
        carrot.Fire();
        // The projectile is independent once fired, so the powerup can expire immediately.
        Expire();
    }

    protected override PoolType? GetMyPoolType()
    {
        return PoolType.Powerup_CarrotMissile;
    }
}
