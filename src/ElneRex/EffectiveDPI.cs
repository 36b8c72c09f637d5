using UnityEngine;

namespace ElneRex
{
	/// <summary>
	/// The screen's dots per inch, for sizes that should be the same physical length on every
	/// device. When the platform does not report it (Screen.dpi is 0), 212 is used: the lowest
	/// device dpi the input code assumes, so its sizes stay as designed.
	/// </summary>
	public static class EffectiveDPI
	{
		const float DEFAULT_DPI = 212.0f;

		public static float Value
		{
			get
			{
				float dpi = Screen.dpi;
				return (dpi > 0.0f) ? dpi : DEFAULT_DPI;
			}
		}
	}
}
