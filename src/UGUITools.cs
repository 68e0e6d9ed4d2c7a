using UnityEngine;

public class UGUITools
{
    /// <summary>
    /// Signed angle in degrees, -180 to 180, from (from - center) to (to - center); counter-clockwise
    /// is positive, as a z rotation.
    /// </summary>
    public static float GetAngleMin(Vector2 from, Vector2 center, Vector2 to)
    {
        Vector2 a = from - center;
        Vector2 b = to - center;
        return Mathf.Atan2(a.x * b.y - a.y * b.x, a.x * b.x + a.y * b.y) * Mathf.Rad2Deg;
    }
}
