/*
 * Tells physics to ignore contacts between ColliderA and ColliderB at Start, and again whenever
 * Refresh is called.
 */
using UnityEngine;

public class CollisionIgnore : MonoBehaviour {	
	
	public Collider ColliderA;
	public Collider ColliderB;
	
	private void Start() {
		Physics.IgnoreCollision(ColliderA, ColliderB);
	}
	
	public void Refresh() {
		Physics.IgnoreCollision(ColliderA, ColliderB);
	}
}
