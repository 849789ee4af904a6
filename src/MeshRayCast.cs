/*
 * At Start, initialises the APAObjectDictionary singleton with a completion callback, 0 and a
 * 30-unit box centred at the origin. Every frame it casts a ray forward from this object with
 * APARaycast, draws a 100-unit green debug line along it, and logs the name of any transform it
 * hits.
 */
using UnityEngine;

public class MeshRayCast : MonoBehaviour
{
	public MeshRayCast()
	{

	}

	private void Start()
	{
		APAObjectDictionary.singleton.Init(new APAObjectDictionary.CallbackMethod(this.Callback), 0, new Bounds(new Vector3(0f, 0f, 0f), new Vector3(30f, 30f, 30f)));
	}

	private void Callback()
	{
		Debug.Log("Completed Dictionary Build and Object Generation.");
	}

	private void Update()
	{
		this.DoRayCast();
	}

	private void DoRayCast()
	{
		Ray forward = new Ray(base.transform.position, base.transform.forward);
		Debug.DrawRay(base.transform.position, 100f * base.transform.forward, Color.green);
		APARaycastHit aparaycastHit;
		if (APARaycast.Raycast(forward, out aparaycastHit))
		{
			Debug.Log(aparaycastHit.transform.name);
		}
	}
}
