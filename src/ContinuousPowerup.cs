/// <summary>
/// Augmented version of a powerup that remains active for a period of time instead of going
/// away after the player stops using it
/// </summary>
public class ContinuousPowerup : Powerup
{
    /// <summary>
    /// How much power is left for this continuous weapon
    /// </summary>
    public float Energy;

    /// <summary>
    /// Maximum amount of power this continuous weapon can have
    /// </summary>
    public float MaxEnergy;

    /// <summary>
    /// Every spawn from the pool starts with full energy.
    /// </summary>
    public override void Spawned()
    {
        base.Spawned();
        Energy = MaxEnergy;
    }
}
