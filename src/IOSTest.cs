/*
 * Tilts the object every frame by the accelerometer: negative y acceleration drives the x
 * rotation, x acceleration drives the z rotation, both scaled by 2 degrees.
 */
using UnityEngine;

public class IOSTest : MonoBehaviour {

	void Update() {
		Vector3 newEuler = Vector3.zero;
		newEuler.x = -Input.acceleration.y;
		newEuler.z = Input.acceleration.x;
		
		transform.Rotate(newEuler * 2);
	}
}
