/*
 * Stand-in for Unity's UnityEngine.EventSystems: the EventSystem, its pointer event data, raycast
 * results and the standalone input module. Nothing is drawn here, so a UI raycast finds nothing.
 */
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		// The enabled event systems in the order they were enabled; the first one is current.
		private static List<EventSystem> ms_EventSystems = new List<EventSystem>();

		/// <summary>
		/// The live, enabled event system, or null when none is enabled.
		/// </summary>
		public static EventSystem current
		{
			get { return ms_EventSystems.Count > 0 ? ms_EventSystems[0] : null; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (!ms_EventSystems.Contains(this))
			{
				ms_EventSystems.Add(this);
			}
		}

		protected override void OnDisable()
		{
			ms_EventSystems.Remove(this);
			base.OnDisable();
		}

		/// <summary>
		/// No UI is drawn, so no graphic lies under any point: the result list is left empty.
		/// </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
		}
	}

	public class BaseEventData
	{
		private EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			m_EventSystem = eventSystem;
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public Vector2 position { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public abstract class BaseInputModule : UIBehaviour
	{
	}

	public abstract class PointerInputModule : BaseInputModule
	{
	}

	public class StandaloneInputModule : PointerInputModule
	{
		[SerializeField]
		private bool m_ForceModuleActive;

		public bool forceModuleActive
		{
			get { return m_ForceModuleActive; }
			set { m_ForceModuleActive = value; }
		}
	}
}
