/// <summary>
/// Distinguishes a Level, value zero, from a Challenge, value one.
/// </summary>
public enum PlayLocationType
{
    Level,
    Challenge
}
