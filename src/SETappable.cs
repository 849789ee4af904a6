/*
 * Turns a touch on this object into tap, multi-tap and tap-and-hold messages. A press starts a
 * hold timer that Update advances, and it stays a tap candidate until it is lifted, held past
 * tapAndHoldTime or moved farther than tapRadius. Lifted taps count toward multiTapCount, and
 * Update clears that count once multiTapInterval passes with no finger down.
 */
using UnityEngine;

public class SETappable : MonoBehaviour {
	
	
	/// <summary>
	/// Limit on accumulated finger travel in world units; reaching it cancels the press and resets
	/// the multi-tap count.
	/// </summary>
	public float tapRadius = 5f;
	
	public bool  tap = true;	
	
	public bool  multiTap = false;
	
	public int   multiTapCount = 2;
	
	public float multiTapInterval = 0.2f;
	
	public bool  tapAndHold = false;
	
	public float tapAndHoldTime = 1f;
	
	public SEPropagationType propagationType;
	
	private bool touchDown;
	
	private Vector2 touchMoveDelta;
	
	private float tapAndHoldTimeCounter;
	
	private int   multiTapCounter;
	
	private float multiTapTimeCounter;
	
	private SETouch lastTouch;
	
	
	
	void Update () {
		
		if(touchDown) {
			
			tapAndHoldTimeCounter += Time.deltaTime;
			
			// Firing clears touchDown, so the later release sends no OnTap and adds nothing to the
			// multi-tap count.
			if(tapAndHold && tapAndHoldTimeCounter >= tapAndHoldTime) {
				touchDown = false;
				Debug.Log("OnTapAndHold");
				PropagateMessage("OnTapAndHold", lastTouch, SendMessageOptions.DontRequireReceiver);
			}
			
		} else if(multiTapCounter > 0) {
			
			// The gap timer runs only while no finger is down, so time spent pressing does not
			// count against multiTapInterval.
			multiTapTimeCounter += Time.deltaTime;
			
			if(multiTapTimeCounter >= multiTapInterval) {
				multiTapTimeCounter = 0f;
				multiTapCounter = 0;
			}
			
		}
	}
	
	private Camera GetCamera() {
		
		SETouchable touchable = this.gameObject.GetComponent<SETouchable>();
		
		if(touchable != null) {
			return touchable.GetCamera();
		}
		
		return Camera.main;
	}
	
	private void OnTouchDown(SETouch touch) {
		
		if(!touchDown) {
			
			lastTouch     = touch;
			touchDown     = true;
			touchMoveDelta = Vector2.zero;
			tapAndHoldTimeCounter = 0f;			
		}		
	}
	
	private void OnTouchUp(SETouch touch) {
		
		if(touchDown) {
			
			touchDown = false;
			
			if(tap) {
				Debug.Log("OnTap");
				PropagateMessage("OnTap", touch, SendMessageOptions.DontRequireReceiver);
			}
			
			if(multiTap) {
				multiTapCounter++;
				multiTapTimeCounter = 0f;
				
				// Example: with multiTapCount 2 and interval 0.2, a second release whose press
				// came within 0.2 seconds of the first release sends OnMultiTap; the single OnTap
				// for it is still sent first.
				if(multiTapCounter == multiTapCount) {
					multiTapCounter = 0;
					Debug.Log("OnMultiTap");
					PropagateMessage("OnMultiTap", touch, SendMessageOptions.DontRequireReceiver);
				}
			}
			
		}
	}
	
	private void OnTouchCanceled(SETouch touch) {
		
		CancelTouch();
	}
	
	private void OnTouchMoved(SETouch touch) {
		
		if(touchDown) {
			
			lastTouch = touch;
			
			// The delta is converted as the difference of two screen points, so the world result
			// reflects only finger travel and not the camera's offset.
			Camera cam = GetCamera();
			Vector3 delta = cam.ScreenToWorldPoint(new Vector3(touch.deltaPosition.x, touch.deltaPosition.y, 0)) - cam.ScreenToWorldPoint(Vector3.zero);
			Vector2 delta2d = new Vector2(delta.x, delta.y);
			touchMoveDelta += delta2d;
			
			if(touchMoveDelta.magnitude >= tapRadius) {
				CancelTouch();
			}
		}
	}
	
	/// <summary>
	/// Drops the current press and any multi-tap progress, so the next press starts a fresh count.
	/// </summary>
	private void CancelTouch() {
		touchDown = false;
		multiTapTimeCounter = 0f;
		multiTapCounter = 0;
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
	
	private void PropagateMessage(string methodName, SendMessageOptions options) {
		
		switch(propagationType) {
			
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
