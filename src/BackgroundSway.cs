/*
 * Drifts the object in a slow square: right, up, left, down, switching direction every five
 * seconds. Lerp toward position plus moveVector with t = deltaTime moves about 0.01 units per
 * second.
 */
using UnityEngine;

public class BackgroundSway : MonoBehaviour 
{
	// fields
	private float changeInterval = 5.0f;
	private int direction = 1;

	// Use this for initialization
	void Start () 
	{
		// The first call comes with no delay, so the drift starts upward (direction 2) rather than
		// to the right.
		InvokeRepeating("ChangeDirection", 0f, changeInterval);
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 moveVector = Vector3.zero;
		if(direction == 1)
		{
			moveVector = new Vector3(.01f, 0, 0);
		}
		else if(direction == 2)
		{
			moveVector = new Vector3(0, .01f, 0);
		}
		else if(direction == 3)
		{
			moveVector = new Vector3(-.01f, 0, 0);
		}
		else if(direction == 4)
		{
			moveVector = new Vector3(0, -0.01f, 0);
		}
		transform.position = Vector3.Lerp(transform.position, transform.position + moveVector, Time.deltaTime);
	}

	void ChangeDirection()
	{
		if(direction == 4)
		{
			direction = 1;
		}
		else
		{
			direction ++;
		}
	}
}
