using UnityEngine;

/// <summary>
/// Struct time position.
/// </summary>
internal struct TimePosition {
	
	/// <summary>
    /// Interval between time position records in seconds.
    /// </summary>
	public 	const	float		INTERVAL = 0.01f;
	/// <summary>
    /// Gets or sets the position. (Vector3)
    /// </summary>
    /// <value>
    /// The position.
    /// </value>
	public	Vector3		position;
	/// <summary>
    /// Gets or sets the time.
    /// </summary>
    /// <value>
    /// The time.
    /// </value>
	public	float		time;
	/// <summary>
    /// Gets or sets a value indicating whether this <see cref="TimePosition"/> is valid.
    /// </summary>
    /// <value>
    /// <c>true</c> if valid; otherwise, <c>false</c>.
    /// </value>
	public	bool		valid;
}
