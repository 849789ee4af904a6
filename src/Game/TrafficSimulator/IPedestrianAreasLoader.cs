using System.Collections.Generic;

namespace Game.TrafficSimulator
{
    /// <summary>
    /// Both methods return null when the areas cannot be read.
    /// </summary>
    public interface IPedestrianAreasLoader
    {
        List<PedestrianArea> LoadPedestrianAreas(string filepath);

        List<PedestrianArea> LoadPedestrianAreasXml(string xmlText);
    }
}
