// Stand-in for the Unity engine's event system (UnityEngine.EventSystems), headless: the host says what the pointer is on, see README.
namespace UnityEngine.EventSystems
{
	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem)
		{
		}
	}

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; private set; }

		void OnEnable()
		{
			current = this;
		}

		void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
		}

		// True when the pointer is on an active UI object (one with a RectTransform).
		public bool IsPointerOverGameObject()
		{
			var go = EngineHost.pointer;
			return go != null && go.activeInHierarchy && go.transform is RectTransform;
		}
	}

	public class StandaloneInputModule : MonoBehaviour
	{
	}

	public class TouchInputModule : MonoBehaviour
	{
	}
}
