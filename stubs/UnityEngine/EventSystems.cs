// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, the EventSystem (current system, selected object), event data and the handler interfaces.
// No pointer raycasting: nothing is drawn, so RaycastAll finds nothing.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}
	}

	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> systems = new List<EventSystem>();

		private GameObject currentSelected;

		private bool selecting;

		public static EventSystem current
		{
			get { return systems.Count > 0 ? systems[systems.Count - 1] : null; }
		}

		public GameObject currentSelectedGameObject
		{
			get { return currentSelected; }
		}

		protected override void OnEnable()
		{
			systems.Add(this);
		}

		protected override void OnDisable()
		{
			systems.Remove(this);
		}

		// As Unity's: selecting the object already selected, or selecting from inside OnSelect/OnDeselect, does nothing.
		public void SetSelectedGameObject(GameObject selected)
		{
			if (selecting || selected == currentSelected)
			{
				return;
			}
			selecting = true;
			BaseEventData data = new BaseEventData(this);
			Selectable s = currentSelected != null ? currentSelected.GetComponent<Selectable>() : null;
			if (s != null && s.isActiveAndEnabled)
			{
				s.OnDeselect(data);
			}
			currentSelected = selected;
			s = selected != null ? selected.GetComponent<Selectable>() : null;
			if (s != null && s.isActiveAndEnabled)
			{
				s.OnSelect(data);
			}
			selecting = false;
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
		}
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}
}
