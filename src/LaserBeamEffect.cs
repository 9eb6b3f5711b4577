/*
 * Each frame, draws two mirrored beams with flashes from the owner to a target, and hides all four
 * objects whenever either transform is missing.
 */
using UnityEngine;

public class LaserBeamEffect : MonoBehaviour {
	
	public Transform Target;
	public Transform Owner;
	public Vector3 BeamOffset;
	
	public LineRenderer Beam1;
	public Transform Flash1;
	public LineRenderer Beam2;
	public Transform Flash2;
	
	void OnEnable()
	{
		Beam1.gameObject.SetActive(false);
		Flash1.gameObject.SetActive(false);
		Beam2.gameObject.SetActive(false);
		Flash2.gameObject.SetActive(false);
	}

	
	void Update()
	{
		if(Target != null && Owner != null)
		{
			PositionBeam(Beam1,Flash1,true);
			PositionBeam(Beam2,Flash2,false);
		}
		else
		{
			Beam1.gameObject.SetActive(false);
			Flash1.gameObject.SetActive(false);
			Beam2.gameObject.SetActive(false);
			Flash2.gameObject.SetActive(false);
		}
	}
	
	private void PositionBeam(LineRenderer beam,Transform flash, bool right)
	{
		if(!beam.gameObject.activeInHierarchy)
			beam.gameObject.SetActive(true);
		
		if(!flash.gameObject.activeInHierarchy)
			flash.gameObject.SetActive(true);
		
		
		// The left beam mirrors BeamOffset across the owner's local x axis, so (0.5, 1, 0) becomes
		// (-0.5, 1, 0).
		Vector3 localPoint = BeamOffset;
		if(!right)
			localPoint.x = -localPoint.x;
			
		Vector3 globalPoint = Owner.TransformPoint(localPoint);
		flash.transform.position = globalPoint;		
		// Points the flash at the target so it faces along the beam.
		flash.transform.LookAt(Target);
		beam.SetPosition(0,globalPoint);
		beam.SetPosition(1,Target.position);
	}
}
