/*
 * Makes an oncoming AI car swerve into the player's lane. While detecting, it casts a ray forward
 * from a point 3.5 m to the player's left. It collects cars hit between minDistance and
 * maxDistance that move at least at minSpeed and face nearly opposite the player. When any are
 * found, a random roll against probability picks one at random, sends it to the opposite lane and
 * marks the situation active. Either way the situation then locks for six seconds. While active,
 * it asks to be raised once the car comes within 7 m of the player; if the lock expires first,
 * Reset ends the attempt.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.TrafficSimulator;

namespace Game.TrafficSimulator
{
    public class DrivingInTheOppositeDangerousSituation : DangerousSituation
    {
        float minDistance;
        float maxDistance;
        /// <summary>
        /// Measured in m/s, the same unit as ComputedSpeed; the generator passes 30 km/h converted.
        /// </summary>
        float minSpeed;

        ////////////////////////////////////////////////////////////////////////////

        /// Public methods

        public DrivingInTheOppositeDangerousSituation(PlayerCar playerCar, float probability, float minDistance, float maxDistance, float minSpeed)
                : base(playerCar, probability)
        {
            type = Game.Core.DangerousSituationType.DrivingInTheOpposite;
            this.minDistance = minDistance;
            this.maxDistance = maxDistance;
            this.minSpeed = minSpeed;
            locked = false;
        }

        public override void Update(float deltaTime)
        {
            if (locked)
            {
                // The lock does not pause the distance check for an active situation. It only
                // limits how long the car has to come within range.
                if (state == DangerousSituationState.ActiveInProgess)
                {
                    ProcessDrivingInTheOpposite();
                }
                lockCounter += deltaTime;
                if (lockCounter >= lockInterval) Reset();
            }
            else if (state == DangerousSituationState.Detecting)
            {
                DetectAICar();
            }
            else if (state == DangerousSituationState.ActiveInProgess)
            {
                ProcessDrivingInTheOpposite();
            }
        }

        public override void Reset()
        {
            base.Reset();
            locked = false;
        }

        ////////////////////////////////////////////////////////////////////////////

        /// Helper methods

        private void DetectAICar()
        {
            // A probability of zero turns this situation off.
            if (probability == 0) return;
            List<AICar> aiCars = FindAICarsHeadingToPlayer();
            if (aiCars.Count > 0)
            {
                float rand = Random.Range(0f, 1f);
                if (rand <= probability)
                {
                    int index = Random.Range(0, aiCars.Count);
                    involvedAICar = aiCars[index];
                    culpritGameObject = involvedAICar.gameObject;
                    involvedAICar.DriveToOpposite(2);
                    state = DangerousSituationState.ActiveInProgess;                    
                }
                // Applied whether or not the roll succeeded. A failed roll therefore blocks
                // detection for 6 s, and a successful one gives the car 6 s to reach 7 m.
                Lock(6f);
            }
        }

        private void ProcessDrivingInTheOpposite()
        {
            // Straight-line distance between the two car origins; below 7 m the situation raises.
            float distance = Vector3.Distance(playerCar.transform.position, involvedAICar.transform.position);
            if (distance < 7f)
            {
                state = DangerousSituationState.ActiveRaiseNow;
            }
        }

        private List<AICar> FindAICarsHeadingToPlayer()
        {
            List<AICar> aiCars = new List<AICar>();
            // A negative offset along right points 3.5 m to the player's left, and the ray is
            // raised 0.3 m.
            Vector3 center = playerCar.transform.position + playerCar.transform.right * -3.5f + Vector3.up * 0.3f;
            Vector3 direction = playerCar.transform.forward;
            float distance = maxDistance;
            LayerMask mask = LayerMask.GetMask("Car");
            RaycastHit[] hits = Physics.RaycastAll(center, direction, distance, mask);
            for (int i = 0; i < hits.Length; i++)
            {
                // Hits nearer than minDistance are skipped; with 30 and 70, only cars 30 to 70 m
                // ahead count.
                if (hits[i].distance < minDistance) continue;
                // The hit collider may belong to a child object, so the AICar is looked up on its
                // parents.
                AICar aiCar = hits[i].collider.gameObject.GetComponentInParent<AICar>();
                if (aiCar != null && aiCar.ComputedSpeed >= minSpeed)
                {
                    float angle = Vector3.Angle(playerCar.transform.forward, aiCar.transform.forward);
                    // At 170° or more the car's heading is within 10° of the exact opposite of the
                    // player's.
                    if (angle >= 170f)
                    {
                        aiCars.Add(aiCar);
                    }
                }
            }
            return aiCars;
        }
    }
}
