/*
 * Keeps a car's arriving registrations along its path current. Walking the path, UpdatePath adds
 * the car as arriving on edges that are near enough in distance or time and removes it from the
 * rest. It also sets the turn indicator from the first registered edge that turns. ResetPath
 * removes those registrations.
 */
using System;
using System.Collections.Generic;

namespace Game.Traffic
{
    public class PathLocker
    {
        public PathLocker()
        {
        }

        /// <summary>
        /// Distances are measured from the car to each edge's start. For example, with 12
        /// remaining, a speed of 10 and a 3 second limit, the first edge (1.2 s) is registered. If
        /// it is 25 long, the next edge starts at 37 (3.7 s), so the car is removed from it.
        /// </summary>
        public static void UpdatePath(CarProxy carProxy, float carSpeed, Edge currentEdge, float currentEdgeRemainingDistance,
            List<Edge> path, float timeLimit, float lockDistance, TrafficSimulator.CarLights carLights)
        {
            HashSet<Edge> edgesRemoved = new HashSet<Edge>();
            float totalDistance = currentEdgeRemainingDistance;
            bool activatedIndicators = false;
            for (int i = 0; i < path.Count; i++)
            {
                Edge followingEdge = path[i];

                if (edgesRemoved.Contains(followingEdge))
                {
                    // circle
                    return;
                }
                edgesRemoved.Add(followingEdge);

                if (followingEdge != currentEdge)
                {
                    bool addArrivingCar = false;
                    if (totalDistance <= lockDistance)
                    {
                        addArrivingCar = true;
                    }

                    // At zero speed only the distance rule applies, which avoids dividing by zero.
                    if (!addArrivingCar && carSpeed > 0)
                    {
                        float time = totalDistance / carSpeed;
                        if (time <= timeLimit)
                        {
                            addArrivingCar = true;
                        }
                    }

                    if (addArrivingCar)
                    {
                        followingEdge.AddArrivingCar(carProxy);
                        // Only the first turning edge that gets registered sets the indicator;
                        // later ones leave it unchanged.
                        if (carLights != null && !activatedIndicators)
                        {
                            if (followingEdge.Indicator == Edge.IndicatorType.Left)
                            {
                                carLights.IndicatorsState = TrafficSimulator.CarIndicatorsState.Left;
                                activatedIndicators = true;
                            }
                            else if (followingEdge.Indicator == Edge.IndicatorType.Right)
                            {
                                carLights.IndicatorsState = TrafficSimulator.CarIndicatorsState.Right;
                                activatedIndicators = true;
                            }
                        }
                    }
                    else
                    {
                        followingEdge.RemoveArrivingCar(carProxy);
                    }

                    // Only edges other than the current one add their length, because the current
                    // edge's remainder is already in the starting total.
                    totalDistance += followingEdge.Length;
                }
            }
        }

        public static void ResetPath(CarProxy carProxy, Edge currentEdge, List<Edge> path)
        {
            for (int i = 0; i < path.Count; i++)
            {
                Edge followingEdge = path[i];

                // The current edge is skipped, so the car stays registered where it is driving.
                if (followingEdge != currentEdge)
                {
                    followingEdge.RemoveArrivingCar(carProxy);
                }
            }
        }
    }
}
