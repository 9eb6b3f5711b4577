using UnityEngine;

public class SmoothFollow : MonoBehaviour {
	
	public Transform target;
	public float distance = 3f;
	public float height = 3f;
	public float damping = 5f;
	public bool smoothRotation = true;
	public float rotationDamping = 10.0f;
	
	void LateUpdate () {
		
        // Early out if we don't have the target set
        // This should help prevent pestering the phone when the followed object becomes inactive
        // User must handle turning off the camera following themselves
        if (!target.gameObject.activeInHierarchy) {
            return;
        }
		
		/*  calculate the new position and store it */
        Vector3 wantedPosition = target.TransformPoint (0, height, -distance);
		// Example: damping 5 at 60 fps closes about 8% of the gap per frame.
		transform.position = Vector3.Lerp(transform.position,wantedPosition,Time.deltaTime * damping);
        // Look at and dampen the rotation
        if (smoothRotation) {
            // Uses target.up so the camera rolls with the target.
            Quaternion wantedRotation = Quaternion.LookRotation (target.position - transform.position, target.up);
            transform.rotation = Quaternion.Slerp (transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
        } else {
            //  set the rotation to look at the target directly
            transform.LookAt (target, target.up);
        }
	}
}
