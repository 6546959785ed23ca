/*
 * Small extension methods that space out identifier-style names, pick a maximum, wrap an index
 * into a collection's range, map floats to and from 0..1, and mask or compare single Vector3 axes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections;
using UnityEngine;

public static class AiToolsExtensions
{
    /// <summary>
    /// Adds a space before each character whose lowercase form differs from it, but only when the
    /// previous character had no such difference. So "myFieldName" becomes "my Field Name", while a
    /// run like "HTTP" stays together; cur starts true, so no leading space is added.
    /// </summary>
    public static string NiceDisplayName(this string value)
    {
        var low = value.ToLower();
        var cur = true;
        var result = "";
        for (int i = 0; i < value.Length; i++)
        {
            var n = low[i] != value[i];
            if (n && !cur)
                result += " ";
            result += value[i];
            cur = n;
        }
        return result;
    }

    #region int&float
    /// <summary>
    /// Returns the largest of value and the params values, or value itself when none are given.
    /// </summary>
    public static int Max(this int value, params int[] other)
    {
        int result = value;
        for (int i = 0; i < other.Length; i++)
        {
            result = result < other[i] ? other[i] : result;
        }
        return result;
    }

    public static float Max(this float value, params float[] other)
    {
        float result = value;
        for (int i = 0; i < other.Length; i++)
        {
            result = result < other[i] ? other[i] : result;
        }
        return result;
    }

    /// <summary>
    /// Wraps any index into 0..count-1 by adding count until the index is non-negative and then
    /// taking the remainder: with count 3, -1 gives 2 and 7 gives 1. A count of 0 or 1 always
    /// yields 0.
    /// </summary>
    public static int FitInTab(this int value, int count)
    {
        int result = value;
        if (count > 1)
        {
            while (result < 0)
                result += count;

            result = result % count;
            return result;
        }
        return 0;
    }

    public static int FitInTab(this int value, ICollection collection)
    {
        return FitInTab(value, collection.Count);
    }

    public static int FitInTab(this int value, IList collection)
    {
        return FitInTab(value, collection.Count);
    }
    #endregion


    #region normalized
    // Maps value from the range min..max to 0..1.
    // Set the clamp boolean to false to disable clamping.
    public static float Normalized(this float value, float min, float max, bool clamp = true)
    {
        if (clamp)
        {
            value = Mathf.Clamp(value, min, max);
        }
        // Normalize the value (Will still be clamped if clamp was true)
        var result = (value - min) / (max - min);
        // Return result
        return result;
    }

    /// <summary>
    /// Inverse of Normalized but without clamping: 0.5 over 10..20 gives 15, and inputs outside
    /// 0..1 extrapolate beyond the range.
    /// </summary>
    public static float UnNormalized(this float value, float min, float max)
    {
        return min + (value * (max - min));
    }

    #endregion

    #region Vector3 helpers







    /// <summary>
    /// X0, Y0 and Z0 zero one axis, while X, Y and Z below keep only one axis.
    /// </summary>
    public static Vector3 X0(this Vector3 vector)
    {
        return new Vector3(0, vector.y, vector.z);
    }

    public static Vector3 Y0(this Vector3 vector)
    {
        return new Vector3(vector.x, 0, vector.z);
    }

    public static Vector3 Z0(this Vector3 vector)
    {
        return new Vector3(vector.x, vector.y, 0);
    }

    public static Vector3 X(this Vector3 vector)
    {
        return new Vector3(vector.x, 0, 0);
    }


    public static Vector3 Y(this Vector3 vector)
    {
        return new Vector3(0, vector.y, 0);
    }


    public static Vector3 Z(this Vector3 vector)
    {
        return new Vector3(0, 0, vector.z);
    }


    /// <summary>
    /// Absolute difference along a single axis, ignoring the other two.
    /// </summary>
    public static float XDistance(this Vector3 vector, Vector3 another)
    {
        return Mathf.Abs(vector.x - another.x);
    }


    public static float YDistance(this Vector3 vector, Vector3 another)
    {
        return Mathf.Abs(vector.y - another.y);
    }


    public static float ZDistance(this Vector3 vector, Vector3 another)
    {
        return Mathf.Abs(vector.z - another.z);
    }
    #endregion


}
