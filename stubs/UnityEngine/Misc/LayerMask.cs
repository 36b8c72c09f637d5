// Stands in for UnityEngine.LayerMask (Unity engine): the built-in layer names.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		// Unity's built-in layers; the project adds none that src names.
		private static readonly string[] s_LayerNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		// -1 for an unknown name.
		public static int NameToLayer(string layerName)
		{
			return layerName == null ? -1 : Array.IndexOf(s_LayerNames, layerName);
		}
	}
}
