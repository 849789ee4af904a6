using UnityEngine;

/// <summary>
/// SE pinch structure.
/// </summary>
public struct SEPinch {
	
	/// <summary>
    /// Gets or sets the default distance.
    /// </summary>
    /// <value>
    /// The default distance.
    /// </value>
	public 	float			defaultDistance;
	/// <summary>
    /// Gets or sets the current distance.
    /// </summary>
    /// <value>
    /// The current distance.
    /// </value>
	public	float			currentDistance;
	/// <summary>
    /// Gets or sets the angle.
    /// </summary>
    /// <value>
    /// The angle.
    /// </value>
	public	float			angle;
	/// <summary>
    /// Gets or sets the position.
    /// </summary>
    /// <value>
    /// The position.
    /// </value>
	public	Vector2			position;
	/// <summary>
    /// Gets or sets the delta distance.
    /// </summary>
    /// <value>
    /// The delta distance.
    /// </value>
	public	float			deltaDistance;
	/// <summary>
    /// Gets or sets the delta angle.
    /// </summary>
    /// <value>
    /// The delta angle.
    /// </value>
	public	float			deltaAngle;
	/// <summary>
    /// Gets or sets the delta position.
    /// </summary>
    /// <value>
    /// The delta position.
    /// </value>
	public	Vector2			deltaPosition;
	
	/// <summary>
    /// Gets or sets the world position of a touch1.
    /// </summary>
    /// <value>
    /// The touch1 world position.
    /// </value>
	public	Vector2			touch1WorldPosition;
	/// <summary>
    /// Gets or sets the world position of a touch2.
    /// </summary>
    /// <value>
    /// The touch2 world position.
    /// </value>
	public 	Vector2			touch2WorldPosition;
}
