/*
 * Calls Foo once, three seconds after Start; Foo's body is empty.
 */
using UnityEngine;

public class DemoMapPOIS : MonoBehaviour
{
	private void Start()
	{
		Invoke("Foo", 3);
	}

	private void Foo()
	{
	}
}
