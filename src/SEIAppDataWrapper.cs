/// <summary>
/// Interface SEI app data wrapper.
/// </summary>
public interface SEIAppDataWrapper {

    /// <summary>
    /// Maps the data to the next version.
    /// </summary>
    /// <returns>
    /// The data wrapper of the next version.
    /// </returns>
    SEIAppDataWrapper MapToNextVersion();
}
