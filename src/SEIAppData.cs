/// <summary>
/// Interface SEI app data.
/// </summary>
public interface SEIAppData {

    /// <summary>
    /// Sets the data wrapper.
    /// </summary>
    /// <param name="dataWrapper">Data wrapper.</param>
    void SetDataWrapper(SEIAppDataWrapper dataWrapper);

    /// <summary>
    /// Gets the data wrapper.
    /// </summary>
    /// <returns>
    /// The data wrapper.
    /// </returns>
    SEIAppDataWrapper GetDataWrapper();
}
