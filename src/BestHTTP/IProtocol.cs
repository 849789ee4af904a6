namespace BestHTTP
{
    /// <summary>
    /// Interface to identify every protocol implementation.
    /// </summary>
    public interface IProtocol
    {
        /// <summary>
        /// Returns true if the plugin is closed and no longer used.
        /// </summary>
        bool IsClosed { get; }

        /// <summary>
        /// It will be called periodically from the HTTPManager from the RequestEvents function.
        /// </summary>
        void HandleEvents();
    }
}
