/*
 * Turns two simultaneous touches into a pinch measured in world space: finger distance, rotation
 * of the line joining them and shift of their midpoint, each against its value when the second
 * finger arrived. Touches fill two slots by arrival and a third is ignored. Each move of a held
 * finger builds an SEPinch with absolute values and per-event deltas, optionally applies them to
 * this transform, then propagates OnPinch between OnPinchStarted and OnPinchEnded.
 */
using UnityEngine;

public class SEPinchable : MonoBehaviour, SEITouchableListener {
	
	
	public SEPropagationType propagationType;
	public bool              rotationEnabled;
	public bool              translateEnabled;
	public bool              scaleEnabled;
	
	/// <summary>
	/// Multipliers applied to the per-event deltas in DoTransforms when the matching flag is on.
	/// </summary>
	public float             rotationRatio  = 1f;
	public float             translateRatio = 1f;
	public float             scaleRatio     = 1f;
	
	private bool  touch1Active;
	private SETouch   touch1;
	private bool  touch2Active;
	private SETouch   touch2;
	/// <summary>
	/// Reference distance, direction and midpoint captured in StartPinch; later angles and
	/// positions are measured against these.
	/// </summary>
	private float pinchDefaultDistance;
	private Vector2 defaultDirection;
	private Vector2 defaultCenter;
	/// <summary>
	/// Values from the previous pinch event, used only to form the deltas.
	/// </summary>
	private float lastPinchDistance;
	private float lastAngle;
	private Vector2 lastPosition;
	
	
	
	public void OnTouchDown(SETouch touch) {
		
		TouchStarted(touch);
	}
	
	public void OnTouchUp(SETouch touch) {
		
		TouchEnded(touch);
	}
	
	public void OnTouchCanceled(SETouch touch) {
		
		TouchEnded(touch);
	}
	
	public void OnTouchOver(SETouch touch) {
		
	}
	
	public void OnTouchOut(SETouch touch) {
		
	}
	
	public void OnTouchMoved(SETouch touch) {
		
		TouchMoved(touch);
	}
	
	public void OnTouchIdle(SETouch touch) {
		
	}
	
	
	
	void Awake() {
		
		touch1Active = false;
		touch2Active = false;
	}
	
	private void TouchStarted(SETouch touch) {
		
		// The first free slot takes the touch; the pinch starts once both slots are filled.
		if(!touch1Active) {
			
			touch1Active = true;
			touch1       = touch;
			
			if(touch2Active) {
				// start pinch
				StartPinch();
			}
			
		} else if(!touch2Active) {
			
			touch2Active = true;
			touch2       = touch;
			
			if(touch1Active) {
				// start pinch
				StartPinch();
			}
			
		}
	}
	
	private void TouchEnded(SETouch touch) {
		
		// Touches are matched by fingerId. Lifting either finger ends the pinch while the other
		// keeps its slot, so a new finger fills the freed slot and restarts the pinch with fresh
		// reference values.
		if(touch1Active && touch1.fingerId == touch.fingerId) {
			
			touch1 = touch;
			touch1Active = false;
			
			if(touch2Active) {
				// end pinch
				EndPinch();
			}
			
		} else if(touch2Active && touch2.fingerId == touch.fingerId) {
			
			touch2 = touch;
			touch2Active = false;
			
			if(touch1Active) {
				// end pinch
				EndPinch();
			}
			
		}
	}
	
	private void TouchMoved(SETouch touch) {
		
		if(touch1Active && touch1.fingerId == touch.fingerId) {
			
			touch1 = touch;
			
			if(touch2Active) {
				// process pinch
				ProcessPinch();
			}
			
		} else if(touch2Active && touch2.fingerId == touch.fingerId) {
			
			touch2 = touch;
			
			if(touch1Active) {
				// process pinch
				ProcessPinch();
			}
		}
	}
	
	private void StartPinch() {
		
		Camera camera = GetCamera();
		
		// Screen points are converted with the chosen camera, and only x and y of the world point
		// are kept.
		Vector2 touch1Position = camera.ScreenToWorldPoint(touch1.position);
		Vector2 touch2Position = camera.ScreenToWorldPoint(touch2.position);
		
		pinchDefaultDistance = Vector2.Distance(touch1Position, touch2Position);
		defaultDirection     = touch2Position - touch1Position;
		defaultCenter        = (touch2Position - touch1Position) * 0.5f + touch1Position;
		
		SEPinch pinch       = new SEPinch();
		pinch.touch1WorldPosition = touch1Position;
		pinch.touch2WorldPosition = touch2Position;
		pinch.defaultDistance = pinchDefaultDistance;
		pinch.currentDistance = pinchDefaultDistance;
		
		// Resetting the last values makes the first OnPinch deltas measure from the start; angle
		// and position begin at zero because they are relative to the reference.
		lastPinchDistance = pinch.currentDistance;
		lastAngle         = 0f;
		lastPosition      = Vector2.zero;				
		
		PropagateMessage("OnPinchStarted", pinch, SendMessageOptions.DontRequireReceiver);
	}
	
	private void ProcessPinch() {
		
		Camera camera = GetCamera();
		
		Vector2 touch1Position    = camera.ScreenToWorldPoint(touch1.position);
		Vector2 touch2Position    = camera.ScreenToWorldPoint(touch2.position);
		
		SEPinch pinch = new SEPinch();
		pinch.touch1WorldPosition = touch1Position;
		pinch.touch2WorldPosition = touch2Position;
		pinch.defaultDistance = pinchDefaultDistance;
		pinch.currentDistance = Vector2.Distance(touch1Position, touch2Position);
		// Example: reference distance 2, last event 2.2, now 2.5 gives currentDistance 2.5 and
		// deltaDistance 0.3.
		pinch.deltaDistance   = pinch.currentDistance - lastPinchDistance;
		
		Vector2 direction = touch2Position - touch1Position;
		pinch.angle       = ComputeAngle(defaultDirection, direction);
		pinch.deltaAngle  = pinch.angle - lastAngle;
		lastAngle         = pinch.angle;
		
		Vector2 position = (touch2Position - touch1Position) * 0.5f + touch1Position;
		// Offset of the current midpoint from the starting midpoint, not from the object's
		// position.
		pinch.position        = position - defaultCenter;
		pinch.deltaPosition   = pinch.position - lastPosition;		
		lastPosition          = pinch.position;
		
		lastPinchDistance = pinch.currentDistance;
		
		// do actual transforms
		DoTransforms(pinch);
		
		// Sent after DoTransforms, so listeners see the transform already changed by this event.
		PropagateMessage("OnPinch", pinch, SendMessageOptions.DontRequireReceiver);
	}
	
	private float ComputeAngle(Vector2 direction1, Vector2 direction2) {
		
		Vector2 v1 = direction1;
		Vector2 v2 = direction2;
		
		// Atan2 of the cross and dot products gives the signed angle from direction1 to
		// direction2, counter-clockwise positive, within -π to π; (1,0) to (0,1) gives π/2.
		float deltaRads = Mathf.Atan2(v1.x*v2.y - v2.x*v1.y, v1.x*v2.x + v1.y*v2.y);
		// 57.29577 converts radians to degrees, so the result stays within -180 to 180 and the
		// modulo leaves it unchanged.
		float deltaAngle = (57.29577f * deltaRads) % 360.0f;
		
		return deltaAngle;
	}
	
	private void EndPinch() {
		
		// The ended message carries a new SEPinch with no values filled in here.
		PropagateMessage("OnPinchEnded", new SEPinch(), SendMessageOptions.DontRequireReceiver);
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
	
	private void PropagateMessage(string methodName, object value, SendMessageOptions options) {
		
		switch(propagationType) {
			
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
	
	private void DoTransforms(SEPinch pinch) {
		
		if(rotationEnabled) {
			
			Vector3 rotation = gameObject.transform.localEulerAngles;
			// Rotation is about local z by the per-event angle change.
			rotation.z      += pinch.deltaAngle * rotationRatio;
			gameObject.transform.localEulerAngles = rotation;
		}
		
		if(translateEnabled) {
			
			Vector3 position = gameObject.transform.localPosition;
			// World-space midpoint deltas are added to the local position as they are, scaled only
			// by translateRatio.
			position.x += pinch.deltaPosition.x * translateRatio;
			position.y += pinch.deltaPosition.y * translateRatio;
			gameObject.transform.localPosition = position;
		}
		
		if(scaleEnabled) {
			
			Vector3 scale = gameObject.transform.localScale;
			// Scaling is additive: deltaDistance 0.3 with scaleRatio 1 turns a local scale of 1
			// into 1.3.
			scale.x += pinch.deltaDistance * scaleRatio;
			scale.y += pinch.deltaDistance * scaleRatio;
			gameObject.transform.localScale = scale;
		}
	}
}
