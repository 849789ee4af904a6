namespace Easing
{
    /// <summary>
    /// t is the current time, b the start value, c the change and d the duration.
    /// </summary>
    public delegate float EasingFunction(float t, float b, float c, float d);
}
