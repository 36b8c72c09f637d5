/*
 * Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour, the base of every UI component.
 * Like Unity's it declares the enable/disable messages as protected virtual methods so that UI
 * components can hook them.
 */
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}
	}
}
