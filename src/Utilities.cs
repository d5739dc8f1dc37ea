using UnityEngine;

public static class Utilities {
    /// <summary>
    /// t held to 0..1, raised to the power.
    /// </summary>
    public static float PowerClamp(float t, float power)
    {
        return Mathf.Pow(Mathf.Clamp01(t), power);
    }
}
