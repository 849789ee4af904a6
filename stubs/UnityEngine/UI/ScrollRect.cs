// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect. A scroll moves the content's anchoredPosition by
// the wheel delta times scrollSensitivity on the scrolling axes, kept inside the viewport for the Clamped and
// Elastic movement types (an elastic overshoot is settled at once), and fires onValueChanged with the new
// normalizedPosition. Bounds come from the flat layout of RectTransformUtility (see Canvas.cs). No dragging.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IScrollHandler
	{
		public enum MovementType
		{
			Unrestricted = 0,
			Elastic = 1,
			Clamped = 2
		}

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] float m_ScrollSensitivity = 1f;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		protected ScrollRect()
		{
		}

		RectTransform ViewRect
		{
			get { return m_Viewport != null ? m_Viewport : transform as RectTransform; }
		}

		// The view's and the content's bounds in the view's local space (content at least as large as the
		// view, grown around its pivot, as Unity does).
		bool GetBounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 contentMin, out Vector2 contentMax)
		{
			viewMin = viewMax = contentMin = contentMax = Vector2.zero;
			RectTransform view = ViewRect;
			if (m_Content == null || view == null)
				return false;
			Vector2 viewSize = UILayout.Size(view);
			viewMin = -Vector2.Scale(view.pivot, viewSize);
			viewMax = viewMin + viewSize;
			Vector2 size = UILayout.Size(m_Content);
			Vector2 localMin = -Vector2.Scale(m_Content.pivot, size);
			Vector2 a = UILayout.ScreenToLocal(view, UILayout.LocalToScreen(m_Content, localMin));
			Vector2 b = UILayout.ScreenToLocal(view, UILayout.LocalToScreen(m_Content, localMin + size));
			contentMin = Vector2.Min(a, b);
			contentMax = Vector2.Max(a, b);
			Vector2 excess = (viewMax - viewMin) - (contentMax - contentMin);
			if (excess.x > 0f)
			{
				contentMin.x -= excess.x * m_Content.pivot.x;
				contentMax.x += excess.x * (1f - m_Content.pivot.x);
			}
			if (excess.y > 0f)
			{
				contentMin.y -= excess.y * m_Content.pivot.y;
				contentMax.y += excess.y * (1f - m_Content.pivot.y);
			}
			return true;
		}

		// How far the content must move back to stay inside the view after moving by delta.
		Vector2 CalculateOffset(Vector2 delta)
		{
			Vector2 offset = Vector2.zero;
			if (m_MovementType == MovementType.Unrestricted)
				return offset;
			if (!GetBounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 min, out Vector2 max))
				return offset;
			if (m_Horizontal)
			{
				min.x += delta.x;
				max.x += delta.x;
				if (min.x > viewMin.x)
					offset.x = viewMin.x - min.x;
				else if (max.x < viewMax.x)
					offset.x = viewMax.x - max.x;
			}
			if (m_Vertical)
			{
				min.y += delta.y;
				max.y += delta.y;
				if (max.y < viewMax.y)
					offset.y = viewMax.y - max.y;
				else if (min.y > viewMin.y)
					offset.y = viewMin.y - min.y;
			}
			return offset;
		}

		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive() || m_Content == null)
				return;
			Vector2 delta = data.scrollDelta;
			// Down is positive for scroll events, while in the UI up is positive.
			delta.y *= -1f;
			if (m_Vertical && !m_Horizontal)
			{
				if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
					delta.y = delta.x;
				delta.x = 0f;
			}
			if (m_Horizontal && !m_Vertical)
			{
				if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
					delta.x = delta.y;
				delta.y = 0f;
			}
			Vector2 move = delta * m_ScrollSensitivity;
			move += CalculateOffset(move);
			SetContentAnchoredPosition(m_Content.anchoredPosition + move);
		}

		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			Vector2 old = m_Content.anchoredPosition;
			if (!m_Horizontal)
				position.x = old.x;
			if (!m_Vertical)
				position.y = old.y;
			if (position == old)
				return;
			m_Content.anchoredPosition = position;
			m_OnValueChanged.Invoke(normalizedPosition);
		}

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set
			{
				SetNormalizedPosition(value.x, 0);
				SetNormalizedPosition(value.y, 1);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return GetNormalizedPosition(0); }
			set { SetNormalizedPosition(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return GetNormalizedPosition(1); }
			set { SetNormalizedPosition(value, 1); }
		}

		float GetNormalizedPosition(int axis)
		{
			if (!GetBounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 contentMin, out Vector2 contentMax))
				return 0f;
			float viewSize = viewMax[axis] - viewMin[axis];
			float contentSize = contentMax[axis] - contentMin[axis];
			if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
				return viewMin[axis] > contentMin[axis] ? 1f : 0f;
			return (viewMin[axis] - contentMin[axis]) / (contentSize - viewSize);
		}

		void SetNormalizedPosition(float value, int axis)
		{
			if (!GetBounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 contentMin, out Vector2 contentMax))
				return;
			float hiddenLength = (contentMax[axis] - contentMin[axis]) - (viewMax[axis] - viewMin[axis]);
			float target = viewMin[axis] - value * hiddenLength;
			Vector2 position = m_Content.anchoredPosition;
			float moved = position[axis] + target - contentMin[axis];
			if (Mathf.Abs(position[axis] - moved) <= 0.01f)
				return;
			position[axis] = moved;
			m_Content.anchoredPosition = position;
			m_OnValueChanged.Invoke(normalizedPosition);
		}
	}
}
