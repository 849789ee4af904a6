// Stand-in for the Unity engine: UnityEngine.EventSystems.EventSystem, which keeps the selected object and
// sends select/deselect. EventSystem.current is the most recently enabled event system; when it is disabled,
// the one enabled before it (if still enabled) takes over.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

		[SerializeField] GameObject m_FirstSelected;
		[System.NonSerialized] GameObject m_CurrentSelected;
		[System.NonSerialized] bool m_SelectionGuard;

		protected EventSystem()
		{
		}

		public static EventSystem current
		{
			get { return enabledSystems.Count > 0 ? enabledSystems[enabledSystems.Count - 1] : null; }
			set
			{
				if (value == null)
					return;
				int index = enabledSystems.IndexOf(value);
				if (index < 0)
					return;
				enabledSystems.RemoveAt(index);
				enabledSystems.Add(value);
			}
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		// Deselects the current object and selects the new one (OnDeselect, then OnSelect), as Unity does.
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
				return;
			}
			m_SelectionGuard = true;
			try
			{
				if (selected == m_CurrentSelected)
					return;
				ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
				m_CurrentSelected = selected;
				ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			}
			finally
			{
				m_SelectionGuard = false;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			enabledSystems.Remove(this);
			enabledSystems.Add(this);
		}

		protected override void OnDisable()
		{
			enabledSystems.Remove(this);
			base.OnDisable();
		}

		protected override void Start()
		{
			base.Start();
			if (m_FirstSelected != null && m_CurrentSelected == null)
				SetSelectedGameObject(m_FirstSelected);
		}

		public override string ToString()
		{
			return "Selected: " + m_CurrentSelected;
		}
	}
}
