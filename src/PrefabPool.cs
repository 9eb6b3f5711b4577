/*
 * Keeps reusable instances for each PoolType and survives scene loads. Awake prebuilds InitialSize
 * instances per setting under the pool and records each instance's Poolable components. Spawn pops
 * an instance, or builds a new one when the stack is empty, places and activates it and notifies
 * its Poolables. Recycle deactivates an object, reparents it, notifies it and pushes it back, and
 * RecycleAll returns every spawned object that is still active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrefabPool : MonoBehaviour {

	public static PrefabPool Instance;
	
	public List<PrefabSpawnSetting> Settings;
	
	private Dictionary<PoolType, Stack<GameObject>> pool = new Dictionary<PoolType, Stack<GameObject>>();
	private Dictionary<PoolType, Stack<GameObject>> spawned = new Dictionary<PoolType, Stack<GameObject>>();
	
	private Dictionary<GameObject, List<Poolable>> poolables = new Dictionary<GameObject, List<Poolable>>();
	
	private void Awake() {
		Debug.Log("PrefabPool awake");
		DontDestroyOnLoad(gameObject);
		
		Instance = this;
		
		foreach(PrefabSpawnSetting setting in Settings) {
			// Each Type may appear only once in Settings, because Dictionary.Add throws on a
			// duplicate key.
			pool.Add(setting.Type, new Stack<GameObject>());
			spawned.Add(setting.Type, new Stack<GameObject>());
			
			for(int i=0; i<setting.InitialSize; i++) {
				GameObject spawn = Instantiate(setting.Prefab) as GameObject;
				pool[setting.Type].Push(spawn);
				
				spawn.transform.parent = transform;
				
				RegisterPoolables(spawn);
			}
		}
	}
	
	private void RegisterPoolables(GameObject obj) {
		// Keyed by instance, with inactive children included, so Spawn and Recycle can notify them
		// without searching again.
		poolables.Add(obj, new List<Poolable>());
		
		foreach(Poolable poolable in obj.GetComponentsInChildren(typeof(Poolable), true)) {
			poolables[obj].Add(poolable);
		}
	}
	
	public GameObject Spawn(PoolType type) {
		return Spawn(type, null, null);
	}
	
	public GameObject Spawn(PoolType type, Vector3? position, Quaternion? rotation) {
		GameObject spawn = null;
		
		// A type missing from Settings has no stack here, so the lookup throws
		// KeyNotFoundException.
		if(pool[type].Count > 0) {
			spawn = pool[type].Pop();
		} else {
			string typeName = System.Enum.GetName(typeof(PoolType), type);
			Debug.Log("Broke pool for type " + typeName);
			
			foreach(PrefabSpawnSetting setting in Settings) {
				if(setting.Type == type) {
					// An instance built on demand is not parented under the pool until it is
					// recycled.
					spawn = Instantiate(setting.Prefab) as GameObject;
					RegisterPoolables(spawn);
					break;
				}
			}
		}
		
		if(position.HasValue) {
			spawn.transform.position = position.Value;
		}
		
		if(rotation.HasValue) {
			spawn.transform.rotation = rotation.Value;
		}
		
		spawn.SetActive(true);
		
		foreach(Poolable pb in poolables[spawn]) {
			pb.Spawned();
		}
		
		// Recycle does not remove entries from this stack, so RecycleAll relies on its activeSelf
		// check to skip objects already returned.
		spawned[type].Push(spawn);
		
		return spawn;
	}
	
	public void Recycle(PoolType type, GameObject spawned) {
		spawned.SetActive(false);
		// Reparenting under the pool, which is kept across scene loads, keeps recycled objects
		// alive through scene changes.
		spawned.transform.parent = transform;
		
		foreach(Poolable pb in poolables[spawned]) {
			pb.Recycled();
		}
		
		// The object goes onto whatever type's stack is passed in, so the caller must give the
		// type it was spawned with.
		pool[type].Push(spawned);
	}
	
	public void RecycleAll() {
		foreach(KeyValuePair<PoolType, Stack<GameObject>> pair in spawned) {
			foreach(GameObject current in pair.Value) {
				if(current.activeSelf) {
					Recycle(pair.Key, current);
				}
			}
			// Clearing happens after the loop, because changing a stack while a foreach runs over
			// it throws.
			pair.Value.Clear();
		}
	}
	
	[System.Serializable]
	public class PrefabSpawnSetting {
		public PoolType Type;
		public GameObject Prefab;
		/// <summary>
		/// InitialSize is how many instances Awake prebuilds; with 0, every instance is built on
		/// demand.
		/// </summary>
		public int InitialSize;
	}
}
