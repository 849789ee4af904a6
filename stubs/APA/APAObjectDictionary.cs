// Replacement for APA Raycast (a third-party collider-free mesh raycast, not in the repository): APAObjectDictionary, the set of meshes APARaycast tests.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collects, on Init, the enabled MeshRenderers of active objects whose layer is in the mask
/// (0 = every layer) and whose world bounds meet the given bounds, then calls the callback at once.
/// The scene needs one of these: Awake makes it the singleton.
/// </summary>
public class APAObjectDictionary : MonoBehaviour
{
	public delegate void CallbackMethod();

	public static APAObjectDictionary singleton;

	private readonly List<MeshRenderer> renderers = new List<MeshRenderer>();

	/// <summary>
	/// The renderers collected by the last Init.
	/// </summary>
	internal List<MeshRenderer> Renderers
	{
		get { return renderers; }
	}

	private void Awake()
	{
		singleton = this;
	}

	private void OnDestroy()
	{
		if (singleton == this)
		{
			singleton = null;
		}
	}

	public void Init(CallbackMethod cb, int layerMask, Bounds bounds)
	{
		renderers.Clear();
		foreach (MeshRenderer renderer in FindObjectsOfType<MeshRenderer>())
		{
			if (!renderer.enabled)
			{
				continue;
			}
			if (layerMask != 0 && (layerMask & (1 << renderer.gameObject.layer)) == 0)
			{
				continue;
			}
			if (bounds.Intersects(renderer.bounds))
			{
				renderers.Add(renderer);
			}
		}
		if (cb != null)
		{
			cb();
		}
	}
}
