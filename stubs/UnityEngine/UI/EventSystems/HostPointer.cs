// Stand-in for the Unity engine, host side (no Unity counterpart): what the standalone input module does with
// the mouse over the uGUI, for the host's commands: a click on a named object ("click"), and the pointer the
// host moves and whose left button it presses and releases ("mouse", "press", "release", "key Mouse0"),
// aimed by a raycast into the screen-space canvases.
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public static class HostPointer
	{
		// The host's pointer: what it is over, what it pressed and drags.
		static PointerEventData pointer;
		static bool held;

		// A left click on target at the current Input.mousePosition. Works with no EventSystem in the scene.
		// Returns the object that received the click or, with no click handler, the press; or null.
		public static GameObject Click(GameObject target)
		{
			PointerEventData data = new PointerEventData(EventSystem.current);
			data.position = Input.mousePosition;
			Down(data, target);
			GameObject pressed = data.pointerPress;
			return Up(data, target) ?? pressed;
		}

		// The host moved the pointer to Input.mousePosition: exit and enter as the object under it changes, and
		// the pressed object's drag while the left button is held.
		public static void Move()
		{
			PointerEventData data = Pointer();
			Vector2 at = Input.mousePosition;
			data.delta = at - data.position;
			data.position = at;
			GameObject target = Raycast(at);
			if (target != data.pointerEnter)
				Hover(data, target);
			if (held && data.pointerDrag != null && data.delta != Vector2.zero)
			{
				data.dragging = true;
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
			}
		}

		// The host pressed or released the left mouse button where the pointer is.
		public static void Press(bool down)
		{
			if (down == held)
				return;
			held = down;
			Move();
			PointerEventData data = Pointer();
			if (down)
				Down(data, data.pointerEnter);
			else
				Up(data, data.pointerEnter);
		}

		internal static void Reset()
		{
			pointer = null;
			held = false;
		}

		static PointerEventData Pointer()
		{
			if (pointer == null)
				pointer = new PointerEventData(EventSystem.current);
			return pointer;
		}

		// The selection is dropped if target would not take it, then pointer down goes to the first handler from
		// target up its parents (which selects a Selectable).
		static void Down(PointerEventData data, GameObject target)
		{
			data.button = PointerEventData.InputButton.Left;
			data.pressPosition = data.position;
			data.eligibleForClick = true;
			data.clickCount = 1;
			data.clickTime = Time.unscaledTime;
			data.pointerEnter = target;

			EventSystem system = EventSystem.current;
			GameObject selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>(target);
			if (system != null && selectHandler != system.currentSelectedGameObject)
				system.SetSelectedGameObject(null, data);

			GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
			if (pressed == null)
				pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			data.pointerPress = pressed;
			data.rawPointerPress = target;
			data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
		}

		// Pointer up to the pressed object, and pointer click to the first click handler from target up, when
		// that is the pressed object. Returns the object that received the click, or null.
		static GameObject Up(PointerEventData data, GameObject target)
		{
			ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
			GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			GameObject clicked = null;
			if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
			{
				ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
				clicked = data.pointerPress;
			}
			data.eligibleForClick = false;
			data.pointerPress = null;
			data.rawPointerPress = null;
			data.pointerDrag = null;
			data.dragging = false;
			return clicked;
		}

		// Exit from the old object and its parents up to the first one that holds the new object too, then
		// enter the new object and its parents up to there.
		static void Hover(PointerEventData data, GameObject target)
		{
			Transform common = null;
			for (Transform t = data.pointerEnter != null ? data.pointerEnter.transform : null; t != null && common == null; t = t.parent)
				for (Transform u = target != null ? target.transform : null; u != null && common == null; u = u.parent)
					if (u == t)
						common = t;
			for (Transform t = data.pointerEnter != null ? data.pointerEnter.transform : null; t != null && t != common; t = t.parent)
				ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
			data.pointerEnter = target;
			for (Transform t = target != null ? target.transform : null; t != null && t != common; t = t.parent)
				ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
		}

		// The object of the topmost graphic under the screen point: the last drawn of the active graphics whose
		// rects hold it, in the screen-space canvas drawn last (the highest sortingOrder); null over none.
		static GameObject Raycast(Vector2 point)
		{
			GameObject hit = null;
			int order = int.MinValue;
			foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
			{
				if (!canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace || canvas.sortingOrder < order)
					continue;
				foreach (Graphic graphic in canvas.GetComponentsInChildren<Graphic>())
				{
					RectTransform rect = graphic.rectTransform;
					if (!graphic.enabled || rect == null)
						continue;
					Vector2 size = UILayout.Size(rect);
					Vector2 local = UILayout.ScreenToLocal(rect, point) + Vector2.Scale(rect.pivot, size);
					if (local.x >= 0f && local.y >= 0f && local.x <= size.x && local.y <= size.y)
					{
						hit = graphic.gameObject;
						order = canvas.sortingOrder;
					}
				}
			}
			return hit;
		}
	}
}
