namespace Game.Traffic
{
    /// <summary>
    /// Both methods return null when the model cannot be read.
    /// </summary>
    public interface IModelLoader
    {
        Model LoadModel(string filepath);

        Model LoadModelXml(string xmlText);
    }
}
