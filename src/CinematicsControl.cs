/*
 * Plays a list of CinematicSteps in order. Execute starts step 0, and each step's finished message
 * advances currentStep and starts the next step, until Finished is raised after the last one.
 * Reset rewinds and stops every step, while Skip ends all steps and raises Finished at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class CinematicsControl : MonoBehaviour {
	
	public bool Initialize;
	
	public List<CinematicStep> steps = new List<CinematicStep>();
	
	public bool IsPlaying;
	public bool IsFinished;
	
	private int currentStep;
	
	public event System.EventHandler Finished;
	
	private void Awake() {
		if(Initialize) {
			for(int i=0; i<transform.childCount; i++) {
				// With Initialize set, the children must be named "1", "2" and so on up to the
				// child count, and they are added in that order.
				CinematicStep step = transform.FindChild((i+1)+"").GetComponent<CinematicStep>();
				steps.Add(step);
			}
		}
	}
	
	public void Execute() {
		IsPlaying = true;
		IsFinished = false;
		
		// currentStep is not cleared here, so Reset must run before a replay.
		steps[0].Execute();
	}
	
	public void CinematicStepFinished() {
		// Step messages that arrive while nothing is playing are ignored.
		if(IsPlaying) {
			currentStep ++;
			if(currentStep < steps.Count) {
				steps[currentStep].Execute();
			} else {
				RaiseFinished();
			}
		}
	}
	
	public void Reset() {
		currentStep = 0;
		IsFinished = false;
		IsPlaying = false;
		
		foreach(CinematicStep step in steps)
			step.Reset();
	}
	
	void RaiseFinished() {
		IsFinished = true;
		IsPlaying = false;
		if(Finished != null) {
			Finished(this, null);
		}
	}
	
	public void Skip() {
		for(int i=0; i<steps.Count; i++) {
			steps[i].Skip(i == steps.Count - 1);
		}
		
		RaiseFinished();
	}
}
