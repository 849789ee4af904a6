/*
 * Writes a traffic Model to a file path and returns a bool.
 */
namespace Game.Traffic
{
    public interface IModelSaver
    {
        bool SaveModel(Model model, string filepath);
    }
}
