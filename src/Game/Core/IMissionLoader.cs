using System.Collections.Generic;

namespace Game.Core
{
    /// <summary>
    /// Both methods return null when the missions cannot be read.
    /// </summary>
    public interface IMissionLoader
    {
        List<Mission> LoadMissions(string filepath);

        List<Mission> LoadMissionsXml(string xmlText);
    }
}
