using UnityEngine;

public class VelocityPointerFollow : MonoBehaviour {
	
	// Script public vars
	public Rigidbody followTarget;
	//The distance in front of the velocity the pointer will be
	public float followDistance;
	public float heightOffset;
	
	//transform caching
	private Transform myTransform;
	
	void Awake(){
		
		// transform caching
		myTransform = transform;
		
	}
	
	/// <summary>
	/// At rest, normalized velocity is zero, so the pointer sits heightOffset straight above the
	/// body.
	/// </summary>
	void Update(){
		//for nullpointer safety
		if(followTarget){
			// Move the pointer to the target transform
			myTransform.position = followTarget.position + followTarget.velocity.normalized * followDistance + new Vector3(0, heightOffset, 0);
		}
	}

}
