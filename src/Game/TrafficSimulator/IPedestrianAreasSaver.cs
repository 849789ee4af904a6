/*
 * Writes a list of pedestrian areas to a file path and returns a bool.
 */
using System.Collections.Generic;

namespace Game.TrafficSimulator
{
    public interface IPedestrianAreasSaver
    {
        bool SavePedestrianAreas(List<PedestrianArea> pedestrianAreas, string filepath);
    }
}
