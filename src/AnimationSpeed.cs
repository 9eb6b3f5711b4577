/*
 * Applies Speed to the default animation clip's playback once, at start.
 */
using UnityEngine;

public class AnimationSpeed : MonoBehaviour {

	public float Speed;
	
	void Start(){	
		animation[animation.clip.name].speed = Speed;
	
	}
}
