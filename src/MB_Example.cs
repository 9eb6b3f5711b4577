using UnityEngine;

public class MB_Example : MonoBehaviour
{
	public MB2_MeshBaker meshbaker;
	public GameObject[] objsToCombine;

	void Start()
	{
		meshbaker.AddDeleteGameObjects(objsToCombine);
		meshbaker.Apply();
	}

	/// <summary>
	/// Runs after every Update, so the combined mesh matches this frame's object movement.
	/// </summary>
	void LateUpdate()
	{
		//This example forces an update of combined meshes gameobjects and then calls apply

		meshbaker.UpdateGameObjects(objsToCombine, true);
		meshbaker.Apply(  false, true,	true, true, false, false, false, false, false );
	}
}
