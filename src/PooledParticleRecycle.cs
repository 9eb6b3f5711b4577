/*
 * Returns a pooled particle effect to PrefabPool once it is done. With a positive Life, that
 * happens after Life seconds; otherwise a check every half second returns it when the system and
 * its children are no longer alive.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class PooledParticleRecycle : Poolable {
	
	public PoolType Type;

	public float Life = -1;

	/// <summary>
	/// OnEnable runs each time the pool activates the object, so the timer or check restarts on
	/// each spawn.
	/// </summary>
	private void OnEnable() {
		if(Life > 0)
			Invoke("Expire", Life);
		else
			StartCoroutine("CheckIfAlive");
	}

	private void Expire() {
		PrefabPool.Instance.Recycle(Type, gameObject);
	}
	
	IEnumerator CheckIfAlive() {
		while(true) {
			yield return new WaitForSeconds(0.5f);
			// Passing true includes child particle systems in the alive check.
			if(!particleSystem.IsAlive(true)) {
				PrefabPool.Instance.Recycle(Type, gameObject);
				yield break;
			}
		}
	}
}
