/*
 * Stages an oncoming overtake when an outside call reports an edge and a distance along it. After
 * a probability roll, it clears cars within 7 m of that point and spawns a car there at top speed.
 * It then walks 15 m back along the road, through earlier edges if needed, and spawns a second car
 * with 1.5 times the first car's speed and acceleration and its detectors locked for five seconds.
 * That second car is sent into the opposite lane. If either spawn fails the situation only locks
 * for six seconds; on success it locks for four and raises once the overtaking car is within 7 m
 * of the player.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.TrafficSimulator;

namespace Game.TrafficSimulator
{
    public class OvertakingDangerousSituation : DangerousSituation
    {
        ////////////////////////////////////////////////////////////////////////////

        /// Public methods

        public OvertakingDangerousSituation(PlayerCar playerCar, float probability) : base(playerCar, probability)
        {
            locked = false;
            type = Game.Core.DangerousSituationType.Overtaking;
        }

        public void TriggerDangerousOvertaking(Game.Traffic.Edge edge, float edgeDistance)
        {
            if (probability == 0) return;
            // Triggers are ignored while locked or while a situation is in progress.
            if (locked) return;
            if (state != DangerousSituationState.Detecting) return;

            float rand = Random.Range(0f, 1f);
            if (rand <= probability)
            {
                GenerateEvent(edge, edgeDistance);
            }
        }

        public override void Update(float deltaTime)
        {
            if (locked)
            {
                lockCounter += deltaTime;
                if (lockCounter >= lockInterval) Reset();
            }

            // Checked after the lock step, so a lock that expires in this frame resets the state
            // before any raise.
            if (state == DangerousSituationState.ActiveInProgess)
            {
                ProcessOvertaking();
            }
        }

        public override void Reset()
        {
            base.Reset();
            locked = false;
        }

        ////////////////////////////////////////////////////////////////////////////

        /// Helper methods

        private void GenerateEvent(Game.Traffic.Edge edge, float edgeDistance)
        {
            // Create unnatural AICar in the edge
            AICar aiCarBeingOvertaken = GenerateAICarBeingOvertaken(edge, edgeDistance);
            // Without a first car there is nothing to overtake. The six-second lock stops the next
            // trigger from retrying at once.
            if (aiCarBeingOvertaken == null)
            {
                Lock(6f);
                return;
            }

            // Create unnatural AICar behind the other 
            AICar aiCarOvertaking = GenerateOvertakingAICar(aiCarBeingOvertaken);
            if (aiCarOvertaking == null)
            {
                Lock(6f);
                return;
            }

            // Apply dangerous situation
            involvedAICar = aiCarOvertaking;
            culpritGameObject = involvedAICar.gameObject;
            // The overtaking car, not the overtaken one, becomes the involved car and the culprit.
            involvedAICar.DriveToOpposite(3f);
            state = DangerousSituationState.ActiveInProgess;
            Lock(4f);
        }

        private AICar GenerateAICarBeingOvertaken(Game.Traffic.Edge edge, float edgeDistance)
        {
            Vector3 position = edge.LengthPoint(edgeDistance);
            // Passing null excludes nothing, so every car within 7 m of the spawn point is
            // removed.
            DestroyCarsAround(position, 7f, null);
            Simulator simulator = Game.Core.CoreController.Instance.simulator;
            AICar aiCarSlow = simulator.AddCar(0, edge, edgeDistance, true);
            // Set to its maximum acceleration and speed.
            aiCarSlow.carMovement.acceleration = aiCarSlow.carMovement.maxAcceleration;
            aiCarSlow.AICarProxy.Speed = aiCarSlow.carMovement.maxSpeed;
            return aiCarSlow;
        }

        private AICar GenerateOvertakingAICar(AICar aiCarBeingOvertaken)
        {
            Simulator simulator = Game.Core.CoreController.Instance.simulator;
            Game.Traffic.Edge edge = aiCarBeingOvertaken.AICarProxy.Edge;
            // Turns the remaining distance into a distance from the edge start; a 40 m edge with
            // 10 m left gives 30 m.
            float position = edge.Length - aiCarBeingOvertaken.AICarProxy.CurrentEdgeRemainingDistance;
            // Returns null when the road behind runs out, which GenerateEvent treats as a failed
            // spawn.
            if (!FindPositionBehind(ref edge, ref position, 15f)) return null;

            Vector3 point = edge.LengthPoint(position);
            // The overtaken car is excluded so that it survives the clearing.
            DestroyCarsAround(point, 7f, aiCarBeingOvertaken);
            AICar aiCar = simulator.AddCar(0, edge, position, true);
            // Both factors are 1.5, so this car is faster than the car in front of it.
            aiCar.carMovement.acceleration = aiCarBeingOvertaken.carMovement.maxAcceleration * 1.5f;
            aiCar.AICarProxy.Speed = aiCarBeingOvertaken.AICarProxy.Speed * 1.5f;
            aiCar.LockDetectors(5f);
            return aiCar;
        }

        /// <summary>
        /// Moves the position back along the road. If it goes below zero, it steps onto the first
        /// edge ending at the current start node and adds that edge's length. For example, 5 m
        /// along, minus 15, gives -10; a 40 m edge before it gives 30 m on that edge. It returns
        /// false at a node with no incoming edges.
        /// </summary>
        private bool FindPositionBehind(ref Game.Traffic.Edge edge, ref float position, float distanceBehind)
        {
            position -= distanceBehind;
            while (position < 0)
            {
                if (edge.StartNode.EndingEdges.Count == 0) return false;
                // When several edges end at the node, the first one in the list is used.
                edge = edge.StartNode.EndingEdges[0];
                position += edge.Length;
            }
            return true;
        }


        private void ProcessOvertaking()
        {
            // If the involved car is gone, the situation resets right away.
            if (involvedAICar == null) { Reset(); return; }
            float distance = Vector3.Distance(playerCar.transform.position, involvedAICar.transform.position);
            if (distance < 7f)
            {
                state = DangerousSituationState.ActiveRaiseNow;
            }
        }

        private void DestroyCarsAround(Vector3 point, float radius, AICar excludingCar)
        {
            Simulator simulator = Game.Core.CoreController.Instance.simulator;
            List<AICar> detectedCars = new List<AICar>();
            for (int i = 0; i < simulator.Cars.Count; i++)
            {
                // Null or removed cars are skipped before the transform is read.
                if (simulator.Cars[i] == null) continue;
                float distance = Vector3.Distance(point, simulator.Cars[i].transform.position);
                if (distance <= radius)
                {
                    AICar car = simulator.Cars[i];
                    if (car != null && car != excludingCar)
                    {
                        detectedCars.Add(car);
                    }
                }
            }

            // Cars are collected first and removed in a second pass, so removal happens outside
            // the loop over simulator.Cars.
            for (int i = 0; i < detectedCars.Count; i++)
            {
                detectedCars[i].RemoveSelf();
            }
        }
    }
}
