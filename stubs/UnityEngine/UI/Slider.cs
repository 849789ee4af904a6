// Stand-in for the Unity engine: UnityEngine.UI.Slider. value is clamped to minValue..maxValue (rounded when
// wholeNumbers) and fires onValueChanged when it changes; changing the limits clamps it again. A press or a
// drag with the left button sets it from the pointer's x across the slider's rect (left to right).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Slider : Selectable, IDragHandler
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField] float m_MinValue = 0f;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers = false;
		[SerializeField] protected float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		protected Slider()
		{
		}

		public float minValue
		{
			get { return m_MinValue; }
			set
			{
				if (m_MinValue == value)
					return;
				m_MinValue = value;
				Set(m_Value);
			}
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set
			{
				if (m_MaxValue == value)
					return;
				m_MaxValue = value;
				Set(m_Value);
			}
		}

		public bool wholeNumbers
		{
			get { return m_WholeNumbers; }
			set
			{
				if (m_WholeNumbers == value)
					return;
				m_WholeNumbers = value;
				Set(m_Value);
			}
		}

		public virtual float value
		{
			get { return wholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value); }
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			Set(m_Value, false);
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			base.OnPointerDown(eventData);
			UpdateDrag(eventData);
		}

		public void OnDrag(PointerEventData eventData)
		{
			UpdateDrag(eventData);
		}

		void UpdateDrag(PointerEventData eventData)
		{
			RectTransform rect = transform as RectTransform;
			if (eventData.button != PointerEventData.InputButton.Left || !IsInteractable() || rect == null)
				return;
			// Unlike Unity, which measures across the handle or fill area, honours direction and
			// the grab offset on the handle, this stub maps the pointer's x across the slider's
			// own rect, left to right.
			float width = UILayout.Size(rect).x;
			if (width > 0f)
				value = Mathf.Lerp(minValue, maxValue, (UILayout.ScreenToLocal(rect, eventData.position).x / width) + rect.pivot.x);
		}

		float ClampValue(float input)
		{
			float newValue = Mathf.Clamp(input, minValue, maxValue);
			if (wholeNumbers)
				newValue = Mathf.Round(newValue);
			return newValue;
		}

		void Set(float input)
		{
			Set(input, true);
		}

		protected virtual void Set(float input, bool sendCallback)
		{
			float newValue = ClampValue(input);
			if (m_Value == newValue)
				return;
			// No fill or handle is moved, unlike Unity.
			m_Value = newValue;
			if (sendCallback)
				m_OnValueChanged.Invoke(newValue);
		}
	}
}
