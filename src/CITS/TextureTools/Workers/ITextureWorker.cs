/*
 * Contract for texture workers that run either step by step, through Begin, repeated Update calls
 * while reporting Progress, and End, or in one call through ExecuteImmediate.
 */
namespace CITS.TextureTools.Workers
{
	public interface ITextureWorker
	{
		float Progress
		{
			get;
		}

		void Begin(UnityEngine.Texture2D target, TextureInfo info);

		bool Update();

		UnityEngine.Texture2D End();

		UnityEngine.Texture2D ExecuteImmediate(UnityEngine.Texture2D target, TextureInfo info);
	}
}
