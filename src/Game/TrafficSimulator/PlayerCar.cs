/*
 * Drives the player vehicle inside the traffic simulation and reports its behaviour to the
 * gameplay controllers. Each Update, when the engine is on, it does the following in order: reads
 * keyboard input, measures signed forward speed from the position change, sets the stop and
 * reversing lights, and finds the traffic-graph edge under the car. It then rebuilds or refreshes
 * the predicted path ahead through PathLocker and checks speeding, stop positions and time spent
 * off the graph. The shared state is currentEdge, currentRemainingLength and predictedPath, plus
 * per-edge flags that are re-armed whenever the edge changes. Engine start and stop, freezing and
 * resetting the car to an edge run through coroutines that zero the motion, fade the screen and
 * warp the car.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game.Core;
using Game.Utils;
using Game.Traffic;

namespace Game.TrafficSimulator
{
/// <summary>
/// Awake reads a Rigidbody, VehicleStandardInput and VehicleAudio from this GameObject with
/// GetComponent and uses them without null checks, so all three must be present.
/// </summary>
public class PlayerCar : MonoBehaviour
{
	/// <summary>
	/// UpdateClosestGraphEdge searches for edges from this point and uses its right axis to decide
	/// which side of the edge the car is on.
	/// </summary>
	public Transform frontAxlesCenter;
	public CarAudio carAudio;
	public CarLights carLights;
	public CarCameraPoints carCameraPoints; 
	public CarVisualModel carVisualModel;
	public PlayerAICarDetector playerAICarDetector;
	public TriggerSensor triggerSensor;

	/// <summary>
	/// ApplyFrozen switches these off and on; a null array makes both toggles do nothing.
	/// </summary>
	public WheelCollider[] wheelColliders;

	/// <summary>
	/// Represents the player car in edge car lists and in PathLocker; it is created in Start and
	/// then reused across all edges.
	/// </summary>
	private PlayerCarProxy playerCarProxy;

	/// <summary>
	/// There are 3.6 km/h per m/s; KmhToMs is the reciprocal, 1/3.6 ≈ 0.2777778.
	/// </summary>
	public const float MsToKmh = 3.6f;
	public const float KmhToMs = 0.2777778f;
	/// <summary>
	/// PredictPath stops adding edges once the summed length of the added edges reaches this; the
	/// current edge's own length is not counted.
	/// </summary>
	public const float MaxPredictedPathLength = 200f;

	/// <summary>
	/// Passed as the angle and distance limits to ClosestEdgeDirectionAngle, measured from
	/// frontAxlesCenter.
	/// </summary>
	public const float PathEdgeMaxAngle = 45f;
	public const float PathEdgeMaxDistance = 2.5f;

	/// <summary>
	/// Passed together with EdgeArrivingTimeLimit to every PathLocker.UpdatePath call.
	/// </summary>
	public const float EdgeArrivingDistance = 0f;
	public const float EdgeArrivingTimeLimit = 3f;

	private Simulator simulator;
	/// <summary>
	/// Null while the car is off the graph; currentRemainingLength is the edge length minus the
	/// car's position along it, and float.MaxValue while off the graph.
	/// </summary>
	private Edge currentEdge;
	private float currentRemainingLength;
	/// <summary>
	/// Starts with currentEdge, and each entry is flagged PredictedPlayerPath; it is null when no
	/// path exists or when only the current edge could be found.
	/// </summary>
	private List<Edge> predictedPath;
	/// <summary>
	/// Set by indicator changes and cleared in Update, which forces PredictPath on that frame.
	/// </summary>
	private bool pathInvalid;
	/// <summary>
	/// Edge and distance along it where the car last left the graph; ProcessOutOfGraphDriving
	/// resets the car to this point.
	/// </summary>
	private Edge trafficGraphLeftEdge;
	private float trafficGraphLeftPosition;
	/// <summary>
	/// Seconds spent off the graph while the simulator is not paused; reset to zero on the graph
	/// and by SafeZone triggers.
	/// </summary>
	private float outOfGraphTimeCounter;

	/// <summary>
	/// Signed forward speed in m/s; it is negative when the car moves backwards.
	/// </summary>
	private float computedSpeed;
	private Vector3 lastPosition;
	private EVP.VehicleController vehicleController;
	private EVP.VehicleStandardInput vehicleStandardInput;
	private bool inputEnabled;
	private EVP.VehicleAudio vehicleAudio;

	/// <summary>
	/// Both flags are re-armed on every edge change: canDetectLockedEdge allows at most one
	/// locked-edge report per edge, and redLightsChecked makes the red-light test run once per
	/// edge.
	/// </summary>
	private bool canDetectLockedEdge;
	private bool redLightsChecked;
	private PlayerCarEdgePosition playerCarEdgePosition;

	/// <summary>
	/// A report fires only when the level rises above this value; it drops to 0 once the car is
	/// within the limit again.
	/// </summary>
	private int speedingLevel;

	public List<Edge> PredictedPath
	{ 
		get { return predictedPath; }
	}

	public EVP.VehicleAudio VehicleAudio
	{
		get { return vehicleAudio; }
	}

	public int SpeedingLevel
	{
		get { return speedingLevel; }
	}

	public float CurrentEdgeRemainingDistance
	{ 
		get { return currentRemainingLength; }
	}

	public PlayerCarProxy PlayerCarProxy
	{ 
		get { return playerCarProxy; }
	}

	/// <summary>
	/// When true, any non-trigger box collider the car touches gets a BoxColliderVisualiser.
	/// </summary>
	public static bool VisualizeBoxColliders = false;

	public bool EngineOn
	{
		get { return engineOn; }
	}

	/// <summary>
	/// The setter touches VehicleStandardInput only on a real change; while false, Update skips
	/// ProcessKeyboardInput.
	/// </summary>
	public bool InputEnabled
	{ 
		set
		{
			if (value != inputEnabled)
			{
				inputEnabled = value;
				vehicleStandardInput.enabled = value;
			}
		}
		
		get
		{
			return inputEnabled;
		}
	}

	/// <summary>
	/// Disables the controller and audio, turns off lights and indicators, and zeroes the rigidbody
	/// motion and all controller inputs; afterwards Update returns at once because engineOn is
	/// false.
	/// </summary>
	public void EngineStop()
	{
		vehicleController.enabled = false;
		vehicleAudio.enabled = false;
		
		carLights.LightsState = CarLightsState.Off;
		carLights.IndicatorsState = CarIndicatorsState.Off;
		carAudio.EngineStop();
		engineOn = false;
		
		Invoke("StopWheelColliders", 0.1f);
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		
		vehicleController.steerInput = 0;
		vehicleController.throttleInput = 0;
		vehicleController.brakeInput = 0;
		vehicleController.handbrakeInput = 0;
	}

	/// <summary>
	/// Pressing left while right is on switches the indicators off; otherwise left is set, even
	/// when it is already on. Both branches invalidate the path so the next fork choice uses the
	/// new state. RightWinker mirrors this.
	/// </summary>
	public void LeftWinker()
	{
		if (carLights.IndicatorsState == CarIndicatorsState.Right)
		{
			InvalidatePath();
			carLights.IndicatorsState = CarIndicatorsState.Off;
		}
		else
		{
			InvalidatePath();
			carLights.IndicatorsState = CarIndicatorsState.Left;
		}
	}

	public void RightWinker()
	{
		if (carLights.IndicatorsState == CarIndicatorsState.Left)
		{
			InvalidatePath();
			carLights.IndicatorsState = CarIndicatorsState.Off;
		}
		else
		{
			InvalidatePath();
			carLights.IndicatorsState = CarIndicatorsState.Right;
		}
	}
	
	/// <summary>
	/// Sound starts only when Settings.SoundFX is set. lastPosition is rebased so the first
	/// ComputeCurrentSpeed does not read the car's old position as movement, and the stop-position
	/// tracking starts afresh.
	/// </summary>
	public void EngineStart()
	{
		if (Settings.SoundFX)
		{
			carAudio.EngineStart();
			vehicleAudio.enabled = true;
		}
		
		carLights.LightsState = CarLightsState.Daytime;
		carLights.IndicatorsState = CarIndicatorsState.Off;
		vehicleController.enabled = true;
		this.speedingLevel = 0;

		this.lastPosition = transform.position;
		this.lastGraphPosition = Vector3.zero;
		this.stopPositionResetCounter = 0;
		
		this.engineOn = true;
		
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		
		vehicleController.steerInput = 0;
		vehicleController.throttleInput = 0;
		vehicleController.brakeInput = 0;
		vehicleController.handbrakeInput = 0;
	}
	
	public void InvalidatePath()
	{
		this.pathInvalid = true;
	}
	
	 public float ComputedSpeed
	 {
	 	get { return computedSpeed; }
	}

	/// <summary>
	/// Starts ApplyFrozen only when the value actually changes.
	/// </summary>
	public bool Frozen
	{
		get { return frozen; }
		
		set 
		{
			if (frozen != value)
			{
				frozen = value;
				StartCoroutine(ApplyFrozen());
			}
		}
	}

	/// <summary>
	/// Velocities are zeroed only for a non-kinematic body, so a frozen car is left as it is.
	/// </summary>
	public void StopCar()
	{
		if (!GetComponent<Rigidbody>().isKinematic)
		{
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Searches from the car's position; if no edge is found, nothing happens.
	/// </summary>
	public void ResetToNearestEdge(bool pause)
	{
		Vector3 closestPosition;
		float edgePosition;
		Edge edge = simulator.TrafficModel.Graph.ClosestEdge(transform.position, -1, false, out closestPosition, out edgePosition);
		if (edge != null)
		{
			ResetTo(edge, edgePosition, pause);
		}
	}

	/// <summary>
	/// Converts the edge tangent to a yaw: Vector2.Angle gives 0–180 degrees from +Z, and a tangent
	/// with negative x maps to 360 minus that. For example, tangent (1,0,0) gives 90 and (-1,0,0)
	/// gives 270.
	/// </summary>
	public void ResetTo(Edge edge, float edgePosition, bool pause)
	{
		Vector3 position = edge.LengthPoint(edgePosition);
		Vector3 tangent = edge.LengthTangent(edgePosition);
		Vector2 vTangent = new Vector2(tangent.x, tangent.z);
		Vector2 dTangent = new Vector2(0, 1);
		float angle = Vector2.Angle(vTangent, dTangent);
		if (vTangent.x < 0)
		{
			angle = 360 - angle;
		}

		ResetTo(position, angle, pause);
	}	
	
	/// <summary>
	/// Returns at once; the car moves only after the 0.5 s fade-out wait inside DoResetTo.
	/// </summary>
	public void ResetTo(Vector3 position, float rotation, bool pause)
	{
		StartCoroutine(DoResetTo(position, rotation, pause));
	}
	
	/// <summary>
	/// The steps run in this order: stop the car and pause the simulator when asked, fade out, wait
	/// 0.5 s, warp, unpause, fade in. A missing Fading object only skips the fades.
	/// </summary>
	private IEnumerator DoResetTo(Vector3 position, float rotation, bool pause)
	{
		if (pause)
		{
			StopCar();
			simulator.Pause = true;
		}
		
		Fading fading = GameObject.FindObjectOfType<Fading>();
		if (fading != null)
		{
			fading.FadeOut(0.5f);
		}

		yield return new WaitForSeconds(0.5f);
		
		WarpTo(position, rotation);
		
		if (pause)
		{
			simulator.Pause = false;
		}
		
		if (fading != null)
		{
			fading.FadeIn(0.5f);
		}
	}

	/// <summary>
	/// Clears the simulator within radius 10 of the target before placing the car. Setting
	/// lastPosition keeps the jump from showing up as speed. Only the yaw is applied, so pitch and
	/// roll become zero, and the follow camera is reset to the new spot.
	/// </summary>
	public void WarpTo(Vector3 position, float rotation)
	{
		simulator.ClearRadius(position, 10);
		StopCar();
		
		transform.position = position;
		lastPosition = position;
		
		Quaternion rotation2 = Quaternion.identity;
		rotation2.eulerAngles = new Vector3(0, rotation, 0);
		transform.rotation = rotation2;
		
		CoreController.Instance.gameplay.carController.carCamera.cameraSmoothFollow.Reset();
	}
	
	/// <summary>
	/// Input starts disabled and vehicle audio stays off until EngineStart.
	/// dangerousSituationsGenerator is added only when dangerous situations are enabled, so it may
	/// stay null; PlayerCarReset is added only if it is missing.
	/// </summary>
	private void Awake()
	{
		GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
		inputEnabled = false;
		vehicleController = GetComponent<EVP.VehicleController>();
		vehicleStandardInput = GetComponent<EVP.VehicleStandardInput>();
		vehicleStandardInput.enabled = inputEnabled;
		vehicleAudio = GetComponent<EVP.VehicleAudio>();
		vehicleAudio.enabled = false;
		
		playerAICarDetector.Init(this);

		if (CoreControllerProxy.DangerousSituationsEnabled)
		{
			dangerousSituationsGenerator = gameObject.AddComponent<DangerousSituationsGenerator>();
		}

		if (gameObject.GetComponent<PlayerCarReset>() == null)
		{
			gameObject.AddComponent<PlayerCarReset>();
		}

		carLights.LightsQuality = CarLightsQuality.High;
	}

	/// <summary>
	/// Looks the object up by the name "Simulator"; Update calls this every frame until it is
	/// found.
	/// </summary>
	private void UpdateSimulator()
	{
		GameObject simulatorObj = GameObject.Find("Simulator");
		if (simulatorObj != null)
		{
			simulator = simulatorObj.GetComponent<Simulator>();
		}
	}

	private void Start()
	{
		playerCarProxy = new PlayerCarProxy();
	}
	
	/// <summary>
	/// The previous edge and remaining length are captured before UpdateClosestGraphEdge overwrites
	/// them, so leaving the graph can be reported with where the car last was.
	/// </summary>
	private void Update()
	{
		if (!engineOn)
		{
			return;
		}
		
		if (inputEnabled)
		{
			ProcessKeyboardInput();
		}

		ComputeCurrentSpeed();
		UpdateCarLights();
		
		if (simulator == null)
		{
			UpdateSimulator();
		}
		
		if (simulator != null)
		{
			Edge lastEdge = currentEdge;
			float lastRemainingLength = currentRemainingLength;
			
			bool recursionCalled;
			// updatePath is true when the edge under the car changed, including a change to none.
			bool updatePath = UpdateClosestGraphEdge(true, out recursionCalled);

			if (canDetectLockedEdge && currentEdge != null)
			{
				ProcessLockedEdgeDetection();
			}

			// Going from an edge to none marks the frame the car left the graph.
			if (lastEdge != null && currentEdge == null)
			{
				ProcessTrafficGraphLeft(lastEdge, lastRemainingLength);
			}
			
			if (pathInvalid)
			{
				updatePath = true;
				pathInvalid = false;
			}

			if (updatePath)
			{
				// Both tests read predictedPath before PredictPath rebuilds it. "Entered" means
				// there was no path and no previous edge; "edgesChanged" means there was no path
				// but the edge differs from the previous one.
				bool trafficGraphEntered = this.predictedPath == null && lastEdge == null;
				bool edgesChanged = this.predictedPath == null && lastEdge != null && (lastEdge != currentEdge);
				PredictPath();
				if (currentEdge != null && this.predictedPath != null)
				{
					// A path-change report takes precedence over a graph-entry report; both need a
					// path of at least two edges.
					if (recursionCalled || edgesChanged)
					{
						// Distance travelled along the edge: for example, length 30 with 12
						// remaining gives 18.
						float currentEdgeLength = currentEdge.Length - currentRemainingLength;
						CoreController.Instance.gameplay.trafficViolationsController.PredictedPathChanged(transform.position, currentEdge, currentEdgeLength, this.playerCarEdgePosition);
					} 
					else if (trafficGraphEntered)
					{
						float currentEdgeLength = currentEdge.Length - currentRemainingLength;
						CoreController.Instance.gameplay.trafficViolationsController.TrafficGraphEntered(transform.position, currentEdge, currentEdgeLength, this.playerCarEdgePosition);
					}
				}
			}
			else
			{
				// Without a rebuild, the existing path is refreshed every frame with the current
				// speed and position.
				if (this.predictedPath != null)
				{
					PathLocker.UpdatePath(playerCarProxy, computedSpeed, currentEdge, currentRemainingLength, predictedPath, 
					                      EdgeArrivingTimeLimit, EdgeArrivingDistance, null);
				}
			}
			
			// These three need the simulator, so they run only once it has been found.
			ProcessSpeeding();
			UpdateStopPosition();
			UpdateOutOfGraphDriving();
		}

		UpdateTriggerSensorPosition();
	}

	/// <summary>
	/// On the graph the sensor sits 1.5 units above the car's projected point on the edge; off the
	/// graph it returns to a fixed local offset on the car.
	/// </summary>
	private void UpdateTriggerSensorPosition()
	{
		
		if (currentEdge != null)
		{
			triggerSensor.transform.position = lastGraphPosition + new Vector3(0, 1.5f, 0);
		}
		else
		{
			triggerSensor.transform.localPosition = new Vector3(0, 1.5f, 1.495f);
		}
	}

	/// <summary>
	/// When the generator attributes the event to no AI car, it raises a situation instead, and the
	/// leave point is not stored, so any earlier stored edge stays in use.
	/// </summary>
	private void ProcessTrafficGraphLeft(Edge lastEdge, float lastRemainingLength)
	{
		if (dangerousSituationsGenerator != null && dangerousSituationsGenerator.EventCausedByAICar(null))
		{
			dangerousSituationsGenerator.RaiseSituation(0);
		}
		else
		{
			float currentEdgeLength = lastEdge.Length - lastRemainingLength;
			CoreController.Instance.gameplay.trafficViolationsController.TrafficGraphLeft(
				transform.position, lastEdge, currentEdgeLength, this.playerCarEdgePosition);

			this.trafficGraphLeftEdge = lastEdge;
			this.trafficGraphLeftPosition = currentEdgeLength;
		}
	}

	/// <summary>
	/// Runs only in the "gameplay" preset. The tolerance depends on the line the car crossed, taken
	/// from its last side: 0.2 s for a road edge or solid lines, 2 s for none or a dashed line. For
	/// example, crossing a dashed line resets the car after 2 s off the graph unless a SafeZone
	/// keeps the counter at zero. An unlisted side type leaves the time at 0.
	/// </summary>
	private void UpdateOutOfGraphDriving()
	{
		if (CoreControllerProxy.Preset != "gameplay")
		{
			return;
		}
		
		if (currentEdge == null)
		{
			if (!simulator.Pause)
			{
				outOfGraphTimeCounter += Time.deltaTime;
			}
		}
		else
		{
			outOfGraphTimeCounter = 0;
		}

		if (this.trafficGraphLeftEdge != null && 
		    this.outOfGraphTimeCounter > 0 && 
		    this.playerCarEdgePosition != PlayerCarEdgePosition.None)
		{
			Edge.EdgeSideType edgeSideType = playerCarEdgePosition == PlayerCarEdgePosition.Right ? 
				trafficGraphLeftEdge.RightSide : trafficGraphLeftEdge.LeftSide;
			float time = 0;
			switch (edgeSideType)
			{
				case Edge.EdgeSideType.RoadEdge:
				case Edge.EdgeSideType.SolidLine:
				case Edge.EdgeSideType.DoubleSolidLine:
					time = 0.2f;
					break;
				case Edge.EdgeSideType.None:
				case Edge.EdgeSideType.DashedLine:
					time = 2f;
					break;
			}

			if (outOfGraphTimeCounter >= time)
			{
				ProcessOutOfGraphDriving();
			}
		}
	}

	/// <summary>
	/// The counter is zeroed before the reset coroutine starts, so this does not fire again while
	/// the car is being moved back.
	/// </summary>
	private void ProcessOutOfGraphDriving()
	{
		this.outOfGraphTimeCounter = 0;
		CoreController.Instance.gameplay.trafficViolationsController.OutOfGraphDriving(
			transform.position, trafficGraphLeftEdge, trafficGraphLeftPosition);
		this.ResetTo(trafficGraphLeftEdge, trafficGraphLeftPosition, true);
	}

	private void GameplayTrafficGraphLeft(Edge lastEdge, float lastRemainingLength)
	{
		this.trafficGraphLeftEdge = lastEdge;
		this.trafficGraphLeftPosition = lastEdge.Length - lastRemainingLength;
	}

	/// <summary>
	/// Compares the floored speed in km/h with the edge limit; edges without a positive limit reset
	/// the level. The excess d maps as follows: 40 or more gives 4, 20–39 gives 3, 6–19 gives 2, 5
	/// or less gives 1. For example, limit 50 at 15.8 m/s gives 56.88, floored to 56, so d = 6 and
	/// the level is 2. With dangerous situations enabled, an excess above 40 goes to
	/// Speed40KmExceeded instead.
	/// </summary>
	private void ProcessSpeeding()
	{
		if (currentEdge != null && currentEdge.ComputedSpeedLimit > 0)
		{
			float currentSpeedKmh = Mathf.Floor(this.computedSpeed * MsToKmh);
			if (CoreControllerProxy.DangerousSituationsEnabled && 
			    currentSpeedKmh > currentEdge.ComputedSpeedLimit + 40)
			{
				Speed40KmExceeded();
			}
			else if (currentSpeedKmh > currentEdge.ComputedSpeedLimit)
			{
				float d = currentSpeedKmh - currentEdge.ComputedSpeedLimit;
				int sLevel = 0;
				if (d >= 40)
				{
					sLevel = 4;
				}
				else if (d >= 20 && d < 40)
				{
					sLevel = 3;
				}
				else if (d >= 6 && d <= 19)
				{
					sLevel = 2;
				}
				else if (d <= 5)
				{
					sLevel = 1;
				}
				
				if (sLevel > speedingLevel)
				{
					this.speedingLevel = sLevel;
					float edgeLength = currentEdge.Length - currentRemainingLength;
					CoreController.Instance.gameplay.trafficViolationsController.Speeding(
						transform.position, currentEdge, edgeLength, currentEdge.ComputedSpeedLimit, currentSpeedKmh, speedingLevel);
				}
			}
			else
			{
				this.speedingLevel = 0;
			}
		}
		else
		{
			this.speedingLevel = 0;
		}
	}

	/// <summary>
	/// Stops the car and raises a Speeding situation with the car as both of the last two
	/// arguments; no level is stored here.
	/// </summary>
	private void Speed40KmExceeded()
	{
		this.StopCar();
		CoreController.Instance.gameplay.dangerousSituationsController.DangerousSituation(
			DangerousSituationType.Speeding, null, this.gameObject, this.gameObject);
	}

	/// <summary>
	/// edgeLength is the distance travelled. On an edge longer than 3, the stop-sign test runs once
	/// 2 units are travelled, and the red-light test runs only while 2–3 units are travelled. On a
	/// shorter edge, both need at least 75% travelled. For example, with edge 10 and 2.5 travelled
	/// both tests run; at 5 travelled only the stop-sign test runs.
	/// </summary>
	private void ProcessLockedEdgeDetection()
	{
		float edgeLength = currentEdge.Length - currentRemainingLength;
		float rate = edgeLength / currentEdge.Length;
		
		bool checkRedLightsFlag = false;
		bool checkRedLightsLastPartFlag = false;
		if (currentEdge.Length > 3)
		{
			if (edgeLength >= 2)
			{
				checkRedLightsFlag = true;
			}
			
			if (edgeLength <= 3)
			{
				checkRedLightsLastPartFlag = true;
			}
		}
		else
		{
			if (rate >= 0.75f)
			{
				checkRedLightsFlag = true;
			}

			checkRedLightsLastPartFlag = true;
		}
		
		if (checkRedLightsFlag)
		{
			if (checkRedLightsLastPartFlag && !redLightsChecked)
			{
				redLightsChecked = true;
				if (currentEdge.BlockedByTrafficLightsRedOnly)
				{
					this.canDetectLockedEdge = false;
					CoreController.Instance.gameplay.trafficViolationsController.RedLightLockedEdgeEntered(transform.position, currentEdge, 
					                                                            edgeLength, this.playerCarEdgePosition);
				}
			}

			// lastStopPosition is the graph point where the car last moved at 2 m/s or less, or
			// zero once that has expired.
			if (this.canDetectLockedEdge && currentEdge.LockedByStopSign(this.lastStopPosition))
			{
				this.canDetectLockedEdge = false;
				CoreController.Instance.gameplay.trafficViolationsController.StopSignLockedEdgeEntered(transform.position, currentEdge, 
				                                                            edgeLength, this.playerCarEdgePosition);
			}
		}
		
		// Reports when any AI car braking for the player is among this edge's priority cars.
		if (this.canDetectLockedEdge && currentEdge.BlockedByPriorityCars && 
		    AICar.AICarsBreakingToPlayer != null && AICar.AICarsBreakingToPlayer.Count > 0)
		{
			List<CarProxy> cars = currentEdge.PriorityCars;
			for (int i = 0; i < AICar.AICarsBreakingToPlayer.Count; i++)
			{
				if (cars.Contains(AICar.AICarsBreakingToPlayer[i].AICarProxy))
				{
					this.canDetectLockedEdge = false;
					CoreController.Instance.gameplay.trafficViolationsController.PriorityCarsLockedEdgeEntered(transform.position, currentEdge, 
					                                                            edgeLength, this.playerCarEdgePosition);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Ignored while the console is visible, the simulator is paused or the gameplay GUI has focus.
	/// The indicator keys repeat the winker logic. L switches only between Daytime and On. In
	/// development builds, Return switches to the FPS view when the speed is below 1 m/s.
	/// </summary>
	private void ProcessKeyboardInput()
	{
		if (Console.Console.visible)
		{
			return;
		}
		
		if (CoreController.Instance.simulator.Pause)
		{
			return;
		}

		if (CoreController.Instance.gameplay.gameplayGUI.HasFocus)
		{
			return;
		}

		if (Input.GetButtonDown("LeftIndicator"))
		{
			if (carLights.IndicatorsState == CarIndicatorsState.Right)
			{
				InvalidatePath();
				carLights.IndicatorsState = CarIndicatorsState.Off;
			}
			else
			{
				InvalidatePath();
				carLights.IndicatorsState = CarIndicatorsState.Left;
			}
		}

		if (Input.GetButtonDown("RightIndicator"))
		{
			if (carLights.IndicatorsState == CarIndicatorsState.Left)
			{
				InvalidatePath();
				carLights.IndicatorsState = CarIndicatorsState.Off;
			}
			else
			{
				InvalidatePath();
				carLights.IndicatorsState = CarIndicatorsState.Right;
			}
		}
		
		if (Input.GetKeyDown(KeyCode.L))
		{
			if (carLights.LightsState == CarLightsState.Daytime)
			{
				carLights.LightsState = CarLightsState.On;
			}
			else if (carLights.LightsState == CarLightsState.On)
			{
				carLights.LightsState = CarLightsState.Daytime;
			}
		}
		
		if (Version.IsDevel && Input.GetKeyDown(KeyCode.Return))
		{
			if (computedSpeed < 1)
			{
				CoreController.Instance.gameplay.SwitchToFPS();
			}
		}
	}

	/// <summary>
	/// Returns true when the edge changed, including leaving the graph. recursionCalled is true
	/// only on the nested call. When the car leaves an edge while a path exists, the path is
	/// released and the lookup retries once with predictedPath now null.
	/// </summary>
	private bool UpdateClosestGraphEdge(bool canCallItself, out bool recursionCalled)
	{
		recursionCalled = !canCallItself;
		Vector3 forward = this.transform.forward;
		float maxAngle = PathEdgeMaxAngle;
		float maxDistance = PathEdgeMaxDistance;
		Vector3 closestPosition;
		Vector3 closestSide;
		float edgePosition;
		float angle;
		float distance;
		Edge edge = simulator.TrafficModel.Graph.ClosestEdgeDirectionAngle(frontAxlesCenter.position, forward, maxAngle, maxDistance,
		                                                                   predictedPath, true, out closestPosition, out closestSide,
		                                                                   out edgePosition, out angle, out distance);
		
		if (edge == null)
		{
			this.currentRemainingLength = float.MaxValue;
			if (this.currentEdge != null)
			{
				this.currentEdge.PlayerCar = false;
				this.currentEdge.RemoveArrivingCar(playerCarProxy);
				this.currentEdge = null;
				playerCarProxy.Edge = null;
				this.canDetectLockedEdge = true;
				this.redLightsChecked = false;
				
				if (this.predictedPath != null && canCallItself)
				{
					ReleasePredictedPath();
					return UpdateClosestGraphEdge(false, out recursionCalled);
				}
				return true;
			}
			return false;
		}

		lastGraphPosition = closestPosition;
		
		// Measures from a point 0.1 units to the car's right: if the reported distance is larger
		// than the distance from that point, the car is marked Left of the edge; otherwise it is
		// marked Right.
		Vector3 rearPoint = frontAxlesCenter.position + frontAxlesCenter.right * 0.1f;
		float distanceLeft = Vector3.Distance(rearPoint, closestPosition);
		if (distance > distanceLeft)
		{
			playerCarEdgePosition = PlayerCarEdgePosition.Left;
		}
		else
		{
			playerCarEdgePosition = PlayerCarEdgePosition.Right;
		}
		
		this.currentRemainingLength = edge.Length - edgePosition;
		// The same edge returns false and keeps its existing registration and flags.
		if (this.currentEdge != null && this.currentEdge == edge)
		{
			return false;
		}
		
		// Hands the player over: the old edge is unflagged and loses the proxy as an arriving car,
		// and the new edge gets the flag, the arriving-car entry and the edge-car entry.
		if (this.currentEdge != null)
		{
			this.currentEdge.PlayerCar = false;
			this.currentEdge.RemoveArrivingCar(playerCarProxy);
		}

		this.currentEdge = edge;
		playerCarProxy.Edge = edge;
		this.canDetectLockedEdge = true;
		this.redLightsChecked = false;
		
		this.currentEdge.PlayerCar = true;
		this.currentEdge.AddArrivingCar(playerCarProxy);
		this.currentEdge.AddEdgeCar(playerCarProxy); 
		return true;
	}
	
	/// <summary>
	/// Unflags every path edge and resets PathLocker with currentEdge, which may already be null
	/// when this is called while leaving the graph.
	/// </summary>
	private void ReleasePredictedPath()
	{
		if (this.predictedPath != null)
		{
			for (int i = 0; i < predictedPath.Count; i++)
			{
				predictedPath[i].PredictedPlayerPath = false;
			}
			
			PathLocker.ResetPath(playerCarProxy, currentEdge, predictedPath);
			
			this.predictedPath = null;			
		}
	}
	
	/// <summary>
	/// Follows single exits from the current edge; at the first fork it picks an edge from the
	/// indicator, and at a second fork, or when no edge matches, it stops. The length check runs
	/// before each step, so the path can overrun: with current edge, 150 and 60, the sum goes 150
	/// then 210 and the walk stops. A path holding only the current edge is discarded.
	/// </summary>
	private void PredictPath()
	{
		ReleasePredictedPath();
		
		if (this.currentEdge == null)
		{
			return;
		}
		
		float maxPathLength = MaxPredictedPathLength;
		float pathLength = 0;
		
		Edge edge = this.currentEdge;
		edge.PredictedPlayerPath = true;

		this.predictedPath = new List<Edge>();
		this.predictedPath.Add(edge);
		
		bool indicatorUsed = false;
		while (pathLength < maxPathLength)
		{
			Node node = edge.EndNode;
			if (node.StartingEdges.Count == 0)
			{
				break;
			}
			
			if (node.StartingEdges.Count == 1)
			{
				edge = node.StartingEdges[0];
				edge.PredictedPlayerPath = true;
				predictedPath.Add(edge);
				pathLength += edge.Length;
			}
			else
			{
				if (indicatorUsed)
				{
					break;
				}
				
				indicatorUsed = true;
				edge = SelectIndicatorSignalizingEdge(node.StartingEdges);
				if (edge == null)
				{
					break;
				}

				edge.PredictedPlayerPath = true;
				this.predictedPath.Add(edge);
				pathLength += edge.Length;
			}
		}
		
		if (this.predictedPath.Count == 1)
		{
			this.predictedPath[0].PredictedPlayerPath = false;
			this.predictedPath = null;
		}
		
		if (this.predictedPath != null)
		{
			PathLocker.UpdatePath(playerCarProxy, computedSpeed, currentEdge, currentRemainingLength, predictedPath, 
			                      EdgeArrivingTimeLimit, EdgeArrivingDistance, null);
		}
	}

	/// <summary>
	/// Returns an edge only when exactly one exit matches the indicator; with the indicators off,
	/// it looks for exits whose Indicator is None.
	/// </summary>
	private Edge SelectIndicatorSignalizingEdge(List<Edge> edges)
	{
		Edge.IndicatorType indicatorType = Edge.IndicatorType.None;
		
		if (carLights.IndicatorsState == CarIndicatorsState.Left)
		{
			indicatorType = Edge.IndicatorType.Left;
		}
		else if (carLights.IndicatorsState == CarIndicatorsState.Right)
		{
			indicatorType = Edge.IndicatorType.Right;
		}
		else
		{
			indicatorType = Edge.IndicatorType.None;
		}
		
		List<Edge> filteredEdges = new List<Edge>();
		for (int i = 0; i < edges.Count; i++)
		{
			if (edges[i].Indicator == indicatorType)
			{
				filteredEdges.Add(edges[i]);
			}
		}
		
		if (filteredEdges.Count == 1)
		{
			return filteredEdges[0];
		}

		return null;
	}

	/// <summary>
	/// Rotates the displacement into the car's frame so z is forward movement. For example, 0.5
	/// units forward over 0.02 s gives 25 m/s, and backward movement gives a negative value.
	/// </summary>
	private void ComputeCurrentSpeed()
	{
		Vector3 moved = transform.position - lastPosition;
		Quaternion fromToRotation = Quaternion.FromToRotation(transform.forward, Vector3.forward);
		moved = fromToRotation * moved;
		computedSpeed = moved.z / Time.deltaTime;
		lastPosition = transform.position;
	}

	/// <summary>
	/// Reads raw "Vertical", falling back to "WheelVertical" when it is zero; a positive value sets
	/// isBreaking and a negative one sets isGoingForward. Stop lights need positive speed with a
	/// negative axis, or negative speed with a positive axis, and stay off below 0.1 m/s. Reversing
	/// lights follow a negative throttle input.
	/// </summary>
	private void UpdateCarLights()
	{
		float verticalDirection = Input.GetAxisRaw("Vertical");
		if (verticalDirection == 0)
		{
			verticalDirection = Input.GetAxisRaw("WheelVertical");
		}

		bool isGoingForward = false;
		bool isBreaking = false;
		
		if (verticalDirection > 0)
		{
			isBreaking = true;
		}
		else if(verticalDirection < 0)
		{
			isGoingForward = true;
		}
		
		bool reversing = vehicleController.throttleInput < 0;
		carLights.ReversingLightsOn = reversing;
		
		bool stopLightsOn = (computedSpeed > 0 && isGoingForward) || (computedSpeed < 0 && isBreaking);
		if (Mathf.Abs(computedSpeed) < 0.1f)
		{
			stopLightsOn = false;
		}

		carLights.StopLightsOn = stopLightsOn;
	}
	
	/// <summary>
	/// lastGraphPosition is the car's projected point on the current edge, updated on every
	/// on-graph frame.
	/// </summary>
	private Vector3 lastGraphPosition;
	private Vector3 lastStopPosition;
	private float stopPositionResetCounter = 0;

	/// <summary>
	/// While on the graph at 2 m/s or less, the stop point follows the car and the timer is
	/// cleared. Otherwise the timer grows, and once it passes 5 s the stop point is set to zero,
	/// which happens only after more than 5 s above that speed or off the graph.
	/// </summary>
	private void UpdateStopPosition()
	{
		if (Mathf.Abs(computedSpeed) <= 2 && this.currentEdge != null)
		{
			lastStopPosition = lastGraphPosition;
			stopPositionResetCounter = 0;
		}
		else if (stopPositionResetCounter > 5)
		{
			lastStopPosition = Vector3.zero;
		}
		else
		{
			stopPositionResetCounter += Time.deltaTime;
		}
	}

	/// <summary>
	/// velocityBeforeFrozen is restored when the car is unfrozen.
	/// </summary>
	private bool frozen = false;
	private Vector3 velocityBeforeFrozen;
	private bool engineOn = false;

	/// <summary>
	/// Touching a pedestrian resets the car to the nearest edge with a pause. Only one checkpoint
	/// is active at a time. Crash is called on any AI car hit, and its result decides whether a
	/// dangerous situation or an accident with the floored km/h speed is reported.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		Pedestrian pedestrian = collider.gameObject.GetComponentInParent<Pedestrian>();
		if (pedestrian != null)
		{
			ResetToNearestEdge(true);
		}

		MissionCheckpoint checkpoint = collider.gameObject.GetComponentInParent<MissionCheckpoint>();
		if (checkpoint != null && currentActiveMissionCheckpoint == null)
		{
			currentActiveMissionCheckpoint = checkpoint;
			checkpoint.CarEnter(this);
		}

		if (VisualizeBoxColliders && !collider.isTrigger)
		{
			BoxCollider boxCollider = collider as BoxCollider;
			if (boxCollider != null)
			{
				ProcessBoxColliderCollision(boxCollider);
			}
		}
		
		AICar aiCar = collider.gameObject.GetComponentInParent<AICar>();
		
		if (aiCar != null && aiCar.Crash())
		{
			if (dangerousSituationsGenerator != null && dangerousSituationsGenerator.EventCausedByAICar(aiCar))
			{
				dangerousSituationsGenerator.RaiseSituation(0.5f);
			}
			else
			{
				float speed = Mathf.Floor(this.computedSpeed * MsToKmh);
				CoreController.Instance.gameplay.trafficViolationsController.TrafficAccident(transform.position, speed);
			}
		}
	}

	private void ProcessBoxColliderCollision(BoxCollider boxCollider)
	{
		if (boxCollider.gameObject.GetComponent<BoxColliderVisualiser>() == null)
		{
			boxCollider.gameObject.AddComponent<BoxColliderVisualiser>();
		}
	}

	/// <summary>
	/// Only the active checkpoint is exited and cleared, so a second overlapping checkpoint is
	/// ignored.
	/// </summary>
	void OnTriggerExit(Collider collider)
	{
		MissionCheckpoint checkpoint = collider.gameObject.GetComponentInParent<MissionCheckpoint>();
		if (checkpoint != null && currentActiveMissionCheckpoint == checkpoint)
		{
			checkpoint.CarExit(this);
			currentActiveMissionCheckpoint = null;
		}
	}

	/// <summary>
	/// Staying in a SafeZone keeps the out-of-graph timer at zero, which prevents the reset.
	/// </summary>
	void OnTriggerStay(Collider collider)
	{
		if (collider.gameObject.layer == LayerMask.NameToLayer("SafeZone"))
		{
			this.outOfGraphTimeCounter = 0;
		}
	}

	/// <summary>
	/// Freezing stores the velocity and disables the controller and audio; after one frame it
	/// disables the wheels, and after another it makes the body kinematic and pauses the engine
	/// sound. Unfreezing makes the body dynamic, then over single frames enables, disables and
	/// re-enables the wheels, then re-enables the controller, adds audio only with SoundFX, and
	/// restores the stored velocity.
	/// </summary>
	private IEnumerator ApplyFrozen()
	{
		if (frozen)
		{
			velocityBeforeFrozen = GetComponent<Rigidbody>().velocity;
			this.vehicleController.enabled = false;
			this.vehicleAudio.enabled = false;
			yield return new WaitForEndOfFrame();
			DisableWheelColliders();
			yield return new WaitForEndOfFrame();
			GetComponent<Rigidbody>().isKinematic = true;
			carAudio.EnginePause();
		}
		else
		{
			GetComponent<Rigidbody>().isKinematic = false;
			yield return new WaitForEndOfFrame();
			EnableWheelColliders();
			yield return new WaitForEndOfFrame();
			DisableWheelColliders();
			yield return new WaitForEndOfFrame();
			EnableWheelColliders();
			yield return new WaitForEndOfFrame();
			this.vehicleController.enabled = true;
			if (Settings.SoundFX)
			{
				this.vehicleAudio.enabled = true;
				carAudio.EngineResume();
			}

			GetComponent<Rigidbody>().velocity = velocityBeforeFrozen;
		}
	}
	
	private void StopWheelColliders()
	{

	}

	/// <summary>
	/// Disables each collider before deactivating its object; EnableWheelColliders does the
	/// reverse.
	/// </summary>
	private void DisableWheelColliders()
	{
		if (wheelColliders != null)
		{
			for (int i = 0; i < wheelColliders.Length; i++)
			{
				wheelColliders[i].enabled = false;
				wheelColliders[i].gameObject.SetActive(false);
			}
		}
	}

	private void EnableWheelColliders()
	{
		if (wheelColliders != null)
		{
			for (int i = 0; i < wheelColliders.Length; i++)
			{
				wheelColliders[i].gameObject.SetActive(true);
				wheelColliders[i].enabled = true;
			}
		}
	}

	private DangerousSituationsGenerator dangerousSituationsGenerator;
	private MissionCheckpoint currentActiveMissionCheckpoint = null;
}
}
