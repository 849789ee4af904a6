using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class is used to implement touch cycle on gameobject.
/// </summary>
public class SETouchable : MonoBehaviour {
	
    /// <summary>
    /// Gets or sets the input camera.
    /// </summary>
    /// <value>
    /// The input camera.
    /// </value>
    public Camera               InputCamera = null;
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="SETouchable"/>
    /// processes all game objects under touch point.
    /// </summary>
    /// <value>
    ///     <c>true</c> if all games object under touch point will be processed;
    /// otherwise, <c>false</c>.
    /// </value>
    public bool                 RaycastAll = false;
    /// <summary>
    /// Gets or sets a value indicating whether this instance support ultiple touches.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance support ultiple touches; otherwise, <c>false</c>.
    /// </value>
    public bool                 MultipleTouches = false;
    /// <summary>
    /// Gets or sets the interactuve <see cref="Collider"/>.
    /// </summary>
    /// <value>
    /// The interactive collider.
    /// </value>
    public Collider             InteractiveCollider = null;
    /// <summary>
    /// Gets or sets a value indicating whether scroll behaviour is enabled.
    /// </summary>
    /// <value>
    /// <c>true</c> if scroll behaviour is enabled; otherwise, <c>false</c>.
    /// </value>
    public bool                 ScrollBehaviour = false;

    /// <summary>
    /// Gets or sets the scroll <see cref="Collider"/>.
    /// </summary>
    /// <value>
    /// The scroll collider.
    /// </value>
    public Collider             ScrollCollider = null;
    /// <summary>
    /// Gets or sets the type of the propagation.
    /// </summary>
    /// <value>
    /// The type of the propagation.
    /// </value>
    public SEPropagationType    PropagationType = SEPropagationType.SendMessage;
    /// <summary>
    /// Gets or sets the active touches.
    /// </summary>
    /// <value>
    /// The active touches.
    /// </value>
    private Dictionary<int, SEActiveTouchInfo>
                                activeTouches = null;

    /// <summary>
    /// The last mouse position
    /// </summary>
    private Vector2             lastMousePosition;

    /// <summary>
    /// Gets or sets a value indicating whether this instance can get touch focus.
    /// </summary>
    /// <value>
    ///     <c>true</c> if this instance can get touch focus; otherwise, <c>false</c>.
    /// </value>
    public bool                 Focusable
                                    = true;

    /// <summary>
    /// Gets or sets a value indicating whether this instance can touch.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance can touch; otherwise, <c>false</c>.
    /// </value>
    public bool                 TouchInput
                                    = true;

    /// <summary>
    /// Gets or sets the mouse input.
    /// </summary>
    /// <value>
    /// The mouse input.
    /// </value>
    public bool                 MouseInput
                                    = true;

    /// <summary>
    /// Starts this instance.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    void    Start()
    {

    }

    /// <summary>
    /// Handles Awake event.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    void    Awake()
    {
		// Created here rather than at declaration so every other member can assume the dictionary
		// exists once Awake has run.
		activeTouches = new Dictionary<int, SEActiveTouchInfo>();
	}

    /// <summary>
    /// Updates the <see cref="SETouchable"/>.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    void    Update()
    {
        // One struct is reused for every touch this frame; each field is overwritten before
        // ProcessTouch, and raycastHit is reset so a hit from the previous touch does not carry
        // over.
        SETouch     touch = new SETouch();

        if (TouchInput)
        {
            foreach (Touch t in Input.touches)
            {
                touch.fingerId      = t.fingerId;
                touch.position      = t.position;
                touch.deltaPosition = t.deltaPosition;
                touch.deltaTime     = t.deltaTime;
                touch.tapCount      = t.tapCount;
                touch.phase         = t.phase;
                touch.raycastHit    = new RaycastHit();
                ProcessTouch(touch);
            }
        }
        
        // Mouse input is only read when no real touches exist, so a device reporting both does not
        // feed two streams for the same press.
        if (MouseInput && Input.touches.Length == 0 && CreateSETouchFromMouse(out touch))
        {
            ProcessTouch(touch);
        }
	}

    /// <summary>
    /// Gets the finger ids of the active touches.
    /// </summary>
    /// <value>
    /// The finger ids of the active touches.
    /// </value>
    public List<int> ActiveTouches
    {
        get
        {
            // Returns a copy of the keys, so callers may cancel touches while iterating without
            // changing the dictionary under them.
            return new List<int>(activeTouches.Keys);
        }
    }

    /// <summary>
    /// Determines whether the touch identified by fingerId is active.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the touch identified by fingerId is active;
    /// otherwise, <c>false</c>.
    /// </returns>
    /// <param name="fingerId">Finger id.</param>
    public bool IsTouchActive(int fingerId)
    {
        return activeTouches.ContainsKey(fingerId);
    }

    /// <summary>
    /// Determines whether the touch by fingerId is over object.
    /// </summary>
    /// <returns>
    /// <c>true</c> if touch by fingerId is over object;
    /// otherwise, <c>false</c>.
    /// </returns>
    /// <param name="fingerId">Finger id.</param>
    public bool IsTouchOver(int fingerId)
    {
        if (activeTouches.ContainsKey(fingerId))
        {
            return activeTouches[fingerId].touchOver;
        }

        return false;
    }

    /// <summary>
    /// Cancels the touch without parameters.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    public void CancelTouch()
    {

        // With several touches active there is no single touch to cancel, so this overload refuses
        // and logs instead of picking one arbitrarily.
        if (MultipleTouches == true)
        {
            Debug.LogWarning(
                "Zavolana metoda SETouchable.CancelTouch() bez " +
                "parametru, ale komponenta SETouchable" +
                "podporuje vice doteku. Je nutne pouzit metodu: " +
                "void CancelTouch(int fingerId).");
            return;
        }

        if (activeTouches.Count > 0)
        {
            // Dictionary key order is not defined; this relies on there being at most one active
            // touch when MultipleTouches is false.
            List<int> keys = new List<int>(activeTouches.Keys);
            CancelTouch(keys[0]);
        }

    }

    /// <summary>
    /// Cancels the touch.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    /// <param name="fingerId">Finger id.</param>
    public void CancelTouch(int fingerId)
    {
        // Focus is released even when the finger is not active, so a stale focus claim is cleared
        // either way.
        RemoveTouchFocus();
		
        if (IsTouchActive(fingerId))
        {
            // A synthetic canceled touch: position and deltas are zero, so receivers must not
            // treat its position as meaningful.
            SETouch touch = new SETouch();
            touch.deltaPosition = Vector2.zero;
            touch.deltaTime = 0;
            touch.fingerId = fingerId;
            touch.phase = TouchPhase.Canceled;
            touch.position = Vector2.zero;
            touch.tapCount = 1;
            PropagateMessage(
                "OnTouchCanceled", touch, SendMessageOptions.DontRequireReceiver);
            // Deactivated after the message, so handlers of OnTouchCanceled still see the touch as
            // active.
            DeactivateTouchInfo(fingerId);
        }

    }

    /// <summary>
    /// Activates the touch.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    /// <param name="fingerId">Finger id.</param>
    public void ActivateTouch(int fingerId)
    {
        // Activates without a raycast or a Began phase; the touch is marked as over the object.
        SetTouchFocus(fingerId);
        ActivateTouchInfo(fingerId, true);
    }

    /// <summary>
    /// Gets the camera.
    /// </summary>
    /// <returns>
    /// The current camera.
    /// </returns>
    public Camera GetCamera()
    {
        if (InputCamera != null)
        {
            return InputCamera;
        }

        // Falls back to Camera.main, which may itself be null; the raycast helpers then return
        // false.
        return Camera.main;
    }

    /// <summary>
    /// Processes the touch.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    /// <param name="touch">touch.SETouch</param>
    private void ProcessTouch(SETouch touch)
    {
        // Already-tracked touches are always followed to their end, whatever the focus or
        // touch-count rules below say.
        if (IsTouchActive(touch.fingerId))
        {

            ProcessExistingTouch(touch);

        }
        else if (MultipleTouches)
        {

            CheckForNewTouchActivation(touch);
        }
        else if (activeTouches.Count == 0)
        {
            // In single-touch focusable mode a new touch is ignored while more than one finger is
            // down, so a second finger cannot start an interaction.
            if (Focusable == true && Input.touches.Length > 1)
            {
                return;
            }

            CheckForNewTouchActivation(touch);

        }

    }

    /// <summary>
    /// Processes the existing touch.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    /// <param name="touch">touch.SETouch</param>
    private void ProcessExistingTouch(SETouch touch)
    {
        switch (touch.phase)
        {
            case TouchPhase.Ended:
                {
                    // The raycast only fills touch.raycastHit for receivers; over/out state comes
                    // from the stored touchOver flag, not this result.
                    IsTouchIntersectingGameObject(touch, ref touch.raycastHit);
                    CheckForTouchUp(touch);
                    // Removed after the up/cancel message so receivers can still query
                    // IsTouchActive for this finger.
                    DeactivateTouchInfo(touch.fingerId);
                    break;
                }
            case TouchPhase.Moved:
                {
                    ProcessTouchMovement(touch);
                    break;
                }
            case TouchPhase.Canceled:
                {
                    IsTouchIntersectingGameObject(touch, ref touch.raycastHit);
                    RemoveTouchFocus();
                    PropagateMessage(
                        "OnTouchCanceled",
                        touch,
                        SendMessageOptions.DontRequireReceiver);
                    DeactivateTouchInfo(touch.fingerId);
                    break;
                }
            case TouchPhase.Stationary:
                {
                    PropagateMessage(
                        "OnTouchIdle",
                        touch,
                        SendMessageOptions.DontRequireReceiver);
                    break;
                }
            default:
                break;
        }

    }

    /// <summary>
    /// Checks for touch up.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    /// <param name="touch">touch.SETouch</param>
    private void CheckForTouchUp(SETouch touch)
    {
        if (IsTouchOver(touch.fingerId))
        {
            RemoveTouchFocus();
            PropagateMessage(
                "OnTouchUp",
                touch,
                SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            RemoveTouchFocus();
            PropagateMessage(
                "OnTouchCanceled",
                touch,
                SendMessageOptions.DontRequireReceiver);
        }

    }

    /// <summary>
    /// Processes the touch movement.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    /// <param name="touch">touch.SETouch</param>
    private void ProcessTouchMovement(SETouch touch)
    {
        // With scroll behaviour any movement turns the press into a cancel, leaving the drag to
        // the scroll owner; no OnTouchMoved is sent.
        if (ScrollBehaviour == true)
        {
            RemoveTouchFocus();
            // Here the touch is deactivated before the message, unlike the other cancel paths, so
            // handlers see it as already inactive.
            DeactivateTouchInfo(touch.fingerId);
            PropagateMessage(
                "OnTouchCanceled",
                touch,
                SendMessageOptions.DontRequireReceiver);
            return;
        }

        PropagateMessage(
            "OnTouchMoved",
            touch,
            SendMessageOptions.DontRequireReceiver);

        // A receiver of OnTouchMoved may have canceled the touch, so the entry is checked again
        // before it is indexed.
        if (!IsTouchActive(touch.fingerId))
        {
            return;
        }

        if (IsTouchIntersectingGameObject(touch, ref touch.raycastHit))
        {
            if (!IsTouchOver(touch.fingerId))
            {
                
                // SEActiveTouchInfo is a struct, so the copy must be written back into the
                // dictionary for the change to stick.
                SEActiveTouchInfo entry = activeTouches[touch.fingerId];
                entry.touchOver = true;
                activeTouches[touch.fingerId] = entry;

                // Over and Out are sent only on a change of state, not on every move frame.
                PropagateMessage(
                    "OnTouchOver",
                    touch,
                    SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (IsTouchOver(touch.fingerId))
        {
            SEActiveTouchInfo entry = activeTouches[touch.fingerId];
            entry.touchOver = false;
            activeTouches[touch.fingerId] = entry;

            PropagateMessage(
                "OnTouchOut",
                touch,
                SendMessageOptions.DontRequireReceiver);
        }

    }

    /// <summary>
    /// Checks for new touch activation.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    /// <param name="touch">touch.SETouch</param>
    private void CheckForNewTouchActivation(SETouch touch)
    {
        // Only a Began phase can start tracking; a finger that slides onto the object later is
        // never picked up.
        if (touch.phase == TouchPhase.Began)
        {
            bool isTouchIntersecting = false;

            // RaycastAll accepts this collider anywhere along the ray; otherwise it must be the
            // nearest non-scroll hit.
            if (RaycastAll == true)
            {
                isTouchIntersecting = IsTouchIntersectingGameObject(touch,
                    ref touch.raycastHit);
            }
            else
            {
                isTouchIntersecting = IsTouchIntersectingNearestGameObject(touch,
                    ref touch.raycastHit);
            }
            if (isTouchIntersecting)
            {
                // Checked only after a hit, so touches that miss never consult the focus
                // component.
                if (Focusable == true && !CanReadTouches(touch.fingerId))
                {
                    return;
                }

                // Focus is set before OnTouchDown so a handler that cancels sees a consistent
                // focus state.
                SetTouchFocus(touch.fingerId);
                ActivateTouchInfo(touch.fingerId, true);
                PropagateMessage(
                    "OnTouchDown",
                    touch,
                    SendMessageOptions.DontRequireReceiver);

            }
        }
    }

    /// <summary>
    /// Determines whether the touch intersects the game object.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the touch intersects the game object;
    /// otherwise, <c>false</c>.
    /// </returns>
    /// <param name="touch">Touch.</param>
    private bool    IsTouchIntersectingGameObject(
        SETouch touch,
        ref RaycastHit targetHit)
    {
        Camera inputCamera = GetCamera();
        if (inputCamera == null)
        {
            return false;
        }
		
		Vector3 screenPointTemp = new Vector3(touch.position.x, touch.position.y, 0);
        Ray checkRay = inputCamera.ScreenPointToRay(screenPointTemp);
        // Hits come back unsorted; the first hit on this collider is taken, not necessarily the
        // closest.
        RaycastHit[] hits = Physics.RaycastAll(checkRay);
        Collider collider = GetCollider();

        for (int i = 0; i < hits.Length; ++i)
        {
            if (hits[i].collider == collider)
            {
                targetHit = hits[i];
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Determines whether the touch intersects the nearest game object.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the touch intersects the nearest game object;
    /// otherwise, <c>false</c>.
    /// </returns>
    /// <param name="touch">Touch.</param>
    private bool    IsTouchIntersectingNearestGameObject(
        SETouch touch,
        ref RaycastHit targetHit)
    {
        Camera inputCamera = GetCamera();
        if (inputCamera == null)
        {
            return false;
        }

        Vector3 screenPointTemp = new Vector3(
            touch.position.x,
            touch.position.y,
            0);
        Ray checkRay = inputCamera.ScreenPointToRay(screenPointTemp);
        RaycastHit[] hits = Physics.RaycastAll(checkRay);
        // A null collider matches nothing here, because a hit never has a null collider.
        Collider collider = GetCollider();
        float minDistance = float.MaxValue;
        Collider minCollider = null;
        RaycastHit minRaycastHit = new RaycastHit();

        for (int i = 0; i < hits.Length; ++i)
        {
            RaycastHit hit = hits[i];
            bool isScrollCollider = hit.collider == ScrollCollider;

            // The scroll collider is skipped so a scroll area lying in front does not block its
            // own children.
            if (hit.distance < minDistance && isScrollCollider == false)
            {
                minDistance = hit.distance;
                minCollider = hit.collider;
                minRaycastHit = hit;
            }
        }

        // With no hits minCollider stays null; a null GetCollider would then compare equal and
        // return true with an empty hit.
        if (collider == minCollider)
        {
            targetHit = minRaycastHit;
            return true;
        }

        return false;

    }

    /// <summary>
    /// Gets the collider.
    /// </summary>
    private Collider GetCollider()
    {
        if (InteractiveCollider != null)
        {
            return InteractiveCollider;
        }

        // Looks up the component on every raycast; InteractiveCollider overrides it.
        return gameObject.GetComponent<Collider>();
    }

    /// <summary>
    /// Determines whether [can read touches] [the specified fingerId].
    /// </summary>
    /// <returns>
    /// <c>true</c> if [can read touches] [the specified fingerId]; otherwise,
    /// <c>false</c>.
    /// </returns>
    /// <param name="fingerId">Finger id.</param>
    private bool CanReadTouches(int fingerId)
    {
        SETouchFocus touchFocus = null;

        // The focus component is only looked up when one of the two rules below needs it.
        if ((MultipleTouches == false  && Focusable == true) ||
           ScrollCollider != null)
        {
            touchFocus = SEApplication.GetAppComponent<SETouchFocus>();

            if (touchFocus == null)
            {
                Debug.LogWarning("Nelze nalezt aplikacni komponentu SETouchFocus.");
                // Without a focus component the touch is allowed rather than blocked.
                return true;
            }
        }

        // A scroll collider takes priority: only the finger recorded in the focus component may
        // start a touch.
        if (ScrollCollider != null)
        {
            if (touchFocus.FingerId == fingerId)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (MultipleTouches == false  && Focusable == true)
        {
            // In single-touch focusable mode the touch is allowed when nobody holds focus or this
            // object already does.
            if (touchFocus.TouchFocus == gameObject || touchFocus.TouchFocus == null)
            {
                return true;
            }
            
            return false;
        }

        return true;

    }

    /// <summary>
    /// Sets the touch focus.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    /// <param name="fingerId">Finger id.</param>
    private void SetTouchFocus(int fingerId)
	{
        // Objects with a scroll collider never set or clear focus; they only read the finger id.
        if (ScrollCollider != null)
        {
            return;
        }

        if (MultipleTouches == false  && Focusable == true)
        {
            SETouchFocus touchFocus =
                SEApplication.GetAppComponent<SETouchFocus>();
            if (touchFocus != null)
            {
                touchFocus.TouchFocus = gameObject;
                // FingerId is written only here; RemoveTouchFocus clears TouchFocus but leaves
                // FingerId as it was.
                touchFocus.FingerId = fingerId;
            }
            else
            {
                Debug.LogWarning("Nelze nalezt aplikacni komponentu SETouchFocus.");
            }
        }
	}

    /// <summary>
    /// Removes the touch focus.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    private void RemoveTouchFocus()
	{   
        if (ScrollCollider != null)
        {
            return;
        }

        if (MultipleTouches == false  && Focusable == true)
        {
            SETouchFocus touchFocus =
                SEApplication.GetAppComponent<SETouchFocus>();

            if (touchFocus != null)
            {
                touchFocus.TouchFocus = null;
            }
            else
            {
                Debug.LogWarning("Nelze nalezt aplikacni komponentu SETouchFocus.");
            }
        }
    }

    /// <summary>
    /// Creates the SE touch from mouse.
    /// </summary>
    /// <returns>
    /// <c>true</c> if mouse touch is ok;
    /// otherwise, <c>false</c>.
    /// </returns>
    /// <param name="mouseTouch">Mouse touch.out SETouch</param>
    private bool CreateSETouchFromMouse(out SETouch mouseTouch)
    {
        bool isTouch = false;
        SETouch touch = new SETouch();
        // The mouse always uses finger id 1, which can clash with a real touch holding the same
        // id.
        touch.fingerId = 1;
        touch.position = Input.mousePosition;
        touch.deltaPosition = new Vector2(0, 0);
        touch.deltaTime = Time.deltaTime;
        touch.tapCount = 1;
        touch.raycastHit = new RaycastHit();

        // Down is checked before Up; if both occur in one frame, only Began is reported.
        if (Input.GetMouseButtonDown(0))
        {
            isTouch = true;
            lastMousePosition = touch.position;
            touch.phase = TouchPhase.Began;
        }
		else if (Input.GetMouseButtonUp(0))
        {
            isTouch = true;
						// lastMousePosition is not updated on release; it is set again on the next
						// press.
						touch.phase = TouchPhase.Ended;
        }
		else if (Input.GetMouseButton(0))
        {
            isTouch = true;

            // Exact equality: any sub-pixel change counts as Moved. Example: 100,100 then 103,98
            // gives Moved with delta 3,-2.
            if (lastMousePosition == touch.position)
            {
                touch.phase = TouchPhase.Stationary;
            }
            else
            {
                touch.phase = TouchPhase.Moved;
                touch.deltaPosition = touch.position - lastMousePosition;
            }

            lastMousePosition = touch.position;
        }

        // When no button event occurred the touch has no phase set and false is returned, so
        // Update ignores it.
        mouseTouch = touch;
        return isTouch;

    }

    /// <summary>
    /// Activates the touch info.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    /// <param name="fingerId">Finger id.</param>
    /// <param name="touchOver">Touch over.</param>
    private void ActivateTouchInfo(int fingerId, bool touchOver)
    {
        // Removing first lets a repeated activation replace an entry; Add would throw on a
        // duplicate key.
        DeactivateTouchInfo(fingerId);
        activeTouches.Add(
            fingerId,
            new SEActiveTouchInfo(fingerId, touchOver));
    }

    /// <summary>
    /// Deactivates the touch info.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    /// <param name="fingerId">Finger id.</param>
    private void DeactivateTouchInfo(int fingerId)
    {
        activeTouches.Remove(fingerId);
    }

    /// <summary>
    /// Propagate message to another objects.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    /// <param name="methodName">Method name.</param>
    /// <param name="value">Value.object</param>
    /// <param name="options">Options.SendMessageOptions</param>
    private void PropagateMessage(
        string methodName,
        object value = null,
        SendMessageOptions options = SendMessageOptions.RequireReceiver)
    {
        // An unlisted PropagationType value sends nothing.
        switch (PropagationType)
        {
            case SEPropagationType.SendMessage:
            {
                gameObject.SendMessage(methodName, value, options);
                break;
            }
            case SEPropagationType.BroadcastMessage:
            {
                gameObject.BroadcastMessage(methodName, value, options);
                break;
            }
            case SEPropagationType.SendMessageUpwards:
            {
                gameObject.SendMessageUpwards(methodName, value, options);
                break;
            }
        }
    }

    /// <summary>
    /// Propagate message to another objects.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
    /// <param name="methodName">Method name.</param>
    /// <param name="options">Options.SendMessageOptions</param>
    private void PropagateMessage(
        string methodName,
        SendMessageOptions options)
    {
        switch (PropagationType)
        {
            case SEPropagationType.SendMessage:
            {
                gameObject.SendMessage(methodName, options);
                break;
            }
            case SEPropagationType.BroadcastMessage:
            {
                gameObject.BroadcastMessage(methodName, options);
                break;
            }
            case SEPropagationType.SendMessageUpwards:
            {
                gameObject.SendMessageUpwards(methodName, options);
                break;
            }
        }
    }

    /// <summary>
    /// SE active touch info structure.
    /// </summary>
    public struct SEActiveTouchInfo
    {

        /// <summary>
        /// Gets or sets the finger id.
        /// </summary>
        /// <value>
        /// The finger id.
        /// </value>
        public int  fingerId;
        /// <summary>
        /// Gets or sets a value indicating whether the touch is over the object.
        /// </summary>
        /// <value>
        /// <c>true</c> if the touch is over the object; otherwise, <c>false</c>.
        /// </value>
        public bool touchOver;

        /// <summary>
        /// Initializes a new instance of the <see cref="SEActiveTouchInfo"/>
        /// structure.
        /// </summary>
        /// <returns>
        /// none.
        /// </returns>
        /// <param name="fingerId">Finger id.</param>
        /// <param name="touchOver">Touch over.</param>
        public SEActiveTouchInfo(int fingerId, bool touchOver)
        {
            this.fingerId = fingerId;
            this.touchOver = touchOver;
        }
    }

}
