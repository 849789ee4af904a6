// Stand-in for the Unity engine: UnityEngine.EventSystems.ExecuteEvents, which sends an event to every active,
// enabled component of an object that implements the handler interface (the list is taken when the call
// starts; an exception in one handler is logged and the others still run, as in Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Unity also provides initialize-potential-drag, begin and end drag, drop, update-selected,
	/// move, submit and cancel handlers; this stub has only the nine below, so those events cannot
	/// be sent through it.
	/// </summary>
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			if ((data as T) == null)
				throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data.GetType(), typeof(T)));
			return data as T;
		}

		static readonly EventFunction<IPointerEnterHandler> s_PointerEnterHandler = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
		static readonly EventFunction<IPointerExitHandler> s_PointerExitHandler = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
		static readonly EventFunction<IPointerDownHandler> s_PointerDownHandler = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
		static readonly EventFunction<IPointerUpHandler> s_PointerUpHandler = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
		static readonly EventFunction<IPointerClickHandler> s_PointerClickHandler = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
		static readonly EventFunction<IDragHandler> s_DragHandler = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
		static readonly EventFunction<IScrollHandler> s_ScrollHandler = (h, d) => h.OnScroll(ValidateEventData<PointerEventData>(d));
		static readonly EventFunction<ISelectHandler> s_SelectHandler = (h, d) => h.OnSelect(d);
		static readonly EventFunction<IDeselectHandler> s_DeselectHandler = (h, d) => h.OnDeselect(d);

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler
		{
			get { return s_PointerEnterHandler; }
		}

		public static EventFunction<IPointerExitHandler> pointerExitHandler
		{
			get { return s_PointerExitHandler; }
		}

		public static EventFunction<IPointerDownHandler> pointerDownHandler
		{
			get { return s_PointerDownHandler; }
		}

		public static EventFunction<IPointerUpHandler> pointerUpHandler
		{
			get { return s_PointerUpHandler; }
		}

		public static EventFunction<IPointerClickHandler> pointerClickHandler
		{
			get { return s_PointerClickHandler; }
		}

		public static EventFunction<IDragHandler> dragHandler
		{
			get { return s_DragHandler; }
		}

		public static EventFunction<IScrollHandler> scrollHandler
		{
			get { return s_ScrollHandler; }
		}

		public static EventFunction<ISelectHandler> selectHandler
		{
			get { return s_SelectHandler; }
		}

		public static EventFunction<IDeselectHandler> deselectHandler
		{
			get { return s_DeselectHandler; }
		}

		// The components of an active object that would receive T: those implementing it, Behaviours only
		// when enabled.
		static List<T> GetEventList<T>(GameObject go) where T : IEventSystemHandler
		{
			List<T> results = new List<T>();
			if (go == null || !go.activeInHierarchy)
				return results;
			foreach (Component c in go.GetComponents<Component>())
			{
				if (!(c is T handler))
					continue;
				if (c is Behaviour b && !b.isActiveAndEnabled)
					continue;
				results.Add(handler);
			}
			return results;
		}

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = GetEventList<T>(target);
			foreach (T handler in handlers)
			{
				try
				{
					functor(handler, eventData);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		// Sends the event to the first object, from root up through its parents, that can handle it.
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
			{
				if (Execute(t.gameObject, eventData, callbackFunction))
					return t.gameObject;
			}
			return null;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			return GetEventList<T>(go).Count > 0;
		}

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
			{
				if (CanHandleEvent<T>(t.gameObject))
					return t.gameObject;
			}
			return null;
		}
	}
}
