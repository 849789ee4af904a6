using UnityEngine;

/// <summary>
/// SE rect x y struct.
/// </summary>
public struct SERectXY {

    /// <summary>
    /// The left.
    /// </summary>
    private     float   left;
    /// <summary>
    /// The top.
    /// </summary>
    private     float   top;
    /// <summary>
    /// The width.
    /// </summary>
    private     float   width;
    /// <summary>
    /// The height.
    /// </summary>
    private     float   height;

    /// <summary>
    /// Rectangle.
    /// </summary>
    /// <param name="bounds">Bounds.</param>
    public SERectXY ( Bounds bounds ) {
        left    = bounds.min.x;
        // The Y axis points up: top is the maximum y and Bottom lies below it.
        top     = bounds.max.y;
        width   = bounds.size.x;
        height  = bounds.size.y;
    }

    /// <summary>
    /// Gets the left.
    /// </summary>
    /// <value>
    /// The left.
    /// </value>
    public float Left {
        get {
            return left;
        }
    }

    /// <summary>
    /// Gets the right.
    /// </summary>
    /// <value>
    /// The right.
    /// </value>
    public float Right {
        get {
            return left + width;
        }
    }

    /// <summary>
    /// Gets the top.
    /// </summary>
    /// <value>
    /// The top.
    /// </value>
    public float Top {
        get {
            return top;
        }
    }

    /// <summary>
    /// Gets the bottom.
    /// </summary>
    /// <value>
    /// The bottom.
    /// </value>
    public float Bottom {
        get {
            return top - height;
        }
    }

    /// <summary>
    /// Contains the specified rectangle.
    /// </summary>
    /// <param name="rect">Rectangle.</param>
    public bool Contains(SERectXY rect)
    {
        // All comparisons are strict, so a rectangle sharing an edge with this one is not
        // contained.
        if (rect.Left > Left && rect.Right < Right &&
            rect.Top < Top && rect.Bottom > Bottom)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Converts to string.
    /// </summary>
    /// <returns>
    /// To string.
    /// </returns>
    public override string ToString()
    {
        // Prints width and height, not the right and bottom edges.
        return string.Format(
            "([{0},{1}], [{2},{3}])", 
            Left, Top, width, height);
    }
}
