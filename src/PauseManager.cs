/*
 * Pauses the game by disabling every registered component and almost stopping time. Components
 * register and unregister themselves, and Reset forgets them all. Setting Paused switches
 * MonoBehaviours and Colliders on or off and logs an error for any other component type.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class PauseManager {
	
	public bool Paused {
		get {
			return paused;
		}
		set {
			paused = value;
			
			foreach(Component script in pausables) {
				// Destroyed Unity objects compare equal to null, so stale entries are skipped
				// instead of throwing.
				if(script == null) continue;
				
				if(script is MonoBehaviour) {
					(script as MonoBehaviour).enabled = !value;
				} else if(script is Collider) {
					(script as Collider).enabled = !value;
				} else {
					Debug.LogError("PauseManager could not deactivate script '" + script.name + "' of type '" + script.GetType().ToString() + "'");
				}
			}
			
			if(value) {
				// Pausing uses a very small nonzero time scale, and resuming restores 1.
				Time.timeScale = 0.000001f;
			} else {
				Time.timeScale = 1;
			}
		}
	}
	
	private bool paused = false;
	
	private List<Component> pausables = new List<Component>();
	
	private PauseManager() {
	}
	
	/// <summary>
	/// The constructor is private, so this single static instance is the only one.
	/// </summary>
	private static readonly PauseManager instance = new PauseManager();
	
	public static PauseManager Instance {
		get {
			return instance;
		}
	}
	
	public void RegisterPauseable(Component script) {
		// There is no duplicate check, and List.Remove drops only the first match, so a component
		// added twice stays in the list after one unregister.
		pausables.Add(script);
	}
	
	public void UnregisterPauseable(Component script) {
		pausables.Remove(script);
	}
	
	public void Reset() {
		pausables.Clear();
	}
}
