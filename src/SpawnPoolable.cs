/*
 * Spawns one pooled TypeToSpawn object at this position on start.
 */
using UnityEngine;

public class SpawnPoolable : MonoBehaviour {

	public PoolType TypeToSpawn;

	 void Start()
	{
		GameObject go = PrefabPool.Instance.Spawn(TypeToSpawn);
		go.transform.position = transform.position;
	}
}
