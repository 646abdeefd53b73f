/// <summary>
/// Wraps any angle into (-180, 180]; for example, -190 becomes 170.
/// </summary>
public static class MathEsc
{
    public static float WrapAngle180(float angle)
    {
        angle = (angle % 360f + 360f) % 360f;
        return angle > 180f ? angle - 360f : angle;
    }
}
