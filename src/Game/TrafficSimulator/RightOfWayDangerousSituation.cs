/*
 * Makes a nearby AI car ignore the right of way at a junction the player is about to cross.
 * Detection looks at cars within nearbyCarsRadius for the first whose next locked edge is within
 * its look-ahead and is one it will arrive at first. That edge's higher-priority edges must also
 * include an edge on the player's path, within the player's look-ahead, that the player arrives at
 * first. A probability roll then tells the car to ignore that lock and marks the situation active,
 * or else locks detection for five seconds. Once active, entering the edge starts a lock sized to
 * cross it. The situation raises when the car is ahead of the player closer than one second of the
 * player's travel.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.TrafficSimulator;

namespace Game.TrafficSimulator
{
    public class RightOfWayDangerousSituation : DangerousSituation
    {
        private float nearbyCarsRadius;
        /// <summary>
        /// The locked edge the chosen car has been told to ignore.
        /// </summary>
        private Game.Traffic.Edge aiCarEdge;
        /// <summary>
        /// Makes sure the crossing lock is started only once, on the first frame the car is on
        /// aiCarEdge.
        /// </summary>
        private bool aiCarEnterdLockedEdge;

        ////////////////////////////////////////////////////////////////////////////

        /// Public methods

        public RightOfWayDangerousSituation(PlayerCar playerCar, float probability, float nearbyCarsRadius)
                : base(playerCar, probability)
        {
            this.nearbyCarsRadius = nearbyCarsRadius;
            type = Game.Core.DangerousSituationType.RightOfWay;
            aiCarEdge = null;
            aiCarEnterdLockedEdge = false;
            locked = false;
        }

        public override void Update(float deltaTime)
        {
            if (locked)
            {
                // While locked, only an active situation with a car is processed; other locked
                // states just count down.
                if (involvedAICar != null && state == DangerousSituationState.ActiveInProgess)
                {
                    ProcessAwaitingCar();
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
                ProcessAwaitingCar();
            }
        }

        public override void Reset()
        {
            base.Reset();
            aiCarEdge = null;
            aiCarEnterdLockedEdge = false;
        }

        ////////////////////////////////////////////////////////////////////////////

        /// Helper methods

        private void ProcessAwaitingCar()
        {
            if (!aiCarEnterdLockedEdge && involvedAICar.AICarProxy.Edge == aiCarEdge)
            {
                aiCarEnterdLockedEdge = true;

                // The speed comes from the edge's approach speed, then its computed limit, then
                // 30, and is converted from km/h to m/s.
                float speed = aiCarEdge.ApproachSpeed;
                if (speed <= 0) speed = aiCarEdge.ComputedSpeedLimit;
                if (speed <= 0) speed = 30;
                speed *= AICarMovement.KmhToMs;
                // A 20 m edge at 36 km/h, which is 10 m/s, gives 20 × 1.3 / 10 = 2.6 s. If nothing
                // is raised before the lock ends, Reset closes the situation.
                float time = aiCarEdge.Length*1.3f / speed;
                Lock(time);
            }

            if (playerCar.playerAICarDetector.HasCollidingCar())
            {
                AICar car = playerCar.playerAICarDetector.GetCollidingAICar();
                if (car == involvedAICar)
                {
                    // The limit is the distance the player covers in one second; at 15 m/s the car
                    // must be nearer than 15 m.
                    if (playerCar.playerAICarDetector.GetCollidingCar().distance < playerCar.ComputedSpeed*1)
                    {
                        state = DangerousSituationState.ActiveRaiseNow;
                    }
                }
            }
        }

        private void DetectAICar()
        {
            if (probability == 0) return;

            List<AICar> aiCars = FindNearbyAICars(nearbyCarsRadius);
            AICar aiCar = null;
            Game.Traffic.Edge aiCarLockedEdge = null;

            // When player is slow, the detextion distance changes
            float playerCarMaxDistance = playerCar.ComputedSpeed * 4f;
            if (playerCarMaxDistance<20) playerCarMaxDistance = 20;

            for(int i=0;i<aiCars.Count;i++)
            {
                // when the detected AICar is slow, its detection distance changes too.
                float aiCarMaxDistance = aiCars[i].AICarProxy.Speed * 2f;
                if (aiCarMaxDistance < 20) aiCarMaxDistance = 20;

                // The first qualifying car in FindNearbyAICars order is chosen.
                if (AICarLockedEdgeAheadCrossingPlayerPath(aiCars[i], aiCarMaxDistance, playerCarMaxDistance, out aiCarLockedEdge))
                {
                    aiCar = aiCars[i];
                    break;
                }
            }

            if (aiCar != null)
            {
                float rand = Random.Range(0f, 1f);
                if (rand <= probability)
                {
                    aiCarEdge = aiCarLockedEdge;
                    involvedAICar = aiCar;
                    culpritGameObject = involvedAICar.gameObject;
                    aiCarEnterdLockedEdge = false;
                    involvedAICar.AICarProxy.AddIgnoreLockedEdge(aiCarEdge, Game.Traffic.AICarProxy.LockedEdgeIgnoreType.ExitTime);
                    state = DangerousSituationState.ActiveInProgess;
                }
                else { 
                    // A failed roll clears the selection and blocks detection for 5 s.
                    aiCarEdge = null;
                    involvedAICar = null;
                    culpritGameObject = null;
                    aiCarEnterdLockedEdge = false;
                    Lock(5f);                    
                }
            }
        }

        private bool AICarLockedEdgeAheadCrossingPlayerPath(AICar aiCar, float maxAICarDistance, float maxPlayerCarDistance, out Game.Traffic.Edge aiCarLockedEdge)
        {
            Game.Traffic.Edge lockedEdge;
            float lockedEdgeDistance;
            if (aiCar.AICarProxy.IsLockedEdgeAhead(maxAICarDistance, out lockedEdge, out lockedEdgeDistance))
            {

                // A car already on the locked edge is skipped.
                if (aiCar.AICarProxy.Edge == lockedEdge)
                {
                    aiCarLockedEdge = null;
                    return false;
                }

                // Only the car that will arrive first at the locked edge qualifies.
                if (!lockedEdge.FirstArrivingCarEquals(aiCar.AICarProxy))
                {
                    aiCarLockedEdge = null;
                    return false;
                }

                List<Game.Traffic.Edge> edges = lockedEdge.HigherPriorityEdges;
                if (PlayerPathContainsEdgeOnDistance(edges, maxPlayerCarDistance))
                {
                    aiCarLockedEdge = lockedEdge;
                    return true;
                }
            }
            aiCarLockedEdge = null;

    
            return false;
        }

        /// <summary>
        /// Checks path entries from index 1 on. An entry counts if it is one of the given edges and
        /// the player arrives there first. Each entry is tested before its length is added, so an
        /// edge starting within range counts. With 15 m left on the current edge, a 20 m limit and
        /// a 10 m edge at index 1, that edge is tested, and then the total of 25 ends the search.
        /// </summary>
        private bool PlayerPathContainsEdgeOnDistance(List<Game.Traffic.Edge> edges, float maxPlayerCarDistance)
        {
            if (playerCar.PredictedPath == null || playerCar.PredictedPath.Count == 0) return false;
            float aheadDistance = playerCar.CurrentEdgeRemainingDistance;
            for (int i = 0; i < playerCar.PredictedPath.Count; i++)
            {
                Game.Traffic.Edge edge = playerCar.PredictedPath[i];
                if (i > 0)
                {
                    if (edges.Contains(edge) && edge.FirstArrivingCarEquals(playerCar.PlayerCarProxy))
                    {
                        return true;
                    }
                    aheadDistance += edge.Length;
                }
                if (aheadDistance > maxPlayerCarDistance) return false;
            }
            return false;
        }
    }
}
