/*
 * Drives a chase camera that follows a racer along its chain of waypoints instead of in a straight
 * line. Each LateUpdate walks backward from the racer's next waypoint by the current angle's
 * distance to find where the camera should sit. It also walks forward by the look-ahead to find
 * where it should aim, then eases position and rotation toward those targets. ChangeAngle switches
 * between preset angles and slows position easing for two seconds, and a race restart goes back to
 * the first angle.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
		
	public MelonRacer MyMelon;
	
	public CameraAngle[] Angles;
	public CameraAngle CurrentAngle;
	
	private bool currentAngleDampIsHalved;
	
	private Vector3 wantedPosition;
	public Vector3 wantedLookPosition;
	private Quaternion wantedRotation;
	
	private Waypoint nextWp;
	
	private void Awake() {
		// Angles needs at least one entry, because index 0 is the default on awake and on restart.
		CurrentAngle = Angles[0];
	}
	
	private void Start() {
		// The restart subscription is made one second after Start, so a restart raised before then
		// is not handled here.
		Invoke("LateStart", 1);
	}
	
	private void LateStart() {
		RaceManager.Instance.RaceRestarting += HandleRaceRestarting;
	}
	
	private void OnDestroy() {
		RaceManager.Instance.RaceRestarting -= HandleRaceRestarting;
	}

	private void HandleRaceRestarting(object sender, System.EventArgs e) {
		// CameraAngle is a class, so HalveDamp changed the entry inside Angles itself. A pending
		// reduction is undone and its timer cancelled before the switch, or the later ResetDamp
		// would multiply whichever angle is current by then.
		if(currentAngleDampIsHalved) {
			ResetDamp();
			CancelInvoke("ResetDamp");
		}
		CurrentAngle = Angles[0];
	}

	private void LateUpdate() {		
		if(MyMelon != null && MyMelon.CanControl) { // only move when melon is ready
			// The backward walk starts at the next waypoint, so the racer's own distance to it is
			// added to cover that stretch before measuring the distance behind.
			float nextWayDistMe = MyMelon.NextWaypoint.ClosestDistance(MyMelon.transform.position);
			
			float distToGo = CurrentAngle.distance + nextWayDistMe;
			
			nextWp = MyMelon.NextWaypoint;
			// Steps back one segment at a time. With distToGo 25 and segments of 10 then 20, it
			// subtracts 10 (15 left), moves to the previous waypoint, and places the camera 15
			// units along the next segment. When distToGo is 0 or less, wantedPosition keeps its
			// last value.
			while(distToGo > 0) {
				float chunkSize = nextWp.DistanceToLastWaypoint;
					
				if(distToGo > chunkSize) {
					distToGo -= chunkSize;
					nextWp = nextWp.LastWaypoint;
				} else { //found wanted pos!
					wantedPosition = nextWp.transform.position + nextWp.DirectionToLastWaypoint * distToGo;
					
					wantedPosition += Vector3.up * CurrentAngle.height;
					
					break;
				}
			}
			// Moves a fraction of the remaining gap each frame; with deltaTime 0.02 and damping 5,
			// that is a tenth of the gap.
			transform.position = Vector3.Lerp(transform.position, wantedPosition, Time.deltaTime*CurrentAngle.positionDamping);
			
			nextWp = MyMelon.NextWaypoint;
			
			// A look-ahead shorter than the racer's distance to the next waypoint lands on the
			// current segment, measured back from that waypoint toward the racer.
			if(CurrentAngle.lookAhead < nextWayDistMe) { // look ahead within segment
				wantedLookPosition = nextWp.transform.position + nextWp.DirectionToLastWaypoint * (nextWayDistMe - CurrentAngle.lookAhead);
			} else {
				float lookRemain = CurrentAngle.lookAhead - nextWayDistMe;

				// Otherwise the leftover look-ahead is carried forward past the next waypoint, one
				// segment at a time.
				while(lookRemain > 0) {
					float chunkSize = nextWp.DistanceToNextWaypoint;
					
					if(lookRemain > chunkSize) {
						lookRemain -= chunkSize;
						nextWp = nextWp.NextWaypoint;
					} else {
						wantedLookPosition = nextWp.transform.position + nextWp.DirectionToNextWaypoint * lookRemain;
						break;
					}
				}
			}
			
			wantedRotation = Quaternion.LookRotation(wantedLookPosition - transform.position, transform.up);
			// Zeroing the z angle removes roll, so the view stays level.
			wantedRotation.eulerAngles = new Vector3(wantedRotation.eulerAngles.x, wantedRotation.eulerAngles.y, 0);
			transform.rotation = Quaternion.Slerp(transform.rotation, wantedRotation, Time.deltaTime*CurrentAngle.rotationDamping);		
		}
	}
	
	public void ChangeAngle(int index) {
		if(currentAngleDampIsHalved) {
			ResetDamp();
			CancelInvoke("ResetDamp");
		}
		// index must lie within Angles.
		CurrentAngle = Angles[index];
		
		HalveDamp();
	}
	
	private void HalveDamp() {
		// Dividing by 1.5 turns a damping of 6 into 4, so the camera glides more slowly to the new
		// angle. ResetDamp multiplies it back after two seconds.
		CurrentAngle.positionDamping /= 1.5f;
		currentAngleDampIsHalved = true;
		Invoke("ResetDamp", 2f);
	}
	
	private void ResetDamp() {
		CurrentAngle.positionDamping *= 1.5f;
		currentAngleDampIsHalved = false;
	}
	
	private void OnTriggerEnter(Collider other) {
		if(other.name.StartsWith("AmbianceChange")) {
			// The trigger's name must be "AmbianceChange" followed by an integer, so
			// "AmbianceChange3" gives segment 3 and any other suffix makes int.Parse throw. A
			// scene object named "Ambiance" must also exist.
			int segment = int.Parse(other.name.Replace("AmbianceChange", string.Empty));
			GameObject.Find("Ambiance").GetComponent<Ambiance>().Change(segment);
		}
	}
	
	private void OnDrawGizmos() {
		Gizmos.DrawSphere(wantedLookPosition, 1f);
	}
	
	[System.Serializable]
	public class CameraAngle {
	
		public float distance;	// behind distance
		public float height;
		/// <summary>
		/// lookAhead is measured along the waypoint path ahead of the racer, just as distance is
		/// measured behind it.
		/// </summary>
		public float lookAhead;

		public float positionDamping;
		public float rotationDamping;
	}
}
