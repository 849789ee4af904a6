/// <summary>
/// Interface SE pinchable listener.
/// </summary>
public interface SEIPinchableListener {

    /// <summary>
    /// Raises the pinch Started event.
    /// </summary>
    /// <param name="pinch">Pinch.</param>
    void OnPinchStarted(SEPinch pinch);

    /// <summary>
    /// Raises the pinch event.
    /// </summary>
    /// <param name="pinch">Pinch.</param>
    void OnPinch(SEPinch pinch);

    /// <summary>
    /// Raises the pinch ended event.
    /// </summary>
    /// <param name="pinch">Pinch.</param>
    void OnPinchEnded(SEPinch pinch);
}
