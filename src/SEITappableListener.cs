/// <summary>
/// Interface SEIT appable listener.
/// </summary>
public interface SEITappableListener {

    /// <summary>
    /// Raises the tap event.
    /// </summary>
    /// <param name="touch">Touch.</param>
    void OnTap(SETouch touch);

    /// <summary>
    /// Raises the multi tap event.
    /// </summary>
    /// <param name="touch">Touch.</param>
    void OnMultiTap(SETouch touch);

    /// <summary>
    /// Raises the tap and hold event.
    /// </summary>
    /// <param name="touch">Touch.</param>
    void OnTapAndHold(SETouch touch);
}
