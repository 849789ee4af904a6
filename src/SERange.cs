using UnityEngine;

/// <summary>
/// Class SE range.
/// </summary>
public struct SERange {

    /// <summary>
    /// The minimum.
    /// </summary>
    private     float   min;
    /// <summary>
    /// The maximum.
    /// </summary>
    private     float   max;

    /// <summary>
    /// Initializes a new instance of the <see cref="SERange"/> structure.
    /// </summary>
    /// <param name="min">Minimum.</param>
    /// <param name="max">Max.</param>
    public SERange(float min, float max)
    {
        // The constructor does not check that min is at most max.
        this.min = min;
        this.max = max;
    }

    /// <summary>
    /// Gets or sets the minimum.
    /// </summary>
    /// <value>
    /// The minimum.
    /// </value>
    public float Min
    {
        get
        {
            return min;
        }
        set
        {
            min = value;
        }
    }

    /// <summary>
    /// Gets or sets the max.
    /// </summary>
    /// <value>
    /// The max.
    /// </value>
    public float Max
    {
        get
        {
            return max;
        }
        set
        {
            max = value;
        }
    }

    /// <summary>
    /// Converts to string.
    /// </summary>
    /// <returns>
    /// To string.
    /// </returns>
    public override string ToString()
    {
        // Uses the current culture, so decimals may print with a comma inside the parentheses.
        return string.Format("({0},{1})", min, max);
    }
}
