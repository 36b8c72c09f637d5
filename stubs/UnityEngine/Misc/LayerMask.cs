// Stands in for UnityEngine.LayerMask (Unity engine): layer masks and the built-in layer names.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		// Unity's built-in layers; the project adds none that src names.
		private static readonly string[] s_LayerNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		private int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }

		// -1 for an unknown name.
		public static int NameToLayer(string layerName)
		{
			return layerName == null ? -1 : Array.IndexOf(s_LayerNames, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < s_LayerNames.Length ? (s_LayerNames[layer] ?? "") : "";
		}
	}
}
