/*
 * Declares nine anchor positions in a three-by-three grid, plus the horizontal and vertical
 * alignment options.
 */
using UnityEngine;

/// <summary>
/// Anchor positions.
/// </summary>
public enum SEAnchor {
    UpperLeft,
    UpperCenter,
    UpperRight,
    MiddleLeft,
    MiddleCenter,
    MiddleRight,
    LowerLeft,
    LowerCenter,
    LowerRight
}

/// <summary>
/// None is zero, the default, so an unset field reads as None.
/// </summary>
public enum SEHorizontalAlign 
{
    None,
    Left,
    Center,
    Right
}

public enum SEVerticalAlign 
{
    None,
    Top,
    Middle,
    Bottom
}
