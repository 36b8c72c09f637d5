// Stands in for UnityEngine.GL (immediate-mode graphics). Nothing is drawn; Clear fills the
// pixels that the active RenderTexture keeps, so a later ReadPixels sees the clear colour.
namespace UnityEngine
{
	public sealed class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
		{
			RenderTexture target = RenderTexture.active;
			if (clearColor && target != null)
			{
				target.Fill(backgroundColor);
			}
		}
	}
}
