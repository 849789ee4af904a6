namespace Easing
{
    /// <summary>
    /// Linear comes first, so an unset field eases linearly.
    /// </summary>
    public enum EasingType
    {
        Linear,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuad,
        OutQuad,
        InOutQuad
    }
}
