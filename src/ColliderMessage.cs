/*
 * When a collider on layer LayerFilter enters this trigger, sends Message with Value to Target
 * after 0.01 seconds. With DisableAfter set, this happens once and the object is then deactivated.
 */
using UnityEngine;

public class ColliderMessage : MonoBehaviour {
	
	public GameObject Target;
	public string Message;
	public int Value;
	public int LayerFilter;
	
	public bool DisableAfter; //for one time only
	
	private bool collided;
	
	private void OnTriggerEnter(Collider other) {
		if(DisableAfter && collided) return;
		
		// LayerFilter is a plain layer number, not a bitmask, such as 12 for the melon layer.
		if(other.gameObject.layer == LayerFilter) {
			Invoke("SendMessage", 0.01f);
			collided = true;
		}
	}
	
	private void SendMessage() {
		Target.SendMessage(Message, Value);
		if(DisableAfter) {
			gameObject.SetActive(false);
		}
	}
}
