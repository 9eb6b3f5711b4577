/*
 * Keeps one powerup at its spot: it spawns the level's next powerup type as a child on start and
 * spawns another one second after PowerupPickedUp arrives, a message sent upward by the picked-up
 * powerup.
 */
using UnityEngine;

public class PowerupHolder : MonoBehaviour {
	public GameObject CurrentPowerup;

	private PoolType? lastType;

	float RespawnDelay = 1.0f;

	void Start() {
		GeneratePowerup();
	}

	public void GeneratePowerup() {
		PoolType newPowerupType = Level.Current.GetNextPowerupType();
		GameObject powerupObject = PrefabPool.Instance.Spawn(newPowerupType);
		powerupObject.transform.parent = transform;
		powerupObject.transform.localPosition = Vector3.zero;
		powerupObject.transform.localRotation = Quaternion.identity;
		CurrentPowerup = powerupObject;
	}

	public void PowerupPickedUp() {
		CurrentPowerup = null;
		Invoke("GeneratePowerup", RespawnDelay);
		audio.Play();
	}
}
