using UnityEngine;

public class WaterSplash : MonoBehaviour 
{
	// object references
	public GameObject SplashPrefab;
	bool splashEnabled = true;

	void OnTriggerEnter(Collider other)
	{
		// Only racers make a splash.
		if(other.gameObject.layer != Layers.RACER)
			return;

		if(splashEnabled)
		{
			Instantiate(SplashPrefab, other.transform.position, Quaternion.identity);
			splashEnabled = false;
			// After one second the splash is armed again, so at most one splash per second.
			Invoke ("EnableSplash", 1f);

			if(other.gameObject.tag == "Player")
			{
				Statistics.SubmitRace(StatType.WaterCrash);
			}
		}
		// if water splash is not enabled, let it through and enable.
		// this allows the player to glance pool edge and not splash
		else
		{ 
			// A second contact while disarmed re-arms at once, so the next contact splashes even
			// within the one second.
			splashEnabled = true;
		}
	}

	void EnableSplash()
	{
		splashEnabled = true;
	}
}
