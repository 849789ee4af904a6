// Stand-in for the Unity engine, host side (no Unity counterpart): what the standalone input module does when
// the user presses and releases the left mouse button over an object, for the host's "click" command.
namespace UnityEngine.EventSystems
{
	public static class HostPointer
	{
		// A left click on target at the current Input.mousePosition: the selection is dropped if target
		// would not take it, then pointer down goes to the first handler from target up its parents (which
		// selects a Selectable), pointer up to the pressed object, and pointer click to the first click
		// handler from target up, when that is the pressed object. Works with no EventSystem in the scene.
		// Returns the object that received the click, or null.
		public static GameObject Click(GameObject target)
		{
			EventSystem system = EventSystem.current;
			PointerEventData data = new PointerEventData(system);
			data.button = PointerEventData.InputButton.Left;
			data.position = Input.mousePosition;
			data.pressPosition = data.position;
			data.eligibleForClick = true;
			data.clickCount = 1;
			data.clickTime = Time.unscaledTime;
			data.pointerEnter = target;

			GameObject selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>(target);
			if (system != null && selectHandler != system.currentSelectedGameObject)
				system.SetSelectedGameObject(null, data);

			GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
			if (pressed == null)
				pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			data.pointerPress = pressed;
			data.rawPointerPress = target;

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
			return clicked;
		}
	}
}
