/*
 * Cycles a three-lamp traffic light by swapping each lamp between its plain and lit material.
 * Cycle sets all lamps to plain, lights the lamp for currentColor, then advances the color and
 * schedules itself again. The lamps run red for 5 s, yellow for 2 s and green for 5 s, then
 * repeat, starting from StartColor.
 */
using UnityEngine;

public class TrafficLight : MonoBehaviour {

	// material properties
	public Material Red;
	public Material RedLit;
	public Material Yellow;
	public Material YellowLit;
	public Material Green;
	public Material GreenLit;
	public GameObject RedLight;
	public GameObject YellowLight;
	public GameObject GreenLight;
	public TrafficLightColor StartColor;

	// logic vars
	public enum TrafficLightColor { Red, Yellow, Green };
	private TrafficLightColor currentColor;

	// Use this for initialization
	void Start () 
	{
		PauseManager.Instance.RegisterPauseable(this);
		currentColor = StartColor;
		this.Invoke("Cycle", 0);
	}

	void Cycle()
	{
		// Resetting every lamp first leaves only one lamp lit at a time.
		RedLight.renderer.material = Red;
		YellowLight.renderer.material = Yellow;
		GreenLight.renderer.material = Green;

		if(currentColor == TrafficLightColor.Red)
		{
			RedLight.renderer.material = RedLit;
			currentColor = TrafficLightColor.Yellow;
			this.Invoke ("Cycle", 5f);
		}
		else if(currentColor == TrafficLightColor.Yellow)
		{
			YellowLight.renderer.material = YellowLit;
			currentColor = TrafficLightColor.Green;
			this.Invoke ("Cycle", 2f);
		}
		else if(currentColor == TrafficLightColor.Green)
		{
			GreenLight.renderer.material = GreenLit;
			currentColor = TrafficLightColor.Red;
			this.Invoke ("Cycle", 5f);
		}
	}
}
