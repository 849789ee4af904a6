/*
 * Moves a traffic car's visible body along its AICarProxy. It switches the car between a kinematic
 * mode that follows the proxy and a physics mode used for crashes and for driving into the
 * opposite lane. Init and WarpTo place the body on the proxy. Each frame, Update advances the
 * proxy, turns the body about its rear axle toward the proxy point and steers through
 * AICarMovement, using the car chosen by AICarDetector. It then measures speed from the body's own
 * motion to drive the stop lights and wheel spin. Freezing suspends all of this and stores the
 * physics state, and a crash hands the body to the rigidbody before the car is removed through the
 * simulator. A static list shared by all cars holds those about to reach the player car.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Traffic;

namespace Game.TrafficSimulator {
    public class AICar : Car {

        public Transform[] wheels;
        public Transform[] frontWheelsPivots;
        public Transform sensorsPivot;
        public Transform centerOfMass;
        public Transform frontAxlesCenter;
        public Transform rearAxlesCenter;
        public Transform carCenter;
        public Collider mainCollider;
        public HighlightingSystem.Highlighter highlighter;
        public AICarMovement carMovement;
        public AICarDetector carDetector;
        public TriggerSensor triggerSensor;
        public CarLights carLights;
        public CarCameraPoints carCameraPoints;
        public CarVisualModel carVisualModel;
        public AICarSound carSound;
        public Collider[] wheelColliders;

        /// <summary>
        /// Distance ahead along the proxy's path passed to GetAheadDirection each frame to aim the
        /// sensors pivot.
        /// </summary>
        public static float AheadSensorDistance = 4;
        /// <summary>
        /// When true, a crash spawns cube particles and removes the car at once instead of after
        /// five seconds.
        /// </summary>
        public static bool CrashToCubeParticles = false;
        /// <summary>
        /// Shared by every car and created lazily in UpdateCarMovement; holds each car whose time
        /// to reach the player car is at most 1.5 seconds, with no duplicates.
        /// </summary>
        public static List<AICar> AICarsBreakingToPlayer = null;

        /// <summary>
        /// Both values are measured from the transform's motion over the last frame, so they work
        /// while kinematic and after a crash alike; computedSpeed is the signed forward part,
        /// computedDirection the world velocity.
        /// </summary>
        private float computedSpeed;
        private Vector3 computedDirection;

        private Vector3 lastPosition;
        private Vector3 lastProxyPosition;
        private bool crashed = false;
        private bool kinematic = false;
        /// <summary>
        /// Kinematic flag saved by Frozen so unfreezing can restore it.
        /// </summary>
        private bool kinematicBeforeFronzen = true;
        private bool frozen = false;
        private Vector3 velocityBeforeFrozen;

        /// <summary>
        /// Seconds of continuous deceleration seen so far; the stop lights light only once it
        /// passes 0.2.
        /// </summary>
        private float stopLightsCounter = 0;
        private bool highlighted = false;
        private Color highlightColor;

        private bool drivingInTheOpposite = false;
        private float drivingInTheOppositeCounter = 0;
        /// <summary>
        /// Thresholds on drivingInTheOppositeCounter set by DriveToOpposite: the divert back
        /// happens at the first and kinematic mode returns at the second; each is set to infinity
        /// once used.
        /// </summary>
        private float drivingInTheOppositeDriveBackTime = 0;
        private float drivingInTheOppositeFullTime = 0;
        private bool cinematicCameraEnabled = true;

        private bool carDetectorLocked = false;
        private bool warpLocked = false;

        public float wheelRadius = 0.4f;

        private Game.Core.CarConfig carConfig = null;

        private struct GroundIntersection {
            public Vector3 point;
            public bool intersects;
            public Vector3 intersection;
            public Vector3 delta;
        }

        /// <summary>
        /// Places a newly spawned car on its proxy. The body yaws to the proxy direction with no
        /// pitch, then moves horizontally by minus the offset from carCenter to the front axle
        /// center, keeping its height, so the front axle lands on the proxy point when carCenter
        /// lies on the transform origin. The detector and the movement component then get the same
        /// proxy.
        /// </summary>
        public override void Init(AICarProxy carProxy, Simulator simulator) {
            base.Init(carProxy, simulator);

            // if the car has instantiated copy of car lights individually, supply it to carProxy
            if (carLights != null) {
                carProxy.AICar = this;
                InitCarProxyCarLights();
            }

            carProxy.UpdatePosition();
            // Seeds the previous proxy position for the first UpdateCarProxy.
            lastProxyPosition = carProxy.Position;

            // init rotation
            Vector3 p = carProxy.Direction;
            p.y = 0; // we want to smae the car rotation
            transform.LookAt(transform.position + p);
            Vector3 deltaPos = frontAxlesCenter.position - carCenter.position;
            deltaPos.y = 0;
            Vector3 newPos = carProxy.Position - deltaPos;
            newPos.y = transform.position.y;
            transform.position = newPos;

            carDetector.Init(carProxy);
            carMovement.Init(carProxy);

            // activate car sound
            carSound.Active = true;
        }

        /// <summary>
        /// Run once at the very beginning
        /// </summary>
        public void Startup() {
            // Leaves the car as a kinematic body with a trigger collider and wheel colliders off,
            // which is the state in which it follows its proxy.
            kinematic = true;
            this.GetComponent<Rigidbody>().isKinematic = true;
            ApplyCenterOfMass();
            DisableWheelColliders();

            highlightColor = Color.green;
            highlighter.ConstantParams(highlightColor);
            mainCollider.isTrigger = true;

            if (carProxy != null) {
                carProxy.AICar = this;
                InitCarProxyCarLights();
            }

            // we initially use low quality lights for performance
            carLights.LightsQuality = CarLightsQuality.Low;
            carLights.LightsState = CarLightsState.Daytime;
        }

        public void Reset() {
            // With no argument this drops every pending RemoveSelf, UnlockWarp and UnlockDetectors
            // call, so none of them fires on the reset car.
            CancelInvoke();

            // ApplyKinematic is called directly because the Kinematic setter does nothing when the
            // flag is unchanged; the car ends dynamic with wheel colliders on, unlike after
            // Startup.
            kinematic = false;
            ApplyKinematic();

            this.GetComponent<Rigidbody>().velocity = Vector3.zero;
            this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

            carDetector.enabled = true;
            triggerSensor.enabled = true;

            // activate car sound
            carSound.Active = true;

            frozen = false;
            kinematicBeforeFronzen = false;
            crashed = false;
            warpLocked = false;
            carDetectorLocked = false;
            drivingInTheOpposite = false;

            AICarProxy.Reset();
            carMovement.Reset();
            carLights.Reset();
            carDetector.Reset();
        }

        public void WarpTo(Game.Traffic.Edge edge, float edgePosition) {
            AICarProxy.WarpTo(edge, edgePosition);

            carProxy.UpdatePosition();
            lastProxyPosition = carProxy.Position;

            // Rotation is zeroed first so the LookAt below sets only yaw; GroundAligner then tilts
            // the body to the ground.
            Quaternion r= transform.rotation;
            r.eulerAngles = Vector3.zero;
            transform.rotation = r;

            Vector3 p = carProxy.Direction;
            p.y = 0; // we want to smae the car rotation
            transform.LookAt(transform.position + p);
            Vector3 deltaPos = frontAxlesCenter.position - carCenter.position;
            deltaPos.y = 0;
            Vector3 newPos = carProxy.Position - deltaPos;
            newPos.y = transform.position.y;
            transform.position = newPos;

            Game.Utils.GroundAligner ga = GetComponent<Game.Utils.GroundAligner>();
            ga.AlignToGround();

            // Clears detections made at the old location.
            carDetector.WarpReset();
        }

        public void ForceNextDirection(AICarProxy.NextDirection nextDirection) {
            if (AICarProxy != null) {
                AICarProxy.ForceNextDirection(nextDirection);
            }
        }

        public bool CinematicCameraEnabled {
            get {
                return cinematicCameraEnabled;
            }
            set {
                cinematicCameraEnabled = value;
            }
        }

        public bool Crashed {
            get {
                return crashed;
            }
        }

        public Game.Core.CarConfig CarConfig {
            get {
                return carConfig;
            }
            set {
                carConfig = value;
            }
        }

        public void SetRandomBodyColor() {
            if (carConfig != null) {
                if (carConfig.BodyColors.Count > 0) {
                    carVisualModel.bodyColor = carConfig.BodyColors[Random.Range(0, carConfig.BodyColors.Count)];
                    carVisualModel.ForceApplyColor();
                }
            }
        }

        public bool WarpLocked {
            get {
                return warpLocked;
            }
            set {
                // Only a change calls LockWarp or UnlockWarp; locking through the property passes
                // -1, so the car stays locked until unlocked.
                if (warpLocked != value) {
                    if (value) {
                        LockWarp(-1);
                    }
                    else {
                        UnlockWarp();
                    }
                }
            }
        }

        /// <summary>
        /// Uzamkne warp tohoto auta.
        /// </summary>
        /// <param name="delay">Cas za jaký bude warp zase povolen, -1 = nikdy</param>
        public void LockWarp(float delay) {
            // Any earlier scheduled unlock is dropped, so the latest call wins: LockWarp(3)
            // followed by LockWarp(-1) keeps the car locked.
            CancelInvoke("UnlockWarp");
            warpLocked = true;
            if (delay > 0) {
                Invoke("UnlockWarp", delay);
            }
        }

        public void UnlockWarp() {
            CancelInvoke("UnlockWarp");
            warpLocked = false;
        }

        public bool Crash() {
            // Returns false with no side effects when the car has already crashed, which stops a
            // second crash when both cars' contact callbacks fire, and also when the car is
            // frozen.
            if (crashed) return false;

            if (frozen) {
                Debug.Log("Nelze nabourat zmrazene auto.");
                return false;
            }

            carSound.Crashed();

            if (CrashToCubeParticles) {
                InitCrashCubeParticles();
            }

            // A crashed car is no longer steered, so the opposite-lane run ends and sensing stops.
            drivingInTheOpposite = false;

            carDetector.enabled = false;
            triggerSensor.enabled = false;

            // A dynamic rigidbody with a solid collider hands the body over to physics.
            kinematic = false;
            this.GetComponent<Rigidbody>().isKinematic = false;
            mainCollider.isTrigger = false;

            EnableWheelColliders(100);
            ApplyCenterOfMass();

            // computedDirection is the world velocity measured last frame; applied as a velocity
            // change, it lets the body carry on with the motion it had while kinematic, so
            // (0,0,12) gives 12 units per second along z.
            Vector3 forcePosition = computedDirection;

            this.GetComponent<Rigidbody>().AddForce(forcePosition, ForceMode.VelocityChange);

            crashed = true;

            // Removal is immediate with cube particles; otherwise it comes after 5 seconds, a
            // timer that Frozen cancels and restarts.
            if (CrashToCubeParticles) {
                RemoveSelf();
            }
            else {
                Invoke("RemoveSelf", 5);
            }

            return true;
        }

        public bool DrivingInTheOpposite {
            get {
                return drivingInTheOpposite;
            }
        }

        public float ComputedSpeed {
            get {
                return computedSpeed;
            }
        }

        public Vector3 ComputedDirection {
            get {
                return computedDirection;
            }
        }

        public void RemoveSelf() {
            simulator.RemoveCar(this, false);
        }

        public bool Frozen {
            get {
                return frozen;
            }
            set {
                // Freezing saves the velocity only when the body is dynamic, saves the Kinematic
                // flag and makes the car kinematic. Unfreezing restores the flag first, so the
                // saved velocity is written only to a dynamic body.
                if (frozen == value) return;
                frozen = value;

                if (carSound != null) {
                    carSound.Active = !frozen;
                }

                if (carDetector != null) {
                    carDetector.Frozen = value;
                }

                if (frozen) {
                    if (crashed) {
                        CancelInvoke("RemoveSelf");
                    }

                    if (!this.GetComponent<Rigidbody>().isKinematic) {
                        // the car was moving, store its velocities
                        velocityBeforeFrozen = this.GetComponent<Rigidbody>().velocity;
                    }
                    kinematicBeforeFronzen = Kinematic;
                    Kinematic = true;
                }
                else {
                    Kinematic = kinematicBeforeFronzen;

                    if (!this.GetComponent<Rigidbody>().isKinematic) {
                        // the car was moving, restore its velocities
                        this.GetComponent<Rigidbody>().velocity = velocityBeforeFrozen;
                    }

                    // A crashed car gets a full new 5-second removal delay, not the time that was
                    // left when it froze.
                    if (crashed) {
                        Invoke("RemoveSelf", 5);
                        EnableWheelColliders(30);
                    }
                }
            }
        }

        public bool Kinematic {
            get {
                return kinematic;
            }
            set {
                // ApplyKinematic runs only on a change.
                if (kinematic != value) {
                    kinematic = value;
                    ApplyKinematic();
                }
            }
        }

        public void DoPanicBreaking() {
            if (!crashed) {
                carMovement.DoPanicBreaking(2, 5);
            }
        }

        /// <summary>
        /// Uzamkne detektor na dobu [time] sekund
        /// </summary>
        /// <param name="time"></param>
        public void LockDetectors(float time) {
            // While locked, UpdateCarMovement ignores the detected car. A time of 0 or less keeps
            // the lock until UnlockDetectors is called.
            carDetectorLocked = true;
            if (time > 0) {
                Invoke("UnlockDetectors", time);
            }
        }

        public void UnlockDetectors() {
            carDetectorLocked = false;
        }

        /// <summary>
        /// Makes the car dynamic, diverts the proxy and starts the timeline that
        /// UpdateDrivingInTheOpposite follows: with time 3, the divert back comes after 5 seconds
        /// and kinematic mode returns after 7.
        /// </summary>
        public void DriveToOpposite(float time) {
            if (crashed) return;

            Kinematic = false;
            drivingInTheOpposite = true;
            drivingInTheOppositeCounter = 0;
            drivingInTheOppositeDriveBackTime = 2 + time;
            drivingInTheOppositeFullTime = 2 + time + 2;
            AICarProxy.Divert(-4, 2);
        }

        public bool Hightlighted {
            get {
                return highlighted;
            }
            set {
                highlighted = value;
                if (highlighted) {
                    highlighter.ConstantOn();
                }
                else {
                    highlighter.ConstantOff();
                }
            }
        }

        public Color HightlightColor {
            get {
                return highlightColor;
            }
            set {
                highlightColor = value;
                highlighter.ConstantParams(highlightColor);
            }
        }

        /// <summary>
        /// Order matters: the proxy and the body move first so that ComputeCurrentSpeed measures
        /// this frame's motion, and RotateWheels uses that speed. Crashed cars skip steering but
        /// still measure speed, now from physics motion.
        /// </summary>
        private void Update() {
            // A frozen car does nothing, which also leaves lastPosition unchanged.
            if (frozen) return;

            if (!crashed) {
                UpdateCarProxy();
                UpdateCarMovement();
                UpdateDrivingInTheOpposite();
            }

            UpdateStopLights();
            ComputeCurrentSpeed();
            RotateWheels();
        }

        private void EnableWheelColliders(float brakeTorque) {
            if (wheelColliders != null) {
                for (int i = 0; i < wheelColliders.Length; i++) {
                    wheelColliders[i].enabled = true;
                }
            }
        }

        private void DisableWheelColliders() {
            if (wheelColliders != null) {
                for (int i = 0; i < wheelColliders.Length; i++) {
                    wheelColliders[i].enabled = false;
                }
            }
        }

        private void ApplyCenterOfMass() {
            // Each axis of the marker's local position is multiplied by the car's local scale, so
            // (0,0.3,0.1) on a car scaled 2 becomes (0,0.6,0.2).
            this.GetComponent<Rigidbody>().centerOfMass = new Vector3(
                centerOfMass.localPosition.x * transform.localScale.x,
                centerOfMass.localPosition.y * transform.localScale.y,
                centerOfMass.localPosition.z * transform.localScale.z
            );
        }

        /// <summary>
        /// Kinematic mode uses a trigger collider with no wheel colliders and the car follows the
        /// proxy; dynamic mode uses a solid collider and wheel colliders. The center of mass is
        /// reapplied in both.
        /// </summary>
        private void ApplyKinematic() {
            if (kinematic) {
                DisableWheelColliders();
                mainCollider.isTrigger = true;
                this.GetComponent<Rigidbody>().isKinematic = true;
                ApplyCenterOfMass();
            }
            else {
                EnableWheelColliders(0);
                mainCollider.isTrigger = false;
                this.GetComponent<Rigidbody>().isKinematic = false;
                ApplyCenterOfMass();
            }
        }

        private void InitCarProxyCarLights() {
            // Copies the current edge's indicator to the lights; None and a null edge leave the
            // indicator state as it was.
            if (carProxy.Edge != null) {
                switch (carProxy.Edge.Indicator) {
                    case Edge.IndicatorType.None:
                    break;
                    case Edge.IndicatorType.Left:
                        carLights.IndicatorsState = CarIndicatorsState.Left;
                        break;
                    case Edge.IndicatorType.Right:
                        carLights.IndicatorsState = CarIndicatorsState.Right;
                        break;
                }
            }
        }

        private void Start() {
            // Seeds lastPosition so the first speed measurement is the first frame's move rather
            // than the distance from the origin.
            lastPosition = transform.position;
        }

        private void UpdateCarProxy() {
            if (carProxy != null) {
                carProxy.UpdatePosition();

                Vector3 proxyMove = carProxy.Position - lastProxyPosition;
                lastProxyPosition = carProxy.Position;
                proxyMove.y = 0;

                // Rotace nahrazena metodou bez wheel colliderů
                Vector3 currDirection = frontAxlesCenter.position - rearAxlesCenter.position;
                currDirection.y = 0;
                Vector3 desiredDirection = carProxy.Position - rearAxlesCenter.position;
                desiredDirection.y = 0;

                // Turns the body about the rear axle until its rear-to-front axis points at the
                // proxy point. The minus sign matches Unity's yaw direction: facing +z with the
                // target at +x gives -(-90) = +90 degrees.
                float angleDif = -ComputeAngleXZ(currDirection, desiredDirection);
                transform.RotateAround(rearAxlesCenter.position, transform.up, angleDif);

                // After turning, the body shifts so the front axle follows the proxy point
                // horizontally while its height stays, as in Init.
                Vector3 deltaPos = frontAxlesCenter.position - carCenter.position;
                deltaPos.y = 0;
                Vector3 newPos = carProxy.Position - deltaPos;
                newPos.y = transform.position.y;
                transform.position = newPos;

                RotateFrontWheels(carProxy.Direction);
                RotateSensors(carProxy.GetAheadDirection(AheadSensorDistance));
            }
        }

        private void ComputeCurrentSpeed() {
            // calculate velocity in global coordinates
            Vector3 globalVelocity = (transform.position - lastPosition);
            // Assumes a nonzero frame time.
            computedDirection = globalVelocity / Time.deltaTime;

            // map velocity to local coordinates
            Quaternion toLocal = Quaternion.FromToRotation(transform.forward, Vector3.forward);
            globalVelocity = toLocal * globalVelocity;

            // get z-wise velocity
            computedSpeed = globalVelocity.z / Time.deltaTime;
            lastPosition = transform.position;
        }

        private void RotateWheels() {
            if (wheels != null) {
                // Speed divided by the circumference gives turns per second, and multiplying by
                // 360 and the frame time gives degrees: speed 10 at radius 0.4 is about 3.98 turns
                // per second, about 28.6 degrees in a 0.02 s frame.
                float progress = computedSpeed / (2 * Mathf.PI * wheelRadius);
                float drot = progress * 360 * Time.deltaTime;
                for (int i = 0; i < wheels.Length; i++) {
                    wheels[i].Rotate(Vector3.right, drot);
                }
            }
        }

        private float ComputeAngleXZ(Vector3 direction1, Vector3 direction2) {

            Vector3 d1 = direction1;
            Vector3 d2 = direction2;

            // Atan2 of the XZ cross and dot products gives the signed angle from the first
            // direction to the second, from -180 to 180 degrees, positive when turning from +x
            // toward +z; the % 360 leaves that range unchanged, and zero vectors give 0.
            float angle = Mathf.Atan2(d1.x * d2.z - d2.x * d1.z, d1.x * d2.x + d1.z * d2.z);
            float res = (Mathf.Rad2Deg * angle) % 360f;
            return res;
        }

        private void RotateFrontWheels(Vector3 direction) {
            if (frontWheelsPivots != null) {
                for (int i = 0; i < frontWheelsPivots.Length; i++) {
                    var fp = frontWheelsPivots[i];
                    Vector3 target = fp.position + direction;
                    // Keeping the target at pivot height yaws the wheels to the proxy direction
                    // without tilting them.
                    target.y = fp.position.y;
                    fp.LookAt(target, fp.up);
                }
            }
        }

        private void RotateSensors(Vector3 direction) {
            if (sensorsPivot != null) {
                Vector3 target = sensorsPivot.position + direction;
                sensorsPivot.LookAt(target);
            }
        }

        private void UpdateCarMovement() {
            if (carProxy == null || carMovement == null) return;

            carMovement.UpdatePathApproachSpeed();

            // An unlocked detected car drives speed control. Otherwise the car aims to stop at a
            // locked edge ahead, or else heads to its max speed.
            if (carDetector.HasCollidingCar() && !carDetectorLocked) {
                carMovement.UpdateMovement(carDetector.GetCollidingCar());
            }
            else {
                float distanceToLockedEdge;
                if (carMovement.IsLockedEdgeAhead(out distanceToLockedEdge)) {
                    carMovement.AlignTargetSpeedAtDistance(0, distanceToLockedEdge);
                }
                else {
                    carMovement.AlignTargetSpeedToMaxSpeed();
                }

                carMovement.UpdateMovement();
            }

            // update playerCar panic breaking
            bool playerPanicBreaking = false;
            // Time to collision is distance over closing speed: 3 units closing at 2.5 per second
            // gives 1.2 s, within 1.5, so this car joins the shared list; a zero or opening speed
            // never does.
            if (carDetector.HasCollidingCar() && carDetector.GetCollidingCar().isPlayerCar) {
                DetectedCar c = carDetector.GetCollidingCar();
                if (c.approachSpeed > 0) {
                    float ttc = c.distance / c.approachSpeed;
                    if (ttc <= 1.5f) {
                        playerPanicBreaking = true;
                    }
                }
            }
            if (AICarsBreakingToPlayer == null) {
                AICarsBreakingToPlayer = new List<AICar>();
            }
            if (playerPanicBreaking) {
                if (!AICarsBreakingToPlayer.Contains(this)) {
                    AICarsBreakingToPlayer.Add(this);
                }
            }
            else {
                if (AICarsBreakingToPlayer.Contains(this)) {
                    AICarsBreakingToPlayer.Remove(this);
                }
            }
        }

        private void UpdateStopLights() {
            
            // Panic braking lights the stop lights at once. Plain deceleration lights them only
            // after more than 0.2 s in a row, and any non-negative acceleration turns them off and
            // resets the counter, so brief dips do not flash them.
            if (carMovement.PanicBreaking) {
                carLights.StopLightsOn = true;
            } 
            else {
                if (carMovement.acceleration < 0) {
                    if (stopLightsCounter <= 0.2f) {
                        stopLightsCounter += Time.deltaTime;
                    }
                    else {
                        carLights.StopLightsOn = true;
                    }
                }
                else {
                    carLights.StopLightsOn = false;
                    stopLightsCounter = 0;
                }
            }


        }

        private float CarAngle(float height, float dist) {
            // Arcsine of |height| over dist, given the sign of height: height -1 over dist 2 gives
            // -30 degrees. It needs dist above zero and |height| no larger than dist, or the
            // result is NaN.
            return Mathf.Asin(Mathf.Abs(height) / dist) * Mathf.Rad2Deg * Mathf.Sign(height);
        }

        private void OnTriggerEnter(Collider collider) {
            // Only a non-kinematic car crashes itself and the other AICar on contact; colliders
            // without an AICar parent are ignored.
            if (!kinematic) {
                AICar otherCar = collider.gameObject.GetComponentInParent<AICar>();
                if (otherCar != null) {
                    otherCar.Crash();
                    Crash();
                }
            }
        }

        private void OnCollisionEnter(Collision collision) {
            // Same rule for solid contacts; Crash's own guard stops a second crash of either car.
            if (!kinematic) {
                AICar otherCar = collision.collider.gameObject.GetComponentInParent<AICar>();
                if (otherCar != null) {
                    otherCar.Crash();
                    Crash();
                }
            }
        }

        private void UpdateDrivingInTheOpposite() {
            if (!drivingInTheOpposite) return;

            drivingInTheOppositeCounter += Time.deltaTime;
            if (drivingInTheOppositeCounter >= drivingInTheOppositeDriveBackTime) {
                // Setting the threshold to infinity makes the divert back fire only once.
                drivingInTheOppositeDriveBackTime = float.PositiveInfinity;
                AICarProxy.Divert(0, 2);
            }

            if (drivingInTheOppositeCounter >= drivingInTheOppositeFullTime) {
                drivingInTheOpposite = false;
                drivingInTheOppositeFullTime = float.PositiveInfinity;
                Kinematic = true;
            }
        }

        private void InitCrashCubeParticles() {
            // Fills a 1.5 by 3 by 1.5 box with as many whole cubes as fit on each axis, centred on
            // width and length and starting half a cube up. A cube size of 0.5 gives 3 by 6 by 3 =
            // 54 cubes, with width offsets -0.5, 0 and 0.5.
            float w = 1.5f;
            float l = 3.0f;
            float h = 1.5f;
            float r = Game.Fun.CubeParticle.CubeSize;
            int wCount = Mathf.FloorToInt(w / r);
            int lCount = Mathf.FloorToInt(l / r);
            int hCount = Mathf.FloorToInt(h / r);
            float bw = -(wCount - 1) * 0.5f * r;
            float bl = -(lCount - 1) * 0.5f * r;
            float hInit = r * 0.5f;

            // Each cube gets the measured direction of travel scaled by the signed forward speed.
            var dir = ComputedDirection.normalized * ComputedSpeed;
            Debug.Log(wCount + ", " + hCount + ", " + lCount);
            for (int i = 0; i < wCount; i++) {
                for (int j = 0; j < lCount; j++) {
                    for (int k = 0; k < hCount; k++) {
                        Vector3 cubePosition = new Vector3(bw + i * r, hInit + k * r, bl + j * r);
                        var newCube = Game.Fun.CubeParticle.GetCube();
                        newCube.transform.rotation = transform.rotation;
                        // Parenting for a moment lets localPosition place the cube in the car's
                        // frame; unparenting then leaves it at that world pose.
                        newCube.transform.parent = transform;
                        newCube.transform.localPosition = cubePosition;
                        newCube.transform.parent = null;
                        newCube.GetComponent<Rigidbody>().AddForce(dir, ForceMode.VelocityChange);
                    }
                }
            }
        }
    }
}
