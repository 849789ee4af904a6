using UnityEngine;

/// <summary>
/// Struct SE touch.
/// </summary>
public struct SETouch
{
    /// <summary>
    /// Gets or sets the finger id.
    /// </summary>
    /// <value>
    /// The finger id.
    /// </value>
    public int          fingerId;
    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    /// <value>
    /// The position.
    /// </value>
    public Vector2      position;
    /// <summary>
    /// Gets or sets the delta position.
    /// </summary>
    /// <value>
    /// The delta position.
    /// </value>
    public Vector2      deltaPosition;
    /// <summary>
    /// Gets or sets the delta time.
    /// </summary>
    /// <value>
    /// The delta time.
    /// </value>
    public float        deltaTime;
    /// <summary>
    /// Gets or sets the tap count.
    /// </summary>
    /// <value>
    /// The tap count.
    /// </value>
    public int          tapCount;
    /// <summary>
    /// Gets or sets the phase.
    /// </summary>
    /// <value>
    /// The phase.
    /// </value>
    public TouchPhase   phase;
    /// <summary>
    /// Gets or sets the ray cast hit.
    /// </summary>
    /// <value>
    /// The ray cast hit.
    /// </value>
    public RaycastHit   raycastHit;
}
