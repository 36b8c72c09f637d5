/*
 * Stand-in for Unity's Canvas, CanvasGroup (namespace UnityEngine) and the UI CanvasScaler. They
 * keep their values; nothing is drawn or scaled.
 */
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>
	/// The component a UI root carries in a scene. src reads none of its members.
	/// </summary>
	public sealed class Canvas : Behaviour
	{
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField]
		private float m_Alpha = 1f;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = value; }
		}
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		// Unity's default reference resolution.
		[SerializeField]
		private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

		public Vector2 referenceResolution
		{
			get { return m_ReferenceResolution; }
			set { m_ReferenceResolution = value; }
		}
	}
}
