/*
 * Switches a car camera rig between chase, driver, top-down, fly-in, user-orbit and free modes. It
 * enables the matching helper camera component, disables the others, and sets the clip plane,
 * field of view, mirror visibility and the car's interior visibility. Assigning camera points
 * rewires every helper to the new car and reapplies the current mode with a snap. Assigning a mode
 * reapplies it, using the previous mode to decide between snapping and animating. Keyboard input
 * cycles modes, holds top-down while its button is down, and forces the followed AI car's next
 * turn.
 */
using UnityEngine;
using Game.Core;
using Game.Traffic;

namespace Game.TrafficSimulator
{
public class CarCamera : MonoBehaviour
{
	public FlyInCamera cameraFlyIn;
	public CameraSmoothFollow cameraSmoothFollow;
	public CameraFixTo cameraFixTo;
	public CameraTopDown cameraTopDown;
	public CameraUserFree cameraUserFree;
	
	private CarCameraPoints carCameraPoints;
	
	private CarCameraMode carCameraMode;
	
	private CarVisualModel carVisualModel;
	
	private CarCameraMode flyInCameraMode;
	private CarCameraMode carCameraModeBeforeTopDown;
	
	private bool topCameraActive = false;
	
	/// <summary>
	/// The setter only acts on a different object, so reassigning the same points does not reset
	/// the camera.
	/// </summary>
	public CarCameraPoints CarCameraPoints
	{
		get
		{
			return carCameraPoints;
		}
		set
		{
			if (carCameraPoints != value)
				SetCarCameraPoints(value);
		}
	}

	/// <summary>
	/// Same-value assignments are ignored here, but ProcessKeyboardInput calls SetCarCameraMode
	/// directly, so the number keys reapply even the current mode.
	/// </summary>
	public CarCameraMode CarCameraMode
	{
		get
		{
			return carCameraMode;
		}
		set
		{
			if (carCameraMode != value)
				SetCarCameraMode(value);
		}
	}
	
	/// <summary>
	/// Does nothing without camera points. The mode to enter on arrival is stored for
	/// FlyInFinishedHandler. For follow modes, the destination comes from
	/// CalculatePositionAndRotation, which also snaps the follow camera's state so it takes over
	/// without a jump.
	/// </summary>
	public void FlyIn(Vector3 fromPosition, Quaternion fromRotation, CarCameraMode flyInCameraMode)
	{		
		if (carCameraPoints != null) 
		{
			this.flyInCameraMode = flyInCameraMode;
			this.CarCameraMode = CarCameraMode.FlyIn;
			
			Vector3 toPosition;
			Quaternion toRotation;

			if (flyInCameraMode == CarCameraMode.DriverLook)
			{
				toPosition = carCameraPoints.driverLook.position;
				toRotation = carCameraPoints.driverLook.rotation;
			}
			else
			{
				cameraSmoothFollow.CalculatePositionAndRotation(out toPosition, out toRotation);
			}

			cameraFlyIn.FlyIn(fromPosition, fromRotation, toPosition, toRotation, true);
		}
	}
	
	/// <summary>
	/// Starts from the camera's current pose. Passing isFlyIn false means FlyInFinished is not
	/// raised, so FlyInFinishedHandler does not change the mode.
	/// </summary>
	public void FlyTo(Vector3 toPosition, Quaternion toRotation)
	{
		this.CarCameraMode = CarCameraMode.FlyIn;
		cameraFlyIn.FlyIn(transform.position, transform.rotation, toPosition, toRotation, false);		
	}
	
	private void SetCarCameraPoints(CarCameraPoints newCarCameraPoints)
	{
		if (carVisualModel != null)
		{
			// The previous car's interior is hidden before switching, because the driver view
			// shows it.
			carVisualModel.HideInterior();
			carVisualModel = null;
		}
		
		CoreController.Instance.gameplay.gameplayGUI.mirrors.CarCameraPoints = newCarCameraPoints;
		
		carCameraPoints = newCarCameraPoints;
		if (carCameraPoints != null)
		{
			carVisualModel = newCarCameraPoints.gameObject.GetComponentInParent<CarVisualModel>();
			cameraSmoothFollow.target = CarCameraPoints.carCenter;
			cameraFixTo.position = CarCameraPoints.driverLook;
			cameraTopDown.carCenter = CarCameraPoints.carCenter;
			cameraUserFree.target = CarCameraPoints.carCenter;
			
			// Passing cameraPointsChanged as true makes the follow modes snap behind the new car.
			UpdateCamera (carCameraMode, true);
		}
		else
		{
			cameraSmoothFollow.target = null;
			cameraFixTo.position = null;
			cameraTopDown.carCenter = null;
			cameraUserFree.target = null;
		}
	}
	
	private void SetCarCameraMode(CarCameraMode newCarCameraMode)
	{		
		// The previous mode is kept so UpdateCamera can decide whether to snap or animate.
		CarCameraMode previousCarCameraMode = carCameraMode;
		carCameraMode = newCarCameraMode;
		
		if (carCameraPoints != null) // whhen switching car, first is called CarCameraPoints = ...; then CarCameraMode = ...;
		{
			// Without points the mode is only stored; SetCarCameraPoints applies it later with the
			// stored value.
			UpdateCamera(previousCarCameraMode, false);
		}
		

		// Free has no case in UpdateCamera, so it is handled here. It disables the fly-in, follow,
		// fixed and top-down helpers but leaves cameraUserFree as it was.
		if (carCameraMode == CarCameraMode.Free)
		{
			cameraFlyIn.CancelFlyIn();
			cameraFlyIn.enabled = false;
			cameraSmoothFollow.enabled = false;
			cameraFixTo.enabled = false;
			cameraTopDown.enabled = false;
			if (carVisualModel != null)
			{
				carVisualModel.HideInterior();
			}
		}
	}
	
	private void UpdateCamera(CarCameraMode previousCarCameraMode, bool cameraPointsChanged) 
	{

		switch (carCameraMode)
		{
		case CarCameraMode.FollowClose:
			SetMirrorsVisible(false);
			
			// When coming from the driver view or free mode, or onto a new car, the camera is
			// first placed at the car's rear look point and the follow state is reset, so it does
			// not glide out from inside the car.
			if (cameraPointsChanged || previousCarCameraMode == CarCameraMode.DriverLook || previousCarCameraMode == CarCameraMode.Free) 
			{
				SnapCameraToCarRearLook();
			}
						
			bool animate = false;
			// Only a switch between the two follow distances animates, here from 10 to 5.5. From
			// top-down, the follow camera is reset because its last position and velocity are
			// stale after hovering above.
			if (previousCarCameraMode == CarCameraMode.FollowDistant)
			{
				animate = true;
			}
			else if (previousCarCameraMode == CarCameraMode.TopDown)
			{
				cameraSmoothFollow.Reset();
			}

			SetFollowCloseValues(animate);
			cameraFlyIn.CancelFlyIn();
			cameraFlyIn.enabled = false;
			cameraUserFree.enabled = false;
			cameraSmoothFollow.enabled = true;
			cameraFixTo.ResetLook();
			cameraFixTo.enabled = false;
			cameraTopDown.enabled = false;
			if (carVisualModel != null)
			{
				carVisualModel.HideInterior();
			}
			GetComponent<Camera>().nearClipPlane = 0.3f;			
			GetComponent<Camera>().fieldOfView = 60.0f;
			
			break;
			
		case CarCameraMode.FollowDistant:
			SetMirrorsVisible(false);
			
			if (cameraPointsChanged || previousCarCameraMode == CarCameraMode.DriverLook || previousCarCameraMode == CarCameraMode.Free) 
			{
				SnapCameraToCarRearLook();
			}
						
			bool animate2 = false;
			if (previousCarCameraMode == CarCameraMode.FollowClose)
			{
				animate2 = true;
			}
			else if (previousCarCameraMode == CarCameraMode.TopDown)
			{
				cameraSmoothFollow.Reset();
			}
			
			SetFollowDistantValues(animate2);
			cameraFlyIn.CancelFlyIn();
			cameraFlyIn.enabled = false;
			cameraUserFree.enabled = false;
			cameraSmoothFollow.enabled = true;
			cameraFixTo.ResetLook();
			cameraFixTo.enabled = false;
			cameraTopDown.enabled = false;
			if (carVisualModel != null)
			{
				carVisualModel.HideInterior();
			}
			GetComponent<Camera>().nearClipPlane = 0.3f;
			GetComponent<Camera>().fieldOfView = 60.0f;
			
			break;
			
		case CarCameraMode.DriverLook:
			SetMirrorsVisible(true);
			
			SnapCameraToCarDriverLook();
			cameraFlyIn.CancelFlyIn();
			cameraFlyIn.enabled = false;
			cameraUserFree.enabled = false;
			cameraSmoothFollow.enabled = false;
			
			cameraFixTo.enabled = true;
			cameraFixTo.ResetLook();
			cameraTopDown.enabled = false;
			if (carVisualModel != null)
			{
				carVisualModel.ShowInterior();
			}
			// A 0.1 near plane lets the driver camera see interior surfaces close to the eye.
			GetComponent<Camera>().nearClipPlane = 0.1f;
			GetComponent<Camera>().fieldOfView = 60.0f;
			
			break;
			
		// The fly-in is not cancelled here, because FlyIn starts the tween right after switching
		// into this mode.
		case CarCameraMode.FlyIn:
			SetMirrorsVisible(false);
			
			cameraSmoothFollow.enabled = false;
			cameraFixTo.enabled = false;
			cameraUserFree.enabled = false;
			
			cameraFlyIn.enabled = true;
			cameraTopDown.enabled = false;
			if (carVisualModel != null)
			{
				carVisualModel.HideInterior();
			}
			GetComponent<Camera>().nearClipPlane = 0.3f;
			GetComponent<Camera>().fieldOfView = 60.0f;
			
			break;
			
		case CarCameraMode.TopDown:
			SetMirrorsVisible(false);
			cameraFlyIn.CancelFlyIn();
			cameraFlyIn.enabled = false;
			cameraUserFree.enabled = false;
			cameraSmoothFollow.enabled = false;
			cameraFixTo.enabled = false;
			cameraTopDown.enabled = true;
			if (carVisualModel != null)
			{
				carVisualModel.HideInterior();
			}
			// A 1.0 near plane is used by the top-down camera, which hovers 60 units above the
			// car.
			GetComponent<Camera>().nearClipPlane = 1.0f;
			GetComponent<Camera>().fieldOfView = 60.0f;
			
			break;
		case CarCameraMode.UserFree:
			SetMirrorsVisible(false);
			cameraFlyIn.CancelFlyIn();
			cameraFlyIn.enabled = false;
			cameraSmoothFollow.enabled = false;
			cameraFixTo.enabled = false;
			cameraFixTo.ResetLook();
			cameraTopDown.enabled = false;
			if (carVisualModel != null)
			{
				carVisualModel.HideInterior();
			}

			cameraUserFree.enabled = true;
			GetComponent<Camera>().nearClipPlane = 0.3f;
			GetComponent<Camera>().fieldOfView = 60.0f;

			break;			
		}
	}
		
	private void SnapCameraToCarRearLook()
	{		
		// Also resets the follow camera, so its velocity and yaw start from this pose.
		transform.position = carCameraPoints.carRearLook.position;
		transform.rotation = carCameraPoints.carRearLook.rotation;
		
		cameraSmoothFollow.Reset();
	}
	
	private void SnapCameraToCarDriverLook()
	{		
		transform.position = carCameraPoints.driverLook.position;
		transform.rotation = carCameraPoints.driverLook.rotation;
	}
	
	void Awake()
	{
		// The mode field is set without UpdateCamera here; only the follow distance of 5.5 is
		// snapped below.
		carCameraMode = CarCameraMode.FollowClose;
		
		// Subscribed once, so every completed fly-in switches to the mode stored by FlyIn.
		cameraFlyIn.FlyInFinished += new System.EventHandler(FlyInFinishedHandler);
		
		SetFollowCloseValues(false);
		
		if (CoreControllerProxy.DisableBuildings)
			GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer("Buildings"));
		
		if (CoreControllerProxy.DisableOcclusionCulling)
			GetComponent<Camera>().useOcclusionCulling = false;
		
		Game.Core.Settings.ApplyToCamera(GetComponent<Camera>());
	}
	
	void Update() 
	{
		ProcessKeyboardInput();
	}
	
	void ProcessKeyboardInput()
	{
		// Input is ignored outside gameplay, while the console is visible, while the simulator is
		// paused, and while the gameplay GUI has focus.
		if (Game.Core.CoreController.Instance.CoreMode != Game.Core.CoreMode.Gameplay && 
			Game.Core.CoreController.Instance.CoreMode != Game.Core.CoreMode.GameplayWithEditor) return;
		
		if (Console.Console.visible) return;
		if (Core.CoreController.Instance.simulator.Pause) 
			return;
			
		if (Game.Core.CoreController.Instance.gameplay.gameplayGUI.HasFocus) return;
		
		if (Input.GetButtonDown("Camera"))
		{
			SwitchCameraMode();
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
		{
			SetCarCameraMode(CarCameraMode.DriverLook);
		}
		else if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
		{
			SetCarCameraMode(CarCameraMode.FollowClose);
		}
		else if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
		{
			SetCarCameraMode(CarCameraMode.FollowDistant);
		}
		
		// Top-down is held, not toggled. The first frame the button is down saves the current
		// mode, and releasing it restores that mode. A saved TopDown is replaced by FollowClose,
		// so release never leaves the camera top-down.
		if (Input.GetButton("TopDownCamera"))
		{
			if (!topCameraActive)
			{
				topCameraActive = true;
				carCameraModeBeforeTopDown = this.CarCameraMode;
				if (carCameraModeBeforeTopDown == CarCameraMode.TopDown)
				{
					carCameraModeBeforeTopDown = CarCameraMode.FollowClose;
				}
				
				this.CarCameraMode = CarCameraMode.TopDown;
			}
		}
		else if (topCameraActive)
		{
			topCameraActive = false;
			this.CarCameraMode = carCameraModeBeforeTopDown;
		}
		
		if (Input.GetButtonDown("LeftIndicator"))
		{
			// Forces the next turn of the AI car that owns the viewed car model, if there is one.
			if (carVisualModel != null && carVisualModel.GetComponentInParent<AICar>() != null)
			{
				carVisualModel.GetComponentInParent<AICar>().ForceNextDirection(AICarProxy.NextDirection.Left);
			}
		}		
		if (Input.GetButtonDown("RightIndicator"))
		{
			if (carVisualModel != null && carVisualModel.GetComponentInParent<AICar>() != null)
			{
				carVisualModel.GetComponentInParent<AICar>().ForceNextDirection(AICarProxy.NextDirection.Right);
			}
		}
	}	
	
	void SwitchCameraMode()
	{
		// The cycle goes FollowClose, FollowDistant, DriverLook, then UserFree when
		// Core.Version.IsDevel is true or back to FollowClose otherwise. TopDown, FlyIn and Free
		// are not listed, so the button does nothing in those modes.
		switch (carCameraMode)
		{
		case CarCameraMode.FollowClose:
			this.CarCameraMode = CarCameraMode.FollowDistant;
			break;
		case CarCameraMode.FollowDistant:
			this.CarCameraMode = CarCameraMode.DriverLook;
			break;
		case CarCameraMode.DriverLook:
			if (Core.Version.IsDevel)
				this.CarCameraMode = CarCameraMode.UserFree;
			else
				this.CarCameraMode = CarCameraMode.FollowClose;
			break;
		case CarCameraMode.UserFree:
			this.CarCameraMode = CarCameraMode.FollowClose;
			break;
		}
	}
	
	void SetFollowDistantValues(bool animate)
	{
		cameraSmoothFollow.SetDistance(10, animate);
	}
	
	void SetFollowCloseValues(bool animate)
	{
		cameraSmoothFollow.SetDistance(5.5f, animate);
	}
	
	private void FlyInFinishedHandler(object sender, System.EventArgs args)
	{
		// Enters the mode recorded by FlyIn once the fly-in finishes.
		this.CarCameraMode = flyInCameraMode;
	}
	
	private void SetMirrorsVisible(bool visible)
	{
		CoreController.Instance.gameplay.gameplayGUI.mirrors.Visible = visible;
	}	
}
}
