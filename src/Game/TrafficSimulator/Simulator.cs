/*
 * Runs AI traffic on a traffic Model. It adds and removes AI cars and recycles them through one
 * pool per car layer. Each frame, UpdateCarsProfile compares the live cars with the per-layer
 * counts in a SimulatorCarsProfile and adds or removes cars until they match. Pausing freezes
 * pedestrians, the player car, the AI cars and every LightsController, and resuming undoes these
 * steps. In Editor mode, mouse and key input picks cars to remove, brake or drive, or places new
 * cars on the nearest graph edge. StartSimulator must run before cars are added, because it
 * creates the cars list that the add and remove paths use.
 */
using UnityEngine;
using Game.Core;
using Game.Traffic;
using Game.TrafficEditor;
using Game.Console;
using System.Collections.Generic;
using Game.TrafficSimulator;

namespace Game.TrafficSimulator
{
    public class Simulator : MonoBehaviour
    {
        public GameObject carPlacementMarkerPrefab;
        public PedestriansController pedestriansController;
        public StaticCarsController staticCarsController;
        public AICarPrefabs aiCarPrefabs;

        /// <summary>
        /// Marker object shown at the nearest edge point while placing cars in the editor; it is
        /// created in Start.
        /// </summary>
        private GameObject carPlacementMarker;
        /// <summary>
        /// Null while the simulator is stopped; most public operations check it and return early.
        /// </summary>
        private Model trafficModel;
        private List<AICar> cars;
        private bool pause = false;
        /// <summary>
        /// Frozen and kinematic states are kept here so that cars taken from a pool or newly
        /// instantiated get the current settings.
        /// </summary>
        private bool carsFrozen = false;
        private bool carsKinematic = true;
        /// <summary>
        /// One stack of inactive cars per layer, indexed by CarConfig.Layer, so a removed car is
        /// reused only for the same layer.
        /// </summary>
        private List<Stack<AICar>> carPools;
        private SimulatorCarsProfile carsProfile;
        /// <summary>
        /// Last edge and distance found by UpdateCarPlacementMarker; the on-screen label reads
        /// them.
        /// </summary>
        private Edge carPlacementClosestEdge;
        private float carPlacementClosestEdgeDistance;

        private CarsAreaCulling carsAreaCulling;

        /// <summary>
        /// Starts the simulator.
        /// </summary>
        public void StartSimulator(Model trafficModel)
        {
            // When a model is passed, any running simulation is stopped first; StopSimulator does
            // nothing if no model is loaded.
            if (trafficModel != null)
            {
                StopSimulator();
            }
            pause = false;
            carsFrozen = false;
            carsKinematic = true;
            this.trafficModel = trafficModel;
            // A fresh empty list; cars are created later by UpdateCarsProfile or by the editor.
            cars = new List<AICar> ();
        }

        /// <summary>
        /// Gets or sets a value indicating wheter the simulator is on pause.
        /// </summary>
        /// <value><c>true</c> if pause; otherwise, <c>false</c>.</value>
        public bool Pause 
        { 
            get { return pause; }
            set { 
                // Changes only when the value differs; PauseSimulator and ResumeSimulator also do
                // nothing without a model, in which case the flag does not change.
                if (pause != value)
                {
                    if (value)
                    {
                        PauseSimulator();
                    }
                    else
                    {
                        ResumeSimulator();
                    }

                }
            }
        }

        /// <summary>
        /// Pauses the simulator.
        /// </summary>
        public void PauseSimulator()
        {
            if (trafficModel == null)
            {
                return;
            }
            if (pause)
            {
                return;
            }
            FreezePedestrians();
            FreezePlayerCar();
            FreezeCars();
            PauseTrafficLights();
            pause = true;
        }

        /// <summary>
        /// Resumes the simulator.
        /// </summary>
        public void ResumeSimulator()
        {
            if (trafficModel == null)
            {
                return;
            }
            if (!pause)
            {
                return;
            }
            UnfreezePedestrians();
            UnfreezePlayerCar();
            UnfreezeCars();
            ResumeTrafficLights();
            pause = false;
        }

        /// <summary>
        /// Stops the simulator.
        /// </summary>
        public void StopSimulator()
        {
            if (trafficModel == null)
            {
                return;
            }
            // Cars go back to their pools rather than being destroyed. The profile is cleared so
            // UpdateCarsProfile does not refill them.
            RemoveAllCars();
            cars = null;
            trafficModel = null;
            pause = false;
            carsFrozen = false;
            carsKinematic = true;
        }

        /// <summary>
        /// Gets or sets the car profile.
        /// </summary>
        /// <value>The car profile.</value>
        public SimulatorCarsProfile CarsProfile
        {
            get
            {
                return carsProfile;
            }
            set
            {
                carsProfile = value;
            }
        }

        /// <summary>
        /// Gets the cars area culling.
        /// </summary>
        /// <value>The cars area culling.</value>
        public CarsAreaCulling CarsAreaCulling
        {
            get
            {
                return carsAreaCulling;
            }
        }

      

        /// <summary>
        /// Gets the cars.
        /// </summary>
        /// <value>The cars.</value>
        public List<AICar> Cars
        {
            get { return cars; }
        }

        /// <summary>
        /// Adds the car.
        /// </summary>
        public bool AddCar(int layer, bool updateProfile)
        {
            // Try few times to place the car
            Edge edge = null;
            // Up to 50 random tries for an unlocked edge point that has no car within 10 units;
            // the method fails if no try succeeds or the graph has no edges.
            float edgeLength = 0.0f;
            bool emptyArea = false;
            for (int n = 0; n < 50; ++n)
            {
                edge = GetRandomEdge();
                if (edge == null)
                {
                    return false;
                }

                if (edge.Locked)
                {
                    continue;
                }

                // A random distance along the edge, from 0 to its full length.
                edgeLength = Random.Range(0.0f, edge.Length);
                Vector3 position = edge.LengthPoint(edgeLength);
                if (IsEmptyArea(position))
                {
                    emptyArea = true;
                    break;
                }
            }
            if (emptyArea)
            {
                AICar aiCar = AddCar(layer, edge, edgeLength, updateProfile);
                return (aiCar != null);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Adds the car.
        /// </summary>
        /// <param name='edge'>
        /// Edge.
        /// </param>
        /// <param name='edgeLength'>
        /// Edge length.
        /// </param>
        public AICar AddCar(int layer, Edge edge, float edgeLength, bool updateProfile)
        {
            if (trafficModel == null)
            {
                return null;
            }
            AICar aiCar = GetAICar(layer, edge, edgeLength);
            // With updateProfile set, the new car is also counted in the profile so the next
            // UpdateCarsProfile does not remove it. Without a profile, one is created from the
            // text form: a car in layer 2 gives "2:1".
            if (updateProfile)
            {
                if (carsProfile == null)
                {
                    carsProfile = new SimulatorCarsProfile(aiCar.CarConfig.Layer + ":1");
                }
                else
                {
                    carsProfile.AddCarsToLayer(layer, 1);
                }
            }
            return aiCar;
        }

        /// <summary>
        /// Removes the car.
        /// </summary>
        public void RemoveCar(AICar car, bool updateProfile)
        {
            // With updateProfile set, the layer's target count drops by one (never below zero) so
            // the car is not re-added in the next frame.
            if (trafficModel == null)
            {
                return;
            }
            if (updateProfile)
            {
                if (carsProfile != null)
                {
                    carsProfile.RemoveCarsFromLayer(car.CarConfig.Layer, 1);
                }
            }
            PutAICarToCarsPool(car);
        }

        /// <summary>
        /// Removes the car from given layer.
        /// </summary>
        public void RemoveCar(int layer)
        {
            // Removes the first car found in the layer and leaves the profile unchanged;
            // BalanceCars uses it to shed surplus cars.
            AICar aiCar = null;
            for (int n = 0; n < cars.Count; ++n)
            {
                if (cars[n].CarConfig.Layer == layer)
                {
                    aiCar = cars[n];
                    break;
                }
            }
            if (aiCar != null)
            {
                RemoveCar(aiCar, false);
            }
        }

        /// <summary>
        /// Removes all cars.
        /// </summary>
        public void RemoveAllCars ()
        {
            // The list is copied because RemoveCar removes each car from cars while the loop runs.
            List<AICar> tempCars = new List<AICar> (cars.ToArray());
            for (int n = 0; n < tempCars.Count; ++n)
            {
                RemoveCar (tempCars[n], false);
            }
            // Clearing the profile also makes UpdateCarsProfile remove any cars added later, until
            // a profile is set again.
            carsProfile = null;
        }

        /// <summary>
        /// Clears the radius.
        /// </summary>
        public void ClearRadius(Vector3 position, float radius)
        {
            // Squared distances are compared, so no square roots are needed: a radius of 10
            // selects cars whose squared distance is at most 100.
            float distance2 = radius * radius;
            List<AICar> applicableCars = new List<AICar>();
            for (int n = 0; n < cars.Count; ++n)
            {
                float d = (cars[n].transform.position - position).sqrMagnitude;
                if (d <= distance2)
                {
                    applicableCars.Add(cars[n]);
                }
            }
            for (int n = 0; n < applicableCars.Count; ++n)
            {
                Edge edge;
                float edgeLength;
                // Each car is warped to a random point outside the radius. A car stays in place if
                // no unlocked edge gives such a point on its one try.
                if (GetRandomFreeEdgeOutsideRadius(position, radius, out edge, out edgeLength))
                {
                    applicableCars[n].WarpTo(edge, edgeLength);
                }
            }
        }

        /// <summary>
        /// Freezes the cars.
        /// </summary>
        public void FreezeCars ()
        {
            // The flag is stored even when there are no cars, so cars added later start frozen
            // too.
            carsFrozen = true;
            if (cars != null)
            {
                for (int n = 0; n < cars.Count; ++n)
                {
                    AICar aiCar = cars[n];
                    if (aiCar != null)
                    {
                        aiCar.Frozen = true;
                    }
                }
            }
        }

        /// <summary>
        /// Unfreezes the cars.
        /// </summary>
        public void UnfreezeCars ()
        {
            carsFrozen = false;
            if (cars != null)
            {
                for (int n = 0; n < cars.Count; ++n)
                {
                    AICar aiCar = cars[n];
                    if (aiCar != null)
                    {
                        aiCar.Frozen = false;
                    }
                }
            }
        }

        /// <summary>
        /// Freezes the pedestrians.
        /// </summary>
        public void FreezePedestrians()
        {
            pedestriansController.FreezePedestrians();
        }

        /// <summary>
        /// Unfreezes the pedestrians.
        /// </summary>
        public void UnfreezePedestrians()
        {
            pedestriansController.UnfreezePedestrians();
        }

        /// <summary>
        /// Freezes the player car.
        /// </summary>
        public void FreezePlayerCar()
        {
            CoreController.Instance.gameplay.carController.FreezePlayerCar();
        }

        /// <summary>
        /// Unfreezes the player car.
        /// </summary>
        public void UnfreezePlayerCar()
        {
            CoreController.Instance.gameplay.carController.UnfreezePlayerCar();
        }

        /// <summary>
        /// Pauses the traffic lights.
        /// </summary>
        public void PauseTrafficLights()
        {
            // Every LightsController in the scene is paused, not only ones tied to this model.
            LightsController[] lightsControllers = FindObjectsOfType(typeof(LightsController)) as LightsController[];
            for (int n = 0; n < lightsControllers.Length; ++n)
            {
                lightsControllers[n].Pause = true;
            }
        }

        /// <summary>
        /// Resumes the traffic lights.
        /// </summary>
        public void ResumeTrafficLights()
        {
            LightsController[] lightsControllers = FindObjectsOfType(typeof(LightsController)) as LightsController[];
            for (int n = 0; n < lightsControllers.Length; ++n)
            {
                lightsControllers[n].Pause = false;
            }
        }

        /// <summary>
        /// Gets the traffic model.
        /// </summary>
        /// <value>The traffic model.</value>
        public Model TrafficModel
        {
            get { return trafficModel; }
        }

        /// <summary>
        /// Sets whether AICar's Movement is kinematic.
        /// </summary>
        /// <param name='kinematic'>
        /// Kinematic.
        /// </param>
        public void SetCarsKinematic(bool kinematic)
        {
            carsKinematic = kinematic;
            if (cars != null)
            {
                for (int n = 0; n < cars.Count; ++n)
                {
                    AICar aiCar = cars[n]; 
                    if (aiCar != null)
                    {
                        aiCar.Kinematic = kinematic;
                    }
                }
            }
        }

        public void CrashCars()
        {
            if (cars != null)
            {
                for (int n = 0; n < cars.Count; ++n)
                {
                    AICar aiCar = cars[n];
                    if (aiCar != null)
                    {
                        aiCar.Crash();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the number of cars.
        /// </summary>
        /// <value>The number of cars.</value>
        public int NumberOfCars
        {
            get
            {
                return cars != null ? cars.Count : 0;
            }
        }

        /// <summary>
        /// Pools are created for every layer in CarsConfig.TotalLayers before any car can be added,
        /// because GetAICar rejects layers outside this range.
        /// </summary>
        void Awake()
        {
            // Create individual car stacks for each layer
            carPools = new List<Stack<AICar>>();
            for (int n = 0; n < CarsConfig.TotalLayers; ++n)
            {
                carPools.Add(new Stack<AICar>());
            }
            // Setup cars area culling
            carsAreaCulling = gameObject.AddComponent<CarsAreaCulling>();
            carsAreaCulling.Init(this);
        }

        // Use this for initialization
        void Start()
        {
            carPlacementMarker = Instantiate(carPlacementMarkerPrefab) as GameObject;
            carPlacementMarker.name = "CarPlacementMarker";
            carPlacementMarker.transform.parent = transform;
            // Hidden until the user holds C over the ground near an edge.
            carPlacementMarker.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            // The profile is balanced on every frame in all core modes; input is handled only in
            // Editor mode and while the console is hidden.
            UpdateCarsProfile();

            if (!Console.Console.visible) // do not accept input if console is visible
            {
                bool tempEnabled = false;
                if ((CoreController.Instance != null) && (CoreController.Instance.CoreMode == CoreMode.Editor))
                {
                    tempEnabled = true;
                }
                if (tempEnabled)
                {
                    ProcessInput();
                    UpdateCarPlacementMarker();
                }
            }
        }

        /// <summary>
        /// Gets a random edge.
        /// </summary>
        private Edge GetRandomEdge()
        {
            if (trafficModel == null)
            {
                return null;
            }
            if (trafficModel.Graph.Edges.Count == 0)
            {
                return null;
            }
            int index = Random.Range(0, trafficModel.Graph.Edges.Count);
            return trafficModel.Graph.Edges[index];
        }

        /// <summary>
        /// Gets the random free edge outside radius.
        /// </summary>
        private bool GetRandomFreeEdgeOutsideRadius(Vector3 center, float radius, out Edge edge, out float edgePosition)
        {
            edge = null;
            edgePosition = 0;
            float distance2 = radius * radius;
            // The search starts at a random edge index, wraps to 0 at the end, and tries each edge
            // once with one random point on it. It returns the first unlocked point that lies
            // strictly outside the radius.
            int tryIndex = Random.Range(0, trafficModel.Graph.Edges.Count);
            for (int n = 0; n < trafficModel.Graph.Edges.Count; ++n)
            {
                if (tryIndex >= trafficModel.Graph.Edges.Count)
                {
                    tryIndex = 0;
                }
                Edge tempEdge = trafficModel.Graph.Edges[tryIndex];
                if (!tempEdge.Locked)
                {
                    float tempEdgePosition = Random.Range(0.0f, tempEdge.Length);
                    Vector3 position = tempEdge.LengthPoint(tempEdgePosition);
                    float d = (position - center).sqrMagnitude;
                    if (d > distance2)
                    {
                        edge = tempEdge;
                        edgePosition = tempEdgePosition;
                        return true;
                    }
                }
                tryIndex++;
            }
            return false;
        }

        /// <summary>
        /// Processes the input.
        /// </summary>
        private void ProcessInput()
        {
            RaycastHit rayCastHit;
            if (Input.GetMouseButtonDown(0))
            {
                // A left click is raycast only against colliders on the "Car" layer, and the hit
                // object's parents are searched for the car component.
                int carLayerMask = LayerMask.GetMask("Car");
                if (TrafficEditor.TrafficEditor.MouseNearestIntersectionMask(carLayerMask, out rayCastHit))
                {
                    AICar aiCar = rayCastHit.collider.gameObject.GetComponentInParent<AICar>();
                    PlayerCar playerCar = rayCastHit.collider.gameObject.GetComponentInParent<PlayerCar>();
                    if (playerCar != null)
                    {
                        // Space-click on the player car switches to gameplay with the editor and
                        // flies in from the main camera's current pose.
                        if (Input.GetKey(KeyCode.Space))
                        {
                            CoreController.Instance.gameplay.flyIn = true;
                            CoreController.Instance.gameplay.flyInFromPosition = Camera.main.transform.position;
                            CoreController.Instance.gameplay.flyInFromRotation = Camera.main.transform.rotation;
                            CoreController.Instance.gameplay.preferredPlayerCar = playerCar;
                            CoreController.Instance.gameplay.requestedCarCameraPoints = null;
                            CoreController.Instance.ActivateGameplayWithEditor();
                        }
                    }
                    if (aiCar != null)
                    {
                        // Modifiers are checked in order: LeftControl removes the AI car and
                        // lowers the profile, Space drives it using its camera points, and B makes
                        // it brake hard.
                        if (Input.GetKey(KeyCode.LeftControl))
                        {
                            RemoveCar(aiCar, true);
                        }
                        else
                        {
                            if (Input.GetKey(KeyCode.Space))
                            {
                                CoreController.Instance.gameplay.requestedCarCameraPoints = aiCar.carCameraPoints;
                                CoreController.Instance.ActivateGameplayWithEditor();
                            }
                            else
                            {
                                if (Input.GetKey(KeyCode.B))
                                {
                                    aiCar.DoPanicBreaking();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the car placement marker.
        /// </summary>
        private void UpdateCarPlacementMarker()
        {
            if (trafficModel == null)
            {
                return;
            }
            // Update car placement
            bool carPlacementMode = Input.GetKey(KeyCode.C);
            if (carPlacementMode)
            {
                Vector3 position;
                if (TrafficEditor.TrafficEditor.MouseIntersectsGround(out position))
                {
                    Vector3 closestPosition;
                    float closestPositionDistance;
                    // Looks for the nearest edge within 50 units of the ground point under the
                    // mouse. The marker is shown at the closest point on that edge.
                    Edge closestEdge = trafficModel.Graph.ClosestEdge(position, 50, true, out closestPosition, out closestPositionDistance);
                    if (closestEdge != null)
                    {
                        carPlacementClosestEdge = closestEdge;
                        carPlacementClosestEdgeDistance = closestPositionDistance;
                        carPlacementMarker.SetActive(true);
                        carPlacementMarker.transform.position = closestPosition;
                        if (Input.GetMouseButtonDown(0))
                        {
                            // A left click adds a layer-0 car at that distance along the edge and
                            // counts it in the profile. A right click moves cars within 10 units
                            // elsewhere.
                            AddCar(0, closestEdge, closestPositionDistance, true);
                        }
                        if (Input.GetMouseButtonDown(1))
                        {
                            ClearRadius(closestPosition, 10);
                        }
                    }
                    else
                    {
                        carPlacementMarker.SetActive(false);
                    }
                }
                else
                {
                    carPlacementMarker.SetActive(false);
                }
            }
            else
            {
                carPlacementMarker.SetActive(false);
            }
        }

        /// <summary>
        /// Gets a random AI car prefab.
        /// </summary>
        /// <returns>The random AI car prefab.</returns>
        private AICar GetRandomAICarPrefab(int layer, out CarConfig carConfig)
        {
            List<CarConfig> carConfigs = CarsConfig.AICars;
            // Candidates are the configs in this layer; the prefab is chosen by name, "AICar"
            // followed by the config's CarType text. The method returns null when no config or no
            // matching prefab exists.
            carConfigs = carConfigs.FindAll(delegate(CarConfig obj) {
                return obj.Layer == layer;
            });
            if (carConfigs.Count == 0)
            {
                carConfig = null;
                return null;
            }
            else
            {
                int index = Random.Range(0, carConfigs.Count);
                carConfig = carConfigs[index];
                for (int n = 0; n < aiCarPrefabs.aiCarPrefabs.Length; ++n)
                {
                    if (aiCarPrefabs.aiCarPrefabs[n].name == "AICar" + carConfig.CarType.ToString())
                    {
                        return aiCarPrefabs.aiCarPrefabs[n];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Determines whether given area is empty.
        /// </summary>
        /// <returns><c>true</c> if this instance is empty area the specified position; otherwise, <c>false</c>.</returns>
        /// <param name="position">Position.</param>
        private bool IsEmptyArea(Vector3 position)
        {
            // This is a squared distance, so any car closer than 10 units makes the area not
            // empty: a car 8 units away gives 64 < 100.
            float distance = 100;
            if (cars != null)
            {
                for (int n = 0; n < cars.Count; ++n)
                {
                    Vector3 carPosition = cars[n].transform.position;
                    float dist = (position - carPosition).sqrMagnitude;
                    if (dist < distance)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Raises the GUI event.
        /// </summary>
        void OnGUI()
        {
            if (carPlacementMarker.activeSelf)
            {
                // A fixed 300x30 window, 40 pixels above the bottom of the screen, shown only
                // while the placement marker is visible.
                Rect windowRect = new Rect(620, Screen.height - 40, 300, 30);
                GUI.Window(456, windowRect, CarPlacementMarkerPositionWindowHandler, string.Empty);
            }
        }

        /// <summary>
        /// Handles the car placement marker position window.
        /// </summary>
        /// <param name="windowId">Window identifier.</param>
        private void CarPlacementMarkerPositionWindowHandler(int windowId)
        {
            GUIStyle st = GUI.skin.GetStyle("Label");
            st.alignment = TextAnchor.MiddleCenter;
            st.normal.textColor = Color.white;
            // The distance is rounded to one decimal and its fraction of the edge length to two:
            // 12.345 along a 50-unit edge shows as 12.3 and 0.25.
            float d1 = Mathf.Round(carPlacementClosestEdgeDistance * 10) / 10;
            float d2 = Mathf.Round(carPlacementClosestEdgeDistance / carPlacementClosestEdge.Length * 100) / 100;
            string f1 = "Id: " + carPlacementClosestEdge.Id + " Distance: " + d1 + " meters (" + d2 + ")";
            GUI.Label(new Rect(0, 0, 300, 30), f1, st);
        }

        /// <summary>
        /// Gets the AI car.
        /// </summary>
        /// <returns>The AI car.</returns>
        /// <param name="layer">Layer.</param>
        /// <param name="edge">Edge.</param>
        /// <param name="edgeLength">Edge length.</param>
        private AICar GetAICar(int layer, Edge edge, float edgeLength)
        {
            // Layers outside the pool range give null, and the caller then adds nothing.
            if ((layer < 0) || (layer >= carPools.Count))
            {
                return null;
            }

            AICar aiCar = null;
            // A pooled car of the same layer is reused before a new one is instantiated.
            if (carPools[layer].Count > 0)
            {
                aiCar = GetAICarFromCarPool(layer, edge, edgeLength);
            }
            else
            {
                aiCar = InstantiateRandomAICar(layer, edge, edgeLength);
            }
            if (aiCar != null)
            {
                aiCar.SetRandomBodyColor();
                cars.Add(aiCar);
            }
            return aiCar;
        }

        /// <summary>
        /// Puts the car to cars pool.
        /// </summary>
        /// <param name="aiCar">AI car.</param>
        private void PutAICarToCarsPool(AICar aiCar)
        {
            // A pooled car leaves the model, the list and the scene, but keeps its proxy and
            // config for later reuse by GetAICarFromCarPool.
            trafficModel.RemoveCar(aiCar.AICarProxy);
            cars.Remove(aiCar);
            aiCar.Reset();
            aiCar.gameObject.SetActive(false);
            carPools[aiCar.CarConfig.Layer].Push(aiCar);
        }

        /// <summary>
        /// Gets the AI car from car pool.
        /// </summary>
        /// <returns>The AI car from car pool.</returns>
        /// <param name="edge">Edge.</param>
        /// <param name="edgeLength">Edge length.</param>
        private AICar GetAICarFromCarPool(int layer, Edge edge, float edgeLength)
        {
            AICar aiCar = carPools[layer].Pop();
            aiCar.gameObject.SetActive(true);
            aiCar.Startup();
            // The reused proxy is re-added to the model before WarpTo moves the car to the
            // requested edge position.
            trafficModel.AddCar(aiCar.AICarProxy);
            aiCar.WarpTo(edge, edgeLength);
            aiCar.Frozen = carsFrozen;
            aiCar.Kinematic = carsKinematic;
            // A positive edge speed limit sets the car's top speed after conversion with
            // AICarMovement.KmhToMs; otherwise the previous maxSpeed stays.
            if (edge.ComputedSpeedLimit > 0)
            {
                aiCar.carMovement.maxSpeed = edge.ComputedSpeedLimit * AICarMovement.KmhToMs;
            }
            return aiCar;
        }

        /// <summary>
        /// Instantiates the AI car.
        /// </summary>
        /// <returns>The AI car.</returns>
        /// <param name="layer">Layer.</param>
        /// <param name="edge">Edge.</param>
        /// <param name="edgeLength">Edge length.</param>
        private AICar InstantiateRandomAICar(int layer, Edge edge, float edgeLength)
        {
            CarConfig carConfig;
            AICar aiCarPrefab = GetRandomAICarPrefab(layer, out carConfig);
            if (aiCarPrefab == null)
            {
                return null;
            }
            // A new car gets a new proxy already placed on the edge. Init must come before
            // Startup, and CarConfig is set after both.
            AICarProxy aiCarProxy = new AICarProxy(edge, edgeLength);
            trafficModel.AddCar(aiCarProxy);

            AICar aiCar = Instantiate(aiCarPrefab, Vector3.zero, Quaternion.identity) as AICar;
            aiCar.transform.parent = transform;
            aiCar.name = aiCarPrefab.gameObject.name;
            aiCar.Init(aiCarProxy, this);
            aiCar.Startup();
            aiCar.CarConfig = carConfig;
            aiCar.Frozen = carsFrozen;
            aiCar.Kinematic = carsKinematic;
            if (edge.ComputedSpeedLimit > 0)
            {
                aiCar.carMovement.maxSpeed = edge.ComputedSpeedLimit * AICarMovement.KmhToMs;
            }
            return aiCar;
        }

        /// <summary>
        /// Updates the cars profile.
        /// </summary>
        private void UpdateCarsProfile()
        {
            if (cars == null)
            {
                return;
            }
            if (carsProfile == null)
            {
                // With no profile, any existing cars are all removed.
                if (cars.Count > 0)
                {
                    RemoveAllCars ();
                }
            }
            else
            {
                // Every layer starts at zero so layers with no cars are still balanced. Each car's
                // layer must be below TotalLayers to have a counter here.
                Dictionary<int, int> layersToCarCounts = new Dictionary<int, int>();
                for (int n = 0; n < CarsConfig.TotalLayers; ++n)
                {
                    layersToCarCounts.Add(n, 0);
                }
                for (int n = 0; n < cars.Count; ++n)
                {
                    layersToCarCounts[cars[n].CarConfig.Layer]++;
                }
                for (int n = 0; n < CarsConfig.TotalLayers; ++n)
                {
                    int currentCarsCount = layersToCarCounts[n];
                    int newCarsCount = carsProfile.CarsInLayer(n);
                    BalanceCars(n, currentCarsCount, newCarsCount);
                }
            }
        }

        /// <summary>
        /// Balances the cars of a given type
        /// </summary>
        /// <param name="layer">Layer</param>
        /// <param name="currentCars">Current cars.</param>
        /// <param name="requiredCars">Required cars.</param>
        private void BalanceCars(int layer, int currentCars, int requiredCars)
        {
            // At most one car is added per call, because the loop stops at the first success. The
            // rest of a shortfall is filled on later frames. Surplus cars are all removed at once.
            if (currentCars < requiredCars)
            {
                for (int n = 0; n < requiredCars - currentCars; ++n)
                {
                    if (AddCar(layer, false))
                    {
                        break;
                    }
                }
            }
            else if (currentCars > requiredCars)
            {
                for (int n = 0; n < currentCars - requiredCars; ++n)
                {
                    RemoveCar(layer);
                }
            }
        }
    }
}
