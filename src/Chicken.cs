using UnityEngine;

/// <summary>
/// Track chicken: projectiles send it Die, and damage that explodes it kills it too.
/// </summary>
public class Chicken : Damageable {

	public void Die() {
		PrefabPool.Instance.Spawn(PoolType.Effect_Poof, transform.position, Quaternion.identity);
		gameObject.SetActive(false);
	}

	public override void Explode() {
		Die();
	}
}
