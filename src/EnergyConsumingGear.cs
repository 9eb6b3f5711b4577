public class EnergyConsumingGear : Gear
{
	/// <summary>
	/// Can be called again after Energy reaches zero, until Expire runs. Gear.Expire ignores repeat
	/// calls.
	/// </summary>
	public void ConsumeEnergy(float amount){
		Energy -= amount;
		
		// Out of Energy. Destroy.
		if (Energy <= 0){
			Invoke("Expire", 0f);
		}
	}
}
