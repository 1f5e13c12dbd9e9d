/// <summary>
/// Limits a float to [min, max]. Omitted bounds default to negative or positive infinity, leaving
/// that side unbounded.
/// </summary>
public static class FloatExtensions
{
    public static float Clamp(this float val, float min = float.NegativeInfinity, float max = float.PositiveInfinity)
    {
        return val < min ? min : val > max ? max : val;
    }
}
