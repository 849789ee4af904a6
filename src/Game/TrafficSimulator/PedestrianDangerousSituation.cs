/*
 * Sends a pedestrian running across the road in front of the player. Detection needs the player at
 * 20 km/h or more, a straight run of line edges ahead, and no car detected ahead within the
 * look-ahead distance plus 5 m. It then looks for an active pedestrian within 3 m of a point ahead
 * of the player and 3 m to the right. On a successful probability roll it takes the pedestrian off
 * the nav mesh, runs it 15 m leftwards across the player's path and becomes active under a
 * four-second lock; a failed roll locks for six. Reset warps the pedestrian back to its recorded
 * position and puts it back on the nav mesh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.TrafficSimulator
{
    public class PedestrianDangerousSituation : DangerousSituation
    {
        Pedestrian pedestrian;
        /// <summary>
        /// Recorded when the event starts so that Reset can put the pedestrian back.
        /// </summary>
        Vector3 pedestrianOriginalPosition;

        ////////////////////////////////////////////////////////////////////////////

        /// Public methods

        public PedestrianDangerousSituation(PlayerCar playerCar, float probability)
                : base(playerCar, probability)
        {
            type = Game.Core.DangerousSituationType.Pedestrian;
            locked = false;
        }

        /// <summary>
        /// Reports the pedestrian's model container instead of an AI car.
        /// </summary>
        public override GameObject InvolvedGameObject {
            get {
                if (pedestrian != null) return pedestrian.modelContainer.gameObject;
                return null;
            }
        }

        public override void Update(float deltaTime)
        {
            if (locked)
            {
                // While active, the proximity check keeps running under the lock, and the
                // four-second lock limits how long the pedestrian can take.
                if (state == DangerousSituationState.ActiveInProgess)
                {
                    ProcessPedestrian();
                }
                lockCounter += deltaTime;
                if (lockCounter >= lockInterval) Reset();
            }
            else if (state == DangerousSituationState.Detecting)
            {
                DetectPedestrian();
            }
            else if (state == DangerousSituationState.ActiveInProgess)
            {
                ProcessPedestrian();
            }
        }

        public override void Reset()
        {
            base.Reset();
            locked = false;
            if (pedestrian != null)
            {
                // The pedestrian is restored before the reference is dropped.
                pedestrian.WarpTo(pedestrianOriginalPosition);
                pedestrian.navigationAgent.UseNavMesh = true;
                pedestrian = null;
            }
        }

        ////////////////////////////////////////////////////////////////////////////

        /// Helper methods

        private void DetectPedestrian()
        {
            if (probability == 0) return;
            // Checked in km/h, so below 20 km/h, about 5.6 m/s, nothing is attempted.
            if (playerCar.ComputedSpeed * PlayerCar.MsToKmh < 20f) return;

            // The look-ahead is 1.5 s of travel with a minimum of 15 m: 8 m/s gives 12, raised to
            // 15, and 20 m/s gives 30.
            float distanceAhead = playerCar.ComputedSpeed * 1.5f;
            if (distanceAhead < 15f) distanceAhead = 15f;
            float distanceSide = 3f;
            float detectionRadius = 3f;

            // The straight stretch must reach 10 m past the look-ahead point.
            if (!IsStraightRoadAhead(distanceAhead + 10f)) return;

            if (playerCar.playerAICarDetector.HasCollidingCar())
            {
                // A car ahead within the look-ahead plus 5 m blocks the event.
                if (playerCar.playerAICarDetector.GetCollidingCar().distance < distanceAhead + 5f)
                {
                    return;
                }
            }

            Vector3 point = playerCar.transform.position + playerCar.transform.forward * distanceAhead + playerCar.transform.right * distanceSide;
            Pedestrian pedestrian = null;
            float radiusSqr = detectionRadius * detectionRadius;

            List<Pedestrian> pedestrians = Game.Core.CoreController.Instance.simulator.pedestriansController.Pedestrians;
            for (int i = 0; i < pedestrians.Count; i++)
            {
                if (pedestrians[i].Active)
                {
                    float distanceSqr = (pedestrians[i].modelContainer.transform.position - point).sqrMagnitude;
                    if (distanceSqr <= radiusSqr)
                    {
                        pedestrian = pedestrians[i];
                        // The first active pedestrian in list order within 3 m is taken.
                        break;
                    }
                }
            }

            if (pedestrian != null)
            {
                float rand = Random.Range(0f, 1f);
                if (rand <= probability)
                {
                    GenerateEvent(pedestrian);
                }
                else
                {
                    Lock(6f);   
                }
            }
        }

        private void GenerateEvent(Pedestrian pedestrian)
        {
            this.pedestrian = pedestrian;
            pedestrianOriginalPosition = pedestrian.modelContainer.transform.position;
            pedestrian.navigationAgent.UseNavMesh = false;
            // Subtracting right points left. From a spot found on the player's right, this path
            // crosses the player's lane.
            Vector3 point = pedestrian.modelContainer.transform.position - playerCar.transform.right * 15f;
            pedestrian.RunTo(point);
            state = DangerousSituationState.ActiveInProgess;
            culpritGameObject = pedestrian.modelContainer.gameObject;
            Lock(4f);
        }

        private void ProcessPedestrian()
        {
            if (pedestrian != null)
            {
                // Either of two tests can raise: the pedestrian within 3 m of a point 7 m ahead of
                // the player, or within 4 m of the player.
                Vector3 point = playerCar.transform.position + playerCar.transform.forward * 7f;
                float distance = Vector3.Distance(point, pedestrian.modelContainer.transform.position);
                if (distance < 3f)
                {
                    state = DangerousSituationState.ActiveRaiseNow;
                }

                distance = Vector3.Distance(playerCar.transform.position, pedestrian.modelContainer.transform.position);
                if (distance < 4f)
                {
                    state = DangerousSituationState.ActiveRaiseNow;
                }
            }
        }

        /// <summary>
        /// Adds the distance left on the current edge to the lengths of the following path edges,
        /// and fails at the first edge that is not a LineEdge. With 10 m left, later edges of 20
        /// and 30 m, and 40 m needed, the total goes 10, 30, then 60, so the answer is true.
        /// </summary>
        private bool IsStraightRoadAhead(float distance)
        {
            List<Game.Traffic.Edge> path = playerCar.PredictedPath;
            if (path == null) return false;
            float aheadDistance = playerCar.CurrentEdgeRemainingDistance;

            for (int i = 0; i < path.Count; i++)
            {
                if (!(path[i] is Game.Traffic.LineEdge)) return false;
                // The first path entry is counted through the remaining distance instead of its
                // full length.
                if (i != 0) aheadDistance += path[i].Length;
                if (aheadDistance >= distance) return true;
            }

            return false;
        }
    }
}
