/*
 * Keeps an object on colliders in the Ground layer by casting a ray down from 1000 units above it.
 * It places the object at the hit height plus yShift and can tilt it to the surface normal. After
 * the first alignment in Start, Update realigns only when the position has moved since the last
 * successful alignment.
 */
using UnityEngine;

namespace Game.Utils {

public class GroundAligner : MonoBehaviour {

	public float yShift;
	public bool rotate = true;
	public bool alignOnce;

	public bool dropFrames; // randomly drop frame updates for optimization
	private Vector3 lastPosition;
	private float dropFramesCounter;
	private float dropFramesLimit;

	public void AlignToGround() {

		Ray ray = new Ray(transform.position + Vector3.up * 1000, -Vector3.up);
		RaycastHit hit;
		LayerMask mask = LayerMask.GetMask(new [] {"Ground"} );
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask)) {
			if (rotate) {
				transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
			}
			var pos = transform.position;
			pos.y = hit.point.y + yShift;
			transform.position = pos;
			lastPosition = transform.position;
		}
	}

	void Start() {
		AlignToGround();
		ResetDropFramesLimit();
	}

	void Update() {
		if (alignOnce) {
			return;
		}
		
		bool aligned = true;
		if (dropFrames) {
			aligned = false;
			dropFramesCounter += Time.deltaTime;
			// With dropFrames set, checks happen only once per random interval of 0.8 to 1.2
			// seconds.
			if (dropFramesCounter >= dropFramesLimit) {
				dropFramesCounter = 0.0f;
				aligned = true;
				ResetDropFramesLimit();
			}
		}

		if (aligned) { 
			if (transform.position != lastPosition) {
				AlignToGround();
			}
		}
	}

	void ResetDropFramesLimit() {
		dropFramesLimit = UnityEngine.Random.Range(0.8f, 1.2f);	
	}

}

}
