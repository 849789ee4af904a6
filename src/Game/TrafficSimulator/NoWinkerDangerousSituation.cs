/*
 * Creates a situation in which an AI car drives toward an edge the player must give way to without
 * showing its indicators. It is driven by outside TriggerNoWinker calls that pass an edge. If
 * detection is open and any edge on the player's predicted path lists that edge as higher
 * priority, it takes the first simulator car that has the edge 10 to 60 m ahead. It then rolls
 * against probability, switches off that car's indicators and becomes active under a six-second
 * lock. Update counts the lock down and raises the situation once the car is within 7 m of the
 * player.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.TrafficSimulator
{
    public class NoWinkerDangerousSituation : DangerousSituation
    {
        ////////////////////////////////////////////////////////////////////////////

        /// Public methods

        public NoWinkerDangerousSituation(PlayerCar playerCar, float probability)
                : base(playerCar, probability)
        {
            type = Game.Core.DangerousSituationType.NoWinker;
            locked = false;
        }

        public void TriggerNoWinker(Game.Traffic.Edge edge)
        {
            if (probability == 0) return;
            // Triggers are ignored while locked or while a situation is already running, so only
            // one car is affected at a time.
            if (locked) return;
            if (state != DangerousSituationState.Detecting) return;
            // The player must be on a path that yields to this edge. Without that the car would
            // not cut in front of the player.
            if (!PlayerPathGivesPriorityToEdge(edge)) return;
            
            List<AICar> aiCars = FindAICarsHavingEdgeInPath(edge);
            if (aiCars.Count == 0) return;

            // When several cars qualify, the first in the simulator's list is used.
            AICar aiCar = aiCars[0];
            float rand = Random.Range(0f, 1f);
            if (rand <= probability)
            {
                GenerateEvent(aiCar);
            }
        }

        public override void Update(float deltaTime)
        {
            if (locked)
            {
                lockCounter += deltaTime;
                if (lockCounter >= lockInterval) Reset();
            }

            // Runs after the lock step. If the lock expired in this frame, Reset has already set
            // the state to Detecting, so no raise happens.
            if (state == DangerousSituationState.ActiveInProgess)
            {
                ProcessNoWinker();
            }
        }

        public override void Reset()
        {
            base.Reset();
            locked = false;
        }

        ////////////////////////////////////////////////////////////////////////////

        /// Helper methods

        private void ProcessNoWinker()
        {
            // A missing involved car leaves the state unchanged until the lock resets it.
            if (involvedAICar == null) return;
            float distance = Vector3.Distance(playerCar.transform.position, involvedAICar.transform.position);
            if (distance < 7f)
            {
                state = DangerousSituationState.ActiveRaiseNow;
            }
        }

        private void GenerateEvent(AICar aiCar)
        {
            involvedAICar = aiCar;
            culpritGameObject = involvedAICar.gameObject;
            aiCar.carLights.DisableIndicators(6);
            state = DangerousSituationState.ActiveInProgess;
            // The six-second lock bounds the active phase; if the car is not within 7 m by then,
            // Reset ends it.
            Lock(6f);
        }

        private List<AICar> FindAICarsHavingEdgeInPath(Game.Traffic.Edge edge)
        {
            List<AICar> aiCars = new List<AICar>();
            Simulator simulator = Game.Core.CoreController.Instance.simulator;

            float maxDistance = 60f;
            float minDistance = 10f;
            for (int i = 0; i < simulator.Cars.Count; i++)
            {
                AICar car = simulator.Cars[i];
                if (car == null) continue;

                float distance;
                // IsEdgeAhead reports the distance to the edge through the out parameter. Cars
                // closer than 10 m are skipped, leaving those 10 to 60 m away.
                if (car.AICarProxy.IsEdgeAhead(maxDistance, edge, out distance))
                {
                    if (distance < minDistance) continue;
                    aiCars.Add(car);
                }
            }
            return aiCars;
        }

        private bool PlayerPathGivesPriorityToEdge(Game.Traffic.Edge edge)
        {
            for (int i = 0; i < playerCar.PredictedPath.Count; i++)
            {
                // Any edge on the player's predicted path that lists the given edge as higher
                // priority is enough.
                if (playerCar.PredictedPath[i].HigherPriorityEdges.Contains(edge)) return true;
            }
            return false;
        }
    }
}
