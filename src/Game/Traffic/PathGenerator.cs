/*
 * Empty class with only a parameterless constructor and no state.
 */
namespace Game.Traffic
{
    public class PathGenerator
    {
        public PathGenerator()
        {
        }
    }
}
