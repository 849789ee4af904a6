/*
 * Contract for writing a mission list to a file path, returning a bool.
 */
using System.Collections.Generic;

namespace Game.Core
{
    public interface IMissionSaver
    {
        bool SaveMissions(List<Mission> missions, string filepath);
    }
}
