// Stands in for the renderer-side packages: PolyMorpher (blend-shape weights), MB2_MeshBaker (mesh
// combining), TextureInfo (texture tools) and TPFameInfo (sprite-sheet frames). Nothing is drawn
// here, so they keep their state only.
using System.Collections.Generic;
using UnityEngine;

public class PolyMorpher : MonoBehaviour
{
	List<float> shapeWeights = new List<float>();

	public void SetShapeWeight(int index, float weight)
	{
		while (shapeWeights.Count <= index)
			shapeWeights.Add(0f);
		shapeWeights[index] = weight;
	}
}

public class MB2_MeshBaker : MonoBehaviour
{
	List<GameObject> combined = new List<GameObject>();

	public void AddDeleteGameObjects(GameObject[] objectsToAdd)
	{
		foreach (GameObject go in objectsToAdd)
		{
			if (go != null && !combined.Contains(go))
				combined.Add(go);
		}
	}

	public void UpdateGameObjects(GameObject[] objectsToUpdate, bool updateBounds)
	{
		foreach (GameObject go in objectsToUpdate)
		{
			if (!combined.Contains(go))
				Debug.LogError("MB2_MeshBaker: " + go + " was never added, so it cannot be updated");
		}
	}

	// Objects destroyed since the last bake leave the combined mesh.
	public void Apply(params bool[] channels)
	{
		combined.RemoveAll(go => go == null);
	}
}

public class TextureInfo
{
}

public class TPFameInfo
{
}
