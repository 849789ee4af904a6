/*
 * Base for all dangerous situations. It stores the player car, the chance of triggering, the
 * involved AI car, the culprit object, a state and a timed lock. Subclasses override Update to
 * advance their lock and state, and override Reset to clear their own data after calling
 * base.Reset. Lock and Reset work together: Lock sets an interval, subclasses add frame time to
 * lockCounter and call Reset once the interval is reached. The generator reads State, Type and the
 * involved objects through the getters.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
    public class DangerousSituation
    {
        protected PlayerCar playerCar;
        protected Game.Core.DangerousSituationType type;
        protected float probability;
        protected AICar involvedAICar;
        protected GameObject culpritGameObject;
        /// <summary>
        /// Moves from Detecting to ActiveInProgess to ActiveRaiseNow; Reset puts it back to
        /// Detecting.
        /// </summary>
        protected DangerousSituationState state;
        protected bool locked;
        protected float lockCounter;
        protected float lockInterval;

        ////////////////////////////////////////////////////////////////////////////

        /// Public methods

        public DangerousSituation(PlayerCar playerCar, float probability)
        {
            this.playerCar = playerCar;
            this.probability = probability;
            state = DangerousSituationState.Detecting;
            involvedAICar = null;
            culpritGameObject = null;
            type = Game.Core.DangerousSituationType.Unspecified;
        }

        public AICar InvolvedAICar { get { return involvedAICar; } }
        /// <summary>
        /// Virtual so that a situation whose involved object is not an AI car can return something
        /// else, as the pedestrian situation does.
        /// </summary>
        public virtual GameObject InvolvedGameObject { 
            get { 
                if (involvedAICar != null) return involvedAICar.gameObject;
                return null;
            } 
        }
        public Game.Core.DangerousSituationType Type { get { return type; } }
        public GameObject CulpritGameObject { get { return culpritGameObject; } }
        public DangerousSituationState State { get { return state; } }
        public bool Locked { get { return locked; } }
        public float Probability { get { return probability; } set { probability = value; } }

        /// <summary>
        /// Restarts the counter from zero each time. Calling it while already locked replaces the
        /// interval instead of adding to it.
        /// </summary>
        public void Lock(float time)
        {
            locked = true;
            lockCounter = 0;
            lockInterval = time;
        }

        public virtual void Update(float deltaTime)
        {
        }

        /// <summary>
        /// Leaves lockCounter and lockInterval alone; the next Lock call sets them again.
        /// </summary>
        public virtual void Reset()
        {
            involvedAICar = null;
            culpritGameObject = null;
            locked = false;
            state = DangerousSituationState.Detecting;
        }

        ////////////////////////////////////////////////////////////////////////////

        /// Helper methods

        protected System.Collections.Generic.List<AICar> FindNearbyAICars(float radius)
        {
            // Comparing squared distances avoids a square root for each car; a 50 m radius becomes
            // 2500.
            float radiusSqr = radius * radius;
            System.Collections.Generic.List<AICar> nearbyAICars = new System.Collections.Generic.List<AICar>();
            System.Collections.Generic.List<AICar> cars = Game.Core.CoreController.Instance.simulator.Cars;
            for (int i = 0; i < cars.Count; i++)
            {
                AICar aiCar = cars[i];
                // Null entries in the simulator's list are skipped.
                if (aiCar == null) continue;
                float distanceSqr = (playerCar.transform.position - aiCar.transform.position).sqrMagnitude;
                if (distanceSqr <= radiusSqr)
                {
                    nearbyAICars.Add(aiCar);
                }
            }
            return nearbyAICars;
        }

    }
}
