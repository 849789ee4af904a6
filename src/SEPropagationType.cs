using UnityEngine;

/// <summary>
/// SE propagation type.
/// </summary>
public enum SEPropagationType {

    /// <summary>
    /// The type of the send message propagation.
    /// </summary>
    SendMessage = 0,
    /// <summary>
    /// The type of the send message upwards propagation.
    /// </summary>
    SendMessageUpwards = 1,
    /// <summary>
    /// The type of the broadcast message propagation.
    /// </summary>
    BroadcastMessage = 2
}
