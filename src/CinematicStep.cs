/*
 * Plays one camera move in a cutscene. Execute puts the main camera at StartPoint, and Update
 * slides it toward EndPoint, optionally aiming at LookAtTarget, until it is within 2 units. It
 * then sends CinematicStepFinished upward. A disabled step jumps straight to its end pose and
 * finishes at once.
 */
using UnityEngine;

public class CinematicStep : MonoBehaviour {

	public Vector3 StartPoint;
	public Vector3 EndPoint;
	public Vector3 LookAtTarget;
	public float MoveSpeed;
	
	public bool AnimateMelons;

	public bool Enabled = true;
	private bool executing;
	
	public void Execute() {
		if(Enabled) {
			Camera.main.transform.position = StartPoint;
			executing = true;
			
			if(AnimateMelons)
				Invoke("PlayMelonAnimations", 0.5f);
		} else {
			Camera.main.transform.position = EndPoint;
			Camera.main.transform.LookAt(LookAtTarget);
			Finished();
		}
	}
	
	void Update() {
		if(executing) {
			// Moves along the unit direction toward EndPoint at MoveSpeed/10 units per second, so
			// a MoveSpeed of 50 gives 5 units per second.
			Camera.main.transform.position -= (Camera.main.transform.position - EndPoint).normalized * (MoveSpeed / 10f) * Time.deltaTime;
			
			// A zero vector means the step has no look target.
			if(LookAtTarget != Vector3.zero)
				Camera.main.transform.LookAt(LookAtTarget);
			
			if(Vector3.Distance(Camera.main.transform.position, EndPoint) < 2) {
				Finished();
			}
		}
	}
	
	public void Reset() {
		executing = false;
		CancelInvoke("PlayMelonAnimations");
	}
	
	void PlayMelonAnimations() {
		RaceManager.Instance.PlayerRacer.GetComponentInChildren<FaceMorph>().Play();
	}
	
	void Finished() {
		executing = false;
		
		// SendMessageUpwards reaches this object and its parents, such as a CinematicsControl that
		// advances to the next step.
		SendMessageUpwards("CinematicStepFinished");
	}
	
	/// <summary>
	/// Skip only stops the move and sends no finished message. Only the last step snaps the camera
	/// to its end pose.
	/// </summary>
	public void Skip(bool last) {
		executing = false;
		if(last) {
			Camera.main.transform.position = EndPoint;
			Camera.main.transform.LookAt(LookAtTarget);
		}
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(StartPoint, 1);
		
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(EndPoint, 1);
		
		if(LookAtTarget != Vector3.zero) {
			Gizmos.color = Color.blue;
			Gizmos.DrawSphere(LookAtTarget, 1);
		}
	}
}
