using UnityEngine;

namespace Game.Occlusion
{
  /// <summary>
  /// The four corners of a camera's view rectangle at some distance in front of it.
  /// </summary>
  public struct ClipPlainPoints
  {
    public Vector3 lowerRight;
    public Vector3 lowerLeft;
    public Vector3 upperRight;
    public Vector3 upperLeft;
  } // struct ClipPlainPoints
} // namespace Game.Occlusion
