/*
 * Damage-absorbing gear that spawns a spark on each hit and an explosion at the melon's centre
 * when it expires.
 */
using UnityEngine;

public class Helmet : DamageAbsorbingGear
{	
	public GameObject SparkPrefab;
	public GameObject ExplodePrefab;
	
	public override void Expire(){
		Instantiate(ExplodePrefab, Mesh.transform.position - MeshOffset, Quaternion.identity);
		
		base.Expire();
	}
	
	public override int AbsorbDamage(int damage, GameObject source){
		Vector3 melonCenter = Mesh.transform.position - MeshOffset;

		GameObject sparkObj = Instantiate(SparkPrefab) as GameObject;
		// The spark is placed a quarter unit from the centre, opposite the direction from the mesh
		// to the source, then turned to face the centre.
		sparkObj.transform.position = melonCenter - (source.transform.position - Mesh.transform.position).normalized * .25f;
		sparkObj.transform.LookAt(melonCenter);

		return base.AbsorbDamage (damage, source);
	}
}
