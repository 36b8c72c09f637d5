/*
 * Stand-in for the UnityEngine.Rendering enums that src names. Values are Unity's.
 */
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0,
		// Unity's default for a renderer; src only writes Off.
		On = 1,
	}

	public enum TextureDimension
	{
		Tex2D = 2,
	}
}
