using UnityEngine;

/// <summary>
/// SE Orientation enum.
/// </summary>
public enum SEOrientation {

    /// <summary>
    /// Horizontal orientation.
    /// </summary>
    Horizontal,
    /// <summary>
    /// Vertical orientation.
    /// </summary>
    Vertical
}
