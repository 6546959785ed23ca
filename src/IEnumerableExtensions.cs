/*
 * Joins sequences into separator-delimited strings and splits such strings back into int or float
 * arrays. Every JoinStrings overload passes its work to the projection version. That version uses
 * a first-item flag so the separator appears only between items. The parse helpers use TryParse,
 * so a piece that fails to parse becomes 0 instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;

public static class IEnumerableExtensions
{
    public static string JoinStrings<T>(this IEnumerable<T> source, Func<T, string> projection, string separator)
    {
        StringBuilder stringBuilder = new StringBuilder();
        bool isFirstItem = true;

        // Iterate through the enumeration
        foreach (T item in source)
        {
            if (isFirstItem)
            {
                // No separator needed for the first item
                isFirstItem = false;
            }
            else
            {
                // Add separator for all but the first item
                stringBuilder.Append(separator);
            }

            // Project the item type to string and append 
            stringBuilder.Append(projection(item));
        }

        // Return the final string
        return stringBuilder.ToString();
    }

    public static string JoinStrings<T>(this IEnumerable<T> source, string separator)
    {
        // t.ToString() throws a NullReferenceException if the sequence holds a null element.
        return source.JoinStrings(t => t.ToString(), separator);
    }

    public static string JoinStringsInt(this IEnumerable<int> source, string separator)
    {
        return source.JoinStrings(t => t.ToString(), separator);
    }

    public static string JoinStringsFloat(this IEnumerable<float> source, string separator)
    {
        // float.ToString uses the current culture, so the text may not parse back the same way
        // under a different locale.
        return source.JoinStrings(t => t.ToString(), separator);
    }
    public static int[] ToIntArray(this string source, params char[] separator)
    {
        // Split keeps empty entries, so "1,,3" split on ',' gives three pieces and the result {1,
        // 0, 3}.
        var toIntArray = source.Split(separator);
        var result = new int[toIntArray.Length];

        for (int i = 0; i < result.Length; ++i)
        {
            int.TryParse(toIntArray[i], out result[i]);
        }

        return result;
    }

    public static float[] ToFloatArray(this string source, params char[] separator)
    {
        var toFloatArray = source.Split(separator);
        var result = new float[toFloatArray.Length];

        for (int i = 0; i < result.Length; ++i)
        {
            // Parsing uses the current culture, so which decimal separator is accepted depends on
            // the machine's locale.
            float.TryParse(toFloatArray[i], out result[i]);
        }

        return result;
    }
}
