/*
 * Turns the collider off on each press or release and turns it back on half a second later.
 */
using UnityEngine;

public class ButtonPreventDoubleClick : MonoBehaviour 
{
	void OnPress(bool isDown)
	{
		collider.enabled = false;
		this.Invoke ("EnableCollider", 0.5f);
	}
	
	void EnableCollider()
	{
		collider.enabled = true;
	}
}
