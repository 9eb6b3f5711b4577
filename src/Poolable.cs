/*
 * Base for components that follow the pool lifecycle. PrefabPool calls Spawned when it hands an
 * object out and Recycled when the object comes back, and pooled records which of the two happened
 * last, starting as true.
 */
using UnityEngine;

public class Poolable : MonoBehaviour {

	protected bool pooled = true;
	
	public virtual void Spawned() {
		pooled = false;
	}
	
	public virtual void Recycled() {
		pooled = true;
	}
}
