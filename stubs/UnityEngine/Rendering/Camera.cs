// Stand-in for the Unity engine: Camera (projection settings as data; screen, viewport and world conversions
// computed from the transform, field of view and aspect).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		VertexLit = 0,
		Forward = 1,
		DeferredLighting = 2,
		DeferredShading = 3
	}

	public class Camera : Behaviour
	{
		float[] cullDistances = new float[32];
		float aspectOverride = -1f;

		public float fieldOfView { get; set; } = 60f;

		public float nearClipPlane { get; set; } = 0.3f;

		public float farClipPlane { get; set; } = 1000f;

		public bool orthographic { get; set; }

		public float orthographicSize { get; set; } = 5f;

		public int cullingMask { get; set; } = -1;

		public bool useOcclusionCulling { get; set; } = true;

		public bool layerCullSpherical { get; set; }

		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

		// The viewport rectangle in normalised screen coordinates.
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		// Distances per layer (0 = the far plane); Unity hands out and takes copies of 32 values.
		public float[] layerCullDistances
		{
			get { return (float[])cullDistances.Clone(); }
			set
			{
				if (value == null || value.Length != 32)
				{
					Debug.LogError("Array needs to contain exactly 32 floats for layerCullDistances.");
					return;
				}
				cullDistances = (float[])value.Clone();
			}
		}

		public Rect pixelRect
		{
			get
			{
				Rect r = rect;
				float w = Screen.width, h = Screen.height;
				float xMin = Mathf.Clamp01(r.xMin) * w, yMin = Mathf.Clamp01(r.yMin) * h;
				float xMax = Mathf.Clamp01(r.xMax) * w, yMax = Mathf.Clamp01(r.yMax) * h;
				return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
			}
			set
			{
				float w = Screen.width, h = Screen.height;
				rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		// The viewport's width over its height (Screen.width/Screen.height for a full-screen camera) unless set.
		public float aspect
		{
			get
			{
				if (aspectOverride > 0f)
					return aspectOverride;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { aspectOverride = value; }
		}

		// All enabled cameras on active objects.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> result = new List<Camera>();
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled)
						result.Add(c);
				return result.ToArray();
			}
		}

		// The first enabled camera tagged "MainCamera" on an active object, else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera[] cameras = allCameras;
				foreach (Camera c in cameras)
					if (c.gameObject.tag == "MainCamera")
						return c;
				return cameras.Length > 0 ? cameras[0] : null;
			}
		}

		// Viewport and screen ---------------------------------------------------------------------------

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
		}

		// The camera-space point (x right, y up, z forward) that the viewport point shows at the given depth.
		Vector3 ViewportToLocal(Vector3 viewport, float z)
		{
			float nx = viewport.x * 2f - 1f, ny = viewport.y * 2f - 1f;
			if (orthographic)
				return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
			float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(nx * tanHalf * aspect * z, ny * tanHalf * z, z);
		}

		Vector3 LocalToWorld(Vector3 local)
		{
			return transform.position + transform.rotation * local;
		}

		// z of the argument is the distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return LocalToWorld(ViewportToLocal(position, position.z));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		// A ray from the near plane through the point: from the camera's position for a perspective camera,
		// parallel to its forward axis for an orthographic one. Pixel (0,0) is the bottom-left corner.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToLocal(position, nearClipPlane);
			Vector3 direction = orthographic ? Vector3.forward : near;
			return new Ray(LocalToWorld(near), transform.rotation * direction.normalized);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}
}
