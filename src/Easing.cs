/*
 * Maps progress t to an ease-out curve by type: Step jumps at 0.5, and Sine at t = 0.5 gives about
 * 0.71.
 */
using System;

public static class Easing
{
    public static float EaseOut(float t, EasingType type)
    {
        switch (type)
        {
            case EasingType.Step: return t < 0.5f ? 0f : 1f;
            case EasingType.Linear: return t;
            case EasingType.Sine: return (float)Math.Sin(t * Math.PI / 2);
        }
        // Quadratic..Quintic: 1 - (1 - t)^n, n = 2..5
        return 1f - (float)Math.Pow(1f - t, (int)type - 1);
    }
}
