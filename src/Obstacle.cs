/*
 * Marks an object as an obstacle, with all behavior inherited from Damageable.
 */
using UnityEngine;

public class Obstacle : Damageable {
	
}
