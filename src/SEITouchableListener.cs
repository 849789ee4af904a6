/// <summary>
/// Interface SEI touchable listener.
/// </summary>
public interface SEITouchableListener {

    /// <summary>
    /// Raises the touch down event.
    /// </summary>
    /// <param name="touch">Touch.</param>
    void OnTouchDown(SETouch touch);

    /// <summary>
    /// Raises the touch up event.
    /// </summary>
    /// <param name="touch">Touch.</param>
    void OnTouchUp(SETouch touch);

    /// <summary>
    /// Raises the touch canceled event.
    /// </summary>
    /// <param name="touch">Touch.</param>
    void OnTouchCanceled(SETouch touch);

    /// <summary>
    /// Raises the touch over event.
    /// </summary>
    /// <param name="touch">Touch.</param>
    void OnTouchOver(SETouch touch);

    /// <summary>
    /// Raises the touch out event.
    /// </summary>
    /// <param name="touch">Touch.</param>
    void OnTouchOut(SETouch touch);

    /// <summary>
    /// Raises the touch moved event.
    /// </summary>
    /// <param name="touch">Touch.</param>
    void OnTouchMoved(SETouch touch);

    /// <summary>
    /// Raises the touch idle event.
    /// </summary>
    /// <param name="touch">Touch.</param>
    void OnTouchIdle(SETouch touch);
}
