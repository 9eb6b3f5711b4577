/// <summary>
/// Serializable enum that keys pools of powerups, effects, projectiles and pickups.
/// </summary>
[global::System.Serializable]
public enum PoolType
{
	/// <summary>
	/// Values are implicit from 0 in declaration order, so reordering or inserting members
	/// renumbers every later member.
	/// </summary>
	Powerup_Boost,
	Powerup_Shield,
	Powerup_TNT,
	Powerup_CarrotMissile,
	Powerup_GlueBomb,
	Powerup_GatlingSeedGun,
	Powerup_MagicWand,
	Powerup_SuperMelon,
	Effect_Poof,
	Effect_PoofText,
	Effect_ExplosionSmall,
	Effect_ExplosionBig,
	Projectile_CarrotMissile,
	Effect_Poof2,
	Projectile_GatlingSeedBullet,
	Projectile_GlueBomb,
	Effect_GlueAreaEffect,
	Effect_EarthWall,
	Projectile_Fireball,
	Effect_ExplosionFireball,
	Effect_LightningStrike,
	Projectile_TNT,
	Pickup_SilverSeed,
	Pickup_SilverSeedMany,
	Pickup_GoldenSpoon
}
