/*
 * Shared mesh baker enums for lightmap UV2 handling, output target, packing algorithm, validation
 * depth, log verbosity and renderer type, plus a progress callback.
 */
namespace DigitalOpus.MB.Core
{
	public enum MB2_LightmapOptions
	{
		preserve_current_lightmapping,
		ignore_UV2,
		copy_UV2_unchanged,
		generate_new_UV2_layout
	}
	public enum MB2_OutputOptions
	{
		bakeIntoSceneObject,
		bakeMeshAssetsInPlace,
		bakeIntoPrefab
	}
	public enum MB2_PackingAlgorithmEnum
	{
		UnitysPackTextures,
		MeshBakerTexturePacker
	}
	public enum MB2_ValidationLevel
	{
		none,
		quick,
		robust
	}
	public enum MB2_LogLevel
	{
		none,
		error,
		warn,
		info,
		debug,
		trace
	}
	public enum MB_RenderType
	{
		meshRenderer,
		skinnedMeshRenderer
	}
	/// <summary>
	/// Callback that receives a status message together with a float progress value.
	/// </summary>
	public delegate void ProgressUpdateDelegate(string msg, float progress);
}
