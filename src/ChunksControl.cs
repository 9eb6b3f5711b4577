/*
 * Scatters each chunk outward from this object's position with an explosion force that grows with
 * speed, then destroys the whole object after LifeSpan seconds.
 */
using UnityEngine;

public class ChunksControl : MonoBehaviour {

	public MelonRacer MyRacer;

	public GameObject[] myChunks;
	public Vector3 myStartingVelocity;
	public float minExplosionForce;
	public float speedExplosionFactor;
	public float LifeSpan;

	// Use this for initialization
	void Start () {
		foreach (GameObject go in myChunks)
		{
			// A minimum of 10, a velocity magnitude of 5 and a factor of 2 give a force of 20.
			float explosionForceWithSpeedFactor = (minExplosionForce + myStartingVelocity.magnitude * speedExplosionFactor);
			go.rigidbody.AddExplosionForce(explosionForceWithSpeedFactor, transform.position, 1.0f);
		}

		Invoke ("Despawn", LifeSpan);
	}

	void Despawn()
	{
		Destroy(gameObject);
	}
}
