/*
 * Lets a touch drag the object across a plane through its position, keeping the finger's offset
 * from the object as it was at the press. One finger owns the drag at a time: OnTouchDown records
 * it, OnTouchMoved projects each screen position onto the plane and moves the object, and
 * OnTouchUp, OnTouchCanceled or CancelDrag end it. Timed position samples give a speed in world
 * units per second, which is sent with OnDraggingEnded.
 */
using UnityEngine;

public class SEDraggable : MonoBehaviour, SEITouchableListener {
	
	
	/// <summary>
	/// Normal of the drag plane; the default faces along negative z, so the object slides in x and
	/// y and keeps its z.
	/// </summary>
	public Vector3 DraggingPlaneNormal = new Vector3(0f, 0f, -1f);
	
	public SEPropagationType PropagationType;
	public bool MoveEnabled = true;
	
	private bool    touchDown;
	private int     fingerId;
	/// <summary>
	/// Object position minus the touched plane point at press time; adding it back on each move
	/// keeps the grab point under the finger instead of snapping the pivot there.
	/// </summary>
	private Vector3 objectDeltaPosition;
	/// <summary>
	/// Tracked drag position, advanced even when MoveEnabled is off, so moved deltas and speed
	/// still follow the finger.
	/// </summary>
	private Vector3 objectPosition;
	private Vector3 draggingSpeed = new Vector3(0f, 0f, 0f);
	private bool    draggingSpeedValid;
	private TimePosition timePosition;
	private bool    hasMoved;
	
	
	
	void Awake() {
		
		touchDown = false;
		fingerId  = 0;
	}
	
	public void OnTouchDown(SETouch touch) {

		// A second finger pressing during a drag is ignored; only the finger stored in fingerId
		// drives it.
		if(touchDown) {						
			return;
		}
		
		draggingSpeed          = Vector3.zero;
		draggingSpeedValid     = false;
		timePosition.valid     = false;
		hasMoved               = false;
		
		Vector3 planeIntersectionPoint;
		if(TouchIntersectsDraggingPlane(touch, out planeIntersectionPoint)) {						
			objectDeltaPosition = this.gameObject.transform.position - planeIntersectionPoint;
		} else {			
			objectDeltaPosition = Vector3.zero;
		}
		objectPosition = this.gameObject.transform.position;
		
		// timePosition was just invalidated, so this call only stores the first sample and
		// computes no speed.
		UpdateDraggingSpeed(objectPosition);
		
		touchDown        = true;
		fingerId         = touch.fingerId;
		
		PropagateMessage("OnDraggingStarted", SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnTouchUp(SETouch touch) {
		
		if(!touchDown || touch.fingerId != fingerId) {			
			return;
		}
		
		CheckForValidDraggingSpeed(touch);
		// A release with no move event in between reports zero speed, whatever the estimate gave.
		if(!hasMoved) {
			draggingSpeed = Vector3.zero;
		}
				
		touchDown = false;
		fingerId  = 0;
		
		PropagateMessage("OnDraggingEnded", this.draggingSpeed, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnTouchCanceled(SETouch touch) {
		
		if(!touchDown || touch.fingerId != fingerId) {			
			return;
		}
		
		CheckForValidDraggingSpeed(touch);
		if(!hasMoved) {
			draggingSpeed = Vector3.zero;
		}
				
		touchDown = false;
		fingerId  = 0;
		
		PropagateMessage("OnDraggingEnded", this.draggingSpeed, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnTouchOver(SETouch touch) {
	}
	
	public void OnTouchOut(SETouch touch) {
		
	}

	public void OnTouchMoved(SETouch touch) {
		
		if(!touchDown || touch.fingerId != fingerId) {			
			return;
		}
		
		hasMoved = true;
		
		Vector3 planeIntersectionPoint;
		if(TouchIntersectsDraggingPlane(touch, out planeIntersectionPoint)) {
			
			// Example: offset (1,0,0) and plane hit (2,3,0) give (3,3,0); from a previous (3,2,0)
			// the sent delta is (0,1,0).
			Vector3 newObjectPosition = planeIntersectionPoint + this.objectDeltaPosition;			
			
			Vector3 positionDelta = newObjectPosition - objectPosition;
			objectPosition        = newObjectPosition;
			
			UpdateDraggingSpeed(objectPosition);
			
			if (MoveEnabled)
			{
				this.gameObject.transform.position = objectPosition;
			}
			
			PropagateMessage("OnDraggingMoved", positionDelta, SendMessageOptions.DontRequireReceiver);			
		}
	}
	
	public void OnTouchIdle(SETouch touch) {
		
	}
	
	/// <summary>
	/// Ends the drag from code with zero speed; later up or cancel events of that finger are
	/// ignored because touchDown is cleared.
	/// </summary>
	public void CancelDrag() {
		
		if(!touchDown) {			
			return;
		}
		
		draggingSpeed      = Vector3.zero;
		
		touchDown          = false;
		fingerId           = 0;
		
		PropagateMessage("OnDraggingEnded", this.draggingSpeed, SendMessageOptions.DontRequireReceiver);
	}
	
	
	
	private bool TouchIntersectsDraggingPlane(SETouch touch, out Vector3 intersetionPoint) {
		
		Camera camera = GetCamera();
		
		if (camera == null) {
			intersetionPoint = Vector3.zero;
			return false;
		}
		
		Ray ray = camera.ScreenPointToRay(touch.position);
		
		Plane plane = new Plane(DraggingPlaneNormal, this.gameObject.transform.position);				
		
		float distance = 0f;
				
		// Raycast fails when the ray runs parallel to the plane or meets it behind the camera, and
		// then no point is returned.
		if (plane.Raycast(ray, out distance)) {			
			
			intersetionPoint = ray.GetPoint(distance);
			
			return true;
		}
		
		intersetionPoint = Vector3.zero;
		return false;
	}
	
	/// <summary>
	/// Returns the camera used by the assigned SETouchable component, or the main camera if there is none.
	/// </summary>
	private Camera GetCamera() {
		
		SETouchable touchable = this.gameObject.GetComponent<SETouchable>();
		
		if(touchable != null) {
			return touchable.GetCamera();
		}
		
		return Camera.main;
	}
	
	private void UpdateDraggingSpeed(Vector3 objectPosition) {
		
		if(!timePosition.valid) {
			
			timePosition.time     = Time.time;
			timePosition.position = objectPosition;
			timePosition.valid    = true;
			
		} else {
			
			float currentTime = Time.time;
			float timeDelta   = currentTime - timePosition.time;
			
			// Samples closer than 0.01 seconds are skipped so the speed is not divided by a tiny
			// interval; a move of (0.5,0,0) over 0.1 s gives (5,0,0).
			if(timeDelta > 0.01f) {
				
				draggingSpeed = (objectPosition - timePosition.position) / timeDelta;
				draggingSpeedValid = true;
				
				timePosition.time     = currentTime;
				timePosition.position = objectPosition;
				
			}
		}
	}
	
	private void CheckForValidDraggingSpeed(SETouch touch) {
		// When no sample spanned more than 0.01 seconds, the speed is estimated from the stored
		// sample straight to the release point.
		if(!draggingSpeedValid) {
			
			Vector3 planeIntersectionPoint;
			
			if(TouchIntersectsDraggingPlane(touch, out planeIntersectionPoint)) {
				
				Vector3 newObjectPosition = planeIntersectionPoint + objectDeltaPosition;
				draggingSpeed = (newObjectPosition - timePosition.position) / (Time.time - timePosition.time);
			}
		}
	}
	
	private void PropagateMessage(string methodName, object value, SendMessageOptions options) {
		
		switch(PropagationType) {
			
		case SEPropagationType.SendMessage:
			gameObject.SendMessage(methodName, value, options);
			break;
			
		case SEPropagationType.BroadcastMessage:
			gameObject.BroadcastMessage(methodName, value, options);
			break;
			
		case SEPropagationType.SendMessageUpwards:
			gameObject.SendMessageUpwards(methodName, value, options);
			break;
		}
		
	}
	
	private void PropagateMessage(string methodName, SendMessageOptions options) {
		
		switch(PropagationType) {
			
		case SEPropagationType.SendMessage:
			gameObject.SendMessage(methodName, options);
			break;
			
		case SEPropagationType.BroadcastMessage:
			gameObject.BroadcastMessage(methodName, options);
			break;
			
		case SEPropagationType.SendMessageUpwards:
			gameObject.SendMessageUpwards(methodName, options);
			break;
		}
		
	}
}
