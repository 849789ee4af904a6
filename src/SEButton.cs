using UnityEngine;
using System;

/// <summary>
/// Abstraction class for simple buttons
/// </summary>
public class SEButton : MonoBehaviour {
	
	// PROPERTIES
	
	public string buttonId = string.Empty;
	
	/// <summary>
	/// Chooses how ButtonClicked is delivered: to this object, to its children, or up through its
	/// parents.
	/// </summary>
	public SEPropagationType propagationType = SEPropagationType.SendMessageUpwards;
	
	// The amount of time until the button processes a down state - only applies if scroll behaviour is on.
	public static float ScrollBehaviourActivationDelay = 0.2f;
	
	// The amount of time the button will remain in an up state if it is pressed when in a down state - only applies if scroll behaviour is on
	public static float ScrollBehaviourVisibilityInterval = 0.2f;
	
	/// <summary>
	/// The image shown while the button is released; its collider is the hit area for both states
	/// unless interactiveArea is set.
	/// </summary>
	[SerializeField]
	private GameObject imageUp	= null;		
	public GameObject ImageUp {
		get {
			return imageUp;
		}
		set {
			imageUp = value;
		}
	}

	// the image to display when the button is pressed
	[SerializeField]
	private GameObject imageDown	= null;
	public GameObject ImageDown {
		get {
			return imageDown;
		}
		set {
			imageDown = value;
		}
	}
	
	// optional collider defining the interactive area - if left empty, the renderer geometry is used
	[SerializeField]
	private Collider interactiveArea = null;
	public Collider InteractiveArea {
		get {
			return interactiveArea;
		}
		set {
			interactiveArea = value;
		}
	}
	
	[SerializeField]
	private bool focusable = true;
	
	[SerializeField]
	private bool raycastAll	= false;
	public bool RaycastAll {
		get {
			return raycastAll;
		}
		set {
			raycastAll = value;
			if(touchableComp) {
				touchableComp.RaycastAll = raycastAll;
			}
		}
	}
	
	/// <summary>
	/// Makes the components touchable and the image visible if this object is attatched to scrolling/swiping/dragging
	/// </summary>
	public bool Focusable {
		get {
			return focusable;	
		}
		set {
			focusable = value;
			if(touchableComp) {
				touchableComp.Focusable = focusable;
			}
		}
	}
	
	// EVENTS
	
	public event EventHandler Clicked;
	
	// VARIABLES
	
	SETouchable	touchableComp	= null;
	
	// the interactive area used when the image is up
	Collider	colliderUp		= null;
	
	// the interactive area used when the image is down
	Collider	colliderDown	= null;
	
	// control flags
	bool		initialized	= false;
	
	// used if supporting scroll behaviour
	bool		wasDown		= false;
	
	// LIFECYCLE
	
	void Awake() {		
		// Initialize returns early once initialized is set, so calling it again later does no
		// further work.
		Initialize();
	}
	
	/// <summary>
	/// Initializes the button. If you don't start the button in an enabled state, you will need to call this once before the button
	/// can be interacted or activated with.
	/// </summary>
	public virtual void Initialize() {
		
		if(initialized) {
			return;
		}
		
		// Order matters: the touchable component must exist before SetupUpState assigns its
		// InteractiveCollider.
		CheckRequiredPublicVariables();
		
		InitTouchableComponent();
		
		InitColliders();
		
		SetupUpState();
	}
	
	void CheckRequiredPublicVariables () {
	}
	
	// INITIALIZATION
	
	/// <summary>
	/// If this buton doesn't already have a Touchable component added to it, it initializes one and sets it to use the
	/// Focusable state variable.
	/// </summary>
	void InitTouchableComponent() {
		
		touchableComp = GetComponent<SETouchable>();
		if(!touchableComp) {
			touchableComp = gameObject.AddComponent<SETouchable>();
		}
		
		touchableComp.RaycastAll = RaycastAll;
		touchableComp.Focusable = Focusable;		
		
		// A button tracks one finger at a time, so its up and down state cannot be driven by two
		// touches at once.
		touchableComp.MultipleTouches = false;
	}
	
	/// <summary>
	/// Initializes the necessary colliders for the up and down states. If none are assigned (min 1), the engine throws a warning.
	/// </summary>
	void InitColliders() {		
		
		if(interactiveArea) {			
			
			// The same collider serves both states, so it is kept active even when neither image
			// carries its own collider.
			interactiveArea.gameObject.SetActive(true);
			
			colliderUp		= interactiveArea;
			colliderDown	= interactiveArea;
			
		} else {			
			
			// up state
			if(imageUp) {
				
				Collider c = imageUp.GetComponent<Collider>();			
				if(c) {
					colliderUp		= c;
					// Seeded into the down state too, so a button with no collider on imageDown
					// still keeps a hit area while pressed.
					colliderDown	= c;
				} else {
					Debug.LogWarning("Neni prirazen collider k imageUp tlacitka \"" + name + "\".");
				}
			}
			
			// down state
			if(imageDown) {
				
				Collider c = imageDown.GetComponent<Collider>();
				if(c) {
					colliderDown	= c;
				} else {
					Debug.LogWarning("Neni prirazen collider k imageDown tlacitka \"" + name + "\".");
				}
				
			}
			
		}
	}
	
	// STATES
	
	/// <summary>
	/// Makes the imageUp visible and the imageDown invisibile
	/// </summary>
	protected void SetupUpState() {
			
		// Stops a delayed press from the scroll delay, so the image does not flip to down after
		// the finger has left.
		CancelInvoke("SetupDownState");		
		
		if(imageUp) {
			imageUp.gameObject.SetActive(true);
		}
		
		if(imageDown) {
			imageDown.gameObject.SetActive(false);
		}
		
		touchableComp.InteractiveCollider = colliderUp;
	}
	
	/// <summary>
	/// Makes the imageDown visible and the imageUp invisibile. If there is only an imageUp initialized, it makes that object
	/// invisible.
	/// </summary>
	protected void SetupDownState() {
		
		// Records that the pressed image was really shown, which OnTouchUp reads to decide whether
		// to flash it.
		wasDown = true;
		
		if(imageDown) {
			imageDown.gameObject.SetActive(true);
		}
		
		// With only imageUp assigned it stays visible while pressed, so a button with one image
		// never vanishes.
		if(imageUp && imageDown) {
			imageUp.gameObject.SetActive(false);
		}
		
		touchableComp.InteractiveCollider = colliderDown;
	}
	
	// EVENTS
	
	void OnClicked () {		
		PropagateMessage("ButtonClicked");
		// The message is sent first, then the C# event, so receivers of ButtonClicked run before
		// Clicked subscribers.
		if(Clicked!=null) {
			Clicked(this, new EventArgs());
		} 
	}
	
	// MESSAGING
	
	/// <summary>
	/// Sends a message notifying that the button was singletapped.
	/// </summary>
	/// <param name='methodName'>
	/// The name of the methodn to call (for SendMessage(), BroadcastMessage(),  SendMessageUpwards())
	/// </param>	
	void PropagateMessage(string methodName) {
		
		switch(propagationType) {
			
			case SEPropagationType.SendMessage:
				gameObject.SendMessage(methodName, this, SendMessageOptions.DontRequireReceiver);
				break;
			
			case SEPropagationType.BroadcastMessage:
				gameObject.BroadcastMessage(methodName, this, SendMessageOptions.DontRequireReceiver);
				break;
			
			case SEPropagationType.SendMessageUpwards:
				gameObject.SendMessageUpwards(methodName, this, SendMessageOptions.DontRequireReceiver);
				break;
		}
		
	}
	
	// TOUCH HANDLERS
	
	public virtual void OnTouchDown(SETouch touch) {
		
		// Cleared here and set only by SetupDownState, so it stays false if the touch ends before
		// the scroll delay runs out.
		wasDown = false;
		
		CancelInvoke("SetupUpState");
		if(touchableComp.ScrollBehaviour) {
			// Delaying the pressed image lets a scroll gesture start on the button without
			// flashing it as pressed.
			Invoke("SetupDownState", ScrollBehaviourActivationDelay);
		} else {
			SetupDownState();
		}
	}
	
	public virtual void OnTouchUp(SETouch touch) {
		
		SetupUpState();
		
		// A tap shorter than the activation delay never showed the pressed image, so it is shown
		// for ScrollBehaviourVisibilityInterval before going back up.
		if(!wasDown) {
			SetupDownState();
			Invoke("SetupUpState", ScrollBehaviourVisibilityInterval);
		}
		
		OnClicked();
	}
	
	public virtual void OnTouchCanceled(SETouch touch) {		

		SetupUpState();
		
	}
	
	public virtual void OnTouchOver(SETouch touch) {
		
		SetupDownState();
	}
	
	public virtual void OnTouchOut(SETouch touch) {
		
		SetupUpState();
	}
}
