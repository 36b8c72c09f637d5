/*
 * Stand-in for Unity's UnityEngine.UI layout components: LayoutElement, ContentSizeFitter and
 * HorizontalLayoutGroup (with their bases). They keep their settings; no layout is computed.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		// -1 means "not set", as in Unity.
		[SerializeField]
		private float m_PreferredHeight = -1f;

		public virtual float preferredHeight
		{
			get { return m_PreferredHeight; }
			set { m_PreferredHeight = value; }
		}
	}

	public class ContentSizeFitter : UIBehaviour
	{
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}
