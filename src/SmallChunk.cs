/*
 * Spawns spray effects from a chunk of an exploded character: at each contact after its first
 * second, and once more where it rests when lifeSpan ends and it destroys itself.
 */
using UnityEngine;

/// <summary>
/// Controls the chunks of the exploding character.
/// </summary>
public class SmallChunk : MonoBehaviour
{
	public float lifeSpan;
	public GameObject sprayPrefab;

	private bool sprayEnabled = false;

	void Start()
	{
		Invoke("Despawn", lifeSpan);
		Invoke("ActivateSpray", 1.0f);
	}

	void OnCollisionEnter(Collision collision)
	{
		// Hits during the first second leave no spray, since ActivateSpray sets the flag only
		// then.
		if (sprayPrefab != null && sprayEnabled)
		{
			Instantiate(sprayPrefab, collision.contacts[0].point, transform.rotation);
		}
	}

	private void ActivateSpray()
	{
		sprayEnabled = true;
	}

	private void Despawn()
    {
		if (sprayPrefab != null)
		{
			Instantiate(sprayPrefab, transform.position, transform.rotation);
        }

		Destroy(gameObject);
	}
}
