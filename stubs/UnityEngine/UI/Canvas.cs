// Stand-in for the Unity engine: Canvas, CanvasGroup, RenderMode and RectTransformUtility, plain data, with a
// flat layout of RectTransforms (UILayout) for RectTransformUtility: a screen-space canvas at the root covers
// the screen (its rect is the screen size divided by scaleFactor, centred on the screen, scaled by
// scaleFactor); each child's pivot sits at its anchor point in the parent's rect plus anchoredPosition, its
// size is the anchored span of the parent plus sizeDelta, and its localScale scales it. Rotations and cameras
// are ignored.

namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

		public float scaleFactor { get; set; } = 1f;

		public Camera worldCamera { get; set; }

		public int sortingOrder { get; set; }

		public bool isRootCanvas
		{
			get
			{
				Transform parent = transform.parent;
				return parent == null || parent.GetComponentInParent<Canvas>() == null;
			}
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;

		public bool interactable { get; set; } = true;

		public bool ignoreParentGroups { get; set; }
	}

	public sealed class RectTransformUtility
	{
		RectTransformUtility()
		{
		}

		// The point of the rect's local space (its pivot is the origin) under a screen point, by the flat
		// layout above; cam is not used. Always true.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = UILayout.ScreenToLocal(rect, screenPoint);
			return true;
		}
	}

	// The flat layout described at the top of this file.
	internal static class UILayout
	{
		static bool IsRoot(RectTransform rect, out float scale)
		{
			Canvas canvas = rect.GetComponent<Canvas>();
			RectTransform parent = rect.parent as RectTransform;
			if (canvas != null && canvas.renderMode != RenderMode.WorldSpace && (parent == null || parent.GetComponentInParent<Canvas>() == null))
			{
				scale = canvas.scaleFactor > 0f ? canvas.scaleFactor : 1f;
				return true;
			}
			scale = 1f;
			return parent == null;
		}

		static Vector2 ScreenCentre
		{
			get { return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f); }
		}

		// The size of the rect, in its own units.
		internal static Vector2 Size(RectTransform rect)
		{
			if (IsRoot(rect, out float scale))
			{
				Canvas canvas = rect.GetComponent<Canvas>();
				if (canvas != null && canvas.renderMode != RenderMode.WorldSpace)
					return new Vector2(Screen.width / scale, Screen.height / scale);
				return rect.sizeDelta;
			}
			Vector2 parentSize = Size((RectTransform)rect.parent);
			return Vector2.Scale(parentSize, rect.anchorMax - rect.anchorMin) + rect.sizeDelta;
		}

		// Where the rect's pivot lies in its parent's local space.
		static Vector2 PivotInParent(RectTransform rect)
		{
			RectTransform parent = (RectTransform)rect.parent;
			Vector2 parentSize = Size(parent);
			Vector2 parentMin = -Vector2.Scale(parent.pivot, parentSize);
			Vector2 anchor = rect.anchorMin + Vector2.Scale(rect.anchorMax - rect.anchorMin, rect.pivot);
			return parentMin + Vector2.Scale(parentSize, anchor) + rect.anchoredPosition;
		}

		static Vector2 Scale2(Transform t)
		{
			Vector3 s = t.localScale;
			return new Vector2(s.x, s.y);
		}

		internal static Vector2 LocalToScreen(RectTransform rect, Vector2 local)
		{
			if (IsRoot(rect, out float scale))
				return ScreenCentre + local * scale;
			Vector2 s = Scale2(rect);
			return LocalToScreen((RectTransform)rect.parent, PivotInParent(rect) + Vector2.Scale(local, s));
		}

		internal static Vector2 ScreenToLocal(RectTransform rect, Vector2 screen)
		{
			if (IsRoot(rect, out float scale))
				return (screen - ScreenCentre) / scale;
			Vector2 inParent = ScreenToLocal((RectTransform)rect.parent, screen) - PivotInParent(rect);
			Vector2 s = Scale2(rect);
			return new Vector2(s.x != 0f ? inParent.x / s.x : 0f, s.y != 0f ? inParent.y / s.y : 0f);
		}
	}
}
