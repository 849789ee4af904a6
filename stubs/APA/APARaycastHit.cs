// Replacement for APA Raycast (a third-party collider-free mesh raycast, not in the repository): APARaycastHit, what a ray hit.
using UnityEngine;

public class APARaycastHit
{
	public Transform transform;
}
