using UnityEngine;

/// <summary>
/// SE scene anim type enum.
/// </summary>
public enum SESceneAnimType {
    /// <summary>
    /// None is the default value, meaning no animation.
    /// </summary>
    None,
    Left,
    Right,
    Up,
    Down
}
