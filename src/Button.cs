/*
 * Records whether the object is pressed; disabling it resets the flag to false.
 */
using UnityEngine;

public class Button : MonoBehaviour 
{
	// fields
	public bool Touching;

	void OnPress(bool isDown)
	{
		Touching = isDown;
	}

	void OnDisable()
	{
		Touching = false;
	}
}
