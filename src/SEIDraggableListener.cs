using UnityEngine;

/// <summary>
/// SE draggable listener interface.
/// </summary>
public interface SEIDraggableListener {

    /// <summary>
    /// Raises the dragging started event.
    /// </summary>
    void OnDraggingStarted();

    /// <summary>
    /// Raises the dragging ended event.
    /// </summary>
    /// <param name="draggingSpeed">Dragging speed.</param>
    void OnDraggingEnded(Vector3 draggingSpeed);

    /// <summary>
    /// Raises the dragging moved event.
    /// </summary>
    /// <param name="moveDeltaPosition">Move delta position.</param>
    void OnDraggingMoved(Vector3 moveDeltaPosition);
}
