/*
 * Base for racer powerups that sit in the world until a racer touches them and then attach to that
 * racer. OnTriggerEnter claims the powerup for the first MelonRacer, hides the mesh, disables the
 * collider, notifies parent objects and calls Initialize. Activate plays a voice line chosen by
 * type, and Expire runs CleanUp, raises Expired and returns the object to the pool, once per
 * spawn.
 */
using UnityEngine;

public abstract class Powerup : Poolable {
	public MelonRacer Owner;
	public GameObject Mesh;
	public PowerupType Type;

	private bool expired;

	public event System.EventHandler Expired;

	public enum PowerupType {
		Offensive,
		Defensive
	}

	public override void Spawned() {
		base.Spawned();
		if (Mesh != null) {
			Mesh.SetActive(true);
		}
		// Re-enables the collider that was disabled when the powerup was picked up.
		collider.enabled = true;
		expired = false;
	}

	public override void Recycled() {
		base.Recycled();
		if (Owner != null) {
			Owner.CurrentPowerup = null;
			Owner = null;
		}
		// Stopping coroutines and pending Invoke calls keeps delayed steps in subclasses from
		// running on a pooled object.
		StopAllCoroutines();
		CancelInvoke();
	}

	void OnTriggerEnter(Collider other) {
		if (Owner == null) {
			MelonRacer racer = other.GetComponent<MelonRacer>();
			if (racer == null) {
				return;
			}
			racer.PickUpPowerup(this);
			Owner = racer;
			if (Mesh != null) {
				Mesh.SetActive(false);
			}
			collider.enabled = false;
			SendMessageUpwards("PowerupPickedUp");
			Initialize();
		}
	}

	protected virtual void Initialize () {}

	public virtual void Activate() {
		if (Type == PowerupType.Defensive) {
			Owner.Invoke("PlayRandomHappySound", .1f);
		} else {
			Owner.Invoke("PlayRandomNaughtySound", .2f);
		}
	}

	public void Expire() {
		// The expired flag makes repeated calls do nothing until the next spawn.
		if (!expired) {
			expired = true;
			CleanUp();
			RaiseExpired();
			// The cast needs the subclass to return a pool type; a null value throws here.
			PrefabPool.Instance.Recycle((PoolType)GetMyPoolType(), gameObject);
		}
	}
	public virtual void Pause() {}

	public virtual void CleanUp() {}

	private void RaiseExpired() {
		if (Expired != null) {
			Expired(this, null);
		}
	}

	protected virtual PoolType? GetMyPoolType() {
		return null;
	}
}
