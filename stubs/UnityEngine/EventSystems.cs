// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, the EventSystem (current system, selected object, raycasts and the touch input
// module), event data and the handler interfaces. A raycast hits the active graphics whose rect holds the point, topmost first; rects are read
// as on a screen-space overlay canvas, where world units are screen pixels.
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
			foreach (Graphic g in FindObjectsOfType<Graphic>())
			{
				RectTransform rt = g.rectTransform;
				if (rt == null || !g.isActiveAndEnabled) continue;
				Vector3 p = rt.position, s = rt.lossyScale;
				Rect r = rt.rect;
				if (new Rect(p.x + r.x * s.x, p.y + r.y * s.y, r.width * s.x, r.height * s.y).Contains(eventData.position))
					raycastResults.Insert(0, new RaycastResult { gameObject = g.gameObject });
			}
		}

		// The touch input module: each touch goes to the handlers on (or above) the topmost graphic under it; down and drag on touch, up to the
		// pressed object on release, and a click when the release is over the object that took the press.
		private readonly Dictionary<int, GameObject> pressed = new Dictionary<int, GameObject>();

		protected internal override void EngineUpdate()
		{
			if (current != this) return;
			List<RaycastResult> hits = new List<RaycastResult>();
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch t = Input.GetTouch(i);
				PointerEventData data = new PointerEventData(this) { position = t.position };
				RaycastAll(data, hits);
				GameObject hit = hits.Count > 0 ? hits[0].gameObject : null, press;
				if (t.phase == TouchPhase.Began)
				{
					pressed[t.fingerId] = hit;
					Handler<IPointerDownHandler>(hit)?.OnPointerDown(data);
				}
				else if (pressed.TryGetValue(t.fingerId, out press) && t.phase == TouchPhase.Moved)
				{
					Handler<IDragHandler>(press)?.OnDrag(data);
				}
				else if (pressed.TryGetValue(t.fingerId, out press) && (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled))
				{
					pressed.Remove(t.fingerId);
					Handler<IPointerUpHandler>(press)?.OnPointerUp(data);
					IPointerClickHandler click = Handler<IPointerClickHandler>(press);
					if (click != null && click == Handler<IPointerClickHandler>(hit)) click.OnPointerClick(data);
				}
			}
		}

		private static T Handler<T>(GameObject go) where T : class
		{
			for (Transform tr = go != null ? go.transform : null; tr != null; tr = tr.parent)
				foreach (Component c in tr.GetComponents<Component>())
					if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) return h;
			return null;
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
