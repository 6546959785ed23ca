/*
 * Draws debug shapes with Unity's Gizmos API, so calls belong in gizmo drawing callbacks;
 * DrawCircle draws with whatever Gizmos.color is already set.
 */
using UnityEngine;

public static class GizmosUtilities
{
    public static void DrawHairCross(Vector3 position, float size = 1)
    {
        Color color = AiColors.Grey(0.5f);
        DrawHairCross(position, color, size);
    }

    public static void DrawHairCross(Vector3 position, Color color, float size = 1)
    {
        // The scaling makes the default size of 1 give arms 0.015 units long on each side of the
        // point, along all three world axes.
        size *= 0.015f;
        Gizmos.color = color;
        Gizmos.DrawLine(position + Vector3.right * size, position - Vector3.right * size);
        Gizmos.DrawLine(position + Vector3.up * size, position - Vector3.up * size);
        Gizmos.DrawLine(position + Vector3.forward * size, position - Vector3.forward * size);
    }


    public static void DrawCircle(Vector3 center, Vector3 up, float radius, int steps = 100)
    {
        // Maps a unit circle in the XZ plane onto the plane whose normal is up, centred at center
        // and scaled by radius. Using steps + 1 points makes the last point land at 2π, which
        // closes the loop.
        var _circleTRS = Matrix4x4.TRS(center, Quaternion.FromToRotation(Vector3.up, up), Vector3.one * radius);
        var _v = Vector4.zero;
        var _o = Vector4.zero;
        for (int i = 0; i < steps + 1; i++)
        {
            _v.x = Mathf.Cos((6.28318548f) * i / steps);
            _v.z = Mathf.Sin((6.28318548f) * i / steps);
            _v.y = 0;
            _v.w = 1;

            _v = _circleTRS * _v;
            if (i > 0)
                Gizmos.DrawLine(_o, _v);

            _o = _v;
        }
    }
}
