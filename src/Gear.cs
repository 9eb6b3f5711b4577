/*
 * Base gear attached to the player. On Start it fills Energy from MaxEnergy, equips itself,
 * parents its mesh to the racer's mesh with the set offset and rotation, and registers for
 * pausing. Expire undoes this once, guarded by expired.
 */
using UnityEngine;

public class Gear : MonoBehaviour
{
	public GearType Type;
	public string IconName;
	public GameObject Mesh;
	public Vector3 MeshOffset;
	public Vector3 MeshRotation;
	public float MaxEnergy;
	public float Energy;
	public bool AnimFlashRed;
	
	bool expired;
	
	public virtual void Start(){
		Energy = MaxEnergy;
		RaceManager.Instance.Player.EquipGear(this);
		
		Mesh.transform.parent = RaceManager.Instance.PlayerRacer.MyMesh.transform;
		Mesh.transform.localPosition = MeshOffset;
		Mesh.transform.localRotation = Quaternion.Euler(MeshRotation);
		
		PauseManager.Instance.RegisterPauseable(this);
		
		enabled = false;
		
		expired = false;
	}
	
	// Mark for destruction
	public virtual void Expire(){
		if (!expired){
			expired = true;
			
			PauseManager.Instance.UnregisterPauseable(this);
			
			RaceManager.Instance.Player.ExpireGear(this);
			
			// Moving the mesh back under this object makes Destroy(gameObject) remove it too.
			Mesh.transform.parent = transform;
			Destroy(gameObject);
		}
	}
}
